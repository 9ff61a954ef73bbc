/*
 * Shows live readings from one shared amplifier controller and passes the operator's button
 * presses back to it. The constructor takes the controller from the session, subscribes to its six
 * events and calls ResetDisplay; FormClosed removes the same six handlers. Controller events may
 * arrive off the UI thread, so each handler first checks that the window handle exists and then
 * marshals onto the UI thread. There, UpdateStatus, UpdateBandStatus, ResetDisplay or
 * UpdateConnectedStateMessage change the controls. The form's last non-minimized position is
 * recorded on Move and written to the system configuration when the form closes.
 */
using System;
using System.Windows.Forms;
using IxroLix.Hardware;
using IxroLix.Hardware.ModernProtocol;
using IxroLix.Configuration;
using IxroLix.UI.Controls.VELDANIAMeter;
using IxroLix.UI.Controls.VELDANIAWarning;
using System.Drawing;
using IxroLix.UI.Controls.VELDANIAMessageDisplay;
using IxroLix.UI.Controls.VELDANIAButton;
using IxroLix.UI.Controls.VELDANIAIndicator;
using IxroLix.UI.Controls.VELDANIALabel;


namespace IxroLix.UI.ControlPanels.Style1
{

    public partial class ControlPanel_Style1 : Form
    {
        /* Private data members */
        private AmplifierController _controller = null;
        /// <summary>
        /// Last position seen while not minimized; it is saved on close. If no Move event has been
        /// raised it still holds the default point (0, 0), and that is what gets saved.
        /// </summary>
        private Point _CurrentLocation;

        /* Private methods */
        private delegate void ResetDisplayDelegate();
        /// <summary>
        /// Brings the whole panel into line with the current connection state. It is called from
        /// the constructor and, through Invoke, from the Connected and Disconnected handlers, so it
        /// always runs on the UI thread.
        /// </summary>
        private void ResetDisplay()
        {
            // Every control's Enabled uses the same test, so only the Connected state enables the
            // panel; Connecting, Disconnecting, Disconnected and any other state disable every
            // control.
            meterForwardPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            meterPATemp.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            meterReflectedPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblHV1.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblSystemClock.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblVCC5.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblVCC26.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            indicatorOperate.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            indicatorTXRX.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblInputPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblPAM1Temp.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblPAM1DCPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblForwardPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblReflectedPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblSWR.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblID1.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblPAM1DissipationPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblBias1A.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblBias1B.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblCarrierFrequency.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            lblGain.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            messageDisplay.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            btnOperateStandby.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            btnBandDown.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            btnBandUp.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            btnPowerOnOff.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
            veldaniaWarning.Enabled = (_controller.ConnectionState == ConnectionState.Connected);

            // Readings from an earlier connection are cleared: meters go to zero and text labels
            // go empty. The indicators and the warning text keep whatever they last showed.
            meterForwardPower.Value = 0;
            meterReflectedPower.Value = 0;
            meterPATemp.Value = 0;
            lblVCC5.Text = "";
            lblVCC26.Text = "";
            lblSystemClock.Text = "";
            lblPAM1DCPower.Text = "";
            lblPAM1Temp.Text = "";
            lblInputPower.Text = "";
            lblForwardPower.Text = "";
            lblReflectedPower.Text = "";
            lblSWR.Text = "";
            lblPAM1DissipationPower.Text = "";
            lblHV1.Text = "";
            lblID1.Text = "";
            lblCarrierFrequency.Text = "";
            lblBias1A.Text = "";
            lblBias1B.Text = "";
            lblGain.Text = "";


            // This runs after the enable pass, so the message line shows the state that was just
            // applied.
            UpdateConnectedStateMessage();

            // Setup meters and labels according to the used amplifier
            AmplifierController Controller = Session.GetSession().Controller;
            // Only the two listed amplifier types change the meter scales. For any other type the
            // meters keep their current settings, which are the designer values unless an earlier
            // call changed them.
            switch (Controller.AmplifierType)
            {
                case AmplifierType.VELDANIA600S:
                    {
                        DisplaySetupVELDANIA600S();
                        break;
                    }
                case AmplifierType.VELDANIA1200S:
                    {
                        DisplaySetupVELDANIA1200S();
                        break;
                    }
            }
        }
        /// <summary>
        /// Writes the connection state into the first message line; an unlisted state blanks it. It
        /// has the same void() shape as ResetDisplay, which is why the Connecting and Disconnecting
        /// handlers wrap it in ResetDisplayDelegate.
        /// </summary>
        private void UpdateConnectedStateMessage()
        {
            switch (_controller.ConnectionState)
            {
                case ConnectionState.Connected:
                    {
                        messageDisplay.MessageLine1 = "CONNECTED";
                        break;
                    }
                case ConnectionState.Connecting:
                    {
                        messageDisplay.MessageLine1 = "CONNECTING...";
                        break;
                    }
                case ConnectionState.Disconnected:
                    {
                        messageDisplay.MessageLine1 = "DISCONNECTED";
                        break;
                    }
                case ConnectionState.Disconnecting:
                    {
                        messageDisplay.MessageLine1 = "DISCONNECTING...";
                        break;
                    }
                default:
                    {
                        messageDisplay.MessageLine1 = "";
                        break;
                    }
            }
        }
        /// <summary>
        /// Sets the scales for the 600S. The forward and reflected values match the designer
        /// settings, so the panel looks the same before and after this call for that type.
        /// </summary>
        private void DisplaySetupVELDANIA600S()
        {
            //Forward Power
            meterForwardPower.MinValue = 0;
            meterForwardPower.MaxValue = 700;
            meterForwardPower.NumberOfSegments = 54;
            // The 600 W tick that follows hides both of its tick lines but still shows its label,
            // so it marks the value without a line.
            meterForwardPower.RedLevel = 46;
            meterForwardPower.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 175, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 350, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 525, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 600, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
                new VELDANIAMeter.TickMark() { Location = 700, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };

            //Reflected Power
            meterReflectedPower.MinValue = 0;
            meterReflectedPower.MaxValue = 150;
            meterReflectedPower.NumberOfSegments = 25;
            meterReflectedPower.RedLevel = 19;
            meterReflectedPower.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 75, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 116, ShowLabel = false, HideLowerTick = true, HideUpperTick = true },
                new VELDANIAMeter.TickMark() { Location = 150, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };

