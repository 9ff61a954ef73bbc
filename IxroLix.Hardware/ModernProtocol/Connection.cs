/*
 * Drives a serial link to an amplifier. Connect opens the port at 9600 baud, 8N1, starts a
 * five-second timeout and requests the PCB versions. If that reply arrives while still Connecting,
 * it sets the model, turns on automatic telemetry and raises Connected. Incoming bytes move from
 * the base class's queue into _Buffer, are cut into checksummed frames by DecodeMessage, and go to
 * ProcessMessages, which acknowledges each frame and updates the state, band state or hardware
 * info. A turn-off status starts a one-second timer that every later message restarts, and the
 * link closes once that timer lapses.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Diagnostics;
using IxroLix.Hardware.ModernProtocol.Commands;
using System.Threading;
using IxroLix.Hardware.ModernProtocol.Messages;
using IxroLix.ErrorManagement;
using IxroLix;
using IxroLix.RS232;
using IxroLix.RS232.IO.Ports;


namespace IxroLix.Hardware.ModernProtocol
{
    public class Connection : VELDANIAAmplifier
    {
        private State _currentState;
        private BandState _currentBandState;
        private HardwareInfo _hardwareInfo;

        /// <summary>
        /// Connect multiplies this by 1000 for the timer interval, giving 5000 ms.
        /// </summary>
        const int _TimeoutSeconds = 5;
        System.Timers.Timer _TimeoutTimer;
        System.Timers.Timer _ShutdownTimer;

        bool _processingDataQueue = false;

        /// <summary>
        /// True from the first turn-off status until the shutdown timer fires, so later turn-off
        /// statuses do not start a second timer.
        /// </summary>
        bool _shutdownSequenceStarted = false;

        public Connection() : base()
        {
            // Default model, kept until a PCB versions reply during connect reports a different
            // one.
            Model = AmplifierType.VELDANIA600S;
        }

        protected override void SetupSerialParameters()
        {
            // The base setup runs first, so the values set here override any it applies.
            base.SetupSerialParameters();
            _serialPort.PortName = _COMPort;
            _serialPort.DtrEnable = false;
            _serialPort.RtsEnable = false;
            _serialPort.BaudRate = 9600;
            _serialPort.StopBits = StopBits.One;
            _serialPort.DataBits = 8;
            _serialPort.Parity = Parity.None;
        }

        public override void Disconnect()
        {
            // Keeps an already closed or closing link from being closed again and from sending
            // telemetry-off a second time.
            if (ConnectionState != ConnectionState.Disconnected && ConnectionState != ConnectionState.Disconnecting)
            {
                // A disconnect while still connecting also ends the connect timeout, so it cannot
                // fire later.
                _TimeoutTimer?.Stop();
                _TimeoutTimer?.Dispose();
                _TimeoutTimer = null;
                InternalDisconnect(false);
            }
        }

        private void InternalDisconnect(bool silentlyDisconnect)
        {
            if (!silentlyDisconnect)
            {
                OnDisconnecting();

                // Forced, so it is sent whatever ReadyToSendMessage reports; the 25 ms pause gives
                // the frame time to go out before the port closes.
                SendCommand(new CommandDisableAutomaticTelemetry(), true);

                Thread.Sleep(25);
            }

            DisconnectCOMPort();

            // A silent close raises neither Disconnecting nor Disconnected; the timeout path
            // raises Disconnected itself.
            ConnectionState = ConnectionState.Disconnected;
            if (silentlyDisconnect)
            {
                ConnectionState = ConnectionState.Disconnected;
            }
            else
            {
                OnDisconnected();
            }
        }

        public override void Connect(string port)
        {
            OnConnecting();

            // A new timer is made on each call. It is stopped and cleared by Disconnect, by a
            // detected amplifier or by its own Elapsed handler, whichever comes first.
            _TimeoutTimer = new System.Timers.Timer(_TimeoutSeconds * 1000);

            _TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
            _TimeoutTimer.Start();

            ConnectCOMPort(port);

            OnCOMConnectionOpened();

            // The reply to this request is what completes the connection; until it arrives the
            // state stays Connecting and the timeout keeps running.
            SendCommand(new CommandRequestMessage(AmplifierMessage.MessageTypeEnum.AMPLIFIER_PCB_VERSIONS), true);
        }

        void AmplifierDetectedOnConnection()
        {
            SendCommand(new CommandEnableAutomaticTelemetry(), true);

            // Telemetry-on is sent before Connected is raised, and the timer is then cleared so it
            // cannot later tear down a live link.
            OnConnected();
            _TimeoutTimer.Stop();
            _TimeoutTimer.Dispose();
            _TimeoutTimer = null;
        }

        void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Raised on a thread-pool thread, not on the thread that called Connect.
            _TimeoutTimer.Stop();
            _TimeoutTimer.Dispose();
            _TimeoutTimer = null;

            // Silent, so no telemetry-off is sent. Disconnected is raised first and the timeout
            // event last, so the timeout is the notification that stays.
            InternalDisconnect(true);

            OnDisconnected();
            OnConnectionTimeout();

        }

        void ShutdownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _ShutdownTimer.Stop();
            _ShutdownTimer.Dispose();
            _ShutdownTimer = null;
            // The sequence ends here, so a turn-off after a reconnect starts a new one.
            _shutdownSequenceStarted = false;

            // Not silent, so telemetry-off is still sent before the port closes.
            Disconnect();
        }

        public void SendCommand(Command command)
        {
            SendCommand(command, false);
        }

        public void SendCommand(Command command, bool ForceSend)
        {
            // Unforced sends, such as acknowledgements, are dropped without notice when
            // ReadyToSendMessage is false.
            if (ReadyToSendMessage || ForceSend)
                SendData(command.GetMessageFrame());
        }

        public State CurrentState
        {
            get { return _currentState; }
        }

        public BandState CurrentBandState
        {
            get { return _currentBandState; }
        }

        public HardwareInfo HardwareInfo
        {
            get { return _hardwareInfo; }
        }

        protected override void OnSerialDataReceived()
        {
            base.OnSerialDataReceived();

            if (_processingDataQueue) return;

            // Up to five queued chunks are appended per call; any remaining chunks wait for the
            // next receive event.
            ConsolidateBufferQueue();

            DecodeMessage();
        }

        void ConsolidateBufferQueue()
        {
            int maxChunks = 5;
            int chunksMoved = 0;
            byte[] tempBuffer;

            if (_bufferQueue.Count > 0)
            {
                do
                {
                    if (chunksMoved>=maxChunks)
                    {
                        break;
                    }

                    if (!_bufferQueue.TryDequeue(out tempBuffer))
                    {
                        break;
                    }

                    // Appends the chunk to the end of _Buffer, so unprocessed bytes from earlier
                    // calls stay ahead of the new ones.
                    int position = _Buffer.Length;
                    Array.Resize<byte>(ref _Buffer, _Buffer.Length + tempBuffer.Length);
                    Array.Copy(tempBuffer, 0, _Buffer, position, tempBuffer.Length);
                    chunksMoved++;
                } while (_bufferQueue.Count>0);
            }
        }

        void DecodeMessage()
        {
            Guard.AgainstNull(_Buffer, "_buffer");

            List<AmplifierMessage> messageList = new List<AmplifierMessage>();

            int position=0;

            // A frame starts with MESSAGE_START, its third byte holds the total frame length and
            // its last byte is the checksum. If a start byte's length byte has not arrived yet, or
            // its frame would run past the buffer, the scan stops and those bytes wait for more
            // data.
            for (int i=0; i<=_Buffer.GetUpperBound(0); i++)
            {
                if (_Buffer[i] == AmplifierMessage.MESSAGE_START)
                {
                    if (!(i+2 <= _Buffer.GetUpperBound(0)))
                        break;

                    int ExpectedLength = _Buffer[i + 2];
                    if (ExpectedLength > 0)
                    {
                        //Make sure we actually haven't read beyond the buffer bounds
                        if ((i + (ExpectedLength - 1)) > _Buffer.GetUpperBound(0))
                            break;

                        byte[] MessageData = new byte[ExpectedLength];
                        position = i;
                        Array.Copy(_Buffer, position, MessageData, 0, MessageData.Length);


                        // On a checksum mismatch no message is added and i is not advanced, so the
                        // scan resumes at the next byte inside the rejected frame.
                        if (Command.CalculateChecksum(MessageData) == MessageData[MessageData.GetUpperBound(0)])
                        {
                            messageList.Add(new AmplifierMessage(MessageData));
                            // Jumps to the frame's last byte so that the loop's i++ lands just
                            // after it; for example, a 6-byte frame at index 0 resumes the scan at
                            // 6.
                            i += ExpectedLength - 1;
                        }
                        // position ends just past the last frame examined, whether or not its
                        // checksum matched; the bytes before it are dropped below.
                        position += ExpectedLength;
                    }
                }
            }

            // Example: 10 bytes holding one 6-byte frame at index 0 leave position at 6, so
            // _Buffer shrinks to its last 4 bytes. If no frame was examined, position stays 0 and
            // the buffer is kept whole.
            if (position == _Buffer.Length)
            {
                _Buffer = new byte[0];
            }
            else if (position != 0)
            {
                    byte[] tempBuf = (byte[])_Buffer.Clone();
                    Array.Resize<byte>(ref _Buffer, _Buffer.Length - position);
                    Array.Copy(tempBuf, position, _Buffer, 0, _Buffer.Length);
            }
            ProcessMessages(messageList);
        }

        void BeginShutdownSequence()
        {
            // The sequence ends after 1000 ms with no message from the amplifier; ProcessMessages
            // restarts the countdown on each new message.
            _shutdownSequenceStarted = true;
            _ShutdownTimer = new System.Timers.Timer(1000);
            _ShutdownTimer.Elapsed += ShutdownTimer_Elapsed;
            _ShutdownTimer.Start();
        }

        void ProcessMessages(List<AmplifierMessage> MessageList)
        {
            foreach (AmplifierMessage item in MessageList)
            {
                _AmplifierDetected = true;
                // Each decoded frame is acknowledged by its number before it is handled, including
                // frames skipped below; the send is unforced, so it depends on ReadyToSendMessage.
                SendCommand(new CommandAcknowledgeMessage(item.MessageNumber));

                if (_shutdownSequenceStarted)
                {
                    if (_ShutdownTimer != null)
                    {
                        // Stop followed by Start restarts the full one-second interval.
                        _ShutdownTimer.Stop();
                        _ShutdownTimer.Start();
                    }
                }
                switch(item.MessageType)
                {
                    case AmplifierMessage.MessageTypeEnum.AMPLIFIER_STATUS:
                        // Unless Connected, this frame is skipped and the rest of the batch is
                        // still processed.
                        if (ConnectionState != ConnectionState.Connected) continue;
                        AmplifierStateMessage stateMessage = new AmplifierStateMessage(item.MessageData);
                        _currentState = stateMessage.state;
                        OnStatusChanged();

                        if (_currentState.Mode != State.AmplifierMode.OperateRX)
                            Debug.WriteLine(item.ToString());
                        if (_currentState.Mode == State.AmplifierMode.TurnOffProcedure && !_shutdownSequenceStarted)
                            BeginShutdownSequence();
                        break;
                    case AmplifierMessage.MessageTypeEnum.ANTENNA_NUMBER_SELECTED_BAND_BAND_BORDERS:
                        if (ConnectionState != ConnectionState.Connected) continue;
                        AmplifierBandStateMessage bandStateMessage = new AmplifierBandStateMessage(item.MessageData);
                        _currentBandState = bandStateMessage.state;
                        OnBandStatusChanged();
                        break;
                    case AmplifierMessage.MessageTypeEnum.AMPLIFIER_PCB_VERSIONS:
                        // Stored on every PCB versions reply, but only a reply received while
                        // Connecting completes the connect.
                        _hardwareInfo = new HardwareInfo(item.MessageData);
                        if (ConnectionState == ConnectionState.Connecting)
                        {
                            if (Model != _hardwareInfo.AmplifierType)
                            {
                                Model = _hardwareInfo.AmplifierType;
                                OnModelChanged();
                            }
                
                            AmplifierDetectedOnConnection();
                        }
                        break;
                    // Acknowledged above and otherwise ignored.
                    case AmplifierMessage.MessageTypeEnum.REPLY_TO_THE_WRONG_RECEIVED_MESSAGE:
                    case AmplifierMessage.MessageTypeEnum.ERROR_CODE:
                    break;
                    default:
                        Debug.WriteLine(item.ToString());
                    break;
                }
            }
        }
    }
}
