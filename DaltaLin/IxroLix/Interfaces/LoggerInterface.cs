using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace IxroLix.Interfaces
{
    /// <summary>
    /// Listens for the UDP "RadioInfo" packets a logging program broadcasts and raises
    /// FrequencyChanged for each one sent by the application this interface accepts. The socket
    /// is shared, so other programs can listen on the same port.
    /// </summary>
    public abstract class LoggerInterface : IDisposable
    {
        /// <summary>
        /// The port the logging programs broadcast RadioInfo packets to by default.
        /// </summary>
        public const int RadioInfoPort = 12060;

        private readonly string _ApplicationName;
        private UdpClient _Client;
        private Thread _ReceiveThread;

        /// <summary>
        /// Raised on the receive thread, once for every accepted RadioInfo packet.
        /// </summary>
        public event EventHandler<LoggerInterfaceFrequencyChangedEventArgs> FrequencyChanged;

        /// <summary>
        /// ApplicationName is the &lt;app&gt; value accepted; packets naming another
        /// application are ignored, packets naming none are accepted.
        /// </summary>
        protected LoggerInterface(string ApplicationName)
        {
            _ApplicationName = ApplicationName;
        }

        #region "Connection"

        /// <summary>
        /// Binds the shared socket to the RadioInfo port and starts the background receive.
        /// </summary>
        public void Connect()
        {
            _Client = new UdpClient();
            _Client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _Client.Client.Bind(new IPEndPoint(IPAddress.Any, RadioInfoPort));

            _ReceiveThread = new Thread(ReceiveLoop);
            _ReceiveThread.IsBackground = true;
            _ReceiveThread.Name = "LoggerInterface receive";
            _ReceiveThread.Start(_Client);
        }

        /// <summary>
        /// Closing the socket ends the pending receive; once this returns no further
        /// FrequencyChanged is raised. Calls while not connected do nothing.
        /// </summary>
        public void Disconnect()
        {
            if (_Client == null)
                return;

            _Client.Close();
            _Client = null;

            _ReceiveThread.Join();
            _ReceiveThread = null;
        }

        private void ReceiveLoop(object Client)
        {
            UdpClient Listener = (UdpClient)Client;
            IPEndPoint Remote = new IPEndPoint(IPAddress.Any, 0);

            while (true)
            {
                byte[] Packet;

                try
                {
                    Packet = Listener.Receive(ref Remote);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    // Thrown for the receive interrupted by Close; any other socket error also
                    // ends the listening.
                    return;
                }

                ProcessPacket(Packet);
            }
        }

        #endregion

        #region "Parsing"

        /// <summary>
        /// Anything that is not a well-formed RadioInfo document with integer &lt;RadioNr&gt; and
        /// &lt;TXFreq&gt; (in tens of Hz) is ignored.
        /// </summary>
        private void ProcessPacket(byte[] Packet)
        {
            int RadioNumber;
            int Frequency;

            try
            {
                XElement Root;
                // Loaded from bytes so the encoding is taken from the declaration or byte-order mark.
                using (var Stream = new MemoryStream(Packet))
                    Root = XDocument.Load(Stream).Root;

                if (Root.Name.LocalName != "RadioInfo")
                    return;

                XElement App = Root.Element("app");
                if (App != null && App.Value.Trim() != _ApplicationName)
                    return;

                XElement RadioNr = Root.Element("RadioNr");
                XElement TXFreq = Root.Element("TXFreq");
                if (RadioNr == null || TXFreq == null)
                    return;

                RadioNumber = Int32.Parse(RadioNr.Value.Trim(), CultureInfo.InvariantCulture);
                Frequency = checked(Int32.Parse(TXFreq.Value.Trim(), CultureInfo.InvariantCulture) * 10);
            }
            catch (XmlException)
            {
                return;
            }
            catch (FormatException)
            {
                return;
            }
            catch (OverflowException)
            {
                return;
            }

            OnFrequencyChanged(new LoggerInterfaceFrequencyChangedEventArgs(RadioNumber, Frequency));
        }

        protected virtual void OnFrequencyChanged(LoggerInterfaceFrequencyChangedEventArgs e)
        {
            FrequencyChanged?.Invoke(this, e);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops the listening; repeated calls are harmless.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        #endregion
    }
}
