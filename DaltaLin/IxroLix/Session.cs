/*
 * Runs the tray application's whole lifetime from one lazily created singleton. Run refuses a
 * second instance, shows a splash while building the tray icon and menu, checks configuration,
 * builds the amplifier controller and starts logger integration. It then optionally connects and
 * shows the control panel, and pumps messages until Exit is chosen. Tray menu handlers, controller
 * connection events and logger frequency events all act on shared fields such as _Controller,
 * _ControlPanel, _LoggerInterface and the menu items. Teardown happens in Run's finally blocks
 * once ExitThread ends the message loop, and Dispose releases what is left afterward.
 */
using IxroLix.Configuration;
using IxroLix.Hardware;
using IxroLix.UI.ControlPanels.Style1;
using IxroLix.UI.ControlPanels.Style2;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Drawing;
using IxroLix.Interfaces;
using IxroLix.Interfaces.DXLog;
using IxroLix.Interfaces.Logger32;
using IxroLix.Interfaces.N1MM;
using IxroLix.RS232.IO.Ports;
using IxroLix.ErrorManagement;

namespace IxroLix
{
    /// <summary>
    /// Every shown caller obtains the instance through GetSession rather than constructing it
    /// directly.
    /// </summary>
    class Session : IDisposable
    {
        /// <summary>
        /// Backing field for GetSession; null until the first call.
        /// </summary>
        private static Session _Singleton;
        /// <summary>
        /// The tray menu and its items are built once in SetupContextMenu and released in
        /// DestroyContextMenu. The controller event handlers enable and disable the connect and
        /// disconnect items to mirror the connection state.
        /// </summary>
        private ContextMenu _ContextMenu;
        private MenuItem _RetryConnectionMenuItem;
        private MenuItem _AboutMenuItem;
        private MenuItem _ConfigurationMenuItem;
        private MenuItem _ExitMenuItem;
        private MenuItem _ConnectMenuItem;
        private MenuItem _DisconnectMenuItem;
        private MenuItem _KeepOnTopMenuItem;
        private MenuItem _ControlPanelTypeMenuItem;
        private MenuItem _ControlPanelTypeStyle1MenuItem;
        private MenuItem _ControlPanelTypeStyle2MenuItem;


        /// <summary>
        /// Named semaphore kept only as a cross-process marker that an instance is running; no code
        /// here waits on it, and its handle is closed in Dispose.
        /// </summary>
        private Semaphore SingleInstanceSemaphore = null;
        /// <summary>
        /// Assembly GUID and major.minor version plus a fixed suffix; the user name is appended
        /// only when the semaphore name is built.
        /// </summary>
        private String m_InstanceID;
        /// <summary>
        /// Maximum count passed to the semaphore; with an initial count of zero the semaphore is
        /// never signalled in this code.
        /// </summary>
        private const int MAX_SESSION_INSTANCES = 1;

        private bool m_AllowMultiInstance = false;

        /// <summary>
        /// Message-loop context created in Run; ShutdownIxroLix calls ExitThread on it to end the
        /// loop.
        /// </summary>
        private ApplicationContext _AppContext;
        private NotifyIcon _TrayIcon;
        /// <summary>
        /// The open control panel, or null. ControlPanel_FormClosed resets it, so any Close of the
        /// panel also clears this field.
        /// </summary>
        private Form _ControlPanel;
        /// <summary>
        /// Panel type the open panel was built for. ShowControlPanel compares it with the saved
        /// type to decide whether to rebuild the panel.
        /// </summary>
        private string _CurrentControlPanelType;

        /// <summary>
        /// Created by CreateAmplifierController and released by DestroyController; ShowControlPanel
        /// does nothing while it is null.
        /// </summary>
        private AmplifierController _Controller;
        /// <summary>
        /// Active logger connection, or null when integration is off or has been stopped.
        /// </summary>
        private LoggerInterface _LoggerInterface;

        /// <summary>
        /// The UI thread's context. Controller events arrive on the serial reader or a timer
        /// thread, where a balloon is never drawn, so their handlers run through it.
        /// </summary>
        private SynchronizationContext _UIContext;

