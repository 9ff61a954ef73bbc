/*
 * Builds a top-level window that shows a fixed help text in a read-only, word-wrapped, scrolling
 * view, with a Close button beneath it. The constructor creates every widget but never shows them,
 * so the caller must call ShowAll.
 */
using System;
using Gtk;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// Short help on connecting, settings, the terminal keys and firmware transfer. Not modal;
	/// Close destroys it.
	/// </summary>
	public class HelpWindow : Gtk.Window
	{
		/// <summary>
		/// Headings are plain lines and paragraphs are split by blank lines; word wrapping fits
		/// long lines to the window width.
		/// </summary>
		private const string HelpText =
			"Connecting\n" +
			"Choose the device's serial port under Tools > Settings, then press Connect on the toolbar " +
			"or choose Device > Connect. The status bar shows the port and its settings while connected. " +
			"Disconnect closes the port.\n\n" +
			"Settings\n" +
			"General: Local echo shows what you type in the terminal as well; Query device version on " +
			"connect asks the loader for its versions when firmware mode is switched on; Command timeout " +
			"is how long a transfer waits for each answer of the device.\n" +
			"Serial Port: port, bits per second, data bits, parity and stop bits. Settings are saved " +
			"when you press OK; the serial port ones apply at the next Connect.\n\n" +
			"Terminal keys\n" +
			"Typed keys are sent to the device; Return sends CR LF. Ctrl+A, Ctrl+C, Ctrl+E, Ctrl+L, " +
			"Ctrl+R, Ctrl+V, Ctrl+X and Ctrl+Z send the matching control codes. Backspace and Delete " +
			"are not sent. Paste from the right-click menu sends the clipboard text; Clear there empties " +
			"the terminal.\n\n" +
			"Firmware transfer\n" +
			"Switch on Firmware upload/download on the toolbar or in the Device menu: the device stops " +
			"its telemetry and starts its loader; the status bar shows Initialized and the loader " +
			"version. Device > Version shows all versions, Device > Reset resets the device after " +
			"asking. When the device starts sending, the Download dialog opens: choose the file to save " +
			"to and press Start. When the device asks for a file, the Upload dialog opens: choose the " +
			"file and press Start. Cancel stops a running transfer and tells the device.";

		public HelpWindow()
			: base(Gtk.WindowType.Toplevel)
		{
			this.Title = "VELDANIA Terminal S Help";
			// The name must match the embedded resource.
			this.Icon = Gdk.Pixbuf.LoadFromResource("VELDANIA.Terminal.UI.VELDANIA.ico");
			// These are default sizes only; the user can still resize the window.
			this.DefaultWidth = 520;
			this.DefaultHeight = 440;

			VBox box = new VBox(false, 6);
			box.BorderWidth = 6;

			TextView text = new TextView();
			// Read-only and without a cursor, so text can be selected and copied but not edited.
			text.Editable = false;
			text.CursorVisible = false;
			text.WrapMode = WrapMode.Word;
			text.Buffer.Text = HelpText;
			ScrolledWindow scroll = new ScrolledWindow();
			scroll.ShadowType = ShadowType.In;
			scroll.Add(text);
			// The text gets all extra height, while the button row below keeps its natural height.
			box.PackStart(scroll, true, true, 0);

			HButtonBox buttons = new HButtonBox();
			buttons.LayoutStyle = ButtonBoxStyle.End;
			Button buttonClose = new Button("gtk-close");
			buttonClose.UseStock = true;
			// Destroy rather than Hide: afterwards the window is gone, so showing help again needs
			// a new HelpWindow.
			buttonClose.Clicked += delegate { this.Destroy(); };
			buttons.Add(buttonClose);
			box.PackStart(buttons, false, false, 0);

			// A window holds one child, so the box carries both rows.
			this.Add(box);
		}
	}
}
