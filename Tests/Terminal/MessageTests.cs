/*
 * Checks one frame's bytes: 0xAA+0x06+0x07+1+2+3 is 189, and the final 0x43 (67) brings the sum to
 * 256, zero modulo 256.
 */
using VELDANIA.Terminal.Communicator;
using Xunit;

namespace VELDANIA.Tests.Terminal
{
    public class MessageTests
    {
        [Fact]
        public void Frame_IsStartLengthPayloadAndChecksumSummingToZero()
        {
            byte[] frame = new Message(MessageCommand.TP_Data, new byte[] { 1, 2, 3 }).ToByteArray();
            Assert.Equal(new byte[] { 0xAA, 0x06, 0x07, 1, 2, 3, 0x43 }, frame);
        }
    }
}
