/*
 * Base class for one binary transfer over a Port, with lifecycle notifications and an optional
 * command timeout. CreateStream picks the Download or Upload subclass; the base handlers for
 * incoming messages and unformatted data do nothing. Start raises Event(Start) and then Started.
 * Stop raises one Event for its reason, then Event(Stop), then Stopped. Subclasses drive the
 * one-shot timeout timer, which calls Stop(Timeout) when it fires.
 */
using System;
using System.Timers;

namespace VELDANIA.Terminal.Communicator
{
	public class BinaryStream
	{
		/// <summary>
		/// Any type other than Download or Upload throws NotImplementedException.
		/// </summary>
		public static BinaryStream CreateStream(StreamType type, Port port)
		{
			switch (type)
			{
				case StreamType.Download:
					return new DownloadBinaryStream(port);
				case StreamType.Upload:
					return new UploadBinaryStream(port);										
				default:
					throw new NotImplementedException();
			}
		}


		#region Events
		public event EventHandler Started;
		public event EventHandler Stopped;
		/// <summary>
		/// Event carries the detailed kind (Start, Stop, Abort, Progress and so on) in
		/// BinaryStreamEventArgs, while Started and Stopped carry no detail.
		/// </summary>
		public event BinaryStreamEventHandler Event;
		#endregion

		protected Port _Port;

		protected System.Timers.Timer _CommandTimeoutTimer;
		protected object _CommandTimeoutTimerLock = new object();


		public BinaryStream(Port port)
		{
			this._Port = port;

			// Create a timer to time out a command
			int ivCommandTimeout = ConfigManager.Instance.Values.General_CommandTimeout;
			// A timeout of zero or less leaves the timer null, so both timer helpers do nothing
			// and no command ever times out.
			if (ivCommandTimeout > 0)
				lock (_CommandTimeoutTimerLock)
				{
					this._CommandTimeoutTimer = new System.Timers.Timer(ivCommandTimeout);
					// One-shot: it fires once per start, so a subclass must start it again after
					// each exchange.
					this._CommandTimeoutTimer.AutoReset = false;
					this._CommandTimeoutTimer.Elapsed += _CommandTimeoutTimer_Elapsed;
				}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so this Stop runs off the
		/// thread that started the timer.
		/// </summary>
		protected virtual void _CommandTimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			this.Stop(BinaryStreamEventType.Timeout);
		}
		
		
		

		public virtual void ProcessMessage(Message msg)
		{
		}
		/// <summary>
		/// The base version takes no data and returns false.
		/// </summary>
		public virtual bool ProcessUnformattedData(byte[] ar)
		{
			return false;
		}
		public virtual void StreamError()
		{
		}





		public virtual void Start()
		{
			this.OnStarted();
		}
		private void OnStarted()
		{
			this.OnStart();
			if (Started != null)
				Started(this, new System.EventArgs());
		}

		/// <summary>
		/// For example, Stop(Timeout) raises Event(Timeout), then Event(Stop), then Stopped. Kinds
		/// without their own case, such as Success, go straight to OnEvent.
		/// </summary>
		public virtual void Stop(BinaryStreamEventType t)
		{
			switch (t)
			{
				case BinaryStreamEventType.Abort:
					OnAbort();
					break;
				case BinaryStreamEventType.Error:
					OnError();
					break;
				case BinaryStreamEventType.Timeout:
					OnTimeout();
					break;
				default:
					OnEvent(t);
					break;
			}
			this.OnStopped();
		}
		public virtual void Abort()
		{
			this.Stop(BinaryStreamEventType.Abort);
		}
		protected virtual void OnStopped()
		{
			this.OnStop();
			if (Stopped != null)
				Stopped(this, new System.EventArgs());
		}
		protected virtual void OnStop()
		{
			this.OnEvent(BinaryStreamEventType.Stop);			
		}
		protected virtual void OnEvent(BinaryStreamEventType t)
		{
			if (Event != null)
				Event(this, new BinaryStreamEventArgs(t));
		}
		protected virtual void OnStart()
		{
			this.OnEvent(BinaryStreamEventType.Start);
		}
		protected virtual void OnAbort()
		{
			this.OnEvent(BinaryStreamEventType.Abort);
		}
		protected virtual void OnError()
		{
			this.OnEvent(BinaryStreamEventType.Error);
		}

		protected virtual void OnSuccess()
		{
			this.OnEvent(BinaryStreamEventType.Success);
		}
		/// <summary>
		/// Raises a Progress event with the byte counts, for example (512, 2048) for a quarter
		/// done.
		/// </summary>
		protected virtual void OnProgress(long pos, long length)
		{
			if (Event != null)
				Event(this, new BinaryStreamEventArgs(pos, length));
		}
		protected virtual void OnPause()
		{
			this.OnEvent(BinaryStreamEventType.Pause);
		}
		protected virtual void OnResume()
		{
			this.OnEvent(BinaryStreamEventType.Resume);
		}
		protected virtual void OnTimeout()
		{
			this.OnEvent(BinaryStreamEventType.Timeout);			
		}


		protected virtual void _StopCommandTimeoutTimer()
		{
			// The null check covers a disabled timeout, and the Enabled check makes stopping an
			// idle timer a no-op.
			lock (_CommandTimeoutTimerLock)
				if (_CommandTimeoutTimer != null)
					if (_CommandTimeoutTimer.Enabled)
						_CommandTimeoutTimer.Stop();
		}
		protected virtual void _StartCommandTimeoutTimer()
		{
			// A countdown that is already running is left alone, not restarted.
			lock (_CommandTimeoutTimerLock)
				if (_CommandTimeoutTimer != null)
					if (!_CommandTimeoutTimer.Enabled)
						_CommandTimeoutTimer.Start();
		}

	}


	public class BinaryStreamEventArgs : System.EventArgs
	{
		public BinaryStreamEventType EventType
		{
			get;
			set;
		}
		public long CompletedBytes
		{
			get;
			set;
		}
		public long TotalBytes
		{
			get;
			set;
		}
		public System.Exception Exception
		{
			get;
			set;
		}

		public BinaryStreamEventArgs(BinaryStreamEventType type)
		{
			this.EventType = type;
		}
		public BinaryStreamEventArgs(long completed, long total)
		{
			this.EventType = BinaryStreamEventType.Progress;
			this.CompletedBytes = completed;
			this.TotalBytes = total;
		}
		/// <summary>
		/// An exception always marks the event as an Error.
		/// </summary>
		public BinaryStreamEventArgs(System.Exception ex)
		{
			this.EventType = BinaryStreamEventType.Error;
			this.Exception = ex;
		}
	}


}
