/*
 * Turns a TextView into a terminal screen that sends input out through the enclosing MainWindow's
 * SendText instead of editing its own text. A key press takes one of three paths: it is consumed,
 * turned into a control byte and sent, or offered to CancelKeyPressEvent subscribers before normal
 * TextView handling. Pasted clipboard text is sent the same way. Cut, delete, backspace and drag
 * handlers are emptied, so the view cannot remove text itself, and new output goes in through
 * AppendText, which inserts at the end and scrolls there.
 */
using System;
using System.ComponentModel;
using Gtk;
using Gdk;
using System.Text;

namespace VELDANIA.Terminal.UI
{
	[ToolboxItem(true)]
	public class TextBoxTerminal : TextView
	{
		public TextBoxTerminal()
		{
		}

		/// <summary>
		/// Raised for keys not handled earlier in OnKeyPressEvent; a handler that sets Cancel stops
		/// the TextView's own handling of that key.
		/// </summary>
		public event CancelKeyPressEventHandler CancelKeyPressEvent;

		protected void OnCancelKeyPressEvent(EventKey e, CancelEventArgs cea)
		{
			if(CancelKeyPressEvent != null)
				CancelKeyPressEvent(this, e, cea);
		}

		/// <summary>
		/// Returning true marks a key as consumed, so the TextView does nothing further with it.
		/// </summary>
		protected override bool OnKeyPressEvent(EventKey evnt)
		{
			// isControl drives the Ctrl+letter cases below. Each sends one byte equal to the
			// letter's place in the alphabet: e.g. Ctrl+L sends 12 and Ctrl+Z sends 26. Both cases
			// of each letter are tested because the key value changes with Shift or Caps Lock.
			// These cases need the widget to sit inside a MainWindow.
			bool isControl = ((evnt.State & ModifierType.ControlMask) != 0);
			
			// Delete and BackSpace are swallowed, so the view never removes text from the buffer.
			if(evnt.Key == Gdk.Key.Delete) // delete
			{
				return true;
			}
			
			if(evnt.Key == Gdk.Key.BackSpace) // backspace
			{
				return true;
			}
			
			// Modifiers
			if(evnt.Key == Gdk.Key.Control_L || // Ctrl left
			   evnt.Key == Gdk.Key.Control_R || // Ctrl right
			   evnt.Key == Gdk.Key.Alt_L || // Alt left
			   evnt.Key == Gdk.Key.Alt_R || // Alt right
			   evnt.Key == Gdk.Key.Shift_L || // Shift left
			   evnt.Key == Gdk.Key.Shift_R || // Shift right
			   evnt.Key == Gdk.Key.Caps_Lock    // caps lock
			   )
				return base.OnKeyPressEvent(evnt);
			
			// Ctrl+A
			if(isControl && (evnt.Key == Gdk.Key.a || evnt.Key == Gdk.Key.A)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {1}));
				return true;
			}
			
