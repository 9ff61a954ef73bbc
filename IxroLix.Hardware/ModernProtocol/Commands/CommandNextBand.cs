namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// sets the amplifier to the next default band
    /// </summary>
    public class CommandNextBand : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // 0x80 in the band slot requests the next band instead of a band number.
            // CommandSetBand writes the same slot.
            return new byte[] { 0x09, 0x00, 0x80, 0x00 };
        }
    }
}
