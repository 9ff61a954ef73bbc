using System;
using System.Reflection;
using System.Windows.Forms;
using IxroLix;
using IxroLix.Hardware;
using IxroLix.UI.ControlPanels.Style1;
using IxroLix.UI.ControlPanels.Style2;
using IxroLix.UI.Controls.VELDANIAIndicator;
using IxroLix.UI.Controls.VELDANIALabel;
using IxroLix.UI.Controls.VELDANIAMessageDisplay;
using IxroLix.UI.Controls.VELDANIAWarning;
using VELDANIA.Tests.Hardware;
using Xunit;
using static VELDANIA.Tests.Hardware.AmplifierLink;

namespace VELDANIA.Tests.DirectorPlus
{
    /// <summary>
    /// The two control panels on a controller connected over a pty: the test sends the amplifier's
    /// status frames, the panel's own handlers update it, and the test reads its controls.
    /// </summary>
    [Collection("Director Plus")]
    public class ControlPanelTests
    {
        private const byte NoFault = 0xFF;

        [Fact]
        public void Style1_SoftFaultWhileTransmitting_ShowsCriticalWarningTxAndReadings()
        {
            using (var link = Connected())
            using (var panel = Open(() => new ControlPanel_Style1(), link.Controller))
            {
                Assert.Equal("CONNECTED", Find<VELDANIAMessageDisplay>(panel, "messageDisplay").MessageLine1);
                var txrx = Find<VELDANIAIndicator>(panel, "indicatorTXRX");

                // OperateTX, forward 1000 W, SWR 1.50, fault 13 (PA LOAD SWR TOO HIGH, a soft fault).
                link.Pty.Write(Frame(0x2F, 68, (3, 0x70), (22, 1000), (26, 150), (66, 13)));

                Assert.True(Pump(() => txrx.Text == "TX"));
                var warning = Find<VELDANIAWarning>(panel, "veldaniaWarning");
                Assert.Equal(VELDANIAWarning.WarningMode.critical, warning.Mode);
                Assert.Equal("PA LOAD SWR TOO HIGH", warning.Text);
                Assert.Equal(VELDANIAIndicator.IndicatorState.Red, txrx.State);
                Assert.Equal("OPERATE", Find<VELDANIAIndicator>(panel, "indicatorOperate").Text);
                Assert.Equal("1000 W", Find<VELDANIALabel>(panel, "lblForwardPower").Text);
                Assert.Equal("1.5", Find<VELDANIALabel>(panel, "lblSWR").Text);
            }
        }

        [Fact]
        public void Style2_WarningInStandby_ShowsAmberWarning_AndOperateButtonRequestsOperate()
        {
            using (var link = Connected())
            using (var panel = Open(() => new ControlPanel_Style2(), link.Controller))
            {
                var operate = Find<VELDANIAIndicator>(panel, "indicatorOperate");
                var warning = Find<VELDANIAWarning>(panel, "veldaniaWarning");

                // StandBy, input 25.0 W, fault 4 (REFLECTED POWER WARNING, a warning).
                link.Pty.Write(Frame(0x2F, 68, (3, 0x50), (20, 250), (66, 4)));

                Assert.True(Pump(() => operate.Text == "STANDBY"));
                Assert.Equal(VELDANIAIndicator.IndicatorState.Red, operate.State);
                Assert.Equal(VELDANIAWarning.WarningMode.warning, warning.Mode);
                Assert.Equal("REFLECTED POWER WARNING", warning.Text);
                Assert.Equal("25 W", Find<VELDANIALabel>(panel, "lblInputPower").Text);

                // No fault clears the warning.
                link.Pty.Write(Frame(0x2F, 68, (3, 0x50), (66, NoFault)));
                Assert.True(Pump(() => warning.Mode == VELDANIAWarning.WarningMode.good));
                Assert.Equal("AMPLIFIER NORMAL", warning.Text);

                // The button reads STANDBY on the indicator, so it asks for operate.
                link.Pty.ReadAll();
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Find<Control>(panel, "btnOperateStandby"), new object[] { EventArgs.Empty });
                Assert.Equal("55-81-08-02-00-06-00-1A", Hex(link.Pty.ReadAll()));
            }
        }

        [Fact]
        public void Style1_BandUpPressedTwiceQuickly_SendsNextBandTwice()
        {
            using (var link = Connected())
            using (var panel = Open(() => new ControlPanel_Style1(), link.Controller))
            {
                link.Pty.ReadAll();
                // Down, up, then the second press as the window system reports it: a double-click.
                var button = Find<Control>(panel, "btnBandUp");
                foreach (int msg in new[] { 0x201, 0x202, 0x203, 0x202 })
                    typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(button, new object[] { Message.Create(button.Handle, msg, (IntPtr)(msg == 0x202 ? 0 : 1), (IntPtr)0x00050005) });

                const string NextBand = "55-81-08-09-00-80-00-99";
                Assert.Equal(NextBand + "-" + NextBand, Hex(link.Pty.ReadAll()));
            }
        }

        /// <summary>
        /// Gives the session the connected controller (it has no public way to take one), then
        /// builds and shows the panel, which reads the controller from the session.
        /// </summary>
        private static Form Open(Func<Form> create, AmplifierController controller)
        {
            typeof(Session).GetField("_Controller", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Session.GetSession(), controller);
            var panel = create();
            panel.Show();
            return panel;
        }

        private static T Find<T>(Form panel, string name) where T : Control
        {
            return (T)panel.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The panel's handlers run on this thread's message queue: pumps it until done (at most
        /// 3 s).
        /// </summary>
        private static bool Pump(Func<bool> done)
        {
            var deadline = DateTime.Now.AddSeconds(3);
            while (!done() && DateTime.Now < deadline)
                Application.DoEvents();
            return done();
        }
    }
}
