namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// sets the amplifier to the previous default band
    /// </summary>
    public class CommandPreviousBand : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // 0x40 in the band slot requests the previous band. CommandSetBand writes the same
            // slot.
            return new byte[] { 0x09, 0x00, 0x40, 0x00 };
        }
    }
}
