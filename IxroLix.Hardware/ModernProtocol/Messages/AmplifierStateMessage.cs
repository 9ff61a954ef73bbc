/*
 * Wraps a received status message and decodes it into a State during construction; the frame needs
 * at least 67 bytes, as State reads index 66.
 */
namespace IxroLix.Hardware.ModernProtocol.Messages
{
    public class AmplifierStateMessage : AmplifierMessage
    {
        public State state { get; set; }


        public AmplifierStateMessage(byte[] MessageData)
            : base(MessageData)
        {
            DecodeMessageData();
        }

        /// <summary>
        /// decode the message contents
        /// </summary>
        private void DecodeMessageData()
        {
            state = new State(MessageData);
        }
    }
}
