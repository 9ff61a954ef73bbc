/*
 * Starts the program: initializes GTK, shows the main window, then runs the main loop until quit.
 */
namespace VELDANIA.Terminal.UI
{
    using Gtk;

    class MainClass
    {
        public static void Main (string[] args)
        {
            Application.Init ();
            MainWindow win = new MainWindow ();
            win.Show ();
            Application.Run ();
        }
    }
}
