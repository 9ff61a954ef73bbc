using IxroLix.UI.Controls.VELDANIAButton;
using IxroLix.UI.Controls.VELDANIAIndicator;
using IxroLix.UI.Controls.VELDANIALabel;
using IxroLix.UI.Controls.VELDANIAMessageDisplay;
using IxroLix.UI.Controls.VELDANIAMeter;
using IxroLix.UI.Controls.VELDANIAWarning;

namespace IxroLix.UI.ControlPanels.Style2
{
	partial class ControlPanel_Style2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlPanel_Style2));
        	this.veldaniaWarning = new VELDANIAWarning();
        	this.btnPowerOnOff = new VELDANIAButton();
        	this.btnBandUp = new VELDANIAButton();
        	this.btnBandDown = new VELDANIAButton();
        	this.btnOperateStandby = new VELDANIAButton();
        	this.messageDisplay = new VELDANIAMessageDisplay();
        	this.lblSWR = new VELDANIALabel();
        	this.lblInputPower = new VELDANIALabel();
        	this.indicatorTXRX = new VELDANIAIndicator();
        	this.indicatorOperate = new VELDANIAIndicator();
        	this.meterReflectedPower = new VELDANIAMeter();
        	this.meterPATemp = new VELDANIAMeter();
        	this.meterForwardPower = new VELDANIAMeter();
        	this.SuspendLayout();
        	// 
        	// veldaniaWarning
        	// 
        	this.veldaniaWarning.Location = new System.Drawing.Point(2, 170);
        	this.veldaniaWarning.Name = "veldaniaWarning";
        	this.veldaniaWarning.Size = new System.Drawing.Size(622, 26);
        	this.veldaniaWarning.TabIndex = 200;
        	this.veldaniaWarning.Value = "AMPLIFIER NORMAL";
        	// 
        	// btnPowerOnOff
        	// 
        	this.btnPowerOnOff.Label = "POWER OFF";
        	this.btnPowerOnOff.Location = new System.Drawing.Point(504, 244);
        	this.btnPowerOnOff.Name = "btnPowerOnOff";
        	this.btnPowerOnOff.Size = new System.Drawing.Size(120, 40);
        	this.btnPowerOnOff.TabIndex = 199;
        	this.btnPowerOnOff.Click += new System.EventHandler(this.btnPowerOnOff_Click);
        	// 
        	// btnBandUp
        	// 
        	this.btnBandUp.Label = "BAND UP";
        	this.btnBandUp.Location = new System.Drawing.Point(210, 244);
        	this.btnBandUp.Name = "btnBandUp";
        	this.btnBandUp.Size = new System.Drawing.Size(102, 40);
        	this.btnBandUp.TabIndex = 198;
        	this.btnBandUp.Click += new System.EventHandler(this.btnBandUp_Click);
        	// 
        	// btnBandDown
        	// 
        	this.btnBandDown.Label = "BAND DN";
        	this.btnBandDown.Location = new System.Drawing.Point(106, 244);
        	this.btnBandDown.Name = "btnBandDown";
        	this.btnBandDown.Size = new System.Drawing.Size(102, 40);
        	this.btnBandDown.TabIndex = 197;
        	this.btnBandDown.Click += new System.EventHandler(this.btnBandDown_Click);
        	// 
        	// btnOperateStandby
        	// 
        	this.btnOperateStandby.Label = "OPR/STB";
        	this.btnOperateStandby.Location = new System.Drawing.Point(2, 244);
        	this.btnOperateStandby.Name = "btnOperateStandby";
        	this.btnOperateStandby.Size = new System.Drawing.Size(102, 40);
        	this.btnOperateStandby.TabIndex = 196;
        	this.btnOperateStandby.Click += new System.EventHandler(this.btnOperateStandby_Click);
        	// 
        	// messageDisplay
        	// 
        	this.messageDisplay.Location = new System.Drawing.Point(2, 130);
        	this.messageDisplay.MessageLine1 = "NOT CONNECTED";
        	this.messageDisplay.Name = "messageDisplay";
        	this.messageDisplay.Size = new System.Drawing.Size(622, 40);
        	this.messageDisplay.TabIndex = 195;
        	// 
        	// lblSWR
        	// 
        	this.lblSWR.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
        	this.lblSWR.Label = "SWR:";
        	this.lblSWR.LabelSectionWidth = 60;
        	this.lblSWR.Location = new System.Drawing.Point(2, 102);
        	this.lblSWR.Name = "lblSWR";
        	this.lblSWR.Size = new System.Drawing.Size(310, 26);
        	this.lblSWR.TabIndex = 188;
        	// 
        	// lblInputPower
        	// 
        	this.lblInputPower.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
        	this.lblInputPower.Label = "INPUT POWER:";
        	this.lblInputPower.LabelSectionWidth = 60;
        	this.lblInputPower.Location = new System.Drawing.Point(314, 102);
        	this.lblInputPower.Name = "lblInputPower";
        	this.lblInputPower.Size = new System.Drawing.Size(310, 26);
        	this.lblInputPower.TabIndex = 183;
        	// 
        	// indicatorTXRX
        	// 
        	this.indicatorTXRX.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
        	this.indicatorTXRX.Label = "RX";
        	this.indicatorTXRX.Location = new System.Drawing.Point(158, 198);
        	this.indicatorTXRX.Name = "indicatorTXRX";
        	this.indicatorTXRX.Size = new System.Drawing.Size(154, 44);
        	this.indicatorTXRX.State = VELDANIAIndicator.IndicatorState.Green;
        	this.indicatorTXRX.TabIndex = 182;
        	// 
        	// indicatorOperate
        	// 
        	this.indicatorOperate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
        	this.indicatorOperate.Label = "OPERATE";
        	this.indicatorOperate.Location = new System.Drawing.Point(2, 198);
        	this.indicatorOperate.Name = "indicatorOperate";
        	this.indicatorOperate.Size = new System.Drawing.Size(154, 44);
        	this.indicatorOperate.TabIndex = 181;
        	// 
        	// meterReflectedPower
        	// 
        	this.meterReflectedPower.GreenColour = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(223)))), ((int)(((byte)(108)))));
        	this.meterReflectedPower.Location = new System.Drawing.Point(314, 52);
        	this.meterReflectedPower.MaxValue = 150;
        	this.meterReflectedPower.Name = "meterReflectedPower";
        	this.meterReflectedPower.NumberOfSegments = 25;
        	this.meterReflectedPower.PeakHoldEnabled = false;
        	this.meterReflectedPower.RedLevel = 19;
        	this.meterReflectedPower.Size = new System.Drawing.Size(310, 48);
        	this.meterReflectedPower.TabIndex = 176;
        	VELDANIAMeter.TickMark tickMark4 = new VELDANIAMeter.TickMark();
        	tickMark4.HideLowerTick = false;
        	tickMark4.HideUpperTick = false;
        	tickMark4.Location = 0;
        	tickMark4.ShowLabel = true;
        	VELDANIAMeter.TickMark tickMark5 = new VELDANIAMeter.TickMark();
        	tickMark5.HideLowerTick = false;
        	tickMark5.HideUpperTick = false;
        	tickMark5.Location = 75;
        	tickMark5.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark6 = new VELDANIAMeter.TickMark();
        	tickMark6.HideLowerTick = true;
        	tickMark6.HideUpperTick = true;
        	tickMark6.Location = 116;
        	tickMark6.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark7 = new VELDANIAMeter.TickMark();
        	tickMark7.HideLowerTick = true;
        	tickMark7.HideUpperTick = true;
        	tickMark7.Location = 150;
        	tickMark7.ShowLabel = true;
        	this.meterReflectedPower.TickMarks = new VELDANIAMeter.TickMark[] {
        	        tickMark4,
        	        tickMark5,
        	        tickMark6,
        	        tickMark7};
        	this.meterReflectedPower.Title = "REFLECTED POWER";
        	this.meterReflectedPower.Value = 0F;
        	// 
        	// meterPATemp
        	// 
        	this.meterPATemp.DecayEnabled = false;
        	this.meterPATemp.GreenColour = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(165)))), ((int)(((byte)(31)))));
        	this.meterPATemp.Location = new System.Drawing.Point(2, 52);
        	this.meterPATemp.Name = "meterPATemp";
        	this.meterPATemp.NumberOfSegments = 25;
        	this.meterPATemp.PeakHoldEnabled = false;
        	this.meterPATemp.RedLevel = 19;
        	this.meterPATemp.Size = new System.Drawing.Size(310, 48);
        	this.meterPATemp.TabIndex = 175;
        	VELDANIAMeter.TickMark tickMark8 = new VELDANIAMeter.TickMark();
        	tickMark8.HideLowerTick = false;
        	tickMark8.HideUpperTick = false;
        	tickMark8.Location = 0;
        	tickMark8.ShowLabel = true;
        	VELDANIAMeter.TickMark tickMark9 = new VELDANIAMeter.TickMark();
        	tickMark9.HideLowerTick = false;
        	tickMark9.HideUpperTick = false;
        	tickMark9.Location = 50;
        	tickMark9.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark10 = new VELDANIAMeter.TickMark();
        	tickMark10.HideLowerTick = true;
        	tickMark10.HideUpperTick = true;
        	tickMark10.Location = 77;
        	tickMark10.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark11 = new VELDANIAMeter.TickMark();
        	tickMark11.HideLowerTick = true;
        	tickMark11.HideUpperTick = true;
        	tickMark11.Location = 100;
        	tickMark11.ShowLabel = true;
        	this.meterPATemp.TickMarks = new VELDANIAMeter.TickMark[] {
        	        tickMark8,
        	        tickMark9,
        	        tickMark10,
        	        tickMark11};
        	this.meterPATemp.Title = "PA TEMPERATURE";
        	this.meterPATemp.Units = "°C";
        	this.meterPATemp.Value = 0F;
        	// 
        	// meterForwardPower
        	// 
        	this.meterForwardPower.GreenColour = System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(232)))), ((int)(((byte)(55)))));
        	this.meterForwardPower.Location = new System.Drawing.Point(2, 2);
        	this.meterForwardPower.MaxValue = 700;
        	this.meterForwardPower.Name = "meterForwardPower";
        	this.meterForwardPower.NumberOfSegments = 54;
        	this.meterForwardPower.PeakHoldEnabled = false;
        	this.meterForwardPower.RedLevel = 46;
        	this.meterForwardPower.Size = new System.Drawing.Size(622, 48);
        	this.meterForwardPower.TabIndex = 174;
        	VELDANIAMeter.TickMark tickMark12 = new VELDANIAMeter.TickMark();
        	tickMark12.HideLowerTick = false;
        	tickMark12.HideUpperTick = false;
        	tickMark12.Location = 0;
        	tickMark12.ShowLabel = true;
        	VELDANIAMeter.TickMark tickMark13 = new VELDANIAMeter.TickMark();
        	tickMark13.HideLowerTick = false;
        	tickMark13.HideUpperTick = false;
        	tickMark13.Location = 175;
        	tickMark13.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark14 = new VELDANIAMeter.TickMark();
        	tickMark14.HideLowerTick = false;
        	tickMark14.HideUpperTick = false;
        	tickMark14.Location = 350;
        	tickMark14.ShowLabel = true;
        	VELDANIAMeter.TickMark tickMark15 = new VELDANIAMeter.TickMark();
        	tickMark15.HideLowerTick = false;
        	tickMark15.HideUpperTick = false;
        	tickMark15.Location = 525;
        	tickMark15.ShowLabel = false;
        	VELDANIAMeter.TickMark tickMark16 = new VELDANIAMeter.TickMark();
        	tickMark16.HideLowerTick = true;
        	tickMark16.HideUpperTick = true;
        	tickMark16.Location = 600;
        	tickMark16.ShowLabel = true;
        	VELDANIAMeter.TickMark tickMark17 = new VELDANIAMeter.TickMark();
        	tickMark17.HideLowerTick = true;
        	tickMark17.HideUpperTick = true;
        	tickMark17.Location = 700;
        	tickMark17.ShowLabel = true;
        	this.meterForwardPower.TickMarks = new VELDANIAMeter.TickMark[] {
        	        tickMark12,
        	        tickMark13,
        	        tickMark14,
        	        tickMark15,
        	        tickMark16,
        	        tickMark17};
        	this.meterForwardPower.Title = "FORWARD POWER";
        	this.meterForwardPower.Value = 0F;
        	// 
        	// ControlPanel_Style2
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        	this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(12)))), ((int)(((byte)(12)))));
        	this.ClientSize = new System.Drawing.Size(626, 286);
        	this.Controls.Add(this.veldaniaWarning);
        	this.Controls.Add(this.btnPowerOnOff);
        	this.Controls.Add(this.btnBandUp);
        	this.Controls.Add(this.btnBandDown);
        	this.Controls.Add(this.btnOperateStandby);
        	this.Controls.Add(this.messageDisplay);
        	this.Controls.Add(this.lblSWR);
        	this.Controls.Add(this.lblInputPower);
        	this.Controls.Add(this.indicatorTXRX);
        	this.Controls.Add(this.indicatorOperate);
        	this.Controls.Add(this.meterReflectedPower);
        	this.Controls.Add(this.meterPATemp);
        	this.Controls.Add(this.meterForwardPower);
        	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        	this.MaximizeBox = false;
        	this.Name = "ControlPanel_Style2";
        	this.Text = "VELDANIA Director Plus";
        	this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ControlPanel_Style2_FormClosed);
        	this.Move += new System.EventHandler(this.ControlPanel_Style2_Move);
        	this.ResumeLayout(false);
        }
        
        #endregion
        
        private VELDANIAWarning veldaniaWarning;
        private VELDANIAButton btnPowerOnOff;
        private VELDANIAButton btnBandUp;
        private VELDANIAButton btnBandDown;
        private VELDANIAButton btnOperateStandby;
        private VELDANIAMessageDisplay messageDisplay;
        private VELDANIALabel lblSWR;
        private VELDANIALabel lblInputPower;
        private VELDANIAIndicator indicatorTXRX;
        private VELDANIAIndicator indicatorOperate;
        private VELDANIAMeter meterReflectedPower;
        private VELDANIAMeter meterPATemp;
        private VELDANIAMeter meterForwardPower;
    }
}
