/*
 * Runs a serial link to a device. Connect opens a SerialPort from the ConfigManager values and
 * starts a sender thread and a receiver thread. Outgoing bytes go into a locked queue, and the
 * sender drains that queue each time Send signals it. The receiver reads chunks and hands them to
 * _ParsePortData, which splits them into framed commands that start with 0xAA and loose ASCII
 * text. Commands go to the active BinaryStream if there is one; otherwise they are matched against
 * the last sent Message to step through the suspend, bootloader-mode, resume and reset handshakes
 * and raise events. _PortLock guards the port object between threads, and Status moves between
 * Disconnected, Connected and Initialized as handshakes complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using log4net;

namespace VELDANIA.Terminal.Communicator
{
    public class Port
    {
        #region Constants

        /// <summary>
        /// max checksum errors, while trying to establish connection
        /// </summary>
        public const int MAX_CHECKSUM_ERRORS = 3;

        public const int PORT_TIMEOUT = 1000;

        #endregion

        #region Events
        #region BLVersionChanged

        /// <summary>
        /// Raised on every set of BLVersion. _Disconnect clears the field directly, so it is not
        /// raised there.
        /// </summary>
        public event EventHandler BLVersionChanged;
        #endregion

        #region Connected

        public event EventHandler Connected;
        #endregion

        #region BLActivated

        public event EventHandler BLActivated;
        #endregion

        #region BLDeactivated

        public event EventHandler BLDeactivated;
        #endregion

        #region Disconnected

        public event EventHandler Disconnected;
        #endregion

        #region Reset

        public event EventHandler Reset;
        #endregion

        #region UploadRequest

        public event EventHandler UploadRequest;
        #endregion

        #region DownloadRequest

        public event EventHandler DownloadRequest;
        #endregion

        #region TextArrived

        public event TextArrivedEventHandler TextArrived;
        #endregion
        #endregion

        #region Properties

        #region Status
        /// <summary>
        /// Volatile so the receiver thread sees status changes made on other threads. The public
        /// setter only stores the value; the On… methods below also raise the matching event.
        /// </summary>
        private volatile PortStatus _Status;
        public PortStatus Status { get { return _Status; } set { _Status = value; } }
        #endregion
        #endregion

        #region Port lock

        /// <summary>
        /// Guards opening, closing and replacing _Port. Connect holds it while it stops the threads
        /// and opens the new port, and the sender holds it for a whole batch of writes.
        /// </summary>
        private object _PortLock = new object();

        #endregion

        #region Logger

        private ILog _Logger = log4net.LogManager.GetLogger(typeof(Port));

        #endregion

        #region Fields

        /// <summary>
        /// Replaced on every Connect and set to null at the end of _Disconnect, so every reader
        /// checks for null as well as IsOpen.
        /// </summary>
        private SerialPort _Port;  //used by receiver and sender

        protected Versions _BLVersion;
        protected ConfigManager _ConfigManager;

        /// <summary>
        /// Set by Send(byte[]). Because it is an AutoResetEvent, a Set that arrives while the
        /// sender is still writing is kept, and the next WaitOne returns at once for another pass.
        /// </summary>
        private AutoResetEvent _SenderEvent = new AutoResetEvent(false);

        /// <summary>
        /// Partial inbound frame: null when no frame is in progress, otherwise a 256-byte buffer
        /// with _CurrentFramePointer as the next write index. Both are guarded by
        /// _CurrentFrameLock.
        /// </summary>
        private byte[] _CurrentFrame;
        /// <summary>
        /// Last request sent, other than TP_Again. Replies with no active stream are read as
        /// answers to its command.
        /// </summary>
        private Message _CurrentMessage;
        private object _CurrentFrameLock = new object();
        private object _CurrentMessageLock = new object();
        private int _CurrentFramePointer;

        private volatile Boolean _SenderRunning = true;
        private volatile Boolean _ReceiverRunning = true;

        private Thread _SenderThread;
        private Thread _ReceiverThread;

        private Queue<byte[]> _MessageQueue = new Queue<byte[]>();

        /// <summary>
        /// Set when BL_OK answers TP_ResumeTelemetric; Disconnect waits on it before closing.
        /// </summary>
        private AutoResetEvent _DeactivateARE = new AutoResetEvent(false);

        /// <summary>
        /// While non-null, this stream receives every parsed message and gets the first chance at
        /// text. GetUploadFileStream, GetDownloadFileStream, SendVersionRequest and Write refuse to
        /// run while it is set. Its Stopped event clears it.
        /// </summary>
        private BinaryStream _CurrentStream;
        #endregion

        #region Constructor and Destructor

        #region Port

        public Port()
        {
            // The port starts unopened, so IsConnected is false and ConnectionInfo is empty until
            // Connect runs.
            _Port = new SerialPort();
            this._Status = PortStatus.Disconnected;
        }
        #endregion


        #endregion






        #region Thread sender: _PortSender
        private void _PortSender()
        {
            try
            {
                // Each pass writes every queued packet while holding both locks, then blocks. If
                // the port is closed, packets stay in the queue.
                while (_SenderRunning)
                {
                    // Writes happen under _PortLock so Connect and _Disconnect cannot close or
                    // replace the port mid-write.
                    lock (_PortLock)
                    {
                        if (_Port.IsOpen)
                        {
                            // Send callers block on this lock until the whole batch is written.
                            lock (_MessageQueue)
                            {
                                while (_MessageQueue.Count > 0)
                                {
                                    byte[] packet = _MessageQueue.Dequeue();
                                    _Port.Write(packet, 0, packet.Length);
                                    _Logger.Debug("Sending: " + BitConverter.ToString(packet));

                                }
                            }
                        }
                    }

                    // Waits with no timeout. Clearing _SenderRunning alone is seen only after the
                    // next signal, so _StopSenderThread also aborts the thread.
                    _SenderEvent.WaitOne();
                }
            }
            catch (ThreadAbortException)
            {
                //ignore
            }
            catch (Exception ex)
            {
                _Logger.ErrorFormat("_PortSender: {0}", ex.ToString());
            }
        }
        #endregion





        #region public String ConnectionInfo
        /// <summary>
        /// Example: an open COM3 port at 9600 baud, 8 data bits, no parity and one stop bit gives
        /// "COM3, 9600-8-None-1". The result is empty when the port is null or closed.
        /// </summary>
        public String ConnectionInfo
        {
            get
            {
                lock (_PortLock)
                {
                    if (_Port == null || !_Port.IsOpen)
                        return String.Empty;

                    return String.Format("{0}, {1}-{2}-{3}-{4}",
                        _Port.PortName,
                        _Port.BaudRate,
                        _Port.DataBits,
                        _Port.Parity,
                        _StopBitsMap[_Port.StopBits]);
                }
            }
        }
        #endregion

        #region _StopBitsMap
        /// <summary>
        /// Gives the stop-bit count as a number, for example "1.5" rather than the enum name
        /// OnePointFive.
        /// </summary>
        private Dictionary<StopBits, String> _StopBitsMap = new Dictionary<StopBits, string>()
                                                        {
                                                            {StopBits.None, "0"},
                                                            {StopBits.One, "1"},
                                                            {StopBits.OnePointFive, "1.5"},
                                                            {StopBits.Two, "2"}
                                                        };
        #endregion




        #region public static string[] GetPortNames()
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        #endregion


        #region public void Connect(ConfigManager c)
        /// <summary>
        /// Any failure is logged and thrown again to the caller. If Open fails, both threads have
        /// already been stopped and _Port is the new, unopened object.
        /// </summary>
        public void Connect(ConfigManager c)
        {
            try
            {

                _ConfigManager = c;
                // The config is stored before this check, so a failed call still replaces
                // _ConfigManager.
                if (c.Values.SerialPort_Port == String.Empty)
                    throw new Exception("Invalid COM port");

                // Drops any half-received frame from the previous connection so it is not
                // continued with bytes from the new one.
                lock (_CurrentFrameLock)
                {
                    _CurrentFrame = null;
                    _CurrentFramePointer = 0;
                }
                lock (_PortLock)
                {
                    // Stale packets from the earlier session are not written to the new port.
                    _ClearMessageQueue();

                    // Both threads are stopped before the old port closes, and new threads are
                    // started only after the new port is open.
                    _StopSenderThread();
                    _StopReceiverThread();
                    if (_Port != null && _Port.IsOpen)
                        _Port.Close();
                    _Port = new SerialPort(c.Values.SerialPort_Port, c.Values.SerialPort_BaudRate, c.Values.SerialPort_Parity,
                                                        c.Values.SerialPort_DataBits, c.Values.SerialPort_StopBits);
                    _Port.Open();

                    // Removes bytes left in the driver buffers before the threads start.
                    _Port.DiscardInBuffer();
                    _Port.DiscardOutBuffer();

                    // The stop methods cleared both flags, so they must be set again before the
                    // new loops start.
                    _SenderRunning = true;
                    _SenderThread = new Thread(this._PortSender);
                    _SenderThread.Start();
                    _ReceiverRunning = true;
                    _ReceiverThread = new Thread(this._PortReceiver);
                    _ReceiverThread.Start();

                    // Sets Status to Connected and raises Connected while still holding _PortLock.
                    // A handler on this thread can re-enter the lock, but other threads that need
                    // _PortLock wait until the handlers return.
                    OnConnected();
                }
            }
            catch (Exception e)
            {
                _Logger.Error(e.Message);
                throw e;
            }
        }
        #endregion






        #region Activate
        /// <summary>
        /// Starts the bootloader handshake. A BL_OK reply to TP_SuspendTelemetric sends TP_BLMode,
        /// and a BL_OK reply to that calls OnBLActivated, which sets Status to Initialized.
        /// </summary>
        public void Activate()
        {
            Send(new Message(MessageCommand.TP_SuspendTelemetric));
        }

        #endregion

        #region Deactivate
        /// <summary>
        /// A BL_OK reply to TP_ResumeTelemetric calls OnBLDeactivated, which sets Status back to
        /// Connected, and signals _DeactivateARE.
        /// </summary>
        public void Deactivate()
        {
            Send(new Message(MessageCommand.TP_ResumeTelemetric));
        }
        #endregion





        #region Thread receiver: _PortReceiver
        private void _PortReceiver(object obj)
        {
            try
            {
                while (_ReceiverRunning)
                {
                    // A new 256-byte buffer is used for each read; only the Length bytes actually
                    // read are copied out and parsed.
                    byte[] buffer = new byte[256];
                    int Length = 0;
                    try
                    {
                        // A read timeout is ignored and leaves Length at 0, so the loop simply
                        // reads again.
                        Length = _Port.Read(buffer, 0, buffer.Length);
                    }
                    catch (TimeoutException)
                    {
                        //ignore
                    }

                    // Bytes read while Status is Disconnected are dropped.
                    if (Status != PortStatus.Disconnected)
                    {
                        if (Length > 0)
                        {
                            byte[] Packet = new byte[Length];
                            Buffer.BlockCopy(buffer, 0, Packet, 0, Length);
                            try
                            {
                                _ParsePortData(Packet);
                            }
                            catch (ThreadAbortException)
                            {
                                //thread is being aborted, so disconnect method is not available
                                return;
                            }
                            catch (System.IO.IOException)
                            {
                                //problems with serial port
                                return;
                            }
                            catch (Exception e)
                            {
                                // Any other parse failure tears down the port and both threads;
                                // the return then ends this loop.
                                _Disconnect();

                                _Logger.ErrorFormat("Read: {0}", e.ToString());
                                return;
                            }
                        }
                    }
                }
                // Logged only when the loop ends because _ReceiverRunning was cleared.
                _Logger.Debug("Thread stopped");
            }
            catch (Exception e)
            {
                // A stop already under way (port closed, then the abort) is neither logged nor
                // disconnected again; logging during the abort could leave log4net's lock held.
                if (_ReceiverRunning)
                {
                    _Logger.ErrorFormat("Read: {0}", e.Message);
                    _Disconnect();
                }
            }
        }


        #endregion

        #region _StopSenderThread
        /// <summary>
        /// Clears the flag, then aborts the thread. Errors from Abort are swallowed, and the field
        /// is nulled either way, so the next Connect starts a fresh thread.
        /// </summary>
        private void _StopSenderThread()
        {
            _SenderRunning = false;
            if (_SenderThread != null)
            {
                try
                {
                    _SenderThread.Abort();
                }
                catch { ;}
                finally
                {
                    _SenderThread = null;
                }
            }
        }
        #endregion

        #region _StopReceiverThread
        /// <summary>
        /// Works like _StopSenderThread. Clearing the flag first also lets _PortReceiver tell a
        /// deliberate stop from a read failure.
        /// </summary>
        private void _StopReceiverThread()
        {
            _Logger.Debug("stopping receiver thread");
            _ReceiverRunning = false;
            if (_ReceiverThread != null)
            {
                try
                {
                    _ReceiverThread.Abort();
                }
                catch { ;}
                finally
                {
                    _ReceiverThread = null;
                }
            }
        }
        #endregion



        #region _ClearMessageQueue
        private void _ClearMessageQueue()
        {
            lock (_MessageQueue)
            {
                _MessageQueue.Clear();
            }
        }
        #endregion


        #region private void _ParsePortData(byte[] b)
        /// <summary>
        /// Frame layout as used here: 0xAA starts a frame, and byte 2 holds the total frame length
        /// including the header. Example: the chunk 41 AA 01 05 02 03 0D adds 0x41 to the text,
        /// frames AA 01 05 02 03 (the pointer reaches 5, which equals byte 2), and drops 0x0D. A
        /// frame may be split across calls. Outside a frame, bytes 0 and 13 are discarded.
        /// </summary>
        private void _ParsePortData(byte[] b)
        {
            _Logger.Debug("Received(RAW): " + BitConverter.ToString(b));
            byte[] text = new byte[b.Length];
            int textCount = 0;
            lock (_CurrentFrameLock)            
            {
                for (int i = 0; i < b.Length; i++)		
                {
                    if (_CurrentFrame != null)
                    {
                        // A length byte below 3 can never equal the pointer once the pointer is
                        // past 2. Such a frame grows until all 256 bytes are filled and is then
                        // dropped here, and the return also discards the rest of this chunk,
                        // including its text.
                        if (_CurrentFramePointer >= _CurrentFrame.Length)
                        {
                            _CurrentFrame = null;
                            _CurrentFramePointer = 0;

                            _Logger.ErrorFormat("Packet too long or incorrect length");
                            return;
                        }
                        
                        _CurrentFrame[_CurrentFramePointer++] = b[i];
                        
                        // The length is unknown until byte 2 has arrived.
                        if (_CurrentFramePointer > 2)
                        {
                            if (_CurrentFrame[2] == _CurrentFramePointer)
                            {
                                // The frame is copied out so _CurrentFrame can be reset for the
                                // next frame while the command is processed.
                                byte[] command = new byte[_CurrentFrame[2]];
                                Buffer.BlockCopy(_CurrentFrame, 0, command, 0, command.Length);
                                
                                try
                                {
                                    // Runs on the receiver thread while holding _CurrentFrameLock,
                                    // so a Connect call from another thread waits until handling
                                    // finishes.
                                    this.OnCommandArrived(command);
                                }
                                catch (ThreadAbortException)
                                {
                                    //thread is being aborted; logging now could leave log4net's lock held
                                    return;
                                }
                                catch (Exception e)
                                {
                                    // A handler failure drops the current frame and the rest of
                                    // this chunk.
                                    _Logger.ErrorFormat("OnCommandArrived: {0}", e.Message);
                                    _CurrentFrame = null;
                                    _CurrentFramePointer = 0;
                                    return;
                                }
                                
                                _CurrentFrame = null;
                                _CurrentFramePointer = 0;
                            }
                        }
                    }
                    else if (b[i] == 0xAA)
                    {
                        // Frames may span several reads. The partial frame persists in
                        // _CurrentFrame between calls.
                        _CurrentFrame = new byte[256];
                        _CurrentFramePointer = 0;
                        _CurrentFrame[_CurrentFramePointer++] = b[i];
                    }
                    else if (b[i] != 0 && b[i] != 13)
                        text[textCount++] = b[i];
                }
            }

            // Text bytes from the whole chunk are joined together, even when frames sat between
            // them.
            if (textCount > 0)
            {                
                try
                {
                    // Encoding.ASCII turns bytes above 0x7F into '?'.
                    string s = Encoding.ASCII.GetString(text, 0, textCount);

                    _Logger.DebugFormat("TEXT: '{0}'", s);

                    bool processedByCurrentStream = false;
                    // The stream sees the raw bytes first; TextArrived is raised only if the
                    // stream reports that it did not consume them.
                    if (_CurrentStream != null)
                        processedByCurrentStream = _CurrentStream.ProcessUnformattedData(text.Take(textCount).ToArray());

                    if (!processedByCurrentStream)
                        this.OnTextArrived(s);
                }
                catch (ThreadAbortException)
                {
                    //thread is being aborted; logging now could leave log4net's lock held
                }
                catch (Exception e)
                {
                    // On failure the whole text buffer, including unused trailing zeros, is
                    // written to the log.
                    _Logger.ErrorFormat("OnTextArrived: error while parsing text: {0}. text buffer is {1}", e.Message, BitConverter.ToString(text));
                }
            }
        }
        #endregion

        #region private void OnCommandArrived(byte[] packet)
        /// <summary>
        /// Turns one complete frame into a Message and routes it. The route is the active stream if
        /// one exists, otherwise the handshake state implied by _CurrentMessage.
        /// </summary>
        private void OnCommandArrived(byte[] packet)
        {
            // Skips the work when this thread is not plainly Running, for example once an abort
            // has been requested.
            if (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.Running)
                return;

            if (_Status == PortStatus.Disconnected)
                return;

            _Logger.Debug("Possible message: " + BitConverter.ToString(packet));

            Message message = null;
            try
            {
                // A DataMisalignedException while building the message is answered with TP_Again.
                // Send does not store TP_Again as _CurrentMessage, so the device's repeat is still
                // matched to the original request.
                message = new Message(packet);
            }
            catch (DataMisalignedException)
            {
                this.Send(new Message(MessageCommand.TP_Again));
                return;
            }



            _Logger.DebugFormat("Message is: {0}, len={1} ", message.Command, message.Length);

            if (_CurrentStream == null)
            {
                MessageCommand currentMessageCommand = MessageCommand.TP_None;
                
                // Copied under the lock because Send may replace _CurrentMessage from another
                // thread.
                lock (_CurrentMessageLock)
                {
                    if (_CurrentMessage != null)
                        currentMessageCommand = _CurrentMessage.Command;
                }
                
                // The version response, begin-send and upload-request commands are handled
                // whatever request is pending.
                if (message.Command == MessageCommand.BL_VersionResponse)
                {
                    _HandleVersionResponse(message);
                }
                else if (message.Command == MessageCommand.BL_BeginSend)
                {
                    OnDownloadRequest();
                }
                else if (message.Command == MessageCommand.BL_UploadRequest)
                {					
                    // UploadRequest handlers run before TP_OK is queued.
                    OnUploadRequest();
                    Send(new Message(MessageCommand.TP_OK));
                }				
                else if (currentMessageCommand != MessageCommand.TP_None)
                {
                    // Any reply other than BL_OK leaves the handshake where it is, without
                    // logging.
                    if(currentMessageCommand == MessageCommand.TP_ResumeTelemetric)
                    {
                        if(message.Command == MessageCommand.BL_OK)
                        {
                            _Logger.Debug(":OK TP_ResumeTelemetric");
                            this.OnBLDeactivated();
                            this._DeactivateARE.Set();
                        }
                    }
                    else if(currentMessageCommand == MessageCommand.TP_SuspendTelemetric)
                    {
                        if (message.Command == MessageCommand.BL_OK)
                            Send(new Message(MessageCommand.TP_BLMode));
                    }
                    else if (currentMessageCommand == MessageCommand.TP_BLMode)
                    {
                        if (message.Command == MessageCommand.BL_OK)
                            this.OnBLActivated();
                    }
                    else if (currentMessageCommand == MessageCommand.TP_Reset)
                    {
                        if (message.Command == MessageCommand.BL_OK)
                            this.OnReset();
                    }
                }
                else
                {
                    // Also reached for any command that arrives when no request has been sent
                    // since construction.
                    _Logger.WarnFormat("Missing BinaryStream for packet: {0}", BitConverter.ToString(packet));                    
                }
            }
            else
            {
                _CurrentStream.ProcessMessage(message);
            }
        }
        #endregion

        #region _HandleVersionResponse(Message msg)
        /// <summary>
        /// Accepts only a 12-byte payload; anything else leaves BLVersion unchanged.
        /// </summary>
        private void _HandleVersionResponse(Message msg)
        {
            if (msg.Payload == null || msg.Payload.Length != 12)
                return;
            // Goes through the property, so BLVersionChanged is raised.
            BLVersion = new Versions(msg.Payload);
        }
        #endregion





        #region protected virtual void OnConnected()
        /// <summary>
        /// Status is updated before the event so handlers see the new state; the same order holds
        /// in the other On… methods.
        /// </summary>
        protected virtual void OnConnected()
        {
            this._Status = PortStatus.Connected;

            if (this.Connected != null)
                Connected.Invoke(this, new EventArgs());
        }
        #endregion

        #region protected virtual void OnBLActivated()
        protected virtual void OnBLActivated()
        {
            this._Status = PortStatus.Initialized;

            // The version request is sent before BLActivated fires. SendVersionRequest throws if a
            // stream is active.
            if (this._ConfigManager != null)
            {
                if (this._ConfigManager.Values.General_QueryVersionOnConnect)
                {
                    this.SendVersionRequest();
                }
            }

            if (this.BLActivated != null)
                BLActivated.Invoke(this, new EventArgs());
        }
        #endregion

        #region protected virtual void OnBLDeactivated()
        protected virtual void OnBLDeactivated()
        {
            this._Status = PortStatus.Connected;

            if (this.BLDeactivated != null)
                BLDeactivated.Invoke(this, new EventArgs());
        }
        #endregion

        #region protected virtual void OnDisconnected()
        protected virtual void OnDisconnected()
        {
            this._Status = PortStatus.Disconnected;

            if (this.Disconnected != null)
                Disconnected.Invoke(this, new EventArgs());
        }
        #endregion

        #region private void _Disconnect()
        /// <summary>
        /// Reached from Disconnect and from receiver errors. Status ends as Disconnected even when
        /// a step inside throws.
        /// </summary>
        private void _Disconnect()
        {   
            try
            {
                _BLVersion = null;
                // Set before the port closes, so the receiver's read failure is known as this stop.
                _ReceiverRunning = false;

                lock (_PortLock)
                {
                    if (_Port != null && _Port.IsOpen)
                    {
                        // A device that is gone (unplugged or powered off) fails the discards;
                        // the port is still closed and the threads below still stopped.
                        try
                        {
                            _Port.DiscardOutBuffer();
                            _Port.DiscardInBuffer();
                        }
                        catch (System.IO.IOException)
                        {
                            //nothing left to discard
                        }
                        // Closing also ends a pending Read on the receiver thread, which then
                        // leaves through its exception path.
                        _Port.Close();
                    }
                }

                _Logger.Debug("Stopping sender thread");
                this._StopSenderThread();

                _Logger.Debug("Stopping receiver thread");
                this._StopReceiverThread();
            }
            catch (Exception e)
            {
                _Logger.Error(e.Message);
            }
            finally
            {
                // Runs after any failure too. Afterwards IsConnected is false, ConnectionInfo is
                // empty, and Write throws until Connect creates a new port.
                _Port = null;
                    this.OnDisconnected();                
            }
        }
        #endregion


        #region protected virtual void OnTextArrived(string text)
        protected virtual void OnTextArrived(string text)
        {
            if (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.Running)
                return;

            if (_Status == PortStatus.Disconnected)
                return;

            if (this.TextArrived != null)
                TextArrived(this, new TextArrivedEventArgs(text));
        }
        #endregion

        #region protected virtual void OnReset()
        protected virtual void OnReset()
        {
            if (this.Reset != null)
                this.Reset.Invoke(this, new EventArgs());
        }
        #endregion

        #region public void Disconnect()
        /// <summary>
        /// Does nothing when the port is not open.
        /// </summary>
        public void Disconnect()
        {
            if (this.IsConnected)
            {
                // In bootloader mode the device is first asked to resume telemetry.
                if (_Status == PortStatus.Initialized)
                {
                    
                    // Reset first so a signal left over from an earlier resume does not end the
                    // wait at once.
                    this._DeactivateARE.Reset();
                    this.Deactivate();
                    // Waits up to 333 ms for BL_OK and closes the port whether or not it arrived.
                    this._DeactivateARE.WaitOne(333);
                    
                }
                this._Disconnect();
            }
        }
        #endregion



        #region public Boolean IsConnected
        public bool IsConnected
        {
            get
            {
                lock (_PortLock)
                {                    
                    return (_Port != null && _Port.IsOpen);
                }
            }
        }
        #endregion



        #region public UploadBinaryStream GetUploadFileStream()
        /// <summary>
        /// Only one stream can be active. The Stopped handler clears it, which allows the next
        /// stream or command.
        /// </summary>
        public UploadBinaryStream GetUploadFileStream()
        {
            if (this._CurrentStream != null)
                throw new Exception("Could not perform operation at this state");
            this._CurrentStream = BinaryStream.CreateStream(StreamType.Upload, this);
            this._CurrentStream.Stopped += new EventHandler(_CurrentStream_Stopped);
            // Returns null if CreateStream built a stream of another type, while _CurrentStream is
            // still set.
            return this._CurrentStream as UploadBinaryStream;
        }
        #endregion

        #region public DownloadBinaryStream GetDownloadFileStream()
        public DownloadBinaryStream GetDownloadFileStream()
        {
            if (this._CurrentStream != null)
                throw new Exception("Could not perform operation at this state");
            this._CurrentStream = BinaryStream.CreateStream(StreamType.Download, this);
            this._CurrentStream.Stopped += new EventHandler(_CurrentStream_Stopped);
            return this._CurrentStream as DownloadBinaryStream;
        }
        #endregion

        #region public void SendVersionRequest()
        public void SendVersionRequest()
        {
            if (this._CurrentStream != null)
                throw new Exception("Could not perform operation at this state");
            this.Send(new Message(MessageCommand.TP_VersionRequest));
        }
        #endregion

        /// <summary>
        /// Unsubscribing with a new delegate of the same method and target removes the handler that
        /// was added earlier.
        /// </summary>
        private void _CurrentStream_Stopped(object sender, EventArgs e)
        {
            this._CurrentStream.Stopped -= new EventHandler(_CurrentStream_Stopped);
            this._CurrentStream = null;
        }

        #region public void Write(string s)
        /// <summary>
        /// Raw ASCII is sent without Message framing and does not change _CurrentMessage, so
        /// replies are not matched to it.
        /// </summary>
        public void Write(string s)
        {
            if (this._CurrentStream != null)
                throw new Exception("Could not perform operation at this state");
            lock (_PortLock)
            {
                if (_Port == null || !_Port.IsOpen)
                    throw new Exception("Serial port is not connected");
            }
            this.Send(Encoding.ASCII.GetBytes(s));
        }
        #endregion


        #region public void Send(byte[] data)
        /// <summary>
        /// Queues without checking the port. The sender writes the data once the port is open, and
        /// Connect clears the queue first.
        /// </summary>
        public void Send(byte[] data)
        {
            lock (_MessageQueue)
            {
                _MessageQueue.Enqueue(data);
                _SenderEvent.Set();
            }
        }
        #endregion

        #region public void Send(Message msg)
        /// <summary>
        /// The lock is held across the enqueue, so _CurrentMessage and the queue order agree when
        /// several threads send. A null message is ignored.
        /// </summary>
        public void Send(Message msg)
        {
            lock (_CurrentMessageLock)
            {
                if (msg != null)
                {
                    if (msg.Command != MessageCommand.TP_Again)
                        this._CurrentMessage = msg;
                    this.Send(msg.ToByteArray());
                }
            }
        }
        #endregion




        #region public Versions BLVersion
        public Versions BLVersion
        {
            get { return _BLVersion; }
            set
            {
                _BLVersion = value;
                OnBLVersionChanged();
            }
        }
        #endregion

        #region private void OnBLVersionChanged()
        private void OnBLVersionChanged()
        {
            if (this.BLVersionChanged != null)
                BLVersionChanged.Invoke(this, new EventArgs());
        }
        #endregion

        #region private void OnDownloadRequest()
        private void OnDownloadRequest()
        {
            if(this.DownloadRequest != null)
                this.DownloadRequest.Invoke(this, new EventArgs());
        }
        #endregion

        #region OnUploadRequest
        private void OnUploadRequest()
        {
            if (this.UploadRequest != null)
                this.UploadRequest.Invoke(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// A BL_OK reply to TP_Reset raises Reset; other replies are ignored.
        /// </summary>
        public void ResetDevice()
        {
            Send(new Message(MessageCommand.TP_Reset));
        }
    }
}
