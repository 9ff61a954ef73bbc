/*
 * Drives the three logger interfaces over real UDP on the loopback address. Each test builds
 * RadioInfo XML packets, sends them to LoggerInterface.RadioInfoPort, and checks which packets
 * raise FrequencyChanged and with what values. Reports connects an interface, sends the packets,
 * waits for the first report and then disconnects. Listening asks the operating system's UDP
 * listener table whether the port is still bound.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IxroLix.Interfaces;
using IxroLix.Interfaces.DXLog;
using IxroLix.Interfaces.Logger32;
using IxroLix.Interfaces.N1MM;
using Xunit;

namespace VELDANIA.Tests.Interfaces
{
    /// <summary>
    /// The logger interfaces listening on the RadioInfo port, with the test sending the packets a
    /// logging program broadcasts to 127.0.0.1.
    /// </summary>
    public class LoggerInterfaceTests
    {
        [Fact]
        public void RadioInfoPacket_RaisesFrequencyChanged_WithTransmitFrequencyInHzAndRadio()
        {
            // Freq and TXFreq differ so the test shows which one is used: the expected 7050000 is
            // TXFreq 705000 times ten, not Freq.
            var reports = Reports(new N1MMPlusInterface(), RadioInfo("<app>N1MM</app>", "2", "1407400", "705000"));

            var report = Assert.Single(reports);
            Assert.Equal(2, report.RadioNumber);
            Assert.Equal(7050000, report.Frequency);
        }

        [Fact]
        public void PacketFromAnotherApp_IsIgnored_PacketNamingNoApp_IsAccepted()
        {
            // The first packet names another program and must be dropped; the second has no app
            // element at all and must be accepted.
            var reports = Reports(new DXLogInterface(),
                RadioInfo("<app>N1MM</app>", "1", "1407400", "1407400"),
                RadioInfo("", "1", "705000", "705000"));

            Assert.Equal(7050000, Assert.Single(reports).Frequency);
        }

        [Fact]
        public void MalformedPackets_AreIgnored()
        {
            // Only the third packet is well formed: the first is cut off before its closing tags,
            // and the second carries a decimal frequency that must not produce a report.
            var reports = Reports(new Logger32Interface(),
                "<RadioInfo><app>Logger32</app><RadioNr>1</RadioNr><TXFreq>1407400</TXFreq>",
                RadioInfo("<app>Logger32</app>", "1", "14.074", "14.074"),
                RadioInfo("<app>Logger32</app>", "1", "705000", "705000"));

            Assert.Equal(7050000, Assert.Single(reports).Frequency);
        }

        [Fact]
        public void Disconnect_StopsListeningOnThePort()
        {
            using (var logger = new N1MMPlusInterface())
            {
                logger.Connect();
                // The port must be bound after Connect, otherwise the False check below would pass
                // trivially.
                Assert.True(Listening());

                logger.Disconnect();

                Assert.False(Listening());
            }
        }

        private static bool Listening()
        {
            // Looks at every active UDP listener on the machine, so any other program bound to the
            // same port would also count.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Any(e => e.Port == LoggerInterface.RadioInfoPort);
        }

        private static string RadioInfo(string app, string radio, string freq, string txFreq)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><RadioInfo>" + app + "<RadioNr>" + radio + "</RadioNr><Freq>" +
                   freq + "</Freq><TXFreq>" + txFreq + "</TXFreq></RadioInfo>";
        }

        /// <summary>
        /// Connects the interface, sends the packets in order and returns the reports raised up to
        /// the first one: the packets are handled in order, so earlier ones have been dealt with by then.
        /// </summary>
        private static LoggerInterfaceFrequencyChangedEventArgs[] Reports(LoggerInterface logger, params string[] packets)
        {
            var reports = new List<LoggerInterfaceFrequencyChangedEventArgs>();
            using (var reported = new ManualResetEventSlim())
            using (logger)
            {
                // The handler may run on another thread than the test, hence the lock; Set wakes
                // the Wait below at the first report.
                logger.FrequencyChanged += (s, e) => { lock (reports) reports.Add(e); reported.Set(); };
                logger.Connect();
                using (var sender = new UdpClient())
                {
                    foreach (string packet in packets)
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(packet);
                        sender.Send(bytes, bytes.Length, "127.0.0.1", LoggerInterface.RadioInfoPort);
                    }
                }
                // Waits at most two seconds; if no packet is accepted, an empty array comes back
                // and Assert.Single fails.
                reported.Wait(2000);
                logger.Disconnect();
            }
            // The copy is taken under the handler's lock, so a report being added at the same
            // moment is not half-seen.
            lock (reports)
                return reports.ToArray();
        }
    }
}
