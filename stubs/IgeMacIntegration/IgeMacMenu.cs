// Stand-in for IgeMacIntegration.IgeMacMenu, the macOS-only library that moves a GTK# menu bar into
// the macOS application menu. It is not served for this host, and the terminal calls it only when
// PlatformDetection.IsMac is true, so this stand-in just keeps what it is given.
namespace IgeMacIntegration
{
    public static class IgeMacMenu
    {
        public static bool GlobalKeyHandlerEnabled { get; set; }

        public static Gtk.MenuBar MenuBar { get; set; }

        public static Gtk.MenuItem QuitMenuItem { get; set; }
    }
}