        /// <summary>
        /// Order matters here. The single-instance check runs before anything is shown, so a second
        /// launch exits without a tray icon. The splash step creates the tray icon and menu that
        /// later steps update. Configuration is checked before the controller is built, so an
        /// amplifier type picked in that dialog is used. ShowControlPanel returns early unless the
        /// controller already exists.
        /// </summary>
        public void Run()
        {
            // Installs global error handlers with a report destination, the running assembly's
            // version string and the product title. They are removed again at the end of Run, or
            // before the early exit in SetupSingleInstanceSemaphore.
            GlobalHandlers.HookErrorHandling("bugs@errorreports.example", Assembly.GetExecutingAssembly().GetName().Version.ToString(), "VELDANIA Director Plus");

            //Setup the single instance cross process synchronisation event
            SetupSingleInstanceSemaphore();

            ShowSplashScreen();
            // The splash was the first control, so the UI thread's context exists from here on.
            _UIContext = SynchronizationContext.Current;

            //Check to see if any configuration options changed since last version of VELDANIA Director was run
            //If they have then we give the user the option to go and change the configuration
            CheckStartupConfiguration();

            CreateAmplifierController();

            ConnectLoggerIntegration();

            // Connecting here may show COM port prompts before the message loop starts.
            if (SystemConfiguration.Instance.VELDANIAConfiguration.ConnectOnStartup)
                Connect();

            if (SystemConfiguration.Instance.VELDANIAConfiguration.ShowControlPanelOnStartup)
                ShowControlPanel();

            try
            {
                _AppContext = new ApplicationContext();
                // Blocks until ShutdownIxroLix calls ExitThread on this context.
                Application.Run(_AppContext);
            }
            finally
            {
                // The inner finally removes the tray icon and disposes the context even if
                // stopping the logger or the controller throws.
                try
                {
                    DisconnectLoggerIntegration();
                    DestroyController();
                }
                finally
                {
                    //Destroy the tray icon to prevent a ghost image hanging around
                    DestroyContextMenu();
                    // Detaches the handler that ShowSplashScreen attached when it created the
                    // icon.
                    _TrayIcon.MouseDoubleClick -= new MouseEventHandler(TrayIcon_MouseDoubleClick);
                    _TrayIcon.Visible = false;
                    _TrayIcon.Dispose();
                    _TrayIcon = null;
                    _AppContext.Dispose();
                    _AppContext = null;
                }

                // Sits after the inner try/finally, so it is skipped if the cleanup above throws.
                GlobalHandlers.UnhookErrorHandling();
            }
        }


