using System;

namespace IxroLix.Hardware.ModernProtocol
{
    /// <summary>
    /// Decoded status report. Offsets run from 3 to 66, so the array needs at least 67 bytes.
    /// </summary>
    public class State
    {
        //status flags in byte 4
        private const byte FLAG_BIAS_CTRL = 0x80;
        private const byte FLAG_PwrOff_Request = 0x40;
        private const byte FLAG_Soft_PwrOff = 0x20;
        private const byte FLAG_PWRON_RS = 0x10;
        private const byte FLAG_PWRON_RMT = 0x08;
        private const byte FLAG_PWRON_BTN = 0x04;
        private const byte FLAG_PSU2_TEMPHI = 0x02;
        private const byte FLAG_PSU1_TEMPHI = 0x01;

        /// <summary>
        /// Each group spans all eight bits of one byte, so the same mask values repeat from group
        /// to group. A mask has meaning only together with the byte it is tested against.
        /// </summary>
        private const byte FLAG_Last_Com = 0x80;
        private const byte FLAG_ATAC_InProgress = 0x40;
        private const byte FLAG_ATAC_REQ = 0x20;
        private const byte FLAG_HV_ON = 0x10;
        private const byte FLAG_HV_MON = 0x08;
        private const byte FLAG_HV_CTRL = 0x04;
        private const byte FLAG_BIASEN = 0x02;
        private const byte FLAG_BIAS_MON = 0x01;

        private const byte FLAG_ORC_MON = 0x80;
        private const byte FLAG_OUTR = 0x40;
        private const byte FLAG_OUTR_CTRL = 0x20;
        private const byte FLAG_TX_ACCESS = 0x10;
        private const byte FLAG_INR = 0x08;
        private const byte FLAG_INR_CTRL = 0x04;
        private const byte FLAG_KEYIN = 0x02;
        private const byte FLAG_KEYIN_MON = 0x01;

        private const byte FLAG_WRN_DIS = 0x80;
        private const byte FLAG_SF_ERR_DIS = 0x40;
        private const byte FLAG_HF_ERR_DIS = 0x20;
        private const byte FLAG_I_LKG_MON = 0x10;
        private const byte FLAG_ASEL_TUN = 0x08;
        private const byte FLAG_ATU_TUN = 0x04;
        private const byte FLAG_LPF_TUN= 0x02;
        private const byte FLAG_ORC = 0x01;

        public enum AmplifierMode
        {
            /// <summary>
            /// Values 1 to 10 fit the high nibble of byte 3 that Mode is decoded from. 162 cannot
            /// come from that shift and is only set by the explicit check in the constructor.
            /// </summary>
            AmplifierReset=1, //set for 2s after amplifier reset
            InitMode=2, //5s after reset
            DebugMode=3,
            ServiceMode=4,
            StandBy=5,
            OperateRX=6,
            OperateTX=7,
            ATACProdecure=8,
            SystemParametersMenu = 9,
            TurnOffProcedure=10,
            ExraCoolingState=162 //0xA2
        }
        public AmplifierMode Mode { get; set; }

        /// <summary>
        /// Only one source is reported even when several flag bits are set; see the precedence in
        /// the constructor.
        /// </summary>
        public enum AmplifierPowerOnSource { Unknown=0, RS232=1,RemoteVoltage=2,PanelButton=3};
        public AmplifierPowerOnSource PowerOnSource { get; set; }

        //Main supply voltage
        // in [mV] at the point of 5V regulators input
        public int VCC5_mV { get; set; }

        //Vcc for logic 2,6V
        // in [V] at the point of 2V6 regulators input
        public float VCC26_V { get; set; }

        //Power consumption
        // in [W]
        public double PAM1DCPowerConsumption_W { get; set; }
        public double PAM2DCPowerConsumption_W { get; set; }

        // PAM Temp 
        // in [K]
        public int PAM1_Temp_K { get; set; }
        /// <summary>
        /// Computed on every read from PAM1_Temp_K, so it always matches the kelvin value.
        /// </summary>
        public double PAM1_Temp_DegC
        {
            get
            {
                return Hardware.Utilities.KelvinToCelsius(this.PAM1_Temp_K);
            }
        }
        public int PAM2_Temp_K { get; set; }
        public double PAM2_Temp_DegC
        {
            get
            {
                return Hardware.Utilities.KelvinToCelsius(this.PAM2_Temp_K);
            }
        }


