using System;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Process-wide settings and the single entry point for publishing an unhandled error.
    /// </summary>
    public static class ExceptionManager
    {
        private static string s_ReportingEmailAddress = "reports@errors.example";
        /// <summary>
        /// Stored here; no code in this class reads it.
        /// </summary>
        public static string ReportingEmailAddress
        {
            get { return s_ReportingEmailAddress; }
            set { s_ReportingEmailAddress = value; }
        }

        private static string s_SystemName = "VELDANIA Director";
        /// <summary>
        /// Appears in the report title.
        /// </summary>
        public static string SystemName
        {
            get { return s_SystemName; }
            set { s_SystemName = value; }
        }

        private static string s_SystemVersion = "Unknown Version";
        /// <summary>
        /// Appears as "System Version" in the report. It defaults to a placeholder until a caller
        /// sets it.
        /// </summary>
        public static string SystemVersion
        {
            get { return s_SystemVersion; }
            set { s_SystemVersion = value; }
        }

        /// <summary>
        /// In a non-interactive process on Windows the exception is rethrown and no report is built. In an
        /// interactive process a report is shown only when showUI is true; otherwise the call does
        /// nothing.
        /// </summary>
        public static void PublishException(Exception ex, bool showUI)
        {
            // Mono reports every process as non-interactive, so only Windows can tell a service
            // apart here.
            if (!Environment.UserInteractive && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Windows Service - Just throw the error so that the OS can pick it up.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                
            }


            if (showUI) // Expliclity told to show the warning
            {
                // The form is disposed once the modal dialog closes.
                using (ExceptionReportForm exceptionReport = new ExceptionReportForm())
                {
                    ExceptionFormatter ef = new ExceptionFormatter();
                    // The HTML report is built before the dialog opens, so a failure while
                    // formatting surfaces here, before any UI appears.
                    exceptionReport.WebBrowser1.DocumentText = ef.GetHTMLError(ex, s_SystemName, s_SystemVersion);
                    exceptionReport.Exception = ex;
                    exceptionReport.ShowDialog();
                }
            }
        }
    }
}