        /// <summary>
        /// Asks for a COM port if none is saved, rechecks after the dialog, and returns with a hint
        /// if the port is still empty. Otherwise it verifies that the port is present on the
        /// machine before handing its name to the controller. The remote connection setting is not
        /// consulted here.
        /// </summary>
        private void Connect()
        {
            if (String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
            {
                if (MessageBox.Show("You have not yet selected the COM port to which the amplifier is connected, would you like to do this now?", "Warning",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    ShowConfiguration();

                if (String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
                {
                    MessageBox.Show("You can select the COM port later by choosing 'Configuration...' from the menu when right clicking on the VELDANIA Director Plus icon in the system tray",
                                    "VELDANIA Director Plus", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            //If they have selected a com port, then try to connect to it
            if (!String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
            {
                //First, check that the com port still exists, if it doesn't notify the user
                //with a meaningful error rather than just saying it is not available for as
                //long as it tries to connect
                if (DoesComPortExist(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
                    _Controller.Connect(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort);
                else
                {
                    MessageBox.Show("The COM port you had previously configured is no longer available, please change the configuration and try again.",
                                                            "VELDANIA Director Plus", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Returns true only when a present port named COM followed by digits equals the requested
        /// name exactly. For example, a listed COM7 becomes 7 once the prefix is removed, parses,
        /// and matches a request for COM7. A request for com7 does not match, because the
        /// comparison is case-sensitive. Names with nothing left after stripping, or with a
        /// non-numeric remainder, are skipped.
        /// </summary>
        private bool DoesComPortExist(string port)
        {
            var ports = SerialPortStream.GetPortNames();

            foreach (var p in ports)
            {
                // Replace removes every occurrence of COM, not only a leading one.
                string n = p.Replace("COM", "").Trim();

                if (String.IsNullOrWhiteSpace(n))
                    continue;

                int i = 0;
                if (Int32.TryParse(n, out i))
                {
                    if (p == port)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Closing the panel raises ControlPanel_FormClosed, which disposes the panel and clears
        /// the field. ExitThread ends the message loop, so Run continues into its finally blocks
        /// for the rest of the teardown.
        /// </summary>
        private void ShutdownIxroLix()
        {
            if (_ControlPanel != null)
            {
                _ControlPanel.Close();
            }

            if (_Controller != null)
            {
                // Skips the disconnect when the controller is already disconnected;
                // DestroyController later calls Disconnect again regardless.
                if (_Controller.ConnectionState != ConnectionState.Disconnected)
                    _Controller.Disconnect();
            }

            //Close the whole thing down
            _AppContext.ExitThread();
        }

        /// <summary>
        /// Current controller. It is null before CreateAmplifierController and after
        /// DestroyController, so callers must check for null.
        /// </summary>
        public AmplifierController Controller
        {
            get
            {
                return _Controller;
            }
        }


        #region "Context Menu"

        /// <summary>
        /// Launches the about dialog box
        /// </summary>
        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new UI.AboutDialog())
            {
                dialog.ShowDialog();
            }
        }

        private void ConfigurationMenuItem_Click(object sender, EventArgs e)
        {
            ShowConfiguration();
        }

        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            ShutdownIxroLix();
        }

        /// <summary>
        /// With no saved port this runs the startup checks, which can open configuration but do not
        /// connect afterward, so a second click is needed once a port is set. With a port saved it
        /// goes through Connect, which checks that the port still exists.
        /// </summary>
        private void ConnectMenuItem_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
                CheckStartupConfiguration();
            else
                Connect();
        }

        /// <summary>
        /// Disconnect is enabled only while connected, as set by the controller event handlers.
        /// </summary>
        private void DisconnectMenuItem_Click(object sender, EventArgs e)
        {
            _Controller.Disconnect();
        }

        private void TrayIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ShowControlPanel();
        }

        private void ControlPanelTypeStyle1MenuItem_Click(object sender, EventArgs e)
        {
            ChangeControlPanelType("Style 1");
        }

        private void ControlPanelTypeStyle2MenuItem_Click(object sender, EventArgs e)
        {
            ChangeControlPanelType("Style 2");
        }


        /// <summary>
        /// Flips the saved setting and saves it, then keeps the menu tick and any open panel in
        /// step with the new value.
        /// </summary>
        private void KeepOnTopMenuItem_Click(object sender, EventArgs e)
        {
            if (SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop)
            {
                SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop = false;
                SystemConfiguration.Instance.VELDANIAConfiguration.Save();
                _KeepOnTopMenuItem.Checked = false;
            }
            else
            {
                SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop = true;
                SystemConfiguration.Instance.VELDANIAConfiguration.Save();
                _KeepOnTopMenuItem.Checked = true;
            }

            if (_ControlPanel != null)
                _ControlPanel.TopMost = SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop;
        }


        /// <summary>
        /// Detaches the menu from the icon first, so the icon never holds a disposed menu. Each
        /// item is null-checked, so this can run even if SetupContextMenu never did. Items that
        /// were given a Click handler have it removed before disposal.
        /// </summary>
        private void DestroyContextMenu()
        {
            if (_TrayIcon != null)
                _TrayIcon.ContextMenu = null;

            if (_ContextMenu != null)
            {
                // Clearing takes the items out of the menu; each item is then disposed separately
                // below.
                _ContextMenu.MenuItems.Clear();
                _ContextMenu.Dispose();
            }

            if (_RetryConnectionMenuItem != null)
            {
                _RetryConnectionMenuItem.Dispose();
            }

            if (_AboutMenuItem != null)
            {
                _AboutMenuItem.Click -= new System.EventHandler(AboutMenuItem_Click);
                _AboutMenuItem.Dispose();
            }

            if (_ConfigurationMenuItem != null)
            {
                _ConfigurationMenuItem.Click -= new System.EventHandler(ConfigurationMenuItem_Click);
                _ConfigurationMenuItem.Dispose();
            }


            if (_ExitMenuItem != null)
            {
                _ExitMenuItem.Click -= new System.EventHandler(ExitMenuItem_Click);
                _ExitMenuItem.Dispose();
            }

            if (_ConnectMenuItem != null)
            {
                _ConnectMenuItem.Click -= new System.EventHandler(ConnectMenuItem_Click);
                _ConnectMenuItem.Dispose();
            }

            if (_DisconnectMenuItem != null)
            {
                _DisconnectMenuItem.Dispose();
            }

            if (_KeepOnTopMenuItem != null)
            {
                _KeepOnTopMenuItem.Click -= new System.EventHandler(KeepOnTopMenuItem_Click);
                _KeepOnTopMenuItem.Dispose();
            }

            if (_ControlPanelTypeStyle1MenuItem != null)
            {
                _ControlPanelTypeStyle1MenuItem.Click -= new System.EventHandler(ControlPanelTypeStyle1MenuItem_Click);
                _ControlPanelTypeStyle1MenuItem.Dispose();
            }

            if (_ControlPanelTypeStyle2MenuItem != null)
            {
                _ControlPanelTypeStyle2MenuItem.Click -= new System.EventHandler(ControlPanelTypeStyle2MenuItem_Click);
                _ControlPanelTypeStyle2MenuItem.Dispose();
            }

            if (_ControlPanelTypeMenuItem != null)
            {
                _ControlPanelTypeMenuItem.Dispose();
            }
        }

        /// <summary>
        /// Must run after _TrayIcon exists, because SetNormalContextMenu assigns the menu to it;
        /// ShowSplashScreen creates the icon just before calling this.
        /// </summary>
        private void SetupContextMenu()
        {
            //Create the context menu and setup the exit menu item
            _ContextMenu = new ContextMenu();

            //Create the menu items
            _AboutMenuItem = new MenuItem("&About...");
            _AboutMenuItem.Click += new System.EventHandler(AboutMenuItem_Click);

            _ConfigurationMenuItem = new MenuItem("&Configuration...");
            _ConfigurationMenuItem.Click += new System.EventHandler(ConfigurationMenuItem_Click);

            _ExitMenuItem = new MenuItem("E&xit");
            _ExitMenuItem.Click += new System.EventHandler(ExitMenuItem_Click);

            _ConnectMenuItem = new MenuItem("Connect");
            _ConnectMenuItem.Click += new System.EventHandler(ConnectMenuItem_Click);

            _DisconnectMenuItem = new MenuItem("Disconnect");
            _DisconnectMenuItem.Click += new System.EventHandler(DisconnectMenuItem_Click);

            _KeepOnTopMenuItem = new MenuItem("Keep on top");
            _KeepOnTopMenuItem.Click += new System.EventHandler(KeepOnTopMenuItem_Click);
            _KeepOnTopMenuItem.Checked = SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop;

            _ControlPanelTypeMenuItem = new MenuItem("Control Panel Type");
            _RetryConnectionMenuItem = new MenuItem("&Retry Connection");

            // Starts in the disconnected state, with only Connect available until the controller
            // reports otherwise.
            _ConnectMenuItem.Enabled = true;
            _DisconnectMenuItem.Enabled = false;

            _ControlPanelTypeStyle1MenuItem = new MenuItem("Modern - All Values");
            _ControlPanelTypeStyle1MenuItem.Click += new EventHandler(ControlPanelTypeStyle1MenuItem_Click);

            _ControlPanelTypeStyle2MenuItem = new MenuItem("Modern - Compact");
            _ControlPanelTypeStyle2MenuItem.Click += new EventHandler(ControlPanelTypeStyle2MenuItem_Click);

            _ControlPanelTypeMenuItem.MenuItems.Clear();
            _ControlPanelTypeMenuItem.MenuItems.Add(_ControlPanelTypeStyle1MenuItem);
            _ControlPanelTypeMenuItem.MenuItems.Add(_ControlPanelTypeStyle2MenuItem);

            // Ticks the item for the saved panel type; any other saved value leaves both items
            // unticked.
            SetControlPanelMenuChecked(SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType, true);

            SetNormalContextMenu();
        }

        /// <summary>
        /// Rebuilds the menu from scratch, and clearing first means a repeated call does not
        /// duplicate items. Each "-" entry adds a separator.
        /// </summary>
        private void SetNormalContextMenu()
        {
            // The menu is detached from the icon while its items change and reattached at the end.
            _TrayIcon.ContextMenu = null;

            //Clear out whatever is there...
            _ContextMenu.MenuItems.Clear();

            _ContextMenu.MenuItems.Add(_ConfigurationMenuItem);
            _ContextMenu.MenuItems.Add(_ControlPanelTypeMenuItem);
            _ContextMenu.MenuItems.Add(_KeepOnTopMenuItem);
            _ContextMenu.MenuItems.Add("-");
            _ContextMenu.MenuItems.Add(_ConnectMenuItem);
            _ContextMenu.MenuItems.Add(_DisconnectMenuItem);
            _ContextMenu.MenuItems.Add("-");
            _ContextMenu.MenuItems.Add(_AboutMenuItem);
            _ContextMenu.MenuItems.Add("-");
            _ContextMenu.MenuItems.Add(_ExitMenuItem);

            _TrayIcon.ContextMenu = _ContextMenu;
        }

        #endregion

        #region "Logger Integration"

        /// <summary>
        /// Always stops any existing connection first, so at most one logger interface is
        /// subscribed. The interface class is chosen by the saved integration name. The frequency
        /// handler is attached before Connect, so changes raised while connecting reach it. Callers
        /// invoke this only when the setting is not Off.
        /// </summary>
        private void StartLoggerConnection()
        {
            StopLoggerConnection();

            switch (SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration)
            {
                case "Logger32":

                    _LoggerInterface = new Logger32Interface();

                    break;

                case "DXLog":

                    _LoggerInterface = new DXLogInterface();

                    break;

                case "N1MM+":

                    _LoggerInterface = new N1MMPlusInterface();

                    break;
            }

            _LoggerInterface.FrequencyChanged += LoggerInterface_FrequencyChanged;

            _LoggerInterface.Connect();
        }

        /// <summary>
        /// Disconnects, detaches the handler and disposes, then nulls the field, so a repeated call
        /// does nothing.
        /// </summary>
        private void StopLoggerConnection()
        {
            if (_LoggerInterface != null)
            {
                _LoggerInterface.Disconnect();
                _LoggerInterface.FrequencyChanged -= LoggerInterface_FrequencyChanged;
                _LoggerInterface.Dispose();
                _LoggerInterface = null;
            }
        }

        /// <summary>
        /// Acts only for the radio number chosen in configuration, and only while the amplifier is
        /// fully connected. It passes the frequency on so the controller can pick a band. Events
        /// for other radios, or events that arrive while connecting, are dropped.
        /// </summary>
        private void LoggerInterface_FrequencyChanged(object sender, LoggerInterfaceFrequencyChangedEventArgs e)
        {
            if (e.RadioNumber == SystemConfiguration.Instance.VELDANIAConfiguration.LoggerRadioNumber)
            {
                if (_Controller != null && _Controller.ConnectionState == ConnectionState.Connected)
                    _Controller.SetBandFromFrequency(e.Frequency);
            }
        }

        #endregion

        #region "Controller Events"


        /// <summary>
        /// Send blocks the raising thread until the UI thread has updated the menu and shown the
        /// balloon.
        /// </summary>
        private void Controller_Connected(object sender, EventArgs e)
        {
            _UIContext.Send(delegate
            {
                _ConnectMenuItem.Enabled = false;
                _DisconnectMenuItem.Enabled = true;
                _TrayIcon.ShowBalloonTip(5, "VELDANIA Director Plus", "Connected to amplifier", ToolTipIcon.Info);
            }, null);
        }

        /// <summary>
        /// Both items are disabled while a connection attempt is under way, so neither can be
        /// clicked mid-transition.
        /// </summary>
        private void Controller_Connecting(object sender, EventArgs e)
        {
            _ConnectMenuItem.Enabled = false;
            _DisconnectMenuItem.Enabled = false;
        }

        /// <summary>
        /// Re-enables Connect and disables Disconnect on the UI thread, then shows a notice.
        /// </summary>
        private void Controller_Disconnected(object sender, EventArgs e)
        {
            _UIContext.Send(delegate
            {
                _ConnectMenuItem.Enabled = true;
                _DisconnectMenuItem.Enabled = false;

                _TrayIcon.ShowBalloonTip(5, "VELDANIA Director Plus", "Disconnected from amplifier", ToolTipIcon.Info);
            }, null);
        }

        /// <summary>
        /// Both items stay disabled until Disconnected or a timeout restores them.
        /// </summary>
        private void Controller_Disconnecting(object sender, EventArgs e)
        {
            _ConnectMenuItem.Enabled = false;
            _DisconnectMenuItem.Enabled = false;
        }

        /// <summary>
        /// A timeout returns the menu to the disconnected state; the balloon uses a longer timeout
        /// and an error icon.
        /// </summary>
        private void Controller_ConnectionTimeout(object sender, EventArgs e)
        {
            _UIContext.Send(delegate
            {
                _ConnectMenuItem.Enabled = true;
                _DisconnectMenuItem.Enabled = false;
                _TrayIcon.ShowBalloonTip(30, "VELDANIA Director Plus", "Timed out while trying to connect to the amplifier", ToolTipIcon.Error);
            }, null);
        }


        #endregion

        
        /// <summary>
        /// Starts integration only when the saved setting is not Off.
        /// </summary>
        private void ConnectLoggerIntegration()
        {
            if (SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration != "Off")
            {
                StartLoggerConnection();
            }
        }

        /// <summary>
        /// Reads the setting at shutdown time; StopLoggerConnection itself does nothing when no
        /// interface is held.
        /// </summary>
        private void DisconnectLoggerIntegration()
        {
            if (SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration != "Off")
            {
                StopLoggerConnection();
            }
        }

        /// <summary>
        /// Any previous controller is torn down first. Empty or unrecognised amplifier types fall
        /// back to the VELDANIA1200S protocol, so a controller always exists after this call.
        /// </summary>
        private void CreateAmplifierController()
        {
            DestroyController();

            switch (SystemConfiguration.Instance.VELDANIAConfiguration.AmplifierType)
            {
                case "VELDANIA2000A":
                        _Controller = new AmplifierController(AmplifierType.VELDANIA2000A);
                    break;

                case "VELDANIA600S/VELDANIA1200S":
                        _Controller = new AmplifierController(AmplifierType.VELDANIA1200S);
                    break;

                default:
                        _Controller = new AmplifierController(AmplifierType.VELDANIA1200S);
                    break;
            }

            // The handlers are attached after the switch, so whichever controller was created
            // reports to the same methods; DestroyController detaches the same five.
            _Controller.Connecting += Controller_Connecting;
            _Controller.Connected += Controller_Connected;
            _Controller.Disconnecting += Controller_Disconnecting;
            _Controller.Disconnected += Controller_Disconnected;
            _Controller.ConnectionTimeout += Controller_ConnectionTimeout;
        }

        /// <summary>
        /// Disconnects before detaching the handlers, then disposes the controller and clears the
        /// field. It does nothing when no controller exists.
        /// </summary>
        private void DestroyController()
        {
            if (_Controller != null)
            {
                _Controller.Disconnect();
                _Controller.Connecting -= Controller_Connecting;
                _Controller.Connected -= Controller_Connected;
                _Controller.Disconnecting -= Controller_Disconnecting;
                _Controller.Disconnected -= Controller_Disconnected;
                _Controller.ConnectionTimeout -= Controller_ConnectionTimeout;
                _Controller.Dispose();
                _Controller = null;
            }
        }

        /// <summary>
        /// Runs two independent prompts. The first appears when the saved configuration version
        /// differs from the current one. The second appears only for a local connection with no COM
        /// port set. Each offers the configuration dialog, and neither forces a change.
        /// </summary>
        private void CheckStartupConfiguration()
        {
            if (SystemConfiguration.Instance.VELDANIAConfiguration.LastConfigVersion != SystemConfiguration.Instance.VELDANIAConfiguration.ConfigVersion)
            {
                if (MessageBox.Show("Configuration options have changed since you last ran VELDANIA Director Plus" + Environment.NewLine + 
                                    "It may not function properly unless you review and update your configuration" + Environment.NewLine + Environment.NewLine +
                                    "Would you like to do this now?", "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    ShowConfiguration();
            }

            if (!SystemConfiguration.Instance.VELDANIAConfiguration.UseRemoteConnection)
            {
                if (String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
                {
                    if (MessageBox.Show("You have not yet selected the COM port to which the amplifier is connected, would you like to do this now?", "Warning",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        ShowConfiguration();

                    // Re-read after the dialog, since the user may have cancelled it or left the
                    // port empty.
                    if (String.IsNullOrWhiteSpace(SystemConfiguration.Instance.VELDANIAConfiguration.ACOMCOMPort))
                        MessageBox.Show("You can select the COM port later by choosing 'Configuration...' from the menu when right clicking on the VELDANIA Director Plus icon in the system tray",
                                        "VELDANIA Director Plus", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Builds a per-user name in the Local namespace from the assembly GUID and its major.minor
        /// version, so different versions or users get different names. If opening that name
        /// succeeds, another instance holds it: the user is told, and the process exits with code
        /// 0.
        /// </summary>
        private void SetupSingleInstanceSemaphore()
        {
            //Create the instance identifier.
            //This is a combination of the applications GUID and its major.minor revision number.
            //This makes sure that different versions can still run side by side.

            String Identifier = GetApplicationInstanceID(Assembly.GetCallingAssembly());

            m_InstanceID = Identifier + "Map";

            String Scope = "Local";

            String SemaphoreID = Scope + "\\" + m_InstanceID + System.Environment.UserName;

            //First thing, check to see if another instance is already running
            Boolean SemaphoreAlreadyExists = true;

            try
            {
                // OpenExisting throws WaitHandleCannotBeOpenedException when no semaphore of this
                // name exists, which is the normal path for the first instance.
                SingleInstanceSemaphore = Semaphore.OpenExisting(SemaphoreID);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                //Expected, semaphore not already created
                SemaphoreAlreadyExists = false;
            }

            //If it doesn't exist, then create it
            if (!SemaphoreAlreadyExists)
            {
                // Initial count 0 and maximum 1. The object is kept only for its name, and this
                // instance's handle keeps it alive until Dispose or process exit.
                SingleInstanceSemaphore = new Semaphore(0, MAX_SESSION_INSTANCES, SemaphoreID);
            }

            if (SemaphoreAlreadyExists)
                MessageBox.Show("Another instance of VELDANIA Director Plus is already running", "Already Running...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            if (SemaphoreAlreadyExists)
            {
                // Handlers are removed here because the finally blocks in Run do not execute after
                // Environment.Exit.
                GlobalHandlers.UnhookErrorHandling();
                // Startup ends here, so the running instance stays the only one
                Environment.Exit(0);
            }
        }


        /// <summary>
        /// Keeps the splash up for a little over four seconds by pumping messages in a loop. The
        /// tray icon and context menu are built in that window, so they are ready when the splash
        /// closes. The using block disposes the splash after Close.
        /// </summary>
        private void ShowSplashScreen()
        {
            DateTime Start = DateTime.Now;

            using(var Splash = new UI.SplashScreen())
            {
                Splash.Show();

                Application.DoEvents();

                //create the notify icon
                _TrayIcon = new NotifyIcon();
                _TrayIcon.Text = "VELDANIA Director Plus";
                _TrayIcon.Icon = Properties.Resources.VELDANIA_Director;
                _TrayIcon.MouseDoubleClick += new MouseEventHandler(TrayIcon_MouseDoubleClick);
                _TrayIcon.Visible = true;

                SetupContextMenu();

                // DoEvents keeps the splash painted and responsive, but the loop keeps the CPU
                // busy until more than four seconds have passed since Start.
                while (true)
                {
                    if (DateTime.Now.Subtract(Start).TotalSeconds > 4)
                        break;

                    Application.DoEvents();
                }

                Splash.Close();
            }
        }

        /// <summary>
        /// True when the rectangle overlaps any screen's working area, even partly. A saved
        /// position on a monitor that is no longer attached therefore falls back to the default
        /// location.
        /// </summary>
        private static bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(rect))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Creates the single instance on the first call and returns that same instance on every
        /// later call; no locking is used.
        /// </summary>
        public static Session GetSession()
        {
            if(_Singleton == null)
                _Singleton = new Session();

            return _Singleton;
        }


        /// <summary>
        /// Remembers whether a panel was visible and closes it, which clears the field through
        /// FormClosed. It then moves the menu tick from the old type to the new one, saves, and
        /// reopens a panel only if one had been showing. For example, choosing Style 2 while a
        /// Style 1 panel is open closes it and shows a new Style 2 panel.
        /// </summary>
        private void ChangeControlPanelType(string controlPanelType)
        {
            bool wasVisible = false;

            if (_ControlPanel != null)
            {
                wasVisible = _ControlPanel.Visible;
                _ControlPanel.Close();
            }

            SetControlPanelMenuChecked(SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType, false);
            SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType = controlPanelType;
            SystemConfiguration.Instance.VELDANIAConfiguration.Save();
            SetControlPanelMenuChecked(SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType, true);

            if (wasVisible)
                ShowControlPanel();
        }

        /// <summary>
        /// A type name that matches neither case changes nothing.
        /// </summary>
        private void SetControlPanelMenuChecked(string controlPanelType, bool state)
        {
            switch (controlPanelType)
            {
                case "Style 1":
                    _ControlPanelTypeStyle1MenuItem.Checked = state;
                    break;

                case "Style 2":
                    _ControlPanelTypeStyle2MenuItem.Checked = state;
                    break;
            }
        }

        /// <summary>
        /// Runs on every close, whether the user or code closes the form. It detaches itself and
        /// disposes the form, so the next ShowControlPanel builds a fresh panel.
        /// </summary>
        private void ControlPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_ControlPanel != null)
            {
                _ControlPanel.FormClosed -= ControlPanel_FormClosed;
                _ControlPanel.Dispose();
                _ControlPanel = null;
            }
        }

        /// <summary>
        /// Does nothing without a controller. If the open panel was built for a different type than
        /// the one now saved, it is closed and rebuilt; otherwise an existing panel is just shown
        /// and raised.
        /// </summary>
        public void ShowControlPanel()
        {
            if (_Controller == null)
                return;

            if (_ControlPanel != null && SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType != _CurrentControlPanelType)
                _ControlPanel.Close();

            if (_ControlPanel == null)
            {
                // -1 marks a missing saved position; both styles read the same saved coordinates.
                int x = -1;
                int y = -1;

                switch (SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType)
                {
                    case "Style 1":
                        x = SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationX;
                        y = SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationY;
                        _ControlPanel = new ControlPanel_Style1();
                        break;

                    case "Style 2":
                        x = SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationX;
                        y = SystemConfiguration.Instance.VELDANIAConfiguration.MiniControlPanelLocationY;
                        _ControlPanel = new ControlPanel_Style2();
                        break;
                }

                _CurrentControlPanelType = SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType;

                // A saved position is used only when at least one coordinate is set and the
                // panel's rectangle at that point overlaps a screen. For example, a saved -1,-1
                // gives the Windows default location. A saved 200,150 inside a visible screen
                // places the panel there.
                if ((x != -1 || y != -1) && IsVisibleOnAnyScreen(new Rectangle(new Point(x, y), _ControlPanel.Size)))
                {
                    _ControlPanel.StartPosition = FormStartPosition.Manual;
                    _ControlPanel.Location = new Point(x, y);
                }
                else
                {
                    _ControlPanel.StartPosition = FormStartPosition.WindowsDefaultLocation;
                }

                    // TopMost follows the saved keep-on-top setting, which KeepOnTopMenuItem_Click
                    // also applies to a panel that is already open.
                    _ControlPanel.FormClosed += ControlPanel_FormClosed;
                    _ControlPanel.TopMost = SystemConfiguration.Instance.VELDANIAConfiguration.KeepWindowOnTop;
                    _ControlPanel.Show();
                    _ControlPanel.BringToFront();
            }
            else
            {
                _ControlPanel.Show();
                _ControlPanel.BringToFront();
            }
        }

        /// <summary>
        /// Snapshots several settings before the dialog opens. After OK, only a change in logger
        /// integration is acted on: integration is restarted, or left stopped when switched to Off.
        /// A cancelled dialog triggers no action here.
        /// </summary>
        public void ShowConfiguration()
        {
            using (var dialog = new UI.ConfigurationDialog())
            {
                //Capture the origanal base configuration
                // so we can see which components we need to update
                // after the dialog box is closed after hitting 'OK'
                Boolean OrigUseRemoteConnection = SystemConfiguration.Instance.VELDANIAConfiguration.UseRemoteConnection;
                Int32 OrigRemoteConnectionPort = SystemConfiguration.Instance.VELDANIAConfiguration.RemoteConnectionPort;
                String OrigRemoteConnectionAddress = SystemConfiguration.Instance.VELDANIAConfiguration.RemoteConnectionAddress;
                String OrigLoggerIntegration = SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration;
                String OrigAmplifierType = SystemConfiguration.Instance.VELDANIAConfiguration.AmplifierType;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //handle any changes in the configuration
                    //that warrant action other than just writing the values to the config file

                    if (OrigLoggerIntegration != SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration)
                    {
                        //Reset the connection
                        StopLoggerConnection();

                        if (SystemConfiguration.Instance.VELDANIAConfiguration.LoggerIntegration != "Off")
                        {
                            StartLoggerConnection();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the GUID followed by major.minor; for version parts a.b.c.d, only a and b are
        /// used. The assembly must carry a GuidAttribute and a version with at least two parts. The
        /// permissions are asserted around the reads and reverted before returning.
        /// </summary>
        private static string GetApplicationInstanceID(Assembly CallingAssembly)
        {
            //Workout the stuff to create the neaningful name

            PermissionSet Permissions = new PermissionSet(PermissionState.None);
            Permissions.AddPermission(new FileIOPermission(PermissionState.Unrestricted));
            Permissions.AddPermission(new SecurityPermission(SecurityPermissionFlag.UnmanagedCode));
            Permissions.Assert();

            // Parsing through Guid gives the standard lowercase hyphenated text, whatever form the
            // attribute holds.
            Guid AppGuid = new Guid(((GuidAttribute)Attribute.GetCustomAttribute(CallingAssembly, typeof(GuidAttribute))).Value);

            String[] VersionParts = CallingAssembly.GetName().Version.ToString().Split('.');

            PermissionSet.RevertAssert();

            return AppGuid.ToString() + VersionParts[0] + "." + VersionParts[1];
        }


        #region IDisposable Members

        /// <summary>
        /// Set by the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// With disposing true, releases the menu items, the semaphore handle and any logger
        /// interface still held. Closing the semaphore handle lets the named object disappear once
        /// no process holds it, so a later launch is treated as the first instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (_RetryConnectionMenuItem != null)
                        _RetryConnectionMenuItem.Dispose();

                    if (_AboutMenuItem != null)
                        _AboutMenuItem.Dispose();

                    if (_ConfigurationMenuItem != null)
                        _ConfigurationMenuItem.Dispose();

                    if (_ExitMenuItem != null)
                        _ExitMenuItem.Dispose();

                    if (_ConnectMenuItem != null)
                        _ConnectMenuItem.Dispose();

                    if (_DisconnectMenuItem != null)
                        _DisconnectMenuItem.Dispose();

                    if (_KeepOnTopMenuItem != null)
                        _KeepOnTopMenuItem.Dispose();

                    if (_ControlPanelTypeMenuItem != null)
                        _ControlPanelTypeMenuItem.Dispose();

                    if (_ControlPanelTypeStyle1MenuItem != null)
                        _ControlPanelTypeStyle1MenuItem.Dispose();

                    if (SingleInstanceSemaphore != null)
                    {
                        SingleInstanceSemaphore.Dispose();
                    }

                    if (_LoggerInterface != null)
                        _LoggerInterface.Dispose();
                }
            }
            this.disposedValue = true;
        }

        /// <summary>
        /// Program calls this after Run returns; no finalizer is defined, so nothing shown reaches
        /// Dispose(false).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
