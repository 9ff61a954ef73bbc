using System;
using System.Linq;
using System.Text;

using IxroLix.ErrorManagement;

namespace IxroLix.Hardware.ModernProtocol
{
    /// <summary>
    /// class responsible for handling incoming messages from the amplifier and providing access to their content
    /// </summary>
    public class AmplifierMessage : AmplifierMessageBase
    {
        #region Constants
        /// <summary>
        /// byte that indicates the start of a binary message
        /// </summary>
        public const byte MESSAGE_START = 0x55;
        #endregion

        #region Members
        /// <summary>
        /// the full contents of this message
        /// </summary>
        private byte[] _MessageData;
        #endregion

        #region Constructors
        /// <summary>
        /// initialise a new AmplifierMessage with the given message bytes
        /// </summary>
        /// <param name="MessageData"></param>
        public AmplifierMessage(byte[] MessageData)
        {
            // Only null is rejected here. An empty or one-byte array is accepted, but then
            // MessageNumber and MessageType throw when read.
            Guard.AgainstNull(MessageData, "MessageData");

            // The caller's array is kept by reference, not copied. Later changes to it show
            // through MessageData and every property derived from it.
            _MessageData = MessageData;
        }
        #endregion

        #region Methods
        /// <summary>
        /// return a string representation of the message that we have received in human readable form
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            foreach(byte b in _MessageData)
            {
                // Each byte becomes two uppercase hex digits followed by " - ". For example,
                // {0x55, 0x2F} gives "55 - 2F - " with a trailing separator, and an empty message
                // gives "".
                result.Append(b.ToString("X2") + " - ");
            }

            return result.ToString();
        }

        #endregion


        #region Properties
        /// <summary>
        /// get the full message data
        /// </summary>
        public byte[] MessageData
        {
            get
            {
                // Returns the held array itself, so writes by the caller alter this message.
                return _MessageData;
            }
        }
        /// <summary>
        /// get the message Number/Type
        /// </summary>
        public byte MessageNumber
        {
            // Byte 1 holds the message number. The decoders in State, BandState and HardwareInfo
            // start their fields at byte 3.
            get { return _MessageData[1]; }
        }

        /// <summary>
        /// get the message Number/Type
        /// </summary>
        public MessageTypeEnum MessageType
        {
            // The cast does no validation. A number not listed below yields an unnamed enum value,
            // so a switch on it needs a default branch.
            get { return ((MessageTypeEnum)MessageNumber); }
        }
        #endregion

        #region Enums
        /// <summary>
        /// supported reply messages
        /// </summary>
        public enum MessageTypeEnum
        {
            /// <summary>
            /// reply to the wrong received message
            /// </summary>
            REPLY_TO_THE_WRONG_RECEIVED_MESSAGE = 0x01,
            /// <summary>
            /// Request for Specific message
            /// </summary>
            REQUEST_FOR_SPECIFIC_MESSAGE = 0x02,

            /// <summary>
            /// Amplifier PCB versions
            /// </summary>
            AMPLIFIER_PCB_VERSIONS = 0x11,
            /// <summary>
            /// Amplifier Settings
            /// </summary>
            AMPLIFIER_SETTINGS = 0x12,
            /// <summary>
            /// Amplifier serial number
            /// </summary>
            AMPLIFIER_SERIAL_NUMBER = 0x13,
            /// <summary>
            /// EEPROM user callsign
            /// </summary>
            EEPROM_USER_CALLSIGN = 0x14,
            /// <summary>
            /// ATU parameters
            /// </summary>
            ATU_PARAMETERS = 0x16,
            /// <summary>
            /// Antenna selector parameters
            /// </summary>
            ANTENNA_SELECTOR_PARAMETERS = 0x17,
            /// <summary>
            /// EEPROM antenna names
            /// </summary>
            EEPROM_ANTENNA_NAMES = 0x18,
            /// <summary>
            /// Transistor bias voltages
            /// </summary>
            TRANSISTOR_BIAS_VOLTAGES = 0x19,
            /// <summary>
            /// Error code
            /// </summary>
            ERROR_CODE = 0x21,
            /// <summary>
            /// Amplifier parameters
            /// </summary>
            AMPLIFIER_PARAMETERS = 0x23,
            /// <summary>
            /// Amplifier power values
            /// </summary>
            AMPLIFIER_POWER_VALUES = 0x24,
            /// <summary>
            /// voltages/currents/carrier frequency
            /// </summary>
            VOLTAGES_CURRENTS_CARRIER_FREQUENCY = 0x25,
            /// <summary>
            /// Bias voltages
            /// </summary>
            BIAS_VOLTAGES = 0x26,
            /// <summary>
            /// Antenna number, selected band, band borders
            /// </summary>
            ANTENNA_NUMBER_SELECTED_BAND_BAND_BORDERS = 0x27,
            /// <summary>
            /// Band segment condition
            /// </summary>
            BAND_SEGMENT_CONDITION = 0x28,
            /// <summary>
            /// Amplifier status
            /// </summary>
            AMPLIFIER_STATUS = 0x2F,
            /// <summary>
            /// Hard Fault event record 1
            /// </summary>
            HARD_FAULT_EVENT_RECORD_1 = 0x31,
            /// <summary>
            /// hard fault event record 2
            /// </summary>
            HARD_FAULT_EVENT_RECORD_2 = 0x32,
            /// <summary>
            /// hard fault event ecord 3
            /// </summary>
            HARD_FAULT_EVENT_RECORD_3 = 0x33,
            /// <summary>
            /// hard fault event record 4
            /// </summary>
            HARD_FAULT_EVENT_RECORD_4 = 0x34,

        }
        
        #endregion
    }
}
