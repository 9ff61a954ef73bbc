using System;

namespace IxroLix.Hardware.ModernProtocol
{
    /// <summary>
    /// reported amplifier hardware information
    /// </summary>
    public class HardwareInfo
    {
        /// <summary>
        /// get reported amplifier type/model
        /// </summary>
        public AmplifierType AmplifierType { get; internal set; }

        /// <summary>
        /// firmware version reported by the amplifier
        /// </summary>
        public string FirmwareVersion
        {
            // Built high byte first: bytes 4 and 5 holding 7 and 2 give "2.7". Each part is a
            // plain decimal from 0 to 255, with no zero padding.
            get; internal set;
        }

        /// <summary>
        /// processor version reported by the amplifier
        /// </summary>
        public string CPUVersion
        {
            // Uses the same high.low layout as FirmwareVersion, read from bytes 7 and 6.
            get; internal set;
        }

        /// <summary>
        /// interface board version
        /// </summary>
        public string PCBInterfaceAVersion { get; internal set; }

        /// <summary>
        /// interface board version
        /// </summary>
        public string PCBInterfaceBVersion { get; internal set; }

        /// <summary>
        /// ATU modem version
        /// </summary>
        public string PCBATUModemVersion { get; internal set; }

        /// <summary>
        /// bootloader version
        /// </summary>
        public string BootloaderVersion { get; internal set; }

        /// <summary>
        /// amplifier's serial number
        /// </summary>
        public string SerialNumber { get; internal set; }

        /// <summary>
        /// amplifier fault count
        /// </summary>
        public int HardFaultCount { get; internal set; }
        
        /// <summary>
        /// Reads fixed offsets 3 to 28, so the array needs at least 29 bytes or indexing throws.
        /// The model byte is cast without a range check, so an unlisted value becomes an unnamed
        /// AmplifierType. The serial number is twelve single-byte characters from bytes 16 to 27,
        /// kept as they are, including any zero bytes. HardFaultCount comes from one byte, so it is
        /// 0 to 255.
        /// </summary>
        public HardwareInfo(byte[] Amplifier_HardwareInfo_MessageData)
        {

            //Selected Amplifier
            this.AmplifierType = (AmplifierType)Amplifier_HardwareInfo_MessageData[3];
            //Firmware version
            FirmwareVersion = Amplifier_HardwareInfo_MessageData[5].ToString() + "." + Amplifier_HardwareInfo_MessageData[4].ToString();
            //CPU Version
            CPUVersion = Amplifier_HardwareInfo_MessageData[7].ToString() + "." + Amplifier_HardwareInfo_MessageData[6].ToString();
            //PCB Interface A Version
            PCBInterfaceAVersion = Amplifier_HardwareInfo_MessageData[9].ToString() + "." + Amplifier_HardwareInfo_MessageData[8].ToString();
            //PCB Interface B Version
            PCBInterfaceBVersion = Amplifier_HardwareInfo_MessageData[11].ToString() + "." + Amplifier_HardwareInfo_MessageData[10].ToString();
            //PCB ATU Modem
            PCBATUModemVersion = Amplifier_HardwareInfo_MessageData[13].ToString() + "." + Amplifier_HardwareInfo_MessageData[12].ToString();
            //Bootlader version
            BootloaderVersion = Amplifier_HardwareInfo_MessageData[15].ToString() + "." + Amplifier_HardwareInfo_MessageData[14].ToString();
            //Serial number
            SerialNumber = ((Char)Amplifier_HardwareInfo_MessageData[16]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[17]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[18]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[19]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[20]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[21]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[22]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[23]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[24]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[25]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[26]).ToString() +
                ((Char)Amplifier_HardwareInfo_MessageData[27]).ToString();
            //Hard fault count
            HardFaultCount = Amplifier_HardwareInfo_MessageData[28];
        }
    }


}
