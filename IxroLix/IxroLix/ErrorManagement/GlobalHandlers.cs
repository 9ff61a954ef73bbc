using System;
using System.Threading;
using System.Windows.Forms;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Routes the process's unhandled exceptions (WinForms thread exceptions and the AppDomain's)
    /// to ExceptionManager.PublishException with its report shown.
    /// </summary>
    public static class GlobalHandlers
    {
        /// <summary>
        /// Stores the reporting address, version and system name in ExceptionManager, then
        /// attaches the handlers.
        /// </summary>
        public static void HookErrorHandling(string reportingEmail, string version, string systemName)
        {
            ExceptionManager.ReportingEmailAddress = reportingEmail;
            ExceptionManager.SystemVersion = version;
            ExceptionManager.SystemName = systemName;

            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// Detaches exactly the handlers HookErrorHandling attached.
        /// </summary>
        public static void UnhookErrorHandling()
        {
            Application.ThreadException -= Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionManager.PublishException(e.Exception, true);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionManager.PublishException(e.ExceptionObject as Exception, true);
        }
    }
}