        // System clock
        public Int64 SystemClock { get; set; }

        /// <summary>
        /// Input Power in Watts
        /// </summary>
        public double InputPower { get; set; }//in [W]

        /// <summary>
        /// equivalent value of forward power
        /// </summary>
        public double ForwardPower { get; set; }

        /// <summary>
        /// equivalent value of reflected power
        /// </summary>
        public int ReflectedPower { get; set; }

        /// <summary>
        /// SWR reported by the amplifier
        /// </summary>
        public double SWR { get; set; }

        /// <summary>
        /// Raw value in tenths, like the DC power values: raw 2500 gives 250.0.
        /// </summary>
        public double PAM1_DissipationPower { get; set; }
        public double PAM2_DissipationPower { get; set; }


        //unknown byte
        public int bdata { get;  set; }

        //zero in normal operation: Influence factor is zero, when both PAMs provide the same power proportion into combined power. 
        // Influence correction is active only in "Opr Tx" mode.
        public int Disbalance { get; set; }

        //HV values: in volts
        public  double HV1 { get; set; }
        public  double HV2 { get; set; }

        // in [A] at the main sense resistor
        public  double ID1 { get; set; }
        public  double ID2 { get; set; }

        // in [Hz]
        public  int CarrierFrequency { get; set; }

        // in [mV]
        public  int bias_1a { get; set; }
        public  int bias_1b { get; set; }
        public  int bias_1c { get; set; }
        public  int bias_1d { get; set; }
        public  int bias_2a { get; set; }
        public  int bias_2b { get; set; }
        public  int bias_2c { get; set; }
        public  int bias_2d { get; set; }
        /// <summary>
        /// This is 10·log10(forward/input) in dB. For example, 1000 W out and 50 W in gives about
        /// 13.0 dB. Only NaN (both powers 0) is mapped to 0. Zero forward power with nonzero input
        /// gives negative infinity, and zero input with nonzero forward gives positive infinity.
        /// Outside OperateTX, forward power is always 0.
        /// </summary>
        public double Gain { get {
                double g=System.Math.Log(this.ForwardPower / this.InputPower, 10) * 10;
                if (Double.IsNaN(g)) g = 0;
                return g;
            }

        }
        /// <summary>
        /// Scaling rules. Input and DC powers, dissipation, VCC26 and HV are in tenths. SWR is in
        /// hundredths (raw 150 gives 1.50). ID1 and ID2 are in thousandths (raw 2500 gives 2.5 A).
        /// VCC5, temperatures, carrier frequency, biases and the forward and reflected power (whole
        /// watts) are taken raw. Forward and reflected power are read only in OperateTX and are 0 in
        /// every other mode, whatever bytes 22 to 25 hold.
        /// </summary>
        public State(byte [] Amplifier_Status_MessageData)
        {
            //Amplifier operation Mode
            Mode = (AmplifierMode)(Amplifier_Status_MessageData[3] >> 4);
            // This check must follow the shift. 0xA2 >> 4 is 10, which would otherwise decode as
            // TurnOffProcedure.
            if (Amplifier_Status_MessageData[3] == (byte)AmplifierMode.ExraCoolingState) Mode=AmplifierMode.ExraCoolingState;

            //Check FLAGS VALUE
            byte FLAGS1 = Amplifier_Status_MessageData[4];
            // Precedence is panel button, then remote voltage, then RS232. With no bit set, the
            // source is Unknown.
            if ((FLAGS1 & FLAG_PWRON_BTN) == FLAG_PWRON_BTN) PowerOnSource = AmplifierPowerOnSource.PanelButton;
            else if ((FLAGS1 & FLAG_PWRON_RMT) == FLAG_PWRON_RMT) PowerOnSource = AmplifierPowerOnSource.RemoteVoltage;
            else if ((FLAGS1 & FLAG_PWRON_RS) == FLAG_PWRON_RS) PowerOnSource = AmplifierPowerOnSource.RS232;
            else PowerOnSource = AmplifierPowerOnSource.Unknown;

            //Power Supply Voltage
            VCC5_mV = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[36], Amplifier_Status_MessageData[37]);

            //Vcc for logic 2,6V
            VCC26_V = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[38], Amplifier_Status_MessageData[39]) / 10f;

