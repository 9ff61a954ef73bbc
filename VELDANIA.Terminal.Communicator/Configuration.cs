/*
 * XML-serialised settings whose field initialisers are the defaults, such as 38400 baud, 8 data
 * bits and one stop bit.
 */
using System;

namespace VELDANIA.Terminal.Communicator
{
    [Serializable()]
    public class Configuration
    {
        public bool General_LocalEcho;
        /// <summary>
        /// Used by BinaryStream as the timer interval in milliseconds; zero or less turns the
        /// command timeout off.
        /// </summary>
        public int General_CommandTimeout = 3000;
        public bool General_QueryVersionOnConnect = true;

        public string SerialPort_Port = string.Empty;
        public int SerialPort_BaudRate = 38400;
        public System.IO.Ports.Parity SerialPort_Parity;
        public System.IO.Ports.StopBits SerialPort_StopBits = System.IO.Ports.StopBits.One;
        public int SerialPort_DataBits = 8;
    }

}
