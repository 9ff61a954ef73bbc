using System;
using IxroLix.UI.Controls.VELDANIAIndicator;
using IxroLix.UI.Controls.VELDANIAMeter;
using IxroLix.UI.Controls.VELDANIAWarning;
using IxroLix.UI.Controls.VELDANIALabel;
using IxroLix.UI.Controls.VELDANIAPainter;
using IxroLix.UI.Controls.VELDANIAMessageDisplay;
using IxroLix.UI.Controls.VELDANIAButton;

namespace IxroLix.UI.ControlPanels.Style1
{
    partial class ControlPanel_Style1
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
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark1 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark2 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark3 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark4 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark5 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark6 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark7 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark8 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark9 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark10 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark11 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark12 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark13 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark tickMark14 = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlPanel_Style1));
			this.veldaniaWarning = new IxroLix.UI.Controls.VELDANIAWarning.VELDANIAWarning();
			this.btnPowerOnOff = new IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton();
			this.btnBandUp = new IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton();
			this.btnBandDown = new IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton();
			this.btnOperateStandby = new IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton();
			this.messageDisplay = new IxroLix.UI.Controls.VELDANIAMessageDisplay.VELDANIAMessageDisplay();
			this.lblGain = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblCarrierFrequency = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblBias1B = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblBias1A = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblPAM1DissipationPower = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblID1 = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblSWR = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblReflectedPower = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblForwardPower = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblPAM1DCPower = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblPAM1Temp = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblInputPower = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.indicatorTXRX = new IxroLix.UI.Controls.VELDANIAIndicator.VELDANIAIndicator();
			this.indicatorOperate = new IxroLix.UI.Controls.VELDANIAIndicator.VELDANIAIndicator();
			this.lblVCC26 = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblVCC5 = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblSystemClock = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.lblHV1 = new IxroLix.UI.Controls.VELDANIALabel.VELDANIALabel();
			this.meterReflectedPower = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter();
			this.meterPATemp = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter();
			this.meterForwardPower = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter();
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
			// lblGain
			// 
			this.lblGain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblGain.Label = "GAIN:";
			this.lblGain.LabelSectionWidth = 60;
			this.lblGain.Location = new System.Drawing.Point(2, 370);
			this.lblGain.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.lblGain.Name = "lblGain";
			this.lblGain.Size = new System.Drawing.Size(310, 26);
			this.lblGain.TabIndex = 194;
			// 
			// lblCarrierFrequency
			// 
			this.lblCarrierFrequency.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblCarrierFrequency.Label = "CARRIER FREQ:";
			this.lblCarrierFrequency.LabelSectionWidth = 60;
			this.lblCarrierFrequency.Location = new System.Drawing.Point(2, 342);
			this.lblCarrierFrequency.Name = "lblCarrierFrequency";
			this.lblCarrierFrequency.Size = new System.Drawing.Size(310, 26);
			this.lblCarrierFrequency.TabIndex = 193;
			// 
			// lblBias1B
			// 
			this.lblBias1B.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblBias1B.Label = "PA BIAS RIGHT:";
			this.lblBias1B.LabelSectionWidth = 60;
			this.lblBias1B.Location = new System.Drawing.Point(314, 426);
			this.lblBias1B.Name = "lblBias1B";
			this.lblBias1B.Size = new System.Drawing.Size(310, 26);
			this.lblBias1B.TabIndex = 192;
			// 
			// lblBias1A
			// 
			this.lblBias1A.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblBias1A.Label = "PA BIAS LEFT:";
			this.lblBias1A.LabelSectionWidth = 60;
			this.lblBias1A.Location = new System.Drawing.Point(314, 398);
			this.lblBias1A.Name = "lblBias1A";
			this.lblBias1A.Size = new System.Drawing.Size(310, 26);
			this.lblBias1A.TabIndex = 191;
			// 
			// lblPAM1DissipationPower
			// 
			this.lblPAM1DissipationPower.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblPAM1DissipationPower.Label = "PA DISSIPATED PWR:";
			this.lblPAM1DissipationPower.LabelSectionWidth = 60;
			this.lblPAM1DissipationPower.Location = new System.Drawing.Point(314, 370);
			this.lblPAM1DissipationPower.Name = "lblPAM1DissipationPower";
			this.lblPAM1DissipationPower.Size = new System.Drawing.Size(310, 26);
			this.lblPAM1DissipationPower.TabIndex = 190;
			// 
			// lblID1
			// 
			this.lblID1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblID1.Label = "PA DC CURRENT:";
			this.lblID1.LabelSectionWidth = 60;
			this.lblID1.Location = new System.Drawing.Point(314, 314);
			this.lblID1.Name = "lblID1";
			this.lblID1.Size = new System.Drawing.Size(310, 26);
			this.lblID1.TabIndex = 189;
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
			// lblReflectedPower
			// 
			this.lblReflectedPower.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblReflectedPower.Label = "REFLECTED POWER:";
			this.lblReflectedPower.LabelSectionWidth = 60;
			this.lblReflectedPower.Location = new System.Drawing.Point(2, 314);
			this.lblReflectedPower.Name = "lblReflectedPower";
			this.lblReflectedPower.Size = new System.Drawing.Size(310, 26);
			this.lblReflectedPower.TabIndex = 187;
			// 
			// lblForwardPower
			// 
			this.lblForwardPower.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblForwardPower.Label = "FORWARD POWER:";
			this.lblForwardPower.LabelSectionWidth = 60;
			this.lblForwardPower.Location = new System.Drawing.Point(2, 286);
			this.lblForwardPower.Name = "lblForwardPower";
			this.lblForwardPower.Size = new System.Drawing.Size(310, 26);
			this.lblForwardPower.TabIndex = 186;
			// 
			// lblPAM1DCPower
			// 
			this.lblPAM1DCPower.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblPAM1DCPower.Label = "PA DC POWER:";
			this.lblPAM1DCPower.LabelSectionWidth = 60;
			this.lblPAM1DCPower.Location = new System.Drawing.Point(314, 342);
			this.lblPAM1DCPower.Name = "lblPAM1DCPower";
			this.lblPAM1DCPower.Size = new System.Drawing.Size(310, 26);
			this.lblPAM1DCPower.TabIndex = 185;
			// 
			// lblPAM1Temp
			// 
			this.lblPAM1Temp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblPAM1Temp.Label = "PA TEMP:";
			this.lblPAM1Temp.LabelSectionWidth = 60;
			this.lblPAM1Temp.Location = new System.Drawing.Point(2, 454);
			this.lblPAM1Temp.Name = "lblPAM1Temp";
			this.lblPAM1Temp.Size = new System.Drawing.Size(310, 26);
			this.lblPAM1Temp.TabIndex = 184;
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
			this.indicatorTXRX.State = IxroLix.UI.Controls.VELDANIAIndicator.VELDANIAIndicator.IndicatorState.Green;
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
			// lblVCC26
			// 
			this.lblVCC26.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblVCC26.Label = "RELAY VOLTAGE:";
			this.lblVCC26.LabelSectionWidth = 60;
			this.lblVCC26.Location = new System.Drawing.Point(2, 426);
			this.lblVCC26.Name = "lblVCC26";
			this.lblVCC26.Size = new System.Drawing.Size(310, 26);
			this.lblVCC26.TabIndex = 180;
			// 
			// lblVCC5
			// 
			this.lblVCC5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblVCC5.Label = "VCC5:";
			this.lblVCC5.LabelSectionWidth = 60;
			this.lblVCC5.Location = new System.Drawing.Point(2, 398);
			this.lblVCC5.Name = "lblVCC5";
			this.lblVCC5.Size = new System.Drawing.Size(310, 26);
			this.lblVCC5.TabIndex = 179;
			// 
			// lblSystemClock
			// 
			this.lblSystemClock.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblSystemClock.Label = "WORKING TIME:";
			this.lblSystemClock.LabelSectionWidth = 60;
			this.lblSystemClock.Location = new System.Drawing.Point(314, 454);
			this.lblSystemClock.Name = "lblSystemClock";
			this.lblSystemClock.Size = new System.Drawing.Size(310, 26);
			this.lblSystemClock.TabIndex = 178;
			// 
			// lblHV1
			// 
			this.lblHV1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(165)))), ((int)(((byte)(86)))));
			this.lblHV1.Label = "PA DC VOLTAGE:";
			this.lblHV1.LabelSectionWidth = 60;
			this.lblHV1.Location = new System.Drawing.Point(314, 286);
			this.lblHV1.Name = "lblHV1";
			this.lblHV1.Size = new System.Drawing.Size(310, 26);
			this.lblHV1.TabIndex = 177;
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
			tickMark1.HideLowerTick = false;
			tickMark1.HideUpperTick = false;
			tickMark1.Location = 0;
			tickMark1.ShowLabel = true;
			tickMark2.HideLowerTick = false;
			tickMark2.HideUpperTick = false;
			tickMark2.Location = 75;
			tickMark2.ShowLabel = false;
			tickMark3.HideLowerTick = true;
			tickMark3.HideUpperTick = true;
			tickMark3.Location = 116;
			tickMark3.ShowLabel = false;
			tickMark4.HideLowerTick = true;
			tickMark4.HideUpperTick = true;
			tickMark4.Location = 150;
			tickMark4.ShowLabel = true;
			this.meterReflectedPower.TickMarks = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark[] {
        tickMark1,
        tickMark2,
        tickMark3,
        tickMark4};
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
			tickMark5.HideLowerTick = false;
			tickMark5.HideUpperTick = false;
			tickMark5.Location = 0;
			tickMark5.ShowLabel = true;
			tickMark6.HideLowerTick = false;
			tickMark6.HideUpperTick = false;
			tickMark6.Location = 50;
			tickMark6.ShowLabel = false;
			tickMark7.HideLowerTick = true;
			tickMark7.HideUpperTick = true;
			tickMark7.Location = 77;
			tickMark7.ShowLabel = false;
			tickMark8.HideLowerTick = true;
			tickMark8.HideUpperTick = true;
			tickMark8.Location = 100;
			tickMark8.ShowLabel = true;
			this.meterPATemp.TickMarks = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark[] {
        tickMark5,
        tickMark6,
        tickMark7,
        tickMark8};
			this.meterPATemp.Title = "PA TEMPERATURE";
			this.meterPATemp.Units = "°C";
			this.meterPATemp.Value = 0F;
			// 
			// meterForwardPower
			// 
			this.meterForwardPower.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.meterForwardPower.GreenColour = System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(232)))), ((int)(((byte)(55)))));
			this.meterForwardPower.Location = new System.Drawing.Point(2, 2);
			this.meterForwardPower.MaxValue = 700;
			this.meterForwardPower.Name = "meterForwardPower";
			this.meterForwardPower.NumberOfSegments = 54;
			this.meterForwardPower.PeakHoldEnabled = false;
			this.meterForwardPower.RedLevel = 46;
			this.meterForwardPower.Size = new System.Drawing.Size(622, 48);
			this.meterForwardPower.TabIndex = 174;
			tickMark9.HideLowerTick = false;
			tickMark9.HideUpperTick = false;
			tickMark9.Location = 0;
			tickMark9.ShowLabel = true;
			tickMark10.HideLowerTick = false;
			tickMark10.HideUpperTick = false;
			tickMark10.Location = 175;
			tickMark10.ShowLabel = false;
			tickMark11.HideLowerTick = false;
			tickMark11.HideUpperTick = false;
			tickMark11.Location = 350;
			tickMark11.ShowLabel = true;
			tickMark12.HideLowerTick = false;
			tickMark12.HideUpperTick = false;
			tickMark12.Location = 525;
			tickMark12.ShowLabel = false;
			tickMark13.HideLowerTick = true;
			tickMark13.HideUpperTick = true;
			tickMark13.Location = 600;
			tickMark13.ShowLabel = true;
			tickMark14.HideLowerTick = true;
			tickMark14.HideUpperTick = true;
			tickMark14.Location = 700;
			tickMark14.ShowLabel = true;
			this.meterForwardPower.TickMarks = new IxroLix.UI.Controls.VELDANIAMeter.VELDANIAMeter.TickMark[] {
        tickMark9,
        tickMark10,
        tickMark11,
        tickMark12,
        tickMark13,
        tickMark14};
			this.meterForwardPower.Title = "FORWARD POWER";
			this.meterForwardPower.Value = 0F;
			// 
			// ControlPanel_Style1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(12)))), ((int)(((byte)(12)))));
			this.ClientSize = new System.Drawing.Size(626, 482);
			this.Controls.Add(this.veldaniaWarning);
			this.Controls.Add(this.btnPowerOnOff);
			this.Controls.Add(this.btnBandUp);
			this.Controls.Add(this.btnBandDown);
			this.Controls.Add(this.btnOperateStandby);
			this.Controls.Add(this.messageDisplay);
			this.Controls.Add(this.lblGain);
			this.Controls.Add(this.lblCarrierFrequency);
			this.Controls.Add(this.lblBias1B);
			this.Controls.Add(this.lblBias1A);
			this.Controls.Add(this.lblPAM1DissipationPower);
			this.Controls.Add(this.lblID1);
			this.Controls.Add(this.lblSWR);
			this.Controls.Add(this.lblReflectedPower);
			this.Controls.Add(this.lblForwardPower);
			this.Controls.Add(this.lblPAM1DCPower);
			this.Controls.Add(this.lblPAM1Temp);
			this.Controls.Add(this.lblInputPower);
			this.Controls.Add(this.indicatorTXRX);
			this.Controls.Add(this.indicatorOperate);
			this.Controls.Add(this.lblVCC26);
			this.Controls.Add(this.lblVCC5);
			this.Controls.Add(this.lblSystemClock);
			this.Controls.Add(this.lblHV1);
			this.Controls.Add(this.meterReflectedPower);
			this.Controls.Add(this.meterPATemp);
			this.Controls.Add(this.meterForwardPower);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ControlPanel_Style1";
			this.Text = "VELDANIA Director Plus";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ControlPanel_Style1_FormClosed);
			this.Move += new System.EventHandler(this.ControlPanel_Style1_Move);
			this.ResumeLayout(false);

        }

        #endregion

        public ControlPanel_Style1()
        {
            InitializeComponent();

            _controller = Session.GetSession().Controller;
            _controller.StatusChanged += new EventHandler(Connection_StatusChangedHandler);
            _controller.BandStatusChanged += new EventHandler(Connection_BandStatusChangedHandler);
            _controller.Connected += new EventHandler(Controller_Connected);
            _controller.Connecting += new EventHandler(Controller_Connecting);
            _controller.Disconnecting += new EventHandler(Controller_Disconnecting);
            _controller.Disconnected += new EventHandler(Controller_Disconnected);

            ResetDisplay();
        }
        private IxroLix.UI.Controls.VELDANIAWarning.VELDANIAWarning veldaniaWarning;
        private IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton btnPowerOnOff;
        private IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton btnBandUp;
        private IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton btnBandDown;
        private IxroLix.UI.Controls.VELDANIAButton.VELDANIAButton btnOperateStandby;
        private VELDANIAMessageDisplay messageDisplay;
        private VELDANIALabel lblGain;
        private VELDANIALabel lblCarrierFrequency;
        private VELDANIALabel lblBias1B;
        private VELDANIALabel lblBias1A;
        private VELDANIALabel lblPAM1DissipationPower;
        private VELDANIALabel lblID1;
        private VELDANIALabel lblSWR;
        private VELDANIALabel lblReflectedPower;
        private VELDANIALabel lblForwardPower;
        private VELDANIALabel lblPAM1DCPower;
        private VELDANIALabel lblPAM1Temp;
        private VELDANIALabel lblInputPower;
        private VELDANIAIndicator indicatorTXRX;
        private VELDANIAIndicator indicatorOperate;
        private VELDANIALabel lblVCC26;
        private VELDANIALabel lblVCC5;
        private VELDANIALabel lblSystemClock;
        private VELDANIALabel lblHV1;
        private VELDANIAMeter meterReflectedPower;
        private VELDANIAMeter meterPATemp;
        private VELDANIAMeter meterForwardPower;
    }
}
