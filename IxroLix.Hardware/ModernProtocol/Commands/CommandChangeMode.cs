/*
 * Builds an AMPLIFIER_MANAGEMENT command that asks the amplifier to switch to the mode given at
 * construction.
 */
namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// change to specified amplifier mode
    /// </summary>
    public class CommandChangeMode : Command
    {
        /// <summary>
        /// Each value is sent as the third content byte, and CommandPowerOff reuses
        /// TurnOffProcedure from this enum.
        /// </summary>
        public enum AmplifierMode 
        {     
            AmplifierReset = 0x01,
            InitMode = 0x02,
            DebugMode = 0x03,
            ServiceMode = 0x04,
            StandBy = 0x05,
            OperateRX = 0x06,
            OperateTX = 0x07,
            SystemParametersMenu = 0x09,
            TurnOffProcedure = 0x0A,
            //Same as OperateRX but PTT is prohibited
            ProhibitOPRTX=0x40,
            //returns form ProhibitOPRTX to OperateRX mode
            AllowOPRTX = 0x80

        };

        private AmplifierMode _desiredMode;

        public CommandChangeMode(AmplifierMode desiredMode)
        {
            _desiredMode = desiredMode;
        }

        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // Four content bytes make an 8-byte frame; StandBy gives 55 81 08 02 00 05 00 1B,
            // because the bytes before it sum to 229 and 256 - 229 = 27 (0x1B).
            return new byte[] { 0x02, 0x00, (byte)_desiredMode, 0x00 };
        }
    }
}
