/*
 * Sends a file to the device in a stop-and-wait exchange. Start opens Filename and sends
 * TP_BeginSend, and each BL_OK that confirms TP_BeginSend or TP_Data sends the next page of up to
 * PAGE_SIZE bytes. Once the whole file is sent, TP_EndSend goes out, and its BL_OK stops the
 * stream with Success. _CurrentMessage, guarded by _CurrentMessageLock, holds the message awaiting
 * confirmation, which BL_Again resends. Every send starts the command timeout timer, every
 * incoming message stops it, and malformed data starts a one-second wait before TP_Again is sent.
 */
using System;
using System.IO;
using log4net;
using System.Timers;

namespace VELDANIA.Terminal.Communicator {
    public class UploadBinaryStream : BinaryStream, IDisposable {

        private ILog _Logger = LogManager.GetLogger(typeof(UploadBinaryStream));

        /// <summary>
        /// Serializes access to _CurrentMessage and to the page reads, since timer callbacks run on
        /// thread-pool threads.
        /// </summary>
        private object _CurrentMessageLock = new Object();
        private FileStream _Stream;

        private Message _CurrentMessage;
        /// <summary>
        /// A 300-byte file goes out as pages of 128, 128 and 44 bytes, followed by TP_EndSend.
        /// </summary>
        public static readonly int PAGE_SIZE = 128;

        /// <summary>
        /// Must be set before Start, which opens the file for reading.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Cleared before any stop so that later replies and data are ignored; volatile because
        /// other threads read it.
        /// </summary>
        private volatile bool _Transferring;

        private Timer _AgainTimer;

        public UploadBinaryStream(Port p)
            : base(p) {
            // A one-shot, one-second delay lets the rest of a malformed packet drain before
            // TP_Again is sent.
            _AgainTimer = new Timer();
            _AgainTimer.Interval = 1000d;
            _AgainTimer.AutoReset = false;
            _AgainTimer.Elapsed += new ElapsedEventHandler(_AgainTimer_Elapsed);
        }


        public override void Start() {
            base.Start();
            _Transferring = true;
            _Stream = File.OpenRead(this.Filename);
            _SendStartStream();
            // Reports 0 of the file length at the start.
            OnProgress(_Stream.Position, _Stream.Length);
        }

        public override void Abort() {
            // Cleared first so that replies to the abort message are ignored.
            _Transferring = false;
            _SendAbortMessage();
            base.Abort();
        }

        private void _SendAbortMessage() {
            _SendMessage(new Message(MessageCommand.TP_Error));
        }

        public override void Stop(BinaryStreamEventType t) {
            _Transferring = false;
            // Both timers are stopped so that no timeout or TP_Again fires after the stream has
            // ended.
            _StopCommandTimeoutTimer();
            _AgainTimer.Stop();
            _CloseStream();
            base.Stop(t);
        }

        private void _CloseStream() {
            // Close errors are swallowed and the field is always cleared, so Stop can run more
            // than once, for example at success and again from Dispose.
            try {
                if (_Stream != null) {
                    _Stream.Close();
                }
            } catch {
            } finally {
                _Stream = null;
            }
        }

        private void _SendStartStream() {
            _SendMessage(new Message(MessageCommand.TP_BeginSend));
            OnStart();
        }

        private void _SendNextPage() {
            int len;
            byte[] ar;
            lock (_CurrentMessageLock) {
                // When the whole file has been sent, this confirmation triggers TP_EndSend instead
                // of a page; an empty file goes straight from TP_BeginSend to TP_EndSend.
                if (_Stream.Position == _Stream.Length) {
                    _SendEndMessage();
                    return;
                }
                // Min is taken on longs before the cast, so the int never exceeds PAGE_SIZE, even
                // for files larger than int range.
                len = (int)Math.Min(PAGE_SIZE, _Stream.Length - _Stream.Position);
                ar = new byte[len];
                _Stream.Read(ar, 0, len);
                _SendMessage(new Message(MessageCommand.TP_Data, ar));
            }

            OnProgress(_Stream.Position, _Stream.Length);
        }

        private void _SendEndMessage() {
            _SendMessage(new Message(MessageCommand.TP_EndSend));
        }

