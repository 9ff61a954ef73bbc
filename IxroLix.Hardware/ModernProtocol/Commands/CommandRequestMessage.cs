using System.Linq;

namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// request a specific message from the amplifier
    /// </summary>
    public class CommandRequestMessage : Command
    {
        private AmplifierMessage.MessageTypeEnum _requiredMessage;

        /// <summary>
        /// initialise a new instance of the CommandRequestMessage class
        /// </summary>
        /// <param name="RequiredMessage"></param>
        public CommandRequestMessage(AmplifierMessage.MessageTypeEnum RequiredMessage)
        {
            _requiredMessage = RequiredMessage;
        }

        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }
        public override byte[] GetCommandContents()
        {
            // The enum value travels as the third content byte. For example, AMPLIFIER_STATUS goes
            // out as 01 00 2F 00, which makes an eight-byte frame.
            return new byte[] { 0x01, 0x00, (byte)_requiredMessage, 0x00 };
        }
    }
}