			// Ctrl+C
			if(isControl && (evnt.Key == Gdk.Key.c || evnt.Key == Gdk.Key.C)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {3}));
				return true;
			}
			
			// Ctrl+E
			if(isControl && (evnt.Key == Gdk.Key.e || evnt.Key == Gdk.Key.E)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {5}));
				return true;
			}
			
			// Ctrl+L
			if(isControl && (evnt.Key == Gdk.Key.l || evnt.Key == Gdk.Key.L)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {12}));
				return true;
			}
			
			// Ctrl+R
			if(isControl && (evnt.Key == Gdk.Key.r || evnt.Key == Gdk.Key.R)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {18}));
				return true;
			}
			
			// Ctrl+V
			if(isControl && (evnt.Key == Gdk.Key.v || evnt.Key == Gdk.Key.V)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {22}));
				return true;
			}
			
			// Ctrl+X
			if(isControl && (evnt.Key == Gdk.Key.x || evnt.Key == Gdk.Key.X)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {24}));
				return true;
			}
			
			// Ctrl+Z
			if(isControl && (evnt.Key == Gdk.Key.z || evnt.Key == Gdk.Key.Z)) 
			{
				(this.Toplevel as MainWindow).SendText(Encoding.ASCII.GetString(new byte[] {26}));
				return true;
			}
			
			// Only keys not handled above reach here; bare modifier presses went to the base class
			// earlier, so subscribers never see them. Cancel starts false, so without a handler
			// the key falls through to normal TextView handling.
			CancelEventArgs e = new CancelEventArgs(false);
			OnCancelKeyPressEvent(evnt, e);
			if(e.Cancel)
				return true;
			
			return base.OnKeyPressEvent(evnt);
		}

		/// <summary>
		/// Moves the insert mark to the end, inserts text there and moves the selection bound to
		/// the new end. Null or empty text only moves the insert mark. No scrolling happens here.
		/// </summary>
		public void AppendTextWithoutScroll(TextBuffer buffer, string text)
		{
			buffer.MoveMark(buffer.InsertMark, buffer.EndIter);
			if(!string.IsNullOrEmpty(text))
			{
				TextIter end = buffer.EndIter;
				buffer.Insert(ref end, text);
				buffer.MoveMark(buffer.SelectionBound, buffer.EndIter);
			}
		}
		
		/// <summary>
		/// Pending events are flushed so the view lays out the new text before ScrollToMark places
		/// the insert mark at the bottom-left (yalign 1.0, xalign 0.0); the second flush lets the
		/// scroll be drawn. These nested iterations can run other handlers before AppendText
		/// returns.
		/// </summary>
		public void AppendText(string text)
		{
			AppendTextWithoutScroll(this.Buffer, text);
			
			while (Application.EventsPending ()) {
				Application.RunIteration ();
			}
			ScrollToMark (this.Buffer.InsertMark, 0.4, true, 0.0, 1.0);
			while (Application.EventsPending ()) {
				Application.RunIteration ();
			}
		}
		
		protected override void OnPasteClipboard ()
		{
			// Clipboard text is requested asynchronously and _PasteReceived sends it through
			// MainWindow.SendText; base is not called, so nothing is inserted into the buffer.
			Clipboard clipboard = GetClipboard (Gdk.Selection.Clipboard);
			clipboard.RequestText (new ClipboardTextReceivedFunc (_PasteReceived));
		}

		void _PasteReceived (Clipboard clipboard, string text)
		{
			(this.Toplevel as MainWindow).SendText(text);
		}

		/// <summary>
		/// These empty overrides suppress the TextView's default cut, deletion, drag and backspace
		/// editing.
		/// </summary>
		protected override void OnCutClipboard ()
		{
		}

		protected override void OnDeleteFromCursor (DeleteType type, int count)
		{
		}

		protected override void OnDragDataDelete (Gdk.DragContext context)
		{
		}

		protected override void OnDragDataReceived (Gdk.DragContext context, int x, int y, Gtk.SelectionData selection_data, uint info, uint time_)
		{
		}

		protected override void OnBackspace ()
		{
		}

		protected override void OnToggleOverwrite ()
		{
			// Overwrite mode is not toggled; the key only logs a line to the console.
			System.Console.WriteLine("OnToggleOverwrite");
		}

		protected override void OnPopulatePopup (Menu menu)
		{
			// Default items are hidden by position, so this relies on the stock popup having at
			// least nine children; a Clear item that empties the buffer is then appended.
			menu.Children[0].HideAll();
			menu.Children[3].HideAll();
			menu.Children[6].HideAll();
			menu.Children[7].HideAll();
			menu.Children[8].HideAll();

			ImageMenuItem item = new Gtk.ImageMenuItem ("gtk-clear", new AccelGroup ());
			item.Activated += delegate {
				this.Buffer.Clear ();
			};
			item.ShowAll();
			menu.Add(item);
			base.OnPopulatePopup (menu);
		}
		
	}
}
