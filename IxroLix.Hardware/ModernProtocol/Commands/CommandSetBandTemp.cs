namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// band change request sent with the CHANGE_BAND command type
    /// </summary>
    public class CommandSetBandTemp : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.CHANGE_BAND; }
        }
        public override byte[] GetCommandContents()
        {
            // Only two content bytes, sent under type 0x09 rather than 0x81, so the frame is six
            // bytes.
            return new byte[] { 0x01, 0x80 };
        }
    }
}
