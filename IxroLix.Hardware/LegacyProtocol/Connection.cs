using System;
using System.Collections.Concurrent;
using System.Linq;

using IxroLix.RS232.IO.Ports;

namespace IxroLix.Hardware.LegacyProtocol
{
    /// <summary>
    /// Legacy-protocol connection over a serial port at 9600 baud, 8 data bits, no parity, one stop
    /// bit.
    /// </summary>
    public class Connection : VELDANIAAmplifier
    {
        #region Events

        /// <summary>
        /// notify observer that the connection status has changed
        /// </summary>
        public event EventHandler OnStatusChanged;

        /// <summary>
        /// notify observer that the band has changed
        /// </summary>
        public event EventHandler OnBandStatusChanged;

        #endregion

        #region Members
        /// <summary>
        /// amplifier's own Network address
        /// </summary>
        private int m_VELDANIANetworkAmplifierAddress = 65 & 0xFF;

        /// <summary>
        /// connection to amplifier's Net address
        /// </summary>
        private int m_VELDANIANetworkConnectionAddress = 113 & 0xFF;

        /// <summary>
        /// true while the data queue is being processed
        /// </summary>
        private bool _processingDataQueue = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IxroLix.Hardware.LegacyProtocol.Connection"/> class.
        /// </summary>
        public Connection()
        {
            // Matches the model that every legacy Command reports.
            Model = AmplifierType.VELDANIA2000A;
        }

        #region Serial/Infrastructure

        /// <summary>
        /// describe the intended serial connection
        /// </summary>
        protected override void SetupSerialParameters()
        {
            // The base setup runs first, so the port name and line settings below override
            // whatever it set.
            base.SetupSerialParameters();

            //sort according to serial parameters
            _serialPort.PortName = _COMPort;

            _serialPort.BaudRate = 9600;
            _serialPort.StopBits = StopBits.One;
            _serialPort.DataBits = 8;
            _serialPort.Parity = Parity.None;
        }

        /// <summary>
        /// disconnect from serial port
        /// </summary>
        public override void Disconnect()
        {
            // Observers are told before the port closes and again afterwards. The 25 ms pause
            // blocks the calling thread.
            OnDisconnecting();

            //Thread.Sleep expressed in milliseconds
            System.Threading.Thread.Sleep(25);

            //disconnect the serial port
            DisconnectCOMPort();

            OnDisconnected();
        }

        /// <summary>
        /// initialise connection - attempt to open serial port
        /// </summary>
        public override void Connect(string port)
        {
            OnConnecting();

            // If opening the port throws, the opened and connected events are not raised.
            base.ConnectCOMPort(port);

            OnCOMConnectionOpened();

            OnConnected();
        }
        #endregion

        /// <summary>
        /// Sends the given command.
        /// </summary>
        /// <param name="command">Command.</param>
        public void SendCommand(IxroLix.Hardware.LegacyProtocol.Commands.Command command)
        {
            // Not forced, so the command is dropped when ReadyToSendMessage is false.
            SendCommand(command, false);
        }

        /// <summary>
        /// Sends the given command.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <param name="ForceSend">If set to <c>true</c> force send.</param>
        public void SendCommand(IxroLix.Hardware.LegacyProtocol.Commands.Command command, bool ForceSend)
        {
            // The non-short-circuit | evaluates ReadyToSendMessage even when ForceSend is true. A
            // command that is neither ready nor forced is discarded without notice.
            if (ReadyToSendMessage | ForceSend)
            {
                SendData(command.GetMessageFrame());
            }
        }

        #region receive/decode messages
        /// <summary>
        /// we have received serial data on the active port - process it leaving important buffered data intact awaiting further buffer late in the case of reconstructing multi-frame messages
        /// </summary>
        protected override void OnSerialDataReceived()
        {
            base.OnSerialDataReceived();

            //bail if processing the queue - this allows us to have partial messages in the buffer for reconstructing multi-frame messages
            if (_processingDataQueue)
                return;
            // Consolidation must happen before decoding so the newly queued bytes are already in
            // _Buffer.
            ConsolidateBufferQueue();

            DecodeMessage();
        }

        /// <summary>
        /// consolidate the queue of all complete messages received since last ProcesDataQueue call
        /// </summary>
        private void ConsolidateBufferQueue()
        {

            //Buffer maximum 
            Int32 iMaxBuffered = 5;

            // At most five queued chunks are appended per call. Any remainder stays in
            // _bufferQueue until the next data event.
            Int32 i = 0;

            //remove complete messages from the queue
            //we might have multiple messages buffered, so process them all
            if (_bufferQueue.Count > 0)
                do
                {
                    //break after the maximum is reached so the UI thread is not blocked by streaming data
                    if (i >= iMaxBuffered)
                        break;

                    byte[] msg;
                    // Another thread can empty the ConcurrentQueue between the Count check and
                    // this call. A failed dequeue therefore ends the loop instead of throwing.
                    if (!_bufferQueue.TryDequeue(out msg))
                        break;

                    // _Buffer must not be null here, because its Length is read before the resize.
                    int currentLen = _Buffer.Length;
                    // Array.Resize allocates a new array and copies the old contents, so every
                    // appended chunk costs a full copy of _Buffer.
                    Array.Resize<byte>(ref _Buffer, (currentLen + msg.Length));

                    // Chunks are appended in dequeue order, which keeps the received byte order.
                    Array.Copy(msg, 0, _Buffer, currentLen, msg.Length);

                    i++;

                } while (_bufferQueue.Count > 0);
        }

        #endregion


        private void DecodeMessage()
        {
        }
    }
}
