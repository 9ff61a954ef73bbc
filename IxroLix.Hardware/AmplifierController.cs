using System;
using System.Linq;

using IxroLix.Hardware.ModernProtocol;
using IxroLix.RS232.IO.Ports;

namespace IxroLix.Hardware
{
  /// <summary>
  /// Wraps one VELDANIAAmplifier picked by model and re-raises each of its events with this
  /// controller as sender, so subscribers never attach to the connection itself. The action methods
  /// and the ModernProtocol properties cast that connection to ModernProtocol.Connection.
  /// </summary>
  public class AmplifierController : IDisposable
  {
    private VELDANIAAmplifier _Connection;
    private ProtocolType _protocolType;
    private AmplifierType _amplifierType;
    private SerialPortStream _serialPort = new SerialPortStream("COM9", 9600, 8, Parity.None, StopBits.One);

    #region Events

    public event EventHandler StatusChanged;
    public event EventHandler BandStatusChanged;
    public event EventHandler Connecting;
    public event EventHandler Connected;
    public event EventHandler ConnectionTimeout;
    public event EventHandler Disconnecting;
    public event EventHandler Disconnected;
    public event EventHandler ModelChanged;

    #endregion // Events

    #region Constructor

    /// <summary>
    /// The modern-protocol models VELDANIA600S and VELDANIA1200S get a ModernProtocol connection,
    /// VELDANIA2000A a LegacyProtocol one. The handlers attached below are removed again in Dispose.
    /// </summary>
    public AmplifierController(AmplifierType amplifierType)
    {
      _amplifierType = amplifierType;
      switch (amplifierType)
      {
        case AmplifierType.VELDANIA600S:
        case AmplifierType.VELDANIA1200S:
          _Connection = new IxroLix.Hardware.ModernProtocol.Connection();
          break;

        case AmplifierType.VELDANIA2000A:
          _Connection = new IxroLix.Hardware.LegacyProtocol.Connection();
          break;
      }

      _Connection.StatusChanged += new EventHandler(Connection_StatusChangedEventHandler);
      _Connection.BandStatusChanged += new EventHandler(Connection_BandStatusChangedEventHandler);

      _Connection.Connecting += new EventHandler(Connection_ConnectingEventHandler);
      _Connection.Connected += new EventHandler(Connection_ConnectedEventHandler);
      _Connection.ConnectionTimeout += new EventHandler(Connection_ConnectionTimeoutEventHandler);
      _Connection.Disconnecting += new EventHandler(Connection_DisconnectingEventHandler);
      _Connection.Disconnected += new EventHandler(Connection_DisconnectedEventHandler);
      _Connection.ModelChanged += new EventHandler(Connection_ModelChangedEventHandler);
    }
    #endregion // Constructor


    #region Event handlers
    /// <summary>
    /// Handles the ConnectingEvent from the Connection object
    /// a communications connection is being established
    /// 
    /// Gets called when a connection attempt has been started
    /// after the call to Connect(port)
    /// 
    /// this in turn signals the UI to indicate to the user that
    /// connection attempt has been initiated
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_ConnectingEventHandler(object sender, EventArgs e)
    {
      Connecting?.Invoke(this, new EventArgs());
    }
    /// <summary>
    /// Handles the ConnectedEvent from the Connection
    /// a communications connection has been established
    /// 
    /// this in turn signals the UI to indicate to the user that
    /// connection has been established
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_ConnectedEventHandler(object sender, EventArgs e)
    {
      // The connection's model is the one detected; ModelChanged is raised only where it differs
      // from the connection's default, not from the type this controller was created with.
      _amplifierType = _Connection.Model;

      Connected?.Invoke(this, new EventArgs());
    }

