/*
 * Shows a settings form with two tabs, General and Serial Port, whose widgets are laid out in code
 * by Build and then filled from ConfigManager.Instance.Values by _InitComPorts. When OK is
 * clicked, OnButtonOkClicked reads each control back into that same Values object and then calls
 * Commit once, so the dialog and ConfigManager share one settings object as their state. Combo
 * boxes map to settings in one of two ways: by matching text (port, speed) or by row position
 * (parity, stop bits). Because of that, the item order in Build is part of the contract with the
 * saved values.
 */
using System;
using VELDANIA.Terminal.Communicator;
using System.IO.Ports;
using Gtk;
using VELDANIA.Terminal.UI;

namespace VELDANIA.Terminal.UI
{
	public class SettingsDialog : Gtk.Dialog
	{
		/// <summary>
		/// Widget fields are created in Build. The General page uses table2 with rows local echo,
		/// query version and command timeout. The Serial Port page uses table1 with rows port,
		/// speed, data bits, parity and stop bits. In both tables, labels sit in column 0 and
		/// controls in column 1.
		/// </summary>
		private Notebook notebook1;
		private Frame frame1;
		private Alignment GtkAlignment2;
		private Table table2;
		private CheckButton checkBoxLocalEcho;
		private CheckButton checkBoxQueryDeviceVersion;
		private Label label6;
		private Label label7;
		private Label labelLocalEcho;
		private SpinButton numericCommandTimeout;
		private Label label1;
		private Frame frame2;
		private Alignment GtkAlignment3;
		private Table table1;
		private ComboBox comboParity;
		private ComboBox comboPort;
		private ComboBox comboPortSpeed;
		private ComboBox comboStopBits;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label8;
		private Label label9;
		private SpinButton numericDataBits;
		private Label label2;
		private Button buttonCancel;
		private Button buttonOk;

		public SettingsDialog()
		{
			// Build must run first because _InitComPorts writes into the widgets it creates; Build
			// also calls Show, so the dialog is already visible when the saved values are loaded.
			this.Build();
			
			_InitComPorts();
		}
		
		/// <summary>
		/// Optionally replaces the combo's rows, then selects the row whose text equals selected.
		/// With values non-null, a fresh text renderer and a one-column ListStore are installed;
		/// with null, the model already on the box is searched as is. If several rows match, the
		/// last one wins; if none match, Active keeps its earlier value. Example: a saved baud rate
		/// of 115200 becomes "115200", which is row 6 of the speed list, so Active becomes 6.
		/// </summary>
		private void _ComboSetValues(ComboBox box, string[] values, string selected)
		{		
			if(values != null)
			{
				// Clear removes earlier cell renderers, so repeated calls do not stack a second
				// renderer on top of the first.
				box.Clear();
				CellRendererText cell = new Gtk.CellRendererText ();
				box.PackStart (cell, true);
				box.AddAttribute (cell, "text", 0);
				
				ListStore store = new ListStore(typeof(string));
				box.Model = store;
				
				foreach(string setting in values)
				{
					store.AppendValues(setting);
				}
			}
			
			// The cast relies on the model being a ListStore; when values is null this is whatever
			// model the combo already had.
			ListStore liststore = box.Model as ListStore;
			TreeIter iter = new TreeIter();
			if(liststore.GetIterFirst(out iter))
			{
				// i counts rows from 0 in step with the iterator, so it equals the row index that
				// Active expects.
				int i = 0;
				do
				{
					string datavalue = (string)liststore.GetValue(iter, 0);
					if(datavalue == selected)
						box.Active = i;
					i++;
				}
				while(liststore.IterNext (ref iter));
			}
		}
		
		/// <summary>
		/// Copies stored settings into the controls. Port names from Port.GetPortNames replace
		/// comboPort's rows, while the speed list built in Build is kept and only searched for the
		/// stored rate.
		/// </summary>
		private void _InitComPorts()
		{
			_ComboSetValues(comboPort, Port.GetPortNames(), ConfigManager.Instance.Values.SerialPort_Port);
			
			_ComboSetValues(comboPortSpeed, null, ConfigManager.Instance.Values.SerialPort_BaudRate.ToString());
			
			// Parity is used directly as the row index, which works because the parity combo lists
			// None, Odd, Even, Mark, Space in the Parity enum's numeric order 0 to 4.
			comboParity.Active = (int)ConfigManager.Instance.Values.SerialPort_Parity;
			
			// Only One and Two have rows; any other stored StopBits value leaves index 0, so the
			// combo shows 1.
			int stopBitsIndex = 0;
			switch(ConfigManager.Instance.Values.SerialPort_StopBits) 
			{
			case StopBits.One:
				stopBitsIndex = 0;
				break;
			case StopBits.Two:
				stopBitsIndex = 1;
				break;
			}
			comboStopBits.Active = stopBitsIndex;
			
			numericDataBits.Value = ConfigManager.Instance.Values.SerialPort_DataBits;
			
			checkBoxLocalEcho.Active = ConfigManager.Instance.Values.General_LocalEcho;
			checkBoxQueryDeviceVersion.Active = ConfigManager.Instance.Values.General_QueryVersionOnConnect;
			numericCommandTimeout.Value = ConfigManager.Instance.Values.General_CommandTimeout;
		}

