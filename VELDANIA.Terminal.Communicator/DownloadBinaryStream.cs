using System;
using System.Linq;
using System.IO;

using log4net;

namespace VELDANIA.Terminal.Communicator
{
	/// <summary>
	/// Receives an image from the bootloader. Each device message is acknowledged with TP_OK and
	/// the command timer is rearmed after each send.
	/// </summary>
	public class DownloadBinaryStream : BinaryStream
	{
		private log4net.ILog _Logger = log4net.LogManager.GetLogger(typeof(DownloadBinaryStream));

		public string Filename
		{
			get;
			set;
		}

		private FileStream _Stream;

		private Message _CurrentMessage;
		private object _CurrentMessageLock = new object();

		/// <summary>
		/// Volatile because timer callbacks and the port thread both read these.
		/// </summary>
		private volatile bool _Aborting;
		private volatile bool _Transferring;

		private int _StreamLength;

		private System.Timers.Timer _AgainTimer;
		

		public DownloadBinaryStream(Port p)
			: base(p)
		{
			this._AgainTimer = new System.Timers.Timer();
			// Quiet period in milliseconds after unformatted data before asking again; one-shot so
			// a single TP_Again goes out per burst.
			this._AgainTimer.Interval = 1000;
			this._AgainTimer.AutoReset = false;
			this._AgainTimer.Elapsed += this._AgainTimer_Elapsed;
		}


		/// <summary>
		/// The file is opened before _Transferring is set, so no message can be written to a null
		/// stream. Create truncates, so a longer old file does not keep its tail.
		/// </summary>
		public override void Start()
		{			
			base.Start();

			this._Stream = File.Create(this.Filename);
			this._Transferring = true;
			this._SendStartStream();
			
		}


		public override void Abort()
		{
			// Tell the device first, then stop locally; base.Abort ends up in the overridden Stop,
			// which closes the file.
			this._Aborting = true;
			this._SendAbortMessage();
			this._Aborting = false;

			base.Abort();
		}

		private void _SendAbortMessage()
		{
			this._SendMessage(new Message(MessageCommand.TP_Error));
		}
		


		private void _SendStartStream()
		{
			this._SendMessage(new Message(MessageCommand.TP_OK));
			this._StartCommandTimeoutTimer();
			this.OnStart();
		}

		/// <summary>
		/// Resends whatever was last sent; if nothing was ever sent it passes null to the port.
		/// </summary>
		private void _RepeatLastMessage()
		{
			this._SendMessage(null);
		}
		private void _SendMessage(Message msg)
		{
			// The lock keeps the remembered message and the bytes sent in step when timers and the
			// port thread send at once.
			lock (_CurrentMessageLock)
			{
				if (msg != null)
					this._CurrentMessage = msg;
				this._Port.Send(this._CurrentMessage);
			}
		}
		
		public override void ProcessMessage(Message msg)
		{
			if (!this._Transferring)
				return;			



			switch (msg.Command)
			{
				case MessageCommand.BL_SendLength:

					// Length is a 4-byte Int32 in the machine's byte order, as read by
					// BitConverter.
					if (msg.Payload == null || msg.Payload.Length != 4)
					{
						this.Stop(BinaryStreamEventType.Error);
						break;
					}


					this._StopCommandTimeoutTimer();

					this._StreamLength = BitConverter.ToInt32(msg.Payload, 0);

					this.OnProgress(0, this._StreamLength);
					this._SendMessage(new Message(MessageCommand.TP_OK));
					this._StartCommandTimeoutTimer();
					
					break;

				case MessageCommand.BL_Data:

					this._StopCommandTimeoutTimer();


					if (msg.Payload == null || msg.Payload.Length == 0)
					{
						this.Stop(BinaryStreamEventType.Error);
						break;
					}

					this._Stream.Write(msg.Payload, 0, msg.Payload.Length);
					// Capped at the announced length so progress never goes past 100% if the
					// device sends extra bytes.
					this.OnProgress(Math.Min(this._Stream.Position, this._StreamLength), this._StreamLength);
					this._SendMessage(new Message(MessageCommand.TP_OK));
					this._StartCommandTimeoutTimer();					
					


					break;

				case MessageCommand.BL_EndSend:

					this._StopCommandTimeoutTimer();

					// End is acknowledged before the size check, so the device is released even
					// when the local result is Error.
					this._SendMessage(new Message(MessageCommand.TP_OK));


					// The final size must equal the announced length, for example 4096 bytes
					// announced and 4096 written.
					if (this._Stream.Position != this._StreamLength)
					{
						this.Stop(BinaryStreamEventType.Error);
						break;
					}
					
					

					this.Stop(BinaryStreamEventType.Success);
					


					break;

				case MessageCommand.BL_Error:
					this.Stop(BinaryStreamEventType.Error);
					break;

				default:
					this._Logger.WarnFormat("Unknown command: {0}. Discarding.", msg.Command.ToString());
					break;
			}
		}

		private void _CloseStream()
		{
			/* 
			 * Protect against lag. Set Transfering false prior to trying to disconnect 
			 * so we do not try and pass data to the stream following the capture of the
			 * last byte.
			 */
			this._Transferring = false;

			try
			{
				if (this._Stream != null)
					this._Stream.Close();
			}
			catch
			{
			}
			finally
			{
				this._Stream = null;
			}
		}

		/// <summary>
		/// Stops with None, which raises a None event and then Stop.
		/// </summary>
		public void Dispose()
		{
			this.Stop(BinaryStreamEventType.None);
			this._AgainTimer.Dispose();
		}

		/// <summary>
		/// Timers and file are shut down before the base raises events, so handlers see a closed
		/// file.
		/// </summary>
		public override void Stop(BinaryStreamEventType t)
		{
			this._StopCommandTimeoutTimer();
			this._AgainTimer.Stop();
			this._CloseStream();
			base.Stop(t);
		}




		public override bool ProcessUnformattedData(byte[] ar)
		{
			/* 
			 * We received unformatted data, which means that messages are out of sync with the
			 * stream. This is a condition that needs some repairing. 
			 * 
			 * To fix this problem, we're going to wait until we stop recieving binary data
			 * and assume that the last packet we management to receive has been dropped. When
			 * this happens, we're going to send a TP_Again command, which 
			 * tells the bootloader to resend the last command it issued to us - which should
			 * be the command we just dropped.
			 */

			if (!this._Transferring)
				return false;

			// Is the 'Again' timer already running? If so, keep waiting
			if (this._AgainTimer.Enabled)
				return true;

			// The command timeout is paused during the drain so a resend is not cut short by
			// Timeout.
			this._StopCommandTimeoutTimer();
			this._Logger.Warn("Malformed packet detected. Waiting for data drain...");
			this._AgainTimer.Start();
			return true;
		}

		private void _AgainTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			this._Logger.Warn("Requesting last packet.");
			this._SendMessage(new Message(MessageCommand.TP_Again));
			this._StartCommandTimeoutTimer();
		}
	}
}