            //DC Power consumption
            PAM1DCPowerConsumption_W = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[8], Amplifier_Status_MessageData[9]) / 10f;
            // Dividing by 10f yields a float before it widens to double, so raw 1234 is stored as
            // about 123.40000152, not exactly 123.4.
            PAM2DCPowerConsumption_W = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[10], Amplifier_Status_MessageData[11]) / 10f;

            //PAM outage temperature

            PAM1_Temp_K = Hardware.Utilities.CombineLowHighByte(Amplifier_Status_MessageData[16], Amplifier_Status_MessageData[17]);
            // Kept in kelvin as received. The Celsius properties convert on read.
            PAM2_Temp_K = Hardware.Utilities.CombineLowHighByte(Amplifier_Status_MessageData[18], Amplifier_Status_MessageData[19]);

            //Amplifier's system time
            Int64 SystemTimeHigh = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[12], Amplifier_Status_MessageData[13]);
            Int64 SystemTimeLow = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[14], Amplifier_Status_MessageData[15]);
            // Bytes 12 and 13 form the high word and bytes 14 and 15 the low word. For example,
            // high 1 and low 10 give 65546.
            SystemClock = (SystemTimeHigh * 65536) + SystemTimeLow;

            //Power Value for Input power 10x in Watts
            InputPower = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[20], Amplifier_Status_MessageData[21]) / 10f;

            //Power Value for Forward power in Watts
            if(Mode==AmplifierMode.OperateTX)ForwardPower=Utilities.CombineLowHighByte(Amplifier_Status_MessageData[22], Amplifier_Status_MessageData[23]);
            else ForwardPower = 0;

            //Power Value for Reflected Power
            if (Mode == AmplifierMode.OperateTX) ReflectedPower=Utilities.CombineLowHighByte(Amplifier_Status_MessageData[24],Amplifier_Status_MessageData[25]);
            else ReflectedPower = 0;

            // SWR
            SWR = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[26], Amplifier_Status_MessageData[27]) / 100.0;

            // Dissipation Power
            PAM1_DissipationPower = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[28], Amplifier_Status_MessageData[29]) / 10f;
            // Tenths, like PAM1: raw 875 gives 87.5.
            PAM2_DissipationPower = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[30], Amplifier_Status_MessageData[31]) / 10f;

            //Power Value for bdata (unknown byte)
            bdata = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[32], Amplifier_Status_MessageData[33]);

            //Power Value for Disbalance
            Disbalance = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[34], Amplifier_Status_MessageData[35]);

            //HV1
            HV1 = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[40], Amplifier_Status_MessageData[41]) / 10f;

            //HV2
            HV2 = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[42], Amplifier_Status_MessageData[43]) / 10f;

            //ID1 - in [A]
            ID1 = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[44], Amplifier_Status_MessageData[45]) / 1000f;

            //ID2 - in [A]
            ID2 = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[46], Amplifier_Status_MessageData[47]) / 1000f;

            //cf - Carrier frequency?
            CarrierFrequency = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[48], Amplifier_Status_MessageData[49]);

            //bias_1a
            bias_1a = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[50], Amplifier_Status_MessageData[51]);

            //bias_1b
            bias_1b = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[52], Amplifier_Status_MessageData[53]);

            //bias_1c
            bias_1c = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[54], Amplifier_Status_MessageData[55]);

            //bias_1d
            bias_1d = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[56], Amplifier_Status_MessageData[57]);

            //bias_2a
            bias_2a = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[58], Amplifier_Status_MessageData[59]);

            //bias_2b
            bias_2b = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[60], Amplifier_Status_MessageData[61]);

            //bias_2c
            bias_2c = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[62], Amplifier_Status_MessageData[63]);

            //bias_2d
            bias_2d = Utilities.CombineLowHighByte(Amplifier_Status_MessageData[64], Amplifier_Status_MessageData[65]);


            //Current Fault
            if (Amplifier_Status_MessageData[66] == 0xFF)
                CurrentFault = null;
            else
                CurrentFault = FaultManager.Instance.GetFault(Amplifier_Status_MessageData[66]);


        }

        /// <summary>
        /// Null when byte 66 is 0xFF. Otherwise FaultManager looks up the code held in that byte.
        /// </summary>
        public FaultCode CurrentFault { get; set; }
    }
}
