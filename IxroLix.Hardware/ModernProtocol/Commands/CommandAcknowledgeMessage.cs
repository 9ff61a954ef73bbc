using IxroLix.ErrorManagement;

namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// Command to be sent by the host acknowledging receipt of the given response message
    /// </summary>
    public class CommandAcknowledgeMessage : Command
    {
        /// <summary>
        /// get the number of the message being acknowledged
        /// </summary>
        private byte _MessageNumberToAcknowledge;

        /// <summary>
        /// initialise a new instance of the CommandAcknowledgeMessage class
        /// </summary>
        /// <param name="MessageNumberToAcknowledge"></param>
        public CommandAcknowledgeMessage(byte MessageNumberToAcknowledge)
        {
            Guard.AgainstNull(MessageNumberToAcknowledge, "MessageNumberToAcknowledge");

            // Acknowledging 0x2F gives the frame 55 86 05 2F F1. The bytes sum to 512, which is 0
            // modulo 256.
            _MessageNumberToAcknowledge = MessageNumberToAcknowledge;
        }

        /// <summary>
        /// return the command type in respect to the message needed
        /// </summary>
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.ACKNOWLEDGE_MESSAGE; }
        }

        /// <summary>
        /// get command contents to be sent to the amplifier
        /// </summary>
        /// <returns></returns>
        public override byte[] GetCommandContents()
        {
            //ack the message
            return new byte[] { _MessageNumberToAcknowledge };
        }
    }
}
