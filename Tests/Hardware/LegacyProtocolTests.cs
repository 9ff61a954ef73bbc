using IxroLix.Hardware;
using Xunit;

namespace VELDANIA.Tests.Hardware
{
    public class LegacyProtocolTests
    {
        [Fact]
        public void Model2000A_ConnectAndDisconnect_RaiseTheirEventsThroughTheLegacyConnection()
        {
            using (var link = new AmplifierLink(AmplifierType.VELDANIA2000A))
            {
                // The 2000A is driven through the legacy connection, not the modern framed
                // protocol.
                Assert.IsType<IxroLix.Hardware.LegacyProtocol.Connection>(link.Controller.Connection);

                link.Controller.Connect(link.Pty.SlaveName);
                // Nothing is answered and nothing is awaited, so the legacy connection connects
                // and raises its events before the call returns.
                Assert.True(link.Controller.Connection.IsConnected);
                link.Controller.Disconnect();

                Assert.Equal(new[] { "Connecting", "Connected", "Disconnecting", "Disconnected" }, link.Events);
                Assert.False(link.Controller.Connection.IsConnected);
            }
        }
    }
}