		/// <summary>
		/// Writes every control back into ConfigManager.Instance.Values and only then calls Commit,
		/// so all fields are set before the commit runs.
		/// </summary>
		protected void OnButtonOkClicked(object sender, System.EventArgs e)
		{
			ConfigManager.Instance.Values.SerialPort_Port = comboPort.ActiveText;
			// Convert.ToInt32 parses the selected speed text, e.g. "9600" gives 9600; null text
			// gives 0 and non-numeric text throws FormatException.
			ConfigManager.Instance.Values.SerialPort_BaudRate = Convert.ToInt32(comboPortSpeed.ActiveText);
			// The row index is cast back to Parity, the reverse of the load in _InitComPorts.
			ConfigManager.Instance.Values.SerialPort_Parity = (Parity)comboParity.Active;
			
			// Row 0 maps to One and row 1 to Two; with no row selected (Active -1), the saved
			// value stays StopBits.None.
			StopBits stopBits = StopBits.None;
			switch(comboStopBits.Active)
			{
			case 0: stopBits = StopBits.One; break;
			case 1: stopBits = StopBits.Two; break;
			}
			ConfigManager.Instance.Values.SerialPort_StopBits = stopBits;
			ConfigManager.Instance.Values.SerialPort_DataBits = (int)numericDataBits.Value;
			
			ConfigManager.Instance.Values.General_LocalEcho = checkBoxLocalEcho.Active;
			ConfigManager.Instance.Values.General_QueryVersionOnConnect = checkBoxQueryDeviceVersion.Active;
			ConfigManager.Instance.Values.General_CommandTimeout = (int)numericCommandTimeout.Value;
			
			ConfigManager.Instance.Commit();
		}

		/// <summary>
		/// Adds widget to table, then adjusts its child properties. A top of 0 keeps the row that
		/// Table.Add gave the widget, and setColumn false keeps its column; callers use this for
		/// first-row items and column-0 labels. Otherwise the cell spans exactly one row or column:
		/// e.g. top 2 gives TopAttach 2 and BottomAttach 3.
		/// </summary>
		private static void _Attach(Table table, Widget widget, uint top, uint left, AttachOptions xOptions, AttachOptions yOptions, bool setColumn)
		{
			table.Add(widget);
			Table.TableChild child = (Table.TableChild)table[widget];
			if(top > 0)
			{
				child.TopAttach = top;
				child.BottomAttach = top + 1;
			}
			if(setColumn)
			{
				child.LeftAttach = left;
				child.RightAttach = left + 1;
			}
			child.XOptions = xOptions;
			child.YOptions = yOptions;
		}

		/// <summary>
		/// Builds a translated label pushed to the right of its cell by Xalign 1; justifyRight also
		/// right-justifies the lines within a multi-line text.
		/// </summary>
		private static Label _CreateLabel(string name, string text, bool justifyRight)
		{
			Label label = new Label();
			label.Name = name;
			label.Xalign = 1f;
			label.LabelProp = Mono.Unix.Catalog.GetString(text);
			if(justifyRight)
				label.Justify = Justification.Right;
			return label;
		}

		/// <summary>
		/// Items pass through Catalog.GetString before being appended, and active preselects a row
		/// by index: e.g. 4 on the speed list picks 38400.
		/// </summary>
		private static ComboBox _CreateTextCombo(string name, string[] items, int active)
		{
			ComboBox combo = ComboBox.NewText();
			foreach(string item in items)
			{
				combo.AppendText(Mono.Unix.Catalog.GetString(item));
			}
			combo.Name = name;
			combo.Active = active;
			return combo;
		}