            //PA Temperature
            meterPATemp.NumberOfSegments = 25;
            // Peak hold is switched off again here, so the temperature meter never shows a held
            // maximum after a reset.
            meterPATemp.PeakHoldEnabled = false;
            meterPATemp.MinValue = 0;
            meterPATemp.MaxValue = 100;
            meterPATemp.RedLevel = 19;
            meterPATemp.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 50, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 77, ShowLabel = false, HideLowerTick = true, HideUpperTick = true },
                new VELDANIAMeter.TickMark() { Location = 100, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };
        }
        /// <summary>
        /// Sets the scales for the 1200S. The forward range is 1200 and the reflected range is 250,
        /// but the segment counts and red levels are the same as for the 600S. The red zone
        /// therefore starts at the same segment index, which now stands for a larger value. The
        /// temperature scale is identical for both types.
        /// </summary>
        private void DisplaySetupVELDANIA1200S()
        {
            //Forward Power
            meterForwardPower.MinValue = 0;
            meterForwardPower.MaxValue = 1200;
            meterForwardPower.NumberOfSegments = 54;
            meterForwardPower.RedLevel = 46;
            meterForwardPower.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 300, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 600, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 1000, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 1200, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };

            //Reflected Power
            meterReflectedPower.MinValue = 0;
            meterReflectedPower.MaxValue = 250;
            meterReflectedPower.NumberOfSegments = 25;
            meterReflectedPower.RedLevel = 19;
            meterReflectedPower.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 125, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 250, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };

            //PA Temperature
            meterPATemp.NumberOfSegments = 25;
            meterPATemp.PeakHoldEnabled = false;
            meterPATemp.MinValue = 0;
            meterPATemp.MaxValue = 100;
            meterPATemp.RedLevel = 19;
            meterPATemp.TickMarks = new VELDANIAMeter.TickMark[]
            {
                new VELDANIAMeter.TickMark() { Location = 0, ShowLabel = true, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 50, ShowLabel = false, HideLowerTick = false, HideUpperTick = false },
                new VELDANIAMeter.TickMark() { Location = 77, ShowLabel = false, HideLowerTick = true, HideUpperTick = true },
                new VELDANIAMeter.TickMark() { Location = 100, ShowLabel = true, HideLowerTick = true, HideUpperTick = true },
            };
        }

        private void ControlPanel_Style1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The position is stored as the panel's saved location and persisted right away, so
            // the next start can restore it.
            SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationX = _CurrentLocation.X;
            SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationY = _CurrentLocation.Y;
            SystemConfiguration.Instance.VELDANIAConfiguration.Save();

            // The controller outlives the panel, so its handlers are removed here
            _controller.StatusChanged -= new EventHandler(Connection_StatusChangedHandler);
            // Removing works with fresh delegate instances because delegates compare equal when
            // their target and method match.
            _controller.BandStatusChanged -= new EventHandler(Connection_BandStatusChangedHandler);
            _controller.Connected -= new EventHandler(Controller_Connected);
            _controller.Connecting -= new EventHandler(Controller_Connecting);
            _controller.Disconnecting -= new EventHandler(Controller_Disconnecting);
            _controller.Disconnected -= new EventHandler(Controller_Disconnected);
        }
        /// <summary>
        /// Records the position for the close handler. A minimized window does not report a usable
        /// restore position, so it is ignored and the last normal position is kept.
        /// </summary>
        private void ControlPanel_Style1_Move(object sender, EventArgs e)
        {
            // Store Location for next application start
            if (WindowState != FormWindowState.Minimized)
                _CurrentLocation = new Point(this.Location.X, this.Location.Y);
        }

        /* Controller Callbacks */
        private delegate void UpdateStatusDelegate(State Status);
        /// <summary>
        /// Typed delegates are needed so BeginInvoke can pass the state object through to the
        /// UI-thread method.
        /// </summary>
        private delegate void UpdateBandStatusDelegate(BandState Status);
        /// <summary>
        /// The IsHandleCreated guard skips events that arrive before the window exists, since
        /// BeginInvoke needs a handle. The controller's state is read on the raising thread and
        /// passed as an argument. EndInvoke then blocks that thread until UpdateStatus has
        /// finished, so this works like a synchronous call. Any exception from UpdateStatus, which
        /// EndInvoke rethrows, is discarded here.
        /// </summary>
        private void Connection_StatusChangedHandler(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            UpdateStatusDelegate del = new UpdateStatusDelegate(UpdateStatus);
            IAsyncResult ar = this.BeginInvoke(del, new object[] { ((AmplifierController)sender).ModernProtocolState });
            try
            {
                this.EndInvoke(ar);
            }
            catch (Exception)
            {
                //Do nothing
            }
        }
        /// <summary>
        /// Same pattern as the status handler, but for band state. The band range reaches the
        /// message line, and errors from UpdateBandStatus are discarded.
        /// </summary>
        private void Connection_BandStatusChangedHandler(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            UpdateBandStatusDelegate del = new UpdateBandStatusDelegate(UpdateBandStatus);
            IAsyncResult ar = this.BeginInvoke(del, new object[] { ((AmplifierController)sender).ModernProtocolBandState });
            try
            {
                this.EndInvoke(ar);
            }
            catch (Exception)
            {
                //Do nothing
            }
        }

        /// <summary>
        /// Invoke runs ResetDisplay synchronously on the UI thread, which enables all controls and
        /// applies the meter scales. Unlike the status handlers, exceptions here are not caught and
        /// reach the thread that raised the event.
        /// </summary>
        private void Controller_Connected(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            ResetDisplayDelegate del = new ResetDisplayDelegate(ResetDisplay);
            this.Invoke(del);
        }
        /// <summary>
        /// Only the message line changes, so controls keep their current enabled state while
        /// connecting.
        /// </summary>
        private void Controller_Connecting(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            ResetDisplayDelegate del = new ResetDisplayDelegate(UpdateConnectedStateMessage);
            this.Invoke(del);
        }
        /// <summary>
        /// ResetDisplay disables every control and clears every reading, because the state is no
        /// longer Connected.
        /// </summary>
        private void Controller_Disconnected(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            ResetDisplayDelegate del = new ResetDisplayDelegate(ResetDisplay);
            this.Invoke(del);
        }
        /// <summary>
        /// Only the message changes; controls stay enabled until Disconnected arrives.
        /// </summary>
        private void Controller_Disconnecting(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
                return;
            ResetDisplayDelegate del = new ResetDisplayDelegate(UpdateConnectedStateMessage);
            this.Invoke(del);
        }

        //
        // update the status display on the current thread.
        //
        private void UpdateBandStatus(BandState Status)
        {
            // Overwrites the connection message with the band range. For example, borders of 14000
            // and 14350 produce "14000 - 14350 kHz".
            messageDisplay.MessageLine1 = Status.LowBandBorderForVisualisation_1.ToString() + " - " +
                    Status.HighBandBorderForVisualisation_1.ToString() + " kHz";
        }
        /// <summary>
        /// Copies one status snapshot into every display control on the UI thread. Suspending
        /// layout groups the many property changes into one layout pass at the end.
        /// </summary>
        private void UpdateStatus(State Status)
        {
            this.SuspendLayout();
            // Forward power needs an explicit float cast and reflected power converts implicitly.
            // Temperature is rounded to whole degrees, so the meter and the label show the same
            // value.
            meterForwardPower.Value = (float)Status.ForwardPower;
            meterReflectedPower.Value = Status.ReflectedPower;
            meterPATemp.Value = (float)Math.Round(Status.PAM1_Temp_DegC, 0);
            // The reading is in millivolts. For example, 5123 becomes 5.123 and rounds to 5.1,
            // shown as "5.1 V".
            lblVCC5.Text = (Math.Round(Status.VCC5_mV / 1000.0f, 1)).ToString("0.0") + " V";
            // Rounded to whole volts.
            lblVCC26.Text = Math.Round(Status.VCC26_V, 0).ToString() + " V";
            // The clock value is in seconds; 90061 seconds shows as "1d 1h 1m 1s ". A value too
            // large for TimeSpan throws, and the calling handler discards that exception, so the
            // rest of this update is skipped.
            TimeSpan ts = TimeSpan.FromSeconds(Status.SystemClock);
            lblSystemClock.Text = ts.Days + "d " + ts.Hours + "h " + ts.Minutes + "m " + ts.Seconds + "s ";
            // Math.Round without a digit count uses round-half-to-even, so 412.5 W shows as 412 W
            // and 413.5 W as 414 W.
            lblPAM1DCPower.Text = Math.Round(Status.PAM1DCPowerConsumption_W).ToString() + " W";
            lblPAM1Temp.Text = Math.Round(Status.PAM1_Temp_DegC, 0).ToString() + " C";
            lblInputPower.Text = Status.InputPower.ToString() + " W";
            lblForwardPower.Text = Status.ForwardPower.ToString() + " W";
            lblReflectedPower.Text = Status.ReflectedPower.ToString() + " W";
            lblPAM1DissipationPower.Text = Math.Round(Status.PAM1_DissipationPower, 0).ToString() + " W";
            // Bias arrives in millivolts and is shown in volts to at most two decimals. ToString
            // has no format, so 2500 shows as "2.5 V", not "2.50 V".
            lblBias1A.Text = Math.Round(Status.bias_1a / 1000.0f, 2).ToString() + " V";
            lblBias1B.Text = Math.Round(Status.bias_1b / 1000.0f, 2).ToString() + " V";
            // The fixed "0.0" format always keeps one decimal, so 50 shows as "50.0 V".
            lblHV1.Text = Status.HV1.ToString("0.0") + " V";
            lblID1.Text = Math.Round(Status.ID1, 1).ToString("0.0") + " A";
            // While transmitting, a zero frequency does not overwrite the label, so the last
            // non-zero value stays. In every other mode the value is written as is, including
            // zero.
            if (Status.Mode == State.AmplifierMode.OperateTX)
            {
                if (Status.CarrierFrequency != 0)
                    lblCarrierFrequency.Text = Status.CarrierFrequency.ToString() + " Khz";
            }
            else
                lblCarrierFrequency.Text = Status.CarrierFrequency.ToString() + " Khz";
            lblGain.Text = Math.Round(Status.Gain, 1).ToString("0.0") + " dB";
            // While transmitting, zero or NaN SWR values are skipped and the previous text stays.
            // Outside transmit, the value is written unfiltered.
            if (Status.Mode == State.AmplifierMode.OperateTX)
            {
                if (Status.SWR != 0 && !(Double.IsNaN(Status.SWR)))
                    lblSWR.Text = Status.SWR.ToString();
            }
            else
                lblSWR.Text = Status.SWR.ToString();

            // With no current fault the warning returns to normal, which clears any fault text
            // from an earlier update.
            if (Status.CurrentFault == null)
            {
                this.veldaniaWarning.Mode = VELDANIAWarning.WarningMode.good;
                this.veldaniaWarning.Text = "AMPLIFIER NORMAL";
            }
            else
            {
                // Hard and soft faults show as critical; warnings and information show as
                // warnings. Any other severity keeps the previous mode, but the fault description
                // still replaces the text.
                switch (Status.CurrentFault.Severity)
                {
                    case FaultSeverity.hardfault:
                    case FaultSeverity.softfault:
                        {
                            this.veldaniaWarning.Mode = VELDANIAWarning.WarningMode.critical;
                            break;
                        }
                    case FaultSeverity.warning:
                    case FaultSeverity.information:
                        {
                            this.veldaniaWarning.Mode = VELDANIAWarning.WarningMode.warning;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                this.veldaniaWarning.Text = Status.CurrentFault.Description;
            }
            // Modes not listed here leave both indicators as they were.
            switch (Status.Mode)
            {
                case State.AmplifierMode.StandBy:
                    {
                        indicatorOperate.Text = "STANDBY";
                        indicatorOperate.State = VELDANIAIndicator.IndicatorState.Red;
                        indicatorTXRX.Text = "RX";
                        indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Green;
                        break;
                    }
                case State.AmplifierMode.OperateRX:
                    {
                        indicatorOperate.Text = "OPERATE";
                        indicatorOperate.State = VELDANIAIndicator.IndicatorState.Green;
                        indicatorTXRX.Text = "RX";
                        indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Green;
                        break;
                    }
                case State.AmplifierMode.OperateTX:
                    {
                        indicatorOperate.Text = "OPERATE";
                        indicatorOperate.State = VELDANIAIndicator.IndicatorState.Green;
                        indicatorTXRX.Text = "TX";
                        indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Red;
                        break;
                    }
                // This runs after the fault handling, so the shutdown warning replaces any fault
                // text set above. The buttons disabled here are enabled again only by a later
                // ResetDisplay while connected.
                case State.AmplifierMode.TurnOffProcedure:
                    {
                        indicatorOperate.Text = "SHUTDOWN";
                        indicatorOperate.State = VELDANIAIndicator.IndicatorState.Off;
                        indicatorTXRX.Text = "";
                        indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Off;
                        this.veldaniaWarning.Mode = VELDANIAWarning.WarningMode.warning;
                        this.veldaniaWarning.Text = "AMPLIFIER IS SHUTTING DOWN";
                        btnOperateStandby.Enabled = false;
                        btnBandDown.Enabled = false;
                        btnBandUp.Enabled = false;
                        btnPowerOnOff.Enabled = false;
                        break;
                    }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// The choice depends on the indicator text, which only UpdateStatus sets. Any text other
        /// than "STANDBY", including whatever is shown before the first status update, sends a
        /// standby request.
        /// </summary>
        private void btnOperateStandby_Click(object sender, EventArgs e)
        {
            if (indicatorOperate.Text == "STANDBY")
            {
                _controller.SetModeOperate();
            }
            else
            {
                _controller.SetModeStandby();
            }
        }

        /// <summary>
        /// Passes the request straight to the controller; the panel changes nothing itself.
        /// </summary>
        private void btnBandDown_Click(object sender, EventArgs e)
        {
            _controller.BandDown();
        }

        private void btnBandUp_Click(object sender, EventArgs e)
        {
            _controller.BandUp();
        }

        /// <summary>
        /// Only a Yes answer turns the amplifier off; No leaves everything unchanged.
        /// </summary>
        private void btnPowerOnOff_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to turn off the amplifier?", "Turn Off Amplifier", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                _controller.PowerOff();
            }
        }
    }
}
