using System.Linq;
using IxroLix.Hardware;
using IxroLix.Hardware.ModernProtocol;
using Xunit;
using static VELDANIA.Tests.Hardware.AmplifierLink;

namespace VELDANIA.Tests.Hardware
{
    /// <summary>
    /// AmplifierController for the modern-protocol models, with the test answering as the amplifier.
    /// </summary>
    public class ModernProtocolTests
    {
        /// <summary>
        /// Frames the controller sends: 0x55, message number, total length, body, checksum bringing
        /// the sum to 0 modulo 256.
        /// </summary>
        private const string RequestPcbVersions = "55-81-08-01-00-11-00-10";
        private const string TelemetryOff = "55-91-04-16";
        /// <summary>
        /// Acknowledgement of message 0x2F: 0x55+0x86+0x05+0x2F = 0x10F, so the checksum is 0xF1.
        /// </summary>
        private const string AckStatus = "55-86-05-2F-F1";

        [Fact]
        public void Connect_ModelAnswer_ChangesModelConnectsAndEnablesTelemetry()
        {
            using (var link = new AmplifierLink(AmplifierType.VELDANIA600S))
            {
                link.Controller.Connect(link.Pty.SlaveName);
                Assert.Equal(RequestPcbVersions, Hex(link.Pty.ReadAll()));

                // Byte 3 = 2 identifies a 1200S, so the 600S controller switches model before it
                // reports Connected.
                link.Pty.Write(Frame(0x11, 30, (3, 2)));

                Assert.True(link.WaitFor("Connected"));
                Assert.Equal(new[] { "Connecting", "ModelChanged", "Connected" }, link.Events);
                Assert.Equal(AmplifierType.VELDANIA1200S, link.Controller.AmplifierType);
                // The answer is acknowledged, then telemetry is switched on.
                Assert.Equal("55-86-05-11-0F-55-92-04-15", Hex(link.Pty.ReadAll()));
            }
        }

        [Fact]
        public void Connect_As1200S_To600S_ReportsTheDetectedModel()
        {
            // The tray program creates its modern-protocol controller as a 1200S.
            using (var link = new AmplifierLink(AmplifierType.VELDANIA1200S))
            {
                link.Controller.Connect(link.Pty.SlaveName);
                link.Pty.ReadAll();
                link.Pty.Write(Frame(0x11, 30, (3, 1)));

                Assert.True(link.WaitFor("Connected"));
                Assert.Equal(AmplifierType.VELDANIA600S, link.Controller.AmplifierType);
            }
        }

        [Fact]
        public void Connect_NoAnswer_TimesOutAfterFiveSecondsWithoutSending()
        {
            using (var link = new AmplifierLink(AmplifierType.VELDANIA600S))
            {
                link.Controller.Connect(link.Pty.SlaveName);
                Assert.Equal(RequestPcbVersions, Hex(link.Pty.ReadAll()));

                // Disconnected must not arrive within 4 s, but must arrive within the next 4 s,
                // which brackets the five-second timeout.
                Assert.False(link.WaitFor("Disconnected", 4000));
                Assert.True(link.WaitFor("ConnectionTimeout", 4000));
                // Disconnected is raised ahead of ConnectionTimeout.
                Assert.Equal(new[] { "Connecting", "Disconnected", "ConnectionTimeout" }, link.Events);
                // After a timeout nothing is written, not even telemetry off.
                Assert.Empty(link.Pty.ReadAll(300));
            }
        }

        [Fact]
        public void Disconnect_WhileConnecting_StopsTheConnectTimeout()
        {
            using (var link = new AmplifierLink(AmplifierType.VELDANIA600S))
            {
                link.Controller.Connect(link.Pty.SlaveName);
                link.Controller.Disconnect();

                // 5.5 s is past the five-second connect timeout, so a timer still running would
                // fire inside this wait.
                Assert.False(link.WaitFor("ConnectionTimeout", 5500));
                Assert.Equal(new[] { "Connecting", "Disconnecting", "Disconnected" }, link.Events);
            }
        }

