/*
 * Shows live amplifier status from the session's shared AmplifierController and sends
 * operate/standby, band and power-off commands back to it. The constructor subscribes to six
 * controller events and calls ResetDisplay. FormClosed saves the last non-minimized window
 * position and removes those same subscriptions. Connection events run ResetDisplay or
 * UpdateConnectedStateMessage on the UI thread through Invoke. Status and band events pass a
 * snapshot of controller state to UpdateStatus or UpdateBandStatus with BeginInvoke, then wait for
 * it with EndInvoke. ResetDisplay gates every control on the Connected state and picks meter
 * scales by amplifier type; UpdateStatus then fills the meters, labels, warning and indicators
 * from each State.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.Configuration;
using IxroLix.Hardware;

using IxroLix.Hardware.ModernProtocol;
using IxroLix.UI.Controls.VELDANIAIndicator;
using IxroLix.UI.Controls.VELDANIAMeter;
using IxroLix.UI.Controls.VELDANIAWarning;

namespace IxroLix.UI.ControlPanels.Style2
{
    /// <summary>
    /// Compact control panel for the amplifier.
    /// </summary>
    public partial class ControlPanel_Style2 : Form
    {
        /// <summary>
        /// Read once from the session in the constructor. Every handler and command uses it, and
        /// FormClosed must unsubscribe from this same instance for the removals to match.
        /// </summary>
        private AmplifierController _controller;
        /// <summary>
        /// Holds the last position seen while not minimized, and FormClosed persists it. If no
        /// qualifying Move event has arrived, it keeps Point's default of (0,0).
        /// </summary>
        private Point _CurrentLocation;

        public ControlPanel_Style2()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

           	// Associate the connection's status changed event with a local handler to perform repaints
        	_controller = Session.GetSession().Controller;
        	// Each subscription added here has a matching removal in
        	// ControlPanel_Style2_FormClosed. Adding an event here without removing it there
        	// leaves the closed form attached to the controller.
        	_controller.StatusChanged += Connection_StatusChangedHandler;
        	_controller.BandStatusChanged += Connection_BandStatusChangedHandler;
            _controller.Connected += Controller_Connected;
            _controller.Connecting += Controller_Connecting;
            _controller.Disconnecting += Controller_Disconnecting;          
            _controller.Disconnected += Controller_Disconnected;

        	// Runs before the window handle exists, so the first display is set directly from
        	// whatever connection state the controller already has.
        	ResetDisplay();
        }

    	/// <summary>
    	/// Controls are enabled only in the Connected state, so Connecting and Disconnecting leave
    	/// them disabled as well. It then clears the meters and labels, writes the connection
    	/// message and reapplies the meter scales. Connected and Disconnected both come through
    	/// here, so this is the only place that re-enables the buttons after a shutdown disables
    	/// them.
    	/// </summary>
    	private void ResetDisplay()
    	{
    		// Enable the controls only while connected
    		meterForwardPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		meterPATemp.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		meterReflectedPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		indicatorOperate.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		indicatorTXRX.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		lblInputPower.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		lblSWR.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		messageDisplay.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		btnOperateStandby.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		btnBandDown.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		btnBandUp.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		btnPowerOnOff.Enabled = (_controller.ConnectionState == ConnectionState.Connected);
    		veldaniaWarning.Enabled = (_controller.ConnectionState == ConnectionState.Connected);

    		// Clear any existing meter displays
    		meterForwardPower.Value = 0;
    		meterReflectedPower.Value = 0;
    		meterPATemp.Value = 0;
    		lblInputPower.Text = "";
    		lblSWR.Text = "";
    	
    		UpdateConnectedStateMessage();
    		AmplifierController controller = Session.GetSession().Controller;
    		// Amplifier types other than these two keep whatever meter scales were last applied,
    		// which at first are the designer values (the same as the 600S setup).
    		switch (controller.AmplifierType)
    		{
    			case (AmplifierType.VELDANIA600S):
    				DisplaySetupVELDANIA600S();
    				break;
    			case (AmplifierType.VELDANIA1200S):
    				DisplaySetupVELDANIA1200S();
    				break;
    		}
    	}

    	/// <summary>
    	/// Writes only MessageLine1, and any unlisted state blanks it. UpdateBandStatus writes the
    	/// same line, so a band update replaces this connection text.
    	/// </summary>
    	void UpdateConnectedStateMessage()
    	{
    		// Just display the state of the connection in the message box for this UI
    		switch (_controller.ConnectionState)
    		{
    			case (ConnectionState.Connected):
    				messageDisplay.MessageLine1 = "CONNECTED";
    				break;
    			case (ConnectionState.Connecting):
    				messageDisplay.MessageLine1 = "CONNECTING...";
    				break;
    			case (ConnectionState.Disconnected):
    				messageDisplay.MessageLine1 = "DISCONNECTED";
    				break;
    			case (ConnectionState.Disconnecting):
    				messageDisplay.MessageLine1 = "DISCONNECTING...";
    				break;
    			default:
    				messageDisplay.MessageLine1 = "";
    				break;
    		}
    	}
    	
    	/// <summary>
    	/// Forward power ticks at 175, 350 and 525 split 0–700 into quarters, with 600 and 700
    	/// labelled. These values repeat the designer's, so a scale change for this model must be
    	/// made in both places.
    	/// </summary>
    	void DisplaySetupVELDANIA600S()
    	{
    		// Forward power 0-700
    		meterForwardPower.MinValue = 0;
    		meterForwardPower.MaxValue = 700;
    		meterForwardPower.NumberOfSegments = 54;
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

    		// Reflected power 0-150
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
    		
    		// PA Temperature 0-100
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
    	
    	/// <summary>
    	/// Forward power ticks at 300 and 600 are quarters of 1200, with 1000 and 1200 labelled.
    	/// The reflected power tick at 125 is half of 250. The PA temperature scale is the same as
    	/// the 600S one.
    	/// </summary>
    	void DisplaySetupVELDANIA1200S()
    	{
    		// Forward power 0-1200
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

    		// Reflected power 0-250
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
    		
    		// PA Temperature 0-100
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
    	
        void ControlPanel_Style2_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Saves the stored position rather than Location, so closing while minimized still
            // records where the window was before it was minimized.
            SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationX = _CurrentLocation.X;
            SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationY = _CurrentLocation.Y;
            SystemConfiguration.Instance.VELDANIAConfiguration.Save();

            // The controller outlives the panel, so its handlers are removed here
            _controller.StatusChanged -= Connection_StatusChangedHandler;
            _controller.BandStatusChanged -= Connection_BandStatusChangedHandler;
            _controller.Connected -= Controller_Connected;
            _controller.Connecting -= Controller_Connecting;
            _controller.Disconnecting -= Controller_Disconnecting;
            _controller.Disconnected -= Controller_Disconnected;
        }

		/// <summary>
		/// A minimized form's Location is not where it will be restored, so those positions are
		/// skipped.
		/// </summary>
		void ControlPanel_Style2_Move(object sender, EventArgs e)
        {
            // Only update our store of the form position if not mimimized
            if (WindowState != FormWindowState.Minimized)
            {
                _CurrentLocation = new Point(Location.X, Location.Y);
            }
        }

        private void Connection_StatusChangedHandler(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle. Events that arrive before the form is shown or
            // after its handle is gone are dropped.
            if (IsHandleCreated == false)
                return;

            UpdateStatusDelegate del = new UpdateStatusDelegate(UpdateStatus);
        	// The state is read on the raising thread and passed as the argument, so UpdateStatus
        	// sees the value from the time of the event. EndInvoke then blocks the raising thread
        	// until the UI update finishes. Any exception from UpdateStatus or from the wait is
        	// caught and ignored.
        	IAsyncResult res = BeginInvoke(del, new object[] {(((AmplifierController)sender).ModernProtocolState)});
			try
			{
				EndInvoke(res);
			}
			catch (Exception)
			{
				// We must have closed before we needed to handle this
			}
        }

        private void Connection_BandStatusChangedHandler(object sender, EventArgs e)
        {
            if (IsHandleCreated == false)
                return;

            UpdateBandStatusDelegate del = new UpdateBandStatusDelegate(UpdateBandStatus);
        	// Follows the same pattern as the status handler, with the band state passed to
        	// UpdateBandStatus.
        	IAsyncResult res = BeginInvoke(del, new object[] {(((AmplifierController)sender).ModernProtocolBandState)});
			try
			{
				EndInvoke(res);
			}
			catch (Exception)
			{
				// We must have closed before we needed to handle this
			}
        }

        /// <summary>
        /// A full reset on connect enables the controls, zeroes the meters and applies the scales
        /// for the amplifier type now reported.
        /// </summary>
        private void Controller_Connected(object sender, EventArgs e)
        {
            if (IsHandleCreated == false)
                return;

            ResetDisplayDelegate del = ResetDisplay;
            // Unlike the status handlers, this Invoke is not wrapped. An exception from
            // ResetDisplay is rethrown on the thread that raised Connected.
            Invoke(del);
        }

        private void Controller_Connecting(object sender, EventArgs e)
        {
            if (IsHandleCreated == false)
                return;

            // Only the message changes while connecting; the enabled state of the controls stays
            // as the last reset left it.
            ResetDisplayDelegate del = UpdateConnectedStateMessage;
            Invoke(del);
        }

        private void Controller_Disconnected(object sender, EventArgs e)
        {
            if (IsHandleCreated == false)
                return;

            // A full reset on disconnect disables every control and clears the meters.
            ResetDisplayDelegate del = ResetDisplay;
            Invoke(del);
        }

        private void Controller_Disconnecting(object sender, EventArgs e)
        {
            if (IsHandleCreated == false)
                return;

            // Like Connecting, this only updates the message text.
            ResetDisplayDelegate del = UpdateConnectedStateMessage;
            Invoke(del);
        }

        // Set up the interface to support asynchronous messages from the connector
		private delegate void ResetDisplayDelegate();

		/// <summary>
		/// Both update delegates take one state object, which the handlers read from the controller
		/// and pass through BeginInvoke.
		/// </summary>
		private delegate void UpdateStatusDelegate(State Status);

		private delegate void UpdateBandStatusDelegate(BandState Status);
        
        /// <summary>
        /// Shows the current band limits. Invoked on the UI thread.
        /// </summary>
        private void UpdateBandStatus(BandState Status)
        {
        	// Replaces the connection message. For example, band borders of 14000 and 14350
        	// display as "14000 - 14350 kHz".
        	messageDisplay.MessageLine1 = Status.LowBandBorderForVisualisation_1.ToString() + " - " + Status.HighBandBorderForVisualisation_1.ToString() + " kHz";
        }
       
        /// <summary>
        /// Refreshes the meters, labels and indicators from the amplifier state.
        /// Invoked on the UI thread.
        /// </summary>
        private void UpdateStatus(State Status)
        {
        	// Turn off updates into the fields as we're going to change all of them
        	// This will reduce flickering caused by partial object redraws
        	this.SuspendLayout();
        	
        	// Power
        	meterForwardPower.Value = (float)Status.ForwardPower;
        	// Whole-degree rounding uses Math.Round's default to-even mode: 41.6 shows as 42, and
        	// 42.5 also shows as 42.
        	meterReflectedPower.Value = Status.ReflectedPower;
        	meterPATemp.Value = (float)Math.Round(Status.PAM1_Temp_DegC, 0);
        	lblInputPower.Text = Status.InputPower.ToString() + " W";
        	
        	// SWR - while transmitting only show valid readings
        	if (Status.Mode == State.AmplifierMode.OperateTX)
        	{
        		// During transmit, a reading of 0 or NaN keeps the last displayed SWR. In any
        		// other mode, the value is shown as it is, including 0 or NaN.
        		if ( (Status.SWR != 0) && (!double.IsNaN(Status.SWR)) )
        		{
        			lblSWR.Text = Status.SWR.ToString();
        		}
        		// else maintain last displayed value until a valid reading arrives
        	}
        	else
        	{
        		lblSWR.Text = Status.SWR.ToString();
        	}
        	
        	// Error Status
        	if (Status.CurrentFault == null)
        	{
        		// With no current fault, both the mode and the text go back to normal.
        		veldaniaWarning.Mode = VELDANIAWarning.WarningMode.good;
        		veldaniaWarning.Text = "AMPLIFIER NORMAL";
        	}
        	else
        	{
        		// A severity other than these leaves the warning mode from the previous
        		// update in place, while the text below still changes.
        		switch(Status.CurrentFault.Severity)
        		{
        			case (FaultSeverity.information):
  					case (FaultSeverity.warning):
  						veldaniaWarning.Mode = VELDANIAWarning.WarningMode.warning;
  						break;
  					case (FaultSeverity.softfault):
  					case (FaultSeverity.hardfault):
  						veldaniaWarning.Mode = VELDANIAWarning.WarningMode.critical;
  						break;
   				}
   				// The fault description is shown whatever its severity.
   				veldaniaWarning.Text = Status.CurrentFault.Description;
        	}
        	
        	// Operate State
        	switch(Status.Mode)
        	{
        		// Modes not listed here leave both indicators as the previous update set them.
        		case(State.AmplifierMode.StandBy):
        			indicatorOperate.Text = "STANDBY";
    				indicatorOperate.State = VELDANIAIndicator.IndicatorState.Red;
        			indicatorTXRX.Text = "RX";
    				indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Green;
        			break;
        		case(State.AmplifierMode.OperateRX):
            		indicatorOperate.Text = "OPERATE";
            		indicatorOperate.State = VELDANIAIndicator.IndicatorState.Green;
    				indicatorTXRX.Text = "RX";
    				indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Green;
        			break;
        		case(State.AmplifierMode.OperateTX):
            		indicatorOperate.Text = "OPERATE";
            		indicatorOperate.State = VELDANIAIndicator.IndicatorState.Green;
					indicatorTXRX.Text = "TX";
					indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Red;
        			break;
       			// Replaces the fault warning set above with a shutdown message and disables the
       			// four command buttons. They stay disabled until a Connected or Disconnected event
       			// runs ResetDisplay.
       			case(State.AmplifierMode.TurnOffProcedure):
        			indicatorOperate.Text = "SHUTDOWN";
    				indicatorOperate.State = VELDANIAIndicator.IndicatorState.Off;
        			indicatorTXRX.Text = "";
    				indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Off;
    				veldaniaWarning.Mode = VELDANIAWarning.WarningMode.warning;
    				veldaniaWarning.Text = "AMPLIFIER IS SHUTTING DOWN";
    				btnOperateStandby.Enabled = false;
    				btnBandDown.Enabled = false;
    				btnBandUp.Enabled = false;
    				btnPowerOnOff.Enabled = false;
        			break;
        	}
        	
        	// Resume updates
        	this.ResumeLayout();
        }
        
        void btnOperateStandby_Click(object sender, EventArgs e)
        {
        	// The toggle direction comes from the indicator's displayed text. Only "STANDBY" sends
        	// SetModeOperate; any other text sends SetModeStandby.
        	if (indicatorOperate.Text == "STANDBY")
    		{
    			_controller.SetModeOperate();
    		}
    		else
    		{
    			_controller.SetModeStandby();
    		}
        }

        void btnBandDown_Click(object sender, EventArgs e)
        {
        	// The panel does not change the display itself; the new band limits appear only when
        	// BandStatusChanged fires.
        	_controller.BandDown();
        }

        void btnBandUp_Click(object sender, EventArgs e)
        {
        	_controller.BandUp();
        }

        void btnPowerOnOff_Click(object sender, EventArgs e)
        {
        	// PowerOff is sent only when the user answers Yes; No leaves the amplifier running.
        	DialogResult Result = MessageBox.Show("Are you sure you want to turn off the amplifier?", "Turn Off Amplifier", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        	if (Result == DialogResult.Yes)
        	{
       			_controller.PowerOff();
       		}
        }
    }
}
