namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// set amplifier to standby mode.  Banding requests are not handled in this mode
    /// </summary>
    class CommandStandby : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // Two content bytes instead of the four CommandChangeMode sends, which gives a
            // six-byte frame.
            return new byte[] { 0x02, 0x80 };
        }
    }
}