        [Fact]
        public void Connect_StatusFrameAheadOfTheAnswerInOneRead_StillConnects()
        {
            using (var link = new AmplifierLink(AmplifierType.VELDANIA600S))
            {
                link.Controller.Connect(link.Pty.SlaveName);
                link.Pty.ReadAll();
                // Telemetry still on from an earlier session: a status frame comes with the answer.
                link.Pty.Write(Frame(0x2F, 68, (3, 0x50)).Concat(Frame(0x11, 30, (3, 1))).ToArray());

                Assert.True(link.WaitFor("Connected"));
            }
        }

        [Fact]
        public void StatusFrame_IsDecodedAndAcknowledged_AfterFrameWithBadChecksumIsSkipped()
        {
            using (var link = Connected())
            {
                var bad = Frame(0x2F, 68, (3, 0x50));
                // Only the checksum breaks; the length byte still says 68, so the good frame
                // starts right after it.
                bad[67]++;
                // OperateTX, PAM1 318 K, input 50.0 W, forward 1000 W, reflected 20 W, SWR 1.50, fault 13.
                var status = Frame(0x2F, 68, (3, 0x70), (16, 318), (20, 500), (22, 1000), (24, 20), (26, 150), (66, 13));
                link.Pty.Write(bad.Concat(status).ToArray());

                Assert.True(link.WaitFor("StatusChanged"));
                Assert.Equal(AckStatus, Hex(link.Pty.ReadAll()));
                // Exactly one event and one acknowledgement: the bad frame gets neither.
                Assert.Equal(1, link.Events.Count(e => e == "StatusChanged"));

                var state = link.Controller.ModernProtocolState;
                Assert.Equal(State.AmplifierMode.OperateTX, state.Mode);
                Assert.Equal(50.0, state.InputPower);
                // Offset 20 is in tenths of a watt (500 gives 50.0 W), offset 22 is in whole
                // watts, and offset 26 is in hundredths (150 gives SWR 1.50).
                Assert.Equal(1000, state.ForwardPower);
                Assert.Equal(20, state.ReflectedPower);
                Assert.Equal(1.5, state.SWR);
                // Offset 16 is in kelvin: 318 - 273.15 = 44.85 °C.
                Assert.Equal(44.85, state.PAM1_Temp_DegC, 2);
                // Fault code 13 at offset 66 decodes to this fault, which is a soft fault.
                Assert.Equal("PA LOAD SWR TOO HIGH", state.CurrentFault.Name);
                Assert.Equal(FaultSeverity.softfault, state.CurrentFault.Severity);
            }
        }

        [Fact]
        public void BandFrame_SplitAcrossTwoWrites_IsJoinedDecodedAndAcknowledged()
        {
            using (var link = Connected())
            {
                // Antenna 2, type 3 (Narrow), band 6, segment 3, then four 16-bit band borders in
                // kHz.
                var band = Frame(0x27, 17, (3, 2), (4, 3), (5, 6), (6, 6), (7, 3),
                    (8, 14000), (10, 14350), (12, 14100), (14, 14200));

                // The first 8 bytes end before the first border, so the frame is incomplete until
                // the rest arrives.
                link.Pty.Write(band.Take(8).ToArray());
                // Half a frame raises nothing within 200 ms.
                Assert.False(link.WaitFor("BandStatusChanged", 200));
                link.Pty.Write(band.Skip(8).ToArray());

                Assert.True(link.WaitFor("BandStatusChanged"));
                // Acknowledgement of 0x27: 0x55+0x86+0x05+0x27 = 0x107, so the checksum is 0xF9.
                Assert.Equal("55-86-05-27-F9", Hex(link.Pty.ReadAll()));

                var bandState = link.Controller.ModernProtocolBandState;
                Assert.Equal(2, bandState.SelectedAntennaNumber);
                Assert.Equal(BandState.AntennaTypeEnum.Narrow, bandState.AntennaType);
                Assert.Equal(6, bandState.SelectedBandNumber);
                Assert.Equal(3, bandState.CurrentBandSegment);
                Assert.Equal(new[] { 14000, 14350, 14100, 14200 }, new[] {
                    bandState.LowBandBorderForVisualisation_1, bandState.HighBandBorderForVisualisation_1,
                    bandState.LowBandBorderForVisualisation_2, bandState.HighBandBorderForVisualisation_2 });
            }
        }