		/// <summary>
		/// The spin is bounded by min and max and moves by step per arrow click and by
		/// pageIncrement per page key. value is only the starting reading until _InitComPorts loads
		/// the saved one.
		/// </summary>
		private static SpinButton _CreateSpin(string name, double min, double max, double step, double pageIncrement, double value)
		{
			SpinButton spin = new SpinButton(min, max, step);
			spin.CanFocus = true;
			spin.Name = name;
			spin.Adjustment.PageIncrement = pageIncrement;
			spin.ClimbRate = 1;
			spin.Numeric = true;
			spin.Value = value;
			return spin;
		}

		/// <summary>
		/// Each page is a borderless Frame holding a left-padded Alignment holding a Table, and the
		/// Frame is added to notebook1 with its own tab label. Widgets are attached to a table
		/// before the containers are nested, and the OK handler is hooked only after Show.
		/// </summary>
		protected virtual void Build()
		{
			Stetic.Gui.Initialize(this);
			this.Name = "VELDANIA.Terminal.UI.SettingsDialog";
			this.Title = Mono.Unix.Catalog.GetString("Settings");
			this.Icon = Gdk.Pixbuf.LoadFromResource("VELDANIA.Terminal.UI.VELDANIA.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;

			Gtk.VBox dialogBox = this.VBox;
			dialogBox.Name = "dialog1_VBox";
			dialogBox.BorderWidth = 2;

			notebook1 = new Notebook();
			notebook1.CanFocus = true;
			notebook1.Name = "notebook1";
			notebook1.CurrentPage = 1;

			// General page
			frame1 = new Frame();
			frame1.Name = "frame1";
			frame1.ShadowType = ShadowType.None;
			GtkAlignment2 = new Alignment(0f, 0f, 1f, 1f);
			GtkAlignment2.Name = "GtkAlignment2";
			GtkAlignment2.LeftPadding = 12;
			table2 = new Table(3, 2, false);
			table2.Name = "table2";
			table2.RowSpacing = 6;
			table2.ColumnSpacing = 6;
			table2.BorderWidth = 1;

			checkBoxLocalEcho = new CheckButton();
			checkBoxLocalEcho.CanFocus = true;
			checkBoxLocalEcho.Name = "checkBoxLocalEcho";
			checkBoxLocalEcho.Label = string.Empty;
			checkBoxLocalEcho.DrawIndicator = true;
			checkBoxLocalEcho.UseUnderline = true;
			_Attach(table2, checkBoxLocalEcho, 0, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			checkBoxQueryDeviceVersion = new CheckButton();
			checkBoxQueryDeviceVersion.CanFocus = true;
			checkBoxQueryDeviceVersion.Name = "checkBoxQueryDeviceVersion";
			checkBoxQueryDeviceVersion.Label = string.Empty;
			checkBoxQueryDeviceVersion.DrawIndicator = true;
			_Attach(table2, checkBoxQueryDeviceVersion, 1, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			label6 = _CreateLabel("label6", "Command timeout (ms)", true);
			_Attach(table2, label6, 2, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			label7 = _CreateLabel("label7", "Query device version on connect", true);
			// Zero attach options let this label neither expand nor fill its cell, unlike its
			// neighbours.
			_Attach(table2, label7, 1, 0, 0, 0, false);

			labelLocalEcho = _CreateLabel("labelLocalEcho", "Local echo", true);
			_Attach(table2, labelLocalEcho, 0, 0, AttachOptions.Fill, 0, false);

			// The timeout spins from 100 to 10000 ms in steps of 100 and starts at 100.
			numericCommandTimeout = _CreateSpin("numericCommandTimeout", 100, 10000, 100, 100, 100);
			_Attach(table2, numericCommandTimeout, 2, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			GtkAlignment2.Add(table2);
			frame1.Add(GtkAlignment2);
			notebook1.Add(frame1);
			label1 = new Label();
			label1.Name = "label1";
			label1.LabelProp = Mono.Unix.Catalog.GetString("General");
			notebook1.SetTabLabel(frame1, label1);
			label1.ShowAll();

			// Serial port page
			frame2 = new Frame();
			frame2.Name = "frame2";
			frame2.ShadowType = ShadowType.None;
			GtkAlignment3 = new Alignment(0f, 0f, 1f, 1f);
			GtkAlignment3.Name = "GtkAlignment3";
			GtkAlignment3.LeftPadding = 12;
			table1 = new Table(5, 2, false);
			table1.Name = "table1";
			table1.RowSpacing = 6;
			table1.ColumnSpacing = 6;

			// Row order must stay in Parity enum order, because the index, not the text, is what
			// gets saved.
			comboParity = _CreateTextCombo("comboParity", new string[] { "None", "Odd", "Even", "Mark", "Space" }, 0);
			_Attach(table1, comboParity, 3, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			// comboPort is created without a model; _ComboSetValues installs its renderer and
			// ListStore from the port names.
			comboPort = new ComboBox();
			comboPort.Name = "comboPort";
			_Attach(table1, comboPort, 0, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			// Speed items are parsed with Convert.ToInt32 on OK, so each must stay a plain integer
			// string; default row 4 is 38400.
			comboPortSpeed = _CreateTextCombo("comboPortSpeed", new string[] { "2400", "4800", "9600", "19200", "38400", "57600", "115200" }, 4);
			_Attach(table1, comboPortSpeed, 1, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			// Only two rows exist, matching the two cases mapped in _InitComPorts and
			// OnButtonOkClicked.
			comboStopBits = _CreateTextCombo("comboStopBits", new string[] { "1", "2" }, 0);
			_Attach(table1, comboStopBits, 4, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			label3 = _CreateLabel("label3", "Serial port", false);
			_Attach(table1, label3, 0, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			label4 = _CreateLabel("label4", "Bits per second", false);
			_Attach(table1, label4, 1, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			label5 = _CreateLabel("label5", "Data bits", false);
			_Attach(table1, label5, 2, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			label8 = _CreateLabel("label8", "Parity", false);
			_Attach(table1, label8, 3, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			label9 = _CreateLabel("label9", "Stop bits", false);
			_Attach(table1, label9, 4, 0, AttachOptions.Fill, AttachOptions.Fill, false);

			// Data bits run from 0 to 100 with step 1 and page 10, starting at 8 until the stored
			// value replaces it.
			numericDataBits = _CreateSpin("numericDataBits", 0, 100, 1, 10, 8);
			_Attach(table1, numericDataBits, 2, 1, AttachOptions.Fill, AttachOptions.Fill, true);

			GtkAlignment3.Add(table1);
			frame2.Add(GtkAlignment3);
			notebook1.Add(frame2);
			Notebook.NotebookChild serialPage = (Notebook.NotebookChild)notebook1[frame2];
			// Position 1 puts the Serial Port page second, after General.
			serialPage.Position = 1;
			label2 = new Label();
			label2.Name = "label2";
			label2.LabelProp = Mono.Unix.Catalog.GetString("Serial Port");
			notebook1.SetTabLabel(frame2, label2);
			label2.ShowAll();

			dialogBox.Add(notebook1);
			Box.BoxChild notebookChild = (Box.BoxChild)dialogBox[notebook1];
			// Position 0 puts the notebook first in the dialog's content box.
			notebookChild.Position = 0;

			// Buttons
			HButtonBox actionArea = this.ActionArea;
			actionArea.Name = "dialog1_ActionArea";
			actionArea.Spacing = 10;
			actionArea.BorderWidth = 6;
			actionArea.LayoutStyle = ButtonBoxStyle.End;

			buttonCancel = new Button();
			buttonCancel.CanDefault = true;
			buttonCancel.CanFocus = true;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseStock = true;
			buttonCancel.UseUnderline = true;
			// With UseStock set, "gtk-cancel" is read as a stock ID, so GTK supplies the button
			// text and icon.
			buttonCancel.Label = "gtk-cancel";
			// AddActionWidget ties the button to ResponseType.Cancel, so a click emits the
			// dialog's Response with that value; no settings are written here.
			this.AddActionWidget(buttonCancel, ResponseType.Cancel);
			ButtonBox.ButtonBoxChild cancelChild = (ButtonBox.ButtonBoxChild)actionArea[buttonCancel];
			cancelChild.Expand = false;
			cancelChild.Fill = false;

			buttonOk = new Button();
			buttonOk.CanDefault = true;
			buttonOk.CanFocus = true;
			buttonOk.Name = "buttonOk";
			buttonOk.UseStock = true;
			buttonOk.UseUnderline = true;
			buttonOk.Label = "gtk-ok";
			// The Ok response only reports the choice; the settings themselves are written by
			// OnButtonOkClicked, which is hooked up at the end of Build.
			this.AddActionWidget(buttonOk, ResponseType.Ok);
			ButtonBox.ButtonBoxChild okChild = (ButtonBox.ButtonBoxChild)actionArea[buttonOk];
			// Position 1 places OK after Cancel in the end-aligned button row.
			okChild.Position = 1;
			okChild.Expand = false;
			okChild.Fill = false;

			if(this.Child != null)
			{
				// ShowAll makes every nested widget created above visible.
				this.Child.ShowAll();
			}
			this.DefaultWidth = 327;
			this.DefaultHeight = 232;
			this.Show();
			buttonOk.Clicked += new EventHandler(OnButtonOkClicked);
		}
	}
}
