using System;

namespace IxroLix.Hardware.ModernProtocol
{
    /// <summary>
    /// Decoded band report. Every field is taken from a fixed offset between 3 and 15, so the array
    /// needs at least 16 bytes.
    /// </summary>
    public class BandState
    {
        //Antenna shortcut keys
        public enum AntennaTypeEnum : int
        {
            /// <summary>
            /// The byte is cast without a check, so 0 or anything above 4 gives an unnamed
            /// AntennaTypeEnum value.
            /// </summary>
            Default = 1,
            Exact = 2,
            Narrow = 3,
            Wide = 4
        }

        /// <summary>
        /// Antenna shortcut selected by user
        /// </summary>
        public AntennaTypeEnum AntennaType { get; set; }

        /// <summary>
        /// antenna number
        /// </summary>
        public int SelectedAntennaNumber { get; set; }

        /// <summary>
        /// Band number
        /// </summary>
        public int SelectedBandNumber { get; set; }

        /// <summary>
        /// In VELDANIA 600S: 1.. 6, all other models: 1...7
        /// </summary>
        public int NumberOfSegmentsInBand { get; set; }

        /// <summary>
        /// current band segment
        /// </summary>
        public int CurrentBandSegment { get; set; }

        /// <summary>
        /// Lower band border, used for displaying visu-canvas
        /// </summary>
        public int LowBandBorderForVisualisation_1 { get; set; }

        /// <summary>
        /// Upper band border, used for displaying visu-canvas
        /// </summary>
        public int HighBandBorderForVisualisation_1 { get; set; }

        /// <summary>
        /// Handover
        /// </summary>
        public int LowBandBorderForVisualisation_2 { get; set; }

        /// <summary>
        /// Handover
        /// </summary>
        public int HighBandBorderForVisualisation_2 { get; set; }


        /// <summary>
        /// Antenna, band and segment numbers are single raw bytes (0 to 255). Each border joins two
        /// consecutive bytes into one value.
        /// </summary>
        public BandState(byte[] Amplifier_BandStatus_MessageData)
        {
            //Selected Antenna Number
            SelectedAntennaNumber = Amplifier_BandStatus_MessageData[3];

            //Selected Antenna Type
            AntennaType = (AntennaTypeEnum)Amplifier_BandStatus_MessageData[4];

            //Selected Band Number
            SelectedBandNumber = Amplifier_BandStatus_MessageData[5];

            //Number of segments in band
            NumberOfSegmentsInBand = Amplifier_BandStatus_MessageData[6];

            //Current Band Segment
            CurrentBandSegment = Amplifier_BandStatus_MessageData[7];

            //Lower Band Border - Handover
            LowBandBorderForVisualisation_1 = Utilities.CombineLowHighByte(Amplifier_BandStatus_MessageData[8], Amplifier_BandStatus_MessageData[9]);

            //Upper Band Border - Handover
            HighBandBorderForVisualisation_1 = Utilities.CombineLowHighByte(Amplifier_BandStatus_MessageData[10], Amplifier_BandStatus_MessageData[11]);

            //Lower Band Border
            LowBandBorderForVisualisation_2 = Utilities.CombineLowHighByte(Amplifier_BandStatus_MessageData[12], Amplifier_BandStatus_MessageData[13]);

            //Upper Band Border
            HighBandBorderForVisualisation_2 = Utilities.CombineLowHighByte(Amplifier_BandStatus_MessageData[14], Amplifier_BandStatus_MessageData[15]);



        }

    }
}
