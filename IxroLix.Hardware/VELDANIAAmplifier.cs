using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using IxroLix.RS232.IO.Ports;
using IxroLix.ErrorManagement;

namespace IxroLix.Hardware
{
  /// <summary>
  /// Base class for an amplifier connection. It owns the serial port, queues received chunks, paces
  /// writes and tracks ConnectionState. Protocol subclasses parse data in OnSerialDataReceived and
  /// configure the port in SetupSerialParameters.
  /// </summary>
  public class VELDANIAAmplifier: IDisposable
  {
    #region Protected constants

    /// <summary>
    /// Minimum gap between the end of one write and the start of the next. Example: 8 ms after the
    /// last write, SendData sleeps 12 ms first.
    /// </summary>
    private const int DELAY_BETWEEN_COMMANDS = 20;  // in ms

    #endregion // Protected constants


    #region Protected Members


    /// <summary>
    /// RS232 serial port 
    /// 
    /// </summary>
    protected SerialPortStream _serialPort;


    protected byte[] _Buffer = new byte[0];
    protected ConcurrentQueue<byte[]> _bufferQueue = new ConcurrentQueue<byte[]>();

    protected string _COMPort;

    protected bool _AmplifierDetected;

    /// <summary>
    /// Starts at construction time, so a send within 20 ms of construction also waits.
    /// </summary>
    private DateTime _LastSentCommandTime = DateTime.Now;

    #endregion // Protected Members

    #region Public Properties

    public AmplifierType Model
    {
      get;
      protected set;
    }

    public ConnectionState ConnectionState
    {
      get;
      protected set;
    }

    public string COMPort
    {
      get { return _COMPort; }
    }

    /// <summary>
    /// Reflects only whether the port is open. It can be true while ConnectionState is still
    /// Connecting.
    /// </summary>
    public bool IsConnected
    {
      get { return _serialPort.IsOpen; }
    }

    #endregion // Public Properties

    #region Constructor

    public VELDANIAAmplifier()
    {
      _serialPort = new SerialPortStream();
      _serialPort.DataReceived += _serialPort_DataReceived;

      ConnectionState = ConnectionState.Disconnected;
    }
    #endregion // Constructor

    #region Serial port interface
    /// <summary>
    /// Runs on the port's event thread, not the caller's. One event may deliver part of a message
    /// or several, so each chunk is queued as it came. The queue keeps arrival order for the
    /// subclass hook.
    /// </summary>
    private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      // read the data
      int countRead = _serialPort.BytesToRead;
      byte[] buf = new byte[countRead];
      _serialPort.Read(buf, 0, buf.Length);

      // enqueue it
      _bufferQueue.Enqueue(buf);

      OnSerialDataReceived();
    }

    #endregion // Serial port interface


