/*
 * A Gtk about dialog with fixed title and program name, whose icon, reused as the logo, is loaded
 * from an embedded resource, and whose version is the executing assembly's version.
 */
using System.Reflection;
using Gtk;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// The program's name and version (the executable's assembly version).
	/// </summary>
	public class AboutWindow : Gtk.AboutDialog
	{
		public AboutWindow()
		{
			this.Title = "About VELDANIA Terminal S";
			this.Icon = Gdk.Pixbuf.LoadFromResource("VELDANIA.Terminal.UI.VELDANIA.ico");
			this.Logo = this.Icon;
			this.ProgramName = "VELDANIA Terminal S";
			this.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			this.Comments = "Serial terminal and firmware transfer for the VELDANIA bootloader.";
		}
	}
}
