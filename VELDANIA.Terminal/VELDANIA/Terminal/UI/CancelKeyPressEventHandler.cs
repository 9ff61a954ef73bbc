using System.ComponentModel;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// Raised by TextBoxTerminal for a key it does not handle itself; a handler that sets
	/// cea.Cancel keeps the key out of the text view.
	/// </summary>
	public delegate void CancelKeyPressEventHandler(object sender, Gdk.EventKey e, CancelEventArgs cea);
}
