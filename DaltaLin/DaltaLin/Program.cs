using System;
using System.Windows.Forms;
using IxroLix;
using IxroLix.ErrorManagement;

namespace DaltaLin
{
    /// <summary>
    /// Entry point; all application logic is in the IxroLix Session singleton.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Run blocks until the tray application's message loop exits, and only then is the
            // session disposed.
            Session.GetSession().Run();
            Session.GetSession().Dispose();
        }
    }
}