        private void _RepeatLastMessage() {
            // A null message tells _SendMessage to resend _CurrentMessage unchanged.
            _SendMessage(null);
        }

        private void _SendMessage(Message msg) {
            // _CurrentMessage holds the last message sent other than TP_Again, which BL_OK
            // confirms and BL_Again repeats.
            lock (_CurrentMessageLock) {
                if (msg != null) {
                    _CurrentMessage = msg;
                }
                _Port.Send(_CurrentMessage);
            }
            // Each send, including a repeat, restarts the wait for the device's reply.
            _StartCommandTimeoutTimer();
        }


        public override void ProcessMessage(Message msg) {
            if (!_Transferring) {
                return;
            }

            // Any reply, even an unknown one, counts as an answer, so the timeout is cleared
            // before dispatch.
            _StopCommandTimeoutTimer();
            switch (msg.Command) {
                case MessageCommand.BL_OK:
                    // TP_None matches no case below, so a BL_OK with nothing to confirm is only
                    // logged.
                    MessageCommand c = MessageCommand.TP_None;
                    lock (_CurrentMessageLock) {
                        if (_CurrentMessage != null) {
                            c = _CurrentMessage.Command;
                        } else {
                            _Logger.WarnFormat("BL_OK received but there is no command to confirm.");
                        }
                    }
                    switch (c) {
                        case MessageCommand.TP_BeginSend:
                        case MessageCommand.TP_Data:
                            _SendNextPage();
                            break;
                        case MessageCommand.TP_EndSend:
                            // The final progress equals the length, for example 300 of 300.
                            OnProgress(_Stream.Position, _Stream.Length);
                            Stop(BinaryStreamEventType.Success);
                            break;
                    }
                    break;
                case MessageCommand.BL_Pause:
                    OnPause();
                    break;
                case MessageCommand.BL_Resume:
                    OnResume();
                    // The page in flight still awaits its BL_OK, which sends the next page.
                    break;
                case MessageCommand.BL_Again:
                    // Resends the last page or control message, never TP_Again.
                    _RepeatLastMessage();
                    break;
                case MessageCommand.BL_Error:
                    Stop(BinaryStreamEventType.Error);
                    break;
                default:
                    _Logger.WarnFormat("Unknown command: {0}. Discarding.", msg.Command);
                    break;
            }
        }

        protected override void OnPause() {
            // A paused device sends nothing, so the reply timeout must not run during the pause.
            _StopCommandTimeoutTimer();
            base.OnPause();
        }

        protected override void OnResume() {
            // Restarts the wait for the reply to the page in flight.
            _StartCommandTimeoutTimer();
            base.OnResume();
        }
        protected override void OnTimeout() {
            String s = "null";
            lock (_CurrentMessageLock) {
                if (_CurrentMessage != null) {
                    // Logs the unanswered message as dash-separated hex bytes.
                    s = BitConverter.ToString(_CurrentMessage.ToByteArray());
                }
            }
            _Logger.Error("Timeout on op: " + s);
            base.OnTimeout();
        }

        public void Dispose() {
            // Stop closes the file and stops both timers before the timer is disposed.
            Stop(BinaryStreamEventType.None);
            _AgainTimer.Dispose();
        }

        public override bool ProcessUnformattedData(byte[] ar) {
            if (!_Transferring) {
                // The data is not claimed when no transfer is running.
                return false;
            }
            // Data arriving during the drain delay is swallowed without restarting the timer, so
            // TP_Again follows one second after the first malformed chunk.
            if (_AgainTimer.Enabled) {
                return true;
            }
            // The reply timeout is paused while draining; _AgainTimer_Elapsed restarts it.
            _StopCommandTimeoutTimer();
            _Logger.Warn("Malformed packet detected. Waiting for data drain...");
            _AgainTimer.Start();
            return true;
        }
        private void _AgainTimer_Elapsed(object sender, ElapsedEventArgs e) {
            _Logger.Warn("Requesting last packet.");
            // Sent straight to the port, so _CurrentMessage keeps the page that the device's
            // repeated BL_OK confirms and a later BL_Again repeats.
            _Port.Send(new Message(MessageCommand.TP_Again));
            _StartCommandTimeoutTimer();
        }
    }
}
