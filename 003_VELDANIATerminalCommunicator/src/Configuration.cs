using System;

namespace VELDANIA.Terminal.Communicator
{
    /// <summary>
    /// Public fields are what XmlSerializer writes to the config file, so renaming one orphans the
    /// stored value.
    /// </summary>
    [Serializable()]
    public class Configuration
    {
        public bool General_LocalEcho;
        /// <summary>
        /// Milliseconds; zero or less turns the command timeout off.
        /// </summary>
        public int General_CommandTimeout;
        public bool General_QueryVersionOnConnect;

        public string SerialPort_Port;
        public int SerialPort_BaudRate;
        public System.IO.Ports.Parity SerialPort_Parity;
        public System.IO.Ports.StopBits SerialPort_StopBits;
        public int SerialPort_DataBits;
    }

}
