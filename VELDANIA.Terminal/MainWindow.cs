/*
 * Drives a serial terminal window. It sends keystrokes to a Port, shows text the port reports, and
 * keeps buttons, menu items and status labels in step with the port's connect, loader and version
 * events. Port event handlers never touch widgets directly; they queue their work onto the GTK
 * main loop through InvokeOnMainLoop. The _ManualAction flag is raised while handlers set the
 * loader toggles, so OnButtonActivateBLActivated ignores those changes and only user clicks call
 * Activate or Deactivate. Download and upload requests from the port open modal transfer dialogs
 * over streams the port supplies, and both quit paths disconnect the port first.
 */
using System;
using Gdk;
using Gtk;
using log4net;
using log4net.Config;
using System.IO;
using VELDANIA.Terminal.Communicator;
using VELDANIA.Terminal.UI;

public partial class MainWindow : Gtk.Window
{
    #region Private Static Fields

    /// <summary>
    /// Shared by every instance and used by InvokeOnMainLoop to record failures while queuing work.
    /// </summary>
    private static ILog _Logger = LogManager.GetLogger(typeof(MainWindow));

    #endregion

    #region Private Fields

    /// <summary>
    /// Created with the window and owned by it; every device command and status query in this class
    /// goes through this one instance.
    /// </summary>
    private Port     _SerialPort = new Port();
    /// <summary>
    /// True only while a handler is setting the loader toggles itself. OnButtonActivateBLActivated
    /// returns early while it is set, so syncing the widgets to the port never sends a command back
    /// to the device.
    /// </summary>
    private bool     _ManualAction;

    #endregion

    #region Constructors

    public MainWindow()
        : base(Gtk.WindowType.Toplevel)
    {
        // Build must run first because it creates the widgets, including menubar1 and the actions
        // that _HandleMac hides.
        Build();
        
        // Logging is configured before any handler can reach _Logger.
        _SetupLog4Net();
        _HandleMac();
        
        // Port events may be raised off the GTK thread, so each handler below posts its widget
        // changes through InvokeOnMainLoop.
        _SerialPort.TextArrived += new TextArrivedEventHandler(_SerialPort_TextArrived);
        _SerialPort.Connected += new EventHandler(_SerialPort_Connected);
        _SerialPort.BLActivated += new EventHandler(_SerialPort_BLActivated);
        _SerialPort.BLDeactivated += new EventHandler(_SerialPort_BLDeactivated);
        _SerialPort.Disconnected += new EventHandler(_SerialPort_Disconnected);
        _SerialPort.BLVersionChanged += new EventHandler(_SerialPort_BLVersionChanged);
        _SerialPort.DownloadRequest += new EventHandler(_SerialPort_DownloadRequest);
        _SerialPort.UploadRequest += new EventHandler(_SerialPort_UploadRequest);

        (statusBar.Children[3] as Gtk.Frame).Visible = false;
    }

    #endregion
    
    #region Public Static Methods
    
    /// <summary>
    /// Queues the handler on the GTK main loop and returns without waiting. Only failures while
    /// queuing are caught and logged here, not exceptions the handler throws later when it runs.
    /// </summary>
    public static void InvokeOnMainLoop(EventHandler e)
    {
        try { Gtk.Application.Invoke(e); }
        catch (Exception ex) { _Logger.Error(ex.ToString()); }
    }
    
    #endregion

    #region Private Methods

    private void _HandleMac()
    {
        // On other platforms the normal in-window menu bar stays as built.
        if (PlatformDetection.IsMac) 
        {
            // On OS X, we need to move the menu bar into the application menu.
            FileAction.Visible = false;
            QuitAction.Visible = false;
            
            // Hands menubar1 to the OS X global menu and supplies a separate Quit item wired to
            // the same handler as the hidden QuitAction, so quitting still goes through
            // _CleanQuit.
            IgeMacIntegration.IgeMacMenu.GlobalKeyHandlerEnabled = true;
            IgeMacIntegration.IgeMacMenu.MenuBar = menubar1;

            var quitItem = new Gtk.MenuItem ("Quit");
            quitItem.Activated += OnQuitActionActivated;
            IgeMacIntegration.IgeMacMenu.QuitMenuItem = quitItem;

            // The in-window bar is hidden because its items now appear in the system menu.
            menubar1.Hide();
        }
    }
    