    #region Events - Event Handlers - Event Raisers
    /// <summary>
    /// The event handler for the StatusChanged event.
    /// 
    /// The event is raised when the status changes
    /// </summary>
    public event System.EventHandler StatusChanged;
    protected virtual void OnStatusChanged()
    {
      // Raise the event by using the delegate.  
      StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the ModelChanged event.
    /// 
    /// The event is raised when the connection amplifier model identification has completed
    /// </summary>
    public event System.EventHandler ModelChanged;
    protected virtual void OnModelChanged()
    {
      // Raise the event by using the delegate.  
      ModelChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the BandStatusChanged event.
    /// 
    /// The event is raised when the band status has changed
    /// </summary>
    public event System.EventHandler BandStatusChanged;
    protected virtual void OnBandStatusChanged()
    {
      // Raise the event by using the delegate.  
      BandStatusChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the Connecting event.
    /// 
    /// The event is raised when the current state of the connection transitions to the connecting state
    /// i.e. an attempt to establish the communications link and initiate connecting to the amplifier
    /// has been started.
    /// </summary>
    public event System.EventHandler Connecting;
    // Wrap event invocations inside a protected virtual method
    // to allow derived classes to override the event invocation behavior 
    protected virtual void OnConnecting()
    {
      // The state is set before the event is raised, so handlers already see the new state. The
      // other raisers that set a state follow the same order.
      ConnectionState = ConnectionState.Connecting;

      // Raise the event by using the delegate.  
      Connecting?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the Connected event.
    /// 
    /// The event is raised when the current state of the connection transitions to the connected state
    /// </summary>
    public event System.EventHandler Connected;
    protected virtual void OnConnected()
    {
      ConnectionState = ConnectionState.Connected;

      // Raise the event by using the delegate.
      Connected?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the ConnectionTimeout event.
    /// 
    /// The event is raised when the connection has timed out waiting for a response from the amp
    /// </summary>
    public event System.EventHandler ConnectionTimeout;
    protected virtual void OnConnectionTimeout()
    {
      // Raise the event by using the delegate.
      ConnectionTimeout?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the Disconnecting event.
    /// 
    /// The event is raised when a user has requested that the connection is closed.
    /// This action is in progress
    /// </summary>
    public event System.EventHandler Disconnecting;
    protected virtual void OnDisconnecting()
    {
      ConnectionState = ConnectionState.Disconnecting;

      // Raise the event by using the delegate.  
      Disconnecting?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event handler for the Disconnected event.
    /// 
    /// The event is raised when a user has requested that the connection is closed.
    /// This action is complete.
    /// </summary>
    public event System.EventHandler Disconnected;
    protected virtual void OnDisconnected()
    {
      ConnectionState = ConnectionState.Disconnected;

      // Raise the event by using the delegate.  
      Disconnected?.Invoke(this, EventArgs.Empty);
    }

    public event System.EventHandler COMConnectionOpened;

    protected virtual void OnCOMConnectionOpened()
    {
      // Raise the event by using the delegate.  
      COMConnectionOpened?.Invoke(this, EventArgs.Empty);
    }

    public event System.EventHandler COMConnectionClosed;
    protected virtual void OnCOMConnectionClosed()
    {
      // Raise the event by using the delegate.  
      COMConnectionClosed?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>
    /// Called when the serial port receives data.
    /// </summary>
    protected virtual void OnSerialDataReceived()
    { }

    protected virtual void SetupSerialParameters()
    {
    }

    #endregion // Events - Event Handlers - Event Raisers

    #region Connect/Disconnect methods
    public virtual void Disconnect()
    {
      OnDisconnecting();
      DisconnectCOMPort();
      OnDisconnected();
    }

    // connection and command methods
    protected virtual void DisconnectCOMPort()
    {
      // Close and COMConnectionClosed happen only if the port was open. Detection is cleared
      // either way, so ReadyToSendMessage is false afterwards.
      if (_serialPort.IsOpen)
      {
        _serialPort.Close();
        OnCOMConnectionClosed();
      }

      _AmplifierDetected = false;
    }

    #endregion // Connect/Disconnect methods

    #region Send operations

    /// <summary>
    /// True only once the port is open and a subclass has set _AmplifierDetected.
    /// </summary>
    protected bool ReadyToSendMessage
    {
      get
      {
        if (_serialPort.IsOpen == true
          && _AmplifierDetected == true) // we've identified the amp
          return true;
        else
          return false;
      }
    }

    public void SendData(byte[] data)
    {
      Guard.AgainstNull(data, nameof(data));

      // On a closed port the data is dropped without an exception.
      if (!_serialPort.IsOpen)
        return;

      // rate limiter delay
      double InterCommandTime = DateTime.Now.Subtract(_LastSentCommandTime).TotalMilliseconds;
      // Thread.Sleep blocks the calling thread for up to 20 ms per call.
      if (InterCommandTime < DELAY_BETWEEN_COMMANDS)
        Thread.Sleep((int)(DELAY_BETWEEN_COMMANDS - InterCommandTime));

      _serialPort.Write(data, 0, data.Length);

      // The time is taken after Write returns, so the gap is measured from the end of the write.
      _LastSentCommandTime = DateTime.Now;
    }

    #endregion // Send operations

    #region Connect/Disconnect methods
    public virtual void Connect(string port)
    {
      // Connected is raised as soon as Open returns, before the amplifier is identified. If Open
      // throws, the state stays Connecting and Connected is not raised.
      OnConnecting();         // fires the Connecting event

      ConnectCOMPort(port);

      OnConnected();        // fires the Connected event
    }

    // connection and command methods
    public virtual void ConnectCOMPort(string port)
    {
      // Reconnecting an open port runs the full Disconnect, which raises Disconnecting and
      // Disconnected before the new port is opened.
      if (IsConnected)
        Disconnect();

      _AmplifierDetected = false;

      // clear the buffer in case its got bytes in it
      // left over from a previous connection
      _Buffer = new byte[0];

      // The queue is replaced rather than drained, so chunks from the previous session are
      // discarded.
      _bufferQueue = new ConcurrentQueue<byte[]>();

      // The port name is stored before SetupSerialParameters so an override can read COMPort. The
      // base hook is empty.
      _COMPort = port;
      SetupSerialParameters();
      _serialPort.Open();
    }

    #endregion // Connect/Disconnect methods

    #region IDisposable Code to support disposing of this instance

    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // This bypasses Disconnect, so no Disconnecting or Disconnected event is raised and
          // ConnectionState keeps its last value.
          _serialPort.Dispose();
        }
        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }
    #endregion // Code to support disposing of this instance
  }
}