        [Fact]
        public void Actions_WriteTheirFrames_AndFrequencyOutsideEveryBandWritesNothing()
        {
            using (var link = Connected())
            {
                var controller = link.Controller;
                controller.SetModeOperate();
                controller.SetModeStandby();
                controller.BandUp();
                controller.BandDown();
                controller.SetBandFromFrequency(14_074_000);
                // 2.5 MHz lies in no band, so nothing goes out between the band-6 frame and power
                // off.
                controller.SetBandFromFrequency(2_500_000);
                controller.PowerOff();

                Assert.Equal(string.Join("-",
                    "55-81-08-02-00-06-00-1A",   // operate
                    "55-81-08-02-00-05-00-1B",   // standby
                    "55-81-08-09-00-80-00-99",   // next band
                    "55-81-08-09-00-40-00-D9",   // previous band
                    "55-81-08-09-00-06-00-13",   // band 6 (14000-14350 kHz)
                    "55-81-08-02-00-0A-00-16"),  // power off
                    Hex(link.Pty.ReadAll()));
            }
        }

        [Fact]
        public void Disconnect_SendsTelemetryOffAndClosesThePort()
        {
            using (var link = Connected())
            {
                link.Controller.Disconnect();

                Assert.Equal(new[] { "Connecting", "Connected", "Disconnecting", "Disconnected" }, link.Events);
                Assert.False(link.Controller.Connection.IsConnected);
                // Telemetry off is written before the port is closed.
                Assert.Equal(TelemetryOff, Hex(link.Pty.ReadAll()));
            }
        }

        [Fact]
        public void TurnOffStatus_DisconnectsOnceFramesStopForOneSecond()
        {
            using (var link = Connected())
            {
                // Status byte 0xA0 is the turn-off state; 0x70 was OperateTX.
                var turnOff = Frame(0x2F, 68, (3, 0xA0));
                link.Pty.Write(turnOff);
                Assert.True(link.WaitFor("StatusChanged"));
                // 600 ms is short of the one-second quiet period.
                Assert.False(link.WaitFor("Disconnected", 600));

                // Another frame restarts the one-second wait.
                link.Pty.Write(turnOff);
                // 1.2 s have passed since the first frame, but only 0.6 s since the second, which
                // shows that the wait restarted.
                Assert.False(link.WaitFor("Disconnected", 600));

                Assert.True(link.WaitFor("Disconnected", 3000));
                Assert.False(link.Controller.Connection.IsConnected);
                // Each turn-off frame is acknowledged, and telemetry off follows when the
                // controller disconnects.
                Assert.Equal(AckStatus + "-" + AckStatus + "-" + TelemetryOff, Hex(link.Pty.ReadAll()));
            }
        }

        [Fact]
        public void TurnOffStatus_AfterReconnect_DisconnectsAgain()
        {
            using (var link = Connected())
            {
                var turnOff = Frame(0x2F, 68, (3, 0xA0));
                link.Pty.Write(turnOff);
                Assert.True(link.WaitFor("Disconnected", 3000));

                // Switched on again and reconnected, then turned off once more.
                link.Controller.Connect(link.Pty.SlaveName);
                // Drops the second PCB-versions request.
                link.Pty.ReadAll();
                link.Pty.Write(Frame(0x11, 30, (3, 1)));
                // A count of 2, because the first Connected is still in the event list.
                Assert.True(link.WaitFor("Connected", count: 2));
                link.Pty.Write(turnOff);

                // The turn-off watch must arm again on the new connection.
                Assert.True(link.WaitFor("Disconnected", 3000, 2));
            }
        }
    }
}