    #endregion

    #region Private Event Handler

    #region SerialPort

    private void _SerialPort_TextArrived(object sender, TextArrivedEventArgs e)
    {
        // No marshalling is needed here, because AppendTextToTerminal already queues onto the main
        // loop.
        AppendTextToTerminal(e.Text);
    }

    private void _SerialPort_Connected(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            // A fresh connection starts with the loader shown as not initialized and the version
            // unknown; later BLActivated and BLVersionChanged events update these labels.
            statusLabelConnectionState.Text = "Connected " + _SerialPort.ConnectionInfo;
            initializedStatusLabel.Text = "Not initialized";
            statusLabelVersion.Text = "Loader version: Unknown";

            textBoxTerminal.Sensitive = true;

            buttonConnect.Sensitive = false;
            connectToolStripMenuItem.Sensitive = false;
            
            // The toggles are reset to inactive but made clickable. The flag keeps these Active
            // changes from reaching OnButtonActivateBLActivated.
            _ManualAction = true;
            buttonActivateBL.Active = false;
            buttonActivateBL.Sensitive = true;
            activateBLToolStripMenuItem.Active = false;
            activateBLToolStripMenuItem.Sensitive = true;
            _ManualAction = false;

            buttonDisconnect.Sensitive = true;
            disconnectToolStripMenuItem.Sensitive = true;

            resetToolStripMenuItem.Sensitive = true;
            versionToolStripMenuItem.Sensitive = true;
        });
    }

    private void _SerialPort_BLActivated(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            initializedStatusLabel.Text = "Initialized";

            _ManualAction = true;
            // The button and the menu item are set together so the two always show the same loader
            // state.
            buttonActivateBL.Active = true;
            activateBLToolStripMenuItem.Active = true;
            _ManualAction = false;
        });
    }

    private void _SerialPort_BLDeactivated(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            initializedStatusLabel.Text = "Not initialized";

            statusLabelVersion.Text = "Loader version: Unknown";

            _ManualAction = true;
            buttonActivateBL.Active = false;
            activateBLToolStripMenuItem.Active = false;
            _ManualAction = false;
        });
    }

    private void _SerialPort_Disconnected(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            // Undoes everything _SerialPort_Connected enabled, leaving Connect as the only device
            // command available.
            statusLabelConnectionState.Text = "Not connected";
            initializedStatusLabel.Text = "Not initialized";

            statusLabelVersion.Text = "Loader version: Unknown";

            textBoxTerminal.Sensitive = false;

            buttonConnect.Sensitive = true;
            connectToolStripMenuItem.Sensitive = true;

            _ManualAction = true;
            buttonActivateBL.Active = false;
            buttonActivateBL.Sensitive = false;
            activateBLToolStripMenuItem.Active = false;
            activateBLToolStripMenuItem.Sensitive = false;
            _ManualAction = false;

            buttonDisconnect.Sensitive = false;
            disconnectToolStripMenuItem.Sensitive = false;

            resetToolStripMenuItem.Sensitive = false;
            versionToolStripMenuItem.Sensitive = false;
        });
    }

    private void _SerialPort_BLVersionChanged(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            // The label is built in two steps. With no version object it reads "Loader version:
            // Unknown"; otherwise only the Bootloader part of the version is appended.
            statusLabelVersion.Text = "Loader version: ";
            
            if (_SerialPort.BLVersion != null)
            {
                statusLabelVersion.Text += _SerialPort.BLVersion.Bootloader.ToString();
            }
            else
            {
                statusLabelVersion.Text += "Unknown";
            }
        });
    }

    private void _SerialPort_DownloadRequest(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {            
            // The dialog works on a stream the port hands out for this particular request.
            DownloadFile dlg = new DownloadFile(_SerialPort.GetDownloadFileStream());

            // Run returns whenever the dialog responds. It is run again while Transferring is
            // still true, so the dialog cannot close mid-transfer, and it is destroyed only after
            // the transfer ends.
            do {                
                dlg.Run();
            } while (dlg.Transferring);

            dlg.Destroy();
        });
    }

    private void _SerialPort_UploadRequest(object sender, EventArgs e)
    {
        InvokeOnMainLoop(delegate(object _sender, EventArgs _e)
        {
            UploadFile dlg = new UploadFile(_SerialPort.GetUploadFileStream());
            
            do { 
                dlg.Run();
            } while (dlg.Transferring);

            dlg.Destroy();
        });
    }

    #endregion

    #endregion

    #region Private Static Methods

    private static void _SetupLog4Net()
    {
        try
        {
            // Builds ApplicationData/VELDANIA/Logs one level at a time, creating each folder only
            // if it is missing.
            string logdir = System.Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData);

            logdir += System.IO.Path.DirectorySeparatorChar + "VELDANIA";
            if (!Directory.Exists(logdir))
            {
                Directory.CreateDirectory(logdir);
            }

            logdir += System.IO.Path.DirectorySeparatorChar + "Logs";
            if (!Directory.Exists(logdir))
            {
                Directory.CreateDirectory(logdir);
            }

            // Reads log4net.config from the program's own folder and keeps watching that file, so
            // edits to it take effect while the program runs.
            XmlConfigurator.ConfigureAndWatch(
                new FileInfo(AppDomain.CurrentDomain.BaseDirectory +
                    System.IO.Path.DirectorySeparatorChar + "log4net.config"));
        }
        catch (Exception)
        {
            // do nothing, if we cannot load logging
        }
    }
    #endregion

    /// <summary>
    /// Return goes out as CR LF; any other key is sent as its Unicode character. Keys without one
    /// (Shift, arrows) send nothing.
    /// </summary>
    private void HandleCancelKeyPressEvent (object sender, Gdk.EventKey e, System.ComponentModel.CancelEventArgs cea)
    {
        if (e.Key == Gdk.Key.Return)
            SendText("\r\n");
        else if (Gdk.Keyval.ToUnicode(e.KeyValue) != 0)
            SendText(((char)Gdk.Keyval.ToUnicode(e.KeyValue)).ToString());
        // Cancel is set for every key, including keys that sent nothing.
        cea.Cancel = true;
    }
    
    #region GTK Event handlers

    protected void OnDeleteEvent (object sender, DeleteEventArgs a)
    {
        // Closing the window exits the whole program, with the port disconnected first.
        _CleanQuit();
    }
    
    private void _CleanQuit()
    {
        // Disconnect runs before Quit so the port is closed while the main loop is still alive.
        _SerialPort.Disconnect();
        Gtk.Application.Quit ();
    }
    
    #region Device Menu Handlers

    /// <summary>
    /// Connects to the device.
    /// </summary>
    protected void OnConnectActionActivated(object sender, EventArgs e)
    {
        try {
            // Connection settings come from the shared ConfigManager instance. Any failure is
            // shown in a modal error dialog instead of propagating.
            _SerialPort.Connect(ConfigManager.Instance);
        } catch (Exception ex) {
            MessageDialog md = new MessageDialog (
                this,
                DialogFlags.DestroyWithParent,
                MessageType.Error,
                ButtonsType.Ok, ex.Message);

            md.Run();
            md.Destroy();
        }
    }

    /// <summary>
    /// Disconnects from the device.
    /// </summary>
    protected void OnDisconnectActionActivated(object sender, EventArgs e)
    {
        try {
            _SerialPort.Disconnect();
        } catch (Exception ex) {
            MessageDialog md = new MessageDialog (
                this,
                DialogFlags.DestroyWithParent,
                MessageType.Error,
                ButtonsType.Ok, ex.Message){
                Title = "Error"
            };
            md.Run ();
            md.Destroy ();
        }
    }
    #endregion

    #region Tools Menu Handlers

    /// <summary>
    /// Shows the settings dialog window.
    /// </summary>
    protected void OnSettingsActionActivated(object sender, EventArgs e)
    {
        SettingsDialog settingsDlg = new SettingsDialog();
        settingsDlg.Run();
        settingsDlg.Destroy();
    }
    #endregion

    /// <summary>
    /// Sends the specified text.
    /// </summary>
    public void SendText(string text)
    {
        // Text typed while disconnected is dropped without notice.
        if (_SerialPort.IsConnected == true)
        {
            _SerialPort.Write(text);

            // With local echo enabled, sent text also appears in the terminal next to whatever the
            // device sends back.
            if (ConfigManager.Instance.Values.General_LocalEcho == true)
            {
                AppendTextToTerminal(text);
            }
        }
    }

    public void AppendTextToTerminal(string text)
    {
        // The connected check happens before queuing. Text queued just before a disconnect can
        // still be appended, while text arriving after it is discarded.
        if (_SerialPort.IsConnected == true)
        {
            InvokeOnMainLoop(delegate(object sender, EventArgs e)
            {
                textBoxTerminal.AppendText(text);
            });
        }
    }
    
    #region File Menu Handlers

    /// <summary>
    /// Quit the application.
    /// </summary>
    protected void OnQuitActionActivated(object sender, EventArgs e)
    {
        _CleanQuit();
    }
    #endregion

    #region Device Menu Handlers

    protected void OnResetToolStripMenuItemActivated(object sender, EventArgs e)
    {
        MessageDialog md = new MessageDialog(
            this,
            DialogFlags.DestroyWithParent,
            MessageType.Question,
            ButtonsType.YesNo,
            "Are you sure?") {
            Title = "Reset device"
        };

        // Run blocks until a button is pressed. Only Yes resets the device; No or closing the
        // dialog leaves it untouched.
        ResponseType result = (ResponseType) md.Run();

        if (result == ResponseType.Yes)
        {
            _SerialPort.ResetDevice();
        }
            
        md.Destroy();
    }

    /// <summary>
    /// Opens the version information display dialog.
    /// </summary>
    protected void OnVersionActionActivated(object sender, EventArgs e)
    {
        // Shows the text of the whole version object, while the status bar shows only its
        // Bootloader part.
        string version = "Not yet known";

        if (_SerialPort.BLVersion != null)
        {
            version = _SerialPort.BLVersion.ToString();
        }

        MessageDialog md = new MessageDialog(
            this,
            DialogFlags.DestroyWithParent,
            MessageType.Info,
            ButtonsType.Ok,
            version) {
            Title = "Version information"
        };
        
        md.Run();
        md.Destroy();
    }
    #endregion

    #region Help Menu Handlers

    /// <summary>
    /// Show about window.
    /// </summary>
    protected void OnAboutActionActivated (object sender, System.EventArgs e)
    {
        AboutWindow aboutWnd = new AboutWindow();
        aboutWnd.Run();
        aboutWnd.Destroy();
    }
    protected void OnViewHelpActionActivated(object sender, EventArgs e)
    {
        // Unlike the other dialogs, the help window is shown without Run, so it is non-modal and
        // the terminal stays usable.
        HelpWindow help = new HelpWindow();
        help.ShowAll();
    }
    #endregion

    protected void OnButtonActivateBLActivated(object sender, EventArgs e)
    {
        // Skips changes made by the port event handlers themselves, so only user actions reach the
        // checks below.
        if (_ManualAction == true) 
        {
            return;
        }

        // The toggle follows the port state, not the widget's Active value. An initialized loader
        // is deactivated, and any other status triggers an activate.
        if (_SerialPort.Status == PortStatus.Initialized)
        {
            _SerialPort.Deactivate();
        }
        else
        {
            _SerialPort.Activate();
        }
    }
#endregion
}