    private void Connection_ModelChangedEventHandler(object sender, EventArgs e)
    {
      // The stored type is updated before ModelChanged is raised, so handlers that read
      // AmplifierType see the new model. This value also decides which branch every action method
      // takes.
      _amplifierType = _Connection.Model;

      ModelChanged?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Handles the ConnectionTimeoutEvent from the Connection
    /// 
    /// this in turn signals the UI to indicate to the user that
    /// connection attempt has timed out
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_ConnectionTimeoutEventHandler(object sender, EventArgs e)
    {
      this.ConnectionTimeout?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// 
    /// Gets called when a connection is being terminated
    /// after the call to Disconnect()
    /// 
    /// this in turn signals the UI to indicate to the user that
    /// connection is being terminated
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_DisconnectingEventHandler(object sender, EventArgs e)
    {
      this.Disconnecting?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// 
    /// Gets called when a connection is terminated
    /// after the call to Disconnect()
    /// 
    /// this in turn signals the UI to indicate to the user that
    /// connection has been terminated
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_DisconnectedEventHandler(object sender, EventArgs e)
    {
      this.Disconnected?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Handles the StatusChanged event from the Connection
    /// 
    /// this in turn raises the event back up to the UI
    /// so it can update its status
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_StatusChangedEventHandler(object sender, EventArgs e)
    {
      this.StatusChanged?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Handles the BandStatusChanged event from the Connection
    /// 
    /// this in turn raises the event back up to the UI
    /// so it can update its band status
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Connection_BandStatusChangedEventHandler(object sender, EventArgs e)
    {
      this.BandStatusChanged?.Invoke(this, new EventArgs());
    }

    #endregion // Event handlers


    #region Properties

    /// <summary>
    /// gets the connection object for the active amplifier instance
    /// </summary>
    public VELDANIAAmplifier Connection
    {
      get { return this._Connection; }
    }

    /// <summary>
    /// gets the amplifier type for the active amplifier instance
    /// </summary>
    public AmplifierType AmplifierType
    {
      get { return this._amplifierType; }
    }

    /// <summary>
    /// gets the connection state for the active amplifier instance 
    /// </summary>
    public ConnectionState ConnectionState
    {
      get
      {
        // With no connection, this reports Disconnected instead of throwing.
        if (this._Connection != null)
          return this._Connection.ConnectionState;
        else
          return ConnectionState.Disconnected;
      }
    }

    /// <summary>
    /// gets the protocol state for the active amplifier instance connection
    /// </summary>
    public ModernProtocol.State ModernProtocolState
    {
      get
      {
        // The cast throws InvalidCastException if the connection is another VELDANIAAmplifier
        // subtype. It is only valid for the connection created for VELDANIA600S or VELDANIA1200S.
        return ((ModernProtocol.Connection)_Connection).CurrentState;
      }
    }

    /// <summary>
    /// gets the protocol band state for the active amplifier instance connection
    /// </summary>
    public ModernProtocol.BandState ModernProtocolBandState
    {
      get
      {
        return ((ModernProtocol.Connection)_Connection).CurrentBandState;
      }
    }

    #endregion // Properties

    #region Control methods

    public void Connect(string port)
    {
      _Connection.Connect(port);
    }

    #endregion // Control methods

    #region Action methods
    public void Disconnect()
    {
      _Connection.Disconnect();
    }

    public void SetModeOperate()
    {
      // VELDANIA2000A has no command in this branch, so for that model the call does nothing. The
      // same holds in the action methods below.
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        ((ModernProtocol.Connection)_Connection)
          .SendCommand(new ModernProtocol.Commands.CommandChangeMode(ModernProtocol.Commands.CommandChangeMode.AmplifierMode.OperateRX));
      }
    }

    public void SetModeStandby()
    {
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        ((ModernProtocol.Connection)_Connection)
          .SendCommand(new ModernProtocol.Commands.CommandChangeMode(ModernProtocol.Commands.CommandChangeMode.AmplifierMode.StandBy));
      }
    }

    public void BandUp()
    {
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        ((ModernProtocol.Connection)Connection)
          .SendCommand(new ModernProtocol.Commands.CommandNextBand());
      }
    }
    
    public void BandDown()
    {
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        ((ModernProtocol.Connection)Connection)
          .SendCommand(new ModernProtocol.Commands.CommandPreviousBand());
      }
    }

    public void SetBandFromFrequency(int FrequencyHz)
    {
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        // Integer division truncates to whole kHz, so 14,074,999 Hz becomes 14074, not 14075.
        ModernProtocol.BandSegment segment = ModernProtocol.BandSegment.GetSegmentFromFrequency(FrequencyHz / 1000);
        // If no segment covers the frequency, nothing is sent and the caller is not told.
        if (segment != null)
          ((ModernProtocol.Connection)Connection)
            .SendCommand(new ModernProtocol.Commands.CommandSetBand(segment.SegmentID));
      }

    }

    public void PowerOff()
    {
      if (_amplifierType == AmplifierType.VELDANIA2000A)
      {
      }
      else
      {
        ((ModernProtocol.Connection)Connection)
          .SendCommand(new ModernProtocol.Commands.CommandPowerOff());
      }
    }

    #endregion // Action methods

    #region Code to support disposing of this instance

    private bool disposedValue = false;

    /// <summary>
    /// disposedValue makes repeated calls no-ops. Only the disposing path does work, since no
    /// finalizer calls this with false.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // unsubscribe from the events before disposing
          if (_Connection != null)
          {
            // Removing with a new delegate works because delegates compare equal by target and
            // method. The handlers are removed before the connection is disposed, so nothing is
            // forwarded through this controller from then on.
            _Connection.StatusChanged -= new EventHandler(Connection_StatusChangedEventHandler);
            _Connection.BandStatusChanged -= new EventHandler(Connection_BandStatusChangedEventHandler);

            _Connection.Connecting -= new EventHandler(Connection_ConnectingEventHandler);
            _Connection.Connected -= new EventHandler(Connection_ConnectedEventHandler);
            _Connection.ConnectionTimeout -= new EventHandler(Connection_ConnectionTimeoutEventHandler);
            _Connection.Disconnecting -= new EventHandler(Connection_DisconnectingEventHandler);
            _Connection.Disconnected -= new EventHandler(Connection_DisconnectedEventHandler);
            _Connection.ModelChanged -= new EventHandler(Connection_ModelChangedEventHandler);
          }

          _Connection?.Dispose();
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
