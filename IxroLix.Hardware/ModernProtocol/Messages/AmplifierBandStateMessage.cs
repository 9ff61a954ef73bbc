/*
 * Wraps a received band-state message and decodes it into a BandState during construction; the
 * frame needs at least 16 bytes, as BandState reads index 15.
 */
namespace IxroLix.Hardware.ModernProtocol.Messages
{
    class AmplifierBandStateMessage : AmplifierMessage
    {
        public BandState state { get; set; }


        public AmplifierBandStateMessage(byte[] MessageData)
            : base(MessageData)
        {
            DecodeMessageData();
        }

        /// <summary>
        /// decode the message content
        /// </summary>
        private void DecodeMessageData()
        {
            state = new BandState(MessageData);
        }
    }
}
