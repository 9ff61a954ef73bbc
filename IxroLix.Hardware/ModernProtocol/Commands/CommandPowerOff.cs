namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// change the amplifier mode to power off mode
    /// </summary>
    public class CommandPowerOff : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // Uses the same layout as CommandChangeMode.
            return new byte[] { 0x02, 0x00, (byte)CommandChangeMode.AmplifierMode.TurnOffProcedure, 0x00 };
        }
    }
}
