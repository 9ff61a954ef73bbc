/*
 * Builds crash reports for an exception in two forms, an HTML page and plain text, along with a
 * short hash that identifies the failure. Each public report method gathers machine, process,
 * thread and Windows identity details into a name/value dictionary. Each value is read under its
 * own try/catch, so a value that cannot be read becomes a placeholder text, and the dictionary is
 * rendered through a shared table helper. After the system section and the current call stack, the
 * report appends the exception chain. It does this by recursing through InnerException, giving one
 * numbered level per exception with its reflected public properties, its Data entries and its
 * stack trace. The HTML path encodes text through CleanHTML before it reaches the table helper,
 * which inserts content as given; the plain-text path uses values unchanged.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Collections.Specialized;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Holds no instance fields, so one instance can build any number of reports. GetCrashHash is
    /// static and can be called without creating one.
    /// </summary>
    public class ExceptionFormatter
    {
        /// <summary>
        /// Placeholder shown in place of a value whose read threw a SecurityException.
        /// </summary>
        private const string RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED = "*** Permission Denied ***";
        /// <summary>
        /// Placeholder shown in place of a value whose read threw any other exception.
        /// </summary>
        private const string RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION = "Information could not be accessed.";

        /// <summary>
        /// Combines the innermost exception's message with the stack traces of every exception in
        /// the chain, hashes the UTF-8 bytes with MD5 and returns the digest as Base64. Two crashes
        /// therefore match when their innermost message and all their traces match. The 16 digest
        /// bytes always encode to a 24-character string ending in "==".
        /// </summary>
        public static string GetCrashHash(Exception ex)
        {

            string exMessage = "";
            string exTrace = "";

            // Walks from the outermost exception inward; a null ex skips the loop entirely.
            Exception tmp = ex;
            while (tmp != null)
            {
                // Traces are appended outermost first, and a null StackTrace (an exception that
                // was never thrown) concatenates as an empty string. Example: outer A wrapping B
                // gives A's trace immediately followed by B's.
                exTrace += tmp.StackTrace;
                // Overwritten at each level, so only the innermost message survives the loop and
                // outer messages do not affect the hash.
                exMessage = tmp.Message;
                tmp = tmp.InnerException;
            }

            // Build a signature we can use to determine if the error is unique.
            string errorSignature = exMessage + exTrace;

            // Hash the message to get a nice safe unique string
            string hashOfMessage;

            // The hasher is disposed by the using block as soon as the digest has been computed.
            using (MD5 md5Hasher = new MD5CryptoServiceProvider())
            {
                byte[] hashBytes = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(errorSignature));
                // Base64 output may contain '+', '/' and '=' characters, so callers that embed it
                // elsewhere must allow for those.
                hashOfMessage = Convert.ToBase64String(hashBytes);
            }

            return hashOfMessage;
        }

        /// <summary>
        /// Renders a dictionary as a two-column HTML table, with a grey Name/Value header row and
        /// one light-grey row per entry in enumeration order. Keys and values are placed into the
        /// cell template as given, so the HTML report methods run text through CleanHTML before
        /// adding it.
        /// </summary>
        private static string CollectionToHtmlTable(Dictionary<string, string> Collection)
        {
            // The marker comment is the spot that each Replace call fills with the cell's content.
            string CellTemplate = "<td><FONT face=\"Arial\" size=\"2\"><!--VALUE--></FONT></TD>";

            string Output = ("<table width=\"100%\"> <TR bgcolor=\"#C0C0C0\">" + CellTemplate.Replace("<!--VALUE-->", " <B>Name</B>") + " " + CellTemplate.Replace("<!--VALUE-->", " <B>Value</B>") + "</tr>");

            // An empty dictionary renders a single "N/A" row with an empty value rather than a
            // header-only table. Because the parameter is reassigned, the caller's dictionary is
            // left untouched.
            if (Collection.Count <= 0)
            {
                Collection = new Dictionary<string, string>();
                Collection.Add("N/A", "");
            }

            foreach (var item in Collection)
            {
                Output = Output + "<TR valign=\"top\" bgcolor=\"#EEEEEE\">" + CellTemplate.Replace("<!--VALUE-->", item.Key.ToString()) + " ";
                // A null value is shown as "Unknown" instead of an empty cell.
                if (item.Value == null)
                    Output = Output + CellTemplate.Replace("<!--VALUE-->", "Unknown") + "</tr> ";
                else
                     Output = Output + CellTemplate.Replace("<!--VALUE-->", item.Value.ToString()) + "</tr> ";
            }

            Output = Output + "</table>";

            return Output;
        }

        /// <summary>
        /// Plain-text counterpart of the HTML table: one "key : value" line per entry, each ending
        /// with Environment.NewLine, and no header row. Example: an entry "User Name" with value
        /// "svc" yields the line "User Name : svc". An empty dictionary yields "N/A : ", and a null
        /// value prints as "* Unknown *".
        /// </summary>
        private static string CollectionToPlainTextTable(Dictionary<string, string> Collection)
        {
            string strReturn = "";
            if (Collection.Count <= 0)
            {
                Collection = new Dictionary<string, string>();
                Collection.Add("N/A", "");
            }

            foreach (var item in Collection)
            {
                if (item.Value == null)
                    strReturn = strReturn + item.Key + " : * Unknown *" + Environment.NewLine;
                else
                    strReturn = strReturn + item.Key + " : " + item.Value + Environment.NewLine;
            }

            return strReturn;

        }

        /// <summary>
        /// HTML-encodes text, then turns each CRLF into a line-break tag so that multi-line text
        /// such as stack traces keeps its lines in a browser. Null becomes an empty string. The
        /// order matters: encoding after the replace would escape the inserted tag. Only "\r\n"
        /// pairs are converted, so a lone "\n" stays as it is. Example: "a&lt;b\r\nc" becomes
        /// "a&amp;lt;b&lt;br /&gt;c".
        /// </summary>
        private static string CleanHTML(string HTML)
        {
            if (HTML == null)
                HTML = "";

            HTML = HttpUtility.HtmlEncode(HTML);

            if (HTML.Length > 0)
                HTML = HTML.Replace("\r\n", "<br />");
            else
                HTML = "";
            return HTML;
        }

        // Returns the HTML as a big string.

        public string GetHTMLError(Exception Ex, string SystemName, string VersionNumber)
        {
            // Builds the HTML report in a fixed order: a red title with SystemName, the "System
            // Information" table, the "System Stack Trace" table, and then the exception chain
            // starting at level 1.
            string HTMLReturn;
            string RowHeaderTemplate;
            // One dictionary is filled for the system table, then cleared and reused for the
            // stack-trace row. Dictionary.Add throws ArgumentException on a repeated key, so each
            // label added below must stay distinct.
            Dictionary<string, string> Collection = new Dictionary<string, string>();

            // Set up HTML
            RowHeaderTemplate = "<table BORDER=\"0\" WIDTH=\"100%\" cellpadding=\"1\" cellspacing=\"0\"><tr><td bgcolor=\"black\" COLSPAN=\"2\"><FONT face=\"Arial\" color=\"white\"><B> <!--HEADER--></B></FONT></TD></tr></table>";
            // SystemName is concatenated into the markup as given.
            HTMLReturn = "<FONT face=\"Arial\" size=\"5\" color=\"red\">" + SystemName + " - Experienced an unhandled error</FONT><br /><br/>";

            // Avaliable specific information
            Collection.Add("Date Generated", CleanHTML(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString()));
            // The crash hash lets separate reports of the same failure be matched up; it is the
            // only entry here not passed through CleanHTML.
            Collection.Add("Crash Hash", GetCrashHash(Ex));
            string strValue;

            try { strValue = VersionNumber; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Version", CleanHTML(VersionNumber));

            // Each environment value is read in its own try block. A SecurityException yields the
            // permission-denied text and any other exception yields the access text, so one
            // unreadable value never stops the rest of the report. The same pattern repeats for
            // every entry below.
            try { strValue = Environment.MachineName; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Machine Name", CleanHTML(strValue));

            try { strValue = Environment.OSVersion.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("OS Platform", CleanHTML(strValue));

            try { strValue = Environment.CommandLine.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Command Line", CleanHTML(strValue));

            try { strValue = Environment.CurrentDirectory.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Current Directory", CleanHTML(strValue));

            // ExitCode is 0 unless the process has already set a code for its exit.
            try { strValue = Environment.ExitCode.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Process Exit Code", CleanHTML(strValue));

            try { strValue = Environment.HasShutdownStarted.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Has Shutdown Started", CleanHTML(strValue));

            try { strValue = Environment.SystemDirectory; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Directory", CleanHTML(strValue));

            // TickCount is an int count of milliseconds since system start, so it turns negative
            // after about 24.9 days of uptime.
            try { strValue = Environment.TickCount.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Tick Count", CleanHTML(strValue));

            try { strValue = Environment.UserDomainName.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Network Domain Name", CleanHTML(strValue));

            try { strValue = Environment.UserInteractive.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Is User Interactive", CleanHTML(strValue));

            try { strValue = Environment.UserName.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("User Name", CleanHTML(strValue));

            try { strValue = Environment.Version.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Version", CleanHTML(strValue));

            // WorkingSet is the physical memory mapped to the process, in bytes.
            try { strValue = Environment.WorkingSet.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Working Set", CleanHTML(strValue));

            string strThreadIdentity;
            // The thread principal can be set by the application, so this identity can differ from
            // the Windows identity read further down.
            try { strThreadIdentity = Thread.CurrentPrincipal.Identity.Name; }
            catch (System.Security.SecurityException) { strThreadIdentity = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strThreadIdentity = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Identity", CleanHTML(strThreadIdentity));

            try { strValue = Thread.CurrentPrincipal.Identity.IsAuthenticated.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Identity Is Authenticated", CleanHTML(strValue));

            // An unnamed thread returns null, which CleanHTML turns into an empty cell.
            try { strValue = Thread.CurrentThread.Name; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Name", CleanHTML(strValue));

            string strWindowsIdentity;
            // WindowsIdentity.GetCurrent is called again for each property. Where Windows
            // identities are unavailable the call throws, and the generic catch supplies the
            // access text.
            try { strWindowsIdentity = WindowsIdentity.GetCurrent().Name; }
            catch (System.Security.SecurityException) { strWindowsIdentity = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strWindowsIdentity = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity", CleanHTML(strWindowsIdentity));

            string strWindowsIdentityAuthType;
            try { strWindowsIdentityAuthType = WindowsIdentity.GetCurrent().AuthenticationType; }
            catch (System.Security.SecurityException) { strWindowsIdentityAuthType = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strWindowsIdentityAuthType = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Authentication Type", CleanHTML(strWindowsIdentityAuthType));

            try { strValue = WindowsIdentity.GetCurrent().IsAnonymous.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Anonymous", CleanHTML(strValue));

            try { strValue = WindowsIdentity.GetCurrent().IsAuthenticated.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Authenticated", CleanHTML(strValue));

            try { strValue = WindowsIdentity.GetCurrent().IsGuest.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Guest", CleanHTML(strValue));

            try { strValue = WindowsIdentity.GetCurrent().IsSystem.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is System", CleanHTML(strValue));


            string strFriendlyName;
            try{strFriendlyName = AppDomain.CurrentDomain.FriendlyName;}
            catch (System.Security.SecurityException){strFriendlyName = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED;}
            catch {strFriendlyName = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION;}
            // This is the last entry of the system table; everything up to here is rendered
            // together.
            Collection.Add("App Domain Name", CleanHTML(strFriendlyName));

            // Build up the HTML

            // System Report
            HTMLReturn = HTMLReturn + "<br /><br />" + RowHeaderTemplate.Replace("<!--HEADER-->", "System Information");
            // Renders every entry gathered above as one table under the "System Information"
            // header.
            HTMLReturn += CollectionToHtmlTable(Collection);

            // System StackTrace
            try { strValue = Environment.StackTrace; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            // Environment.StackTrace, read just above, is the call stack at the moment the report
            // is built, including this formatter's own frames. It is not the exception's trace,
            // which appears separately for each level.
            Collection.Clear();
            // The multi-line trace becomes a single cell whose lines are separated by line-break
            // tags from CleanHTML.
            Collection.Add("System Stack Trace", CleanHTML(strValue));

            HTMLReturn += "<br/>";
            HTMLReturn += RowHeaderTemplate.Replace("<!--HEADER-->", "System Stack Trace");
            // The exception chain follows, starting at level 1; GetExceptionHTML recurses through
            // the inner exceptions.
            HTMLReturn += CollectionToHtmlTable(Collection);

            // Exception Report

            HTMLReturn += GetExceptionHTML(Ex, 1);
            return HTMLReturn;
        }
        // Returns a plaintext string version of the error, NEVER HTML

        public string GetPlainTextError(Exception Ex, string SystemName, string VersionNumber)
        {
            // Plain-text report with the same entries and order as GetHTMLError, but with no
            // encoding. Values go in as read, so a null thread name prints as "* Unknown *" here,
            // where the HTML report shows an empty cell.
            string strReturn;
            // Reused for the stack-trace row after Clear, as in the HTML version, and subject to
            // the same unique-key rule on Add.
            Dictionary<string, string> Collection = new Dictionary<string, string>();


            // Avaliable specific information
            Collection.Add("Date Generated", DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            // The same Base64 crash hash as in the HTML report, so the two forms of one crash can
            // be matched.
            Collection.Add("Crash Hash", GetCrashHash(Ex));
            string strValue;

            try { strValue = VersionNumber; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Version", VersionNumber);

            // Each value read follows the same try/catch placeholder pattern as the HTML report.
            try { strValue = Environment.MachineName; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Machine Name", strValue);

            try { strValue = Environment.OSVersion.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("OS Platform", strValue);

            try { strValue = Environment.CommandLine.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Command Line", strValue);

            try { strValue = Environment.CurrentDirectory.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Current Directory", strValue);

            try { strValue = Environment.ExitCode.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Process Exit Code", strValue);

            try { strValue = Environment.HasShutdownStarted.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Has Shutdown Started", strValue);

            try { strValue = Environment.SystemDirectory; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Directory", strValue);

            try { strValue = Environment.TickCount.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("System Tick Count", strValue);

            try { strValue = Environment.UserDomainName.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Network Domain Name", strValue);

            try { strValue = Environment.UserInteractive.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Is User Interactive", strValue);

            try { strValue = Environment.UserName.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("User Name", strValue);

            try { strValue = Environment.Version.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Version", strValue);

            try { strValue = Environment.WorkingSet.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Working Set", strValue);

            string strThreadIdentity;
            try { strThreadIdentity = Thread.CurrentPrincipal.Identity.Name; }
            catch (System.Security.SecurityException) { strThreadIdentity = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strThreadIdentity = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Identity", strThreadIdentity);

            try { strValue = Thread.CurrentPrincipal.Identity.IsAuthenticated.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Identity Is Authenticated", strValue);

            try { strValue = Thread.CurrentThread.Name; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Thread Name", strValue);

            string strWindowsIdentity;
            try { strWindowsIdentity = WindowsIdentity.GetCurrent().Name; }
            catch (System.Security.SecurityException) { strWindowsIdentity = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strWindowsIdentity = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity", strWindowsIdentity);

            string strWindowsIdentityAuthType;
            try { strWindowsIdentityAuthType = WindowsIdentity.GetCurrent().AuthenticationType; }
            catch (System.Security.SecurityException) { strWindowsIdentityAuthType = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strWindowsIdentityAuthType = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Authentication Type", strWindowsIdentityAuthType);

            try { strValue = WindowsIdentity.GetCurrent().IsAnonymous.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Anonymous", strValue);

            try { strValue = WindowsIdentity.GetCurrent().IsAuthenticated.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Authenticated", strValue);

            try { strValue = WindowsIdentity.GetCurrent().IsGuest.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is Guest", strValue);

            try { strValue = WindowsIdentity.GetCurrent().IsSystem.ToString(); }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("Windows Identity Is System", strValue);

            string strFriendlyName;
            try { strFriendlyName = AppDomain.CurrentDomain.FriendlyName; }
            catch (System.Security.SecurityException) { strFriendlyName = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strFriendlyName = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            Collection.Add("App Domain Name", strFriendlyName);


            // System Report

            strReturn = SystemName + " - Experienced an unhandled error" + Environment.NewLine;
            // Layout: a title line, a "System Information" heading line, and then one "key :
            // value" line per entry.
            strReturn = strReturn + "System Information" + Environment.NewLine;
            strReturn += CollectionToPlainTextTable(Collection);

            // System StackTrace
            try { strValue = Environment.StackTrace; }
            catch (System.Security.SecurityException) { strValue = RES_EXCEPTIONMANAGEMENT_PERMISSION_DENIED; }
            catch { strValue = RES_EXCEPTIONMANAGEMENT_INFOACCESS_EXCEPTION; }
            // Environment.StackTrace, read just above, is the stack of the reporting call, not the
            // exception's.
            Collection.Clear();
            Collection.Add("System Stack Trace", strValue);

            // A blank line separates the system entries from the call-stack entry, whose
            // multi-line value keeps its own line breaks.
            strReturn += Environment.NewLine;

            strReturn += CollectionToPlainTextTable(Collection);

            // Exception Report

            strReturn += GetExceptionPlainText(Ex, 1);
            // Exception levels have already been appended by GetExceptionPlainText, starting at
            // level 1.
            return strReturn;
        }

        /// <summary>
        /// Renders one exception level and then recurses into InnerException with ExceptionNumber +
        /// 1, so a chain of outer, middle and inner exceptions produces sections numbered 1, 2 and
        /// 3, appended in that order. Each section holds a red level banner, an orange error
        /// heading, an "Exception Information" table, an "Exception Data" table and, when there is
        /// one, a "Stack Trace" table.
        /// </summary>
        private string GetExceptionHTML(Exception Ex, int ExceptionNumber)
        {

            string HTMLReturn;
            string RowHeaderTemplate;
            // Reused across the Information, Data and Stack Trace tables of this level; each inner
            // level builds its own.
            Dictionary<string, string> Collection = new Dictionary<string, string>();

            // ExceptionNumber is an int, so it needs no encoding.
            HTMLReturn = "<br/><br/><table BORDER=\"0\" WIDTH=\"100%\" cellpadding=\"1\" cellspacing=\"0\"><tr><td bgcolor=\"red\" COLSPAN=\"2\"><FONT face=\"Arial\" color=\"black\"><B>  Exception Tree Level (" + ExceptionNumber.ToString() + ")  </B></FONT></TD></tr></table><br/>";
            // Same black header bar as in GetHTMLError.
            RowHeaderTemplate = "<table BORDER=\"0\" WIDTH=\"100%\" cellpadding=\"1\" cellspacing=\"0\"><tr><td bgcolor=\"black\" COLSPAN=\"2\"><FONT face=\"Arial\" color=\"white\"><B> <!--HEADER--></B></FONT></TD></tr></table>";

            // The message in this heading is encoded like the table values.
            HTMLReturn = HTMLReturn + "<FONT face=\"Arial\" size=\"4\" color=\"orange\">Error - " + CleanHTML(Ex.Message) + "</FONT><br /><br />";

            // Add the basic exception information
            Collection.Add("Exception Type", CleanHTML(Ex.GetType().FullName));

            // Iterate Exception Properties
            System.Reflection.PropertyInfo[] Properties = Ex.GetType().GetProperties();
            // GetProperties reflects on the runtime type, so a derived exception adds its own
            // public properties, such as ParamName on argument exceptions, alongside Message,
            // Source, TargetSite and Data. The order in which they appear is whatever reflection
            // returns.
            foreach (System.Reflection.PropertyInfo Property in Properties)
            {
                // InnerException and StackTrace are skipped because they get their own level and
                // table.
                if (Property.Name != "InnerException" & Property.Name != "StackTrace")
                {
                    // A getter that throws makes GetValue throw TargetInvocationException, which
                    // is not caught here and ends the whole report.
                    if (Property.GetValue(Ex, null) == null)
                    {
                        // A null property still gets a row, with an empty value.
                        Collection.Add(Property.Name, CleanHTML(""));
                    }
                    else
                    {
                        // A property named AdditionalInformation is expanded into one row per
                        // entry of its NameValueCollection instead of a single ToString row. The
                        // cast throws InvalidCastException if that property has another type.
                        if (Property.Name == "AdditionalInformation")
                        {
                            if (Property.GetValue(Ex, null) != null)
                            {
                                NameValueCollection AdditionalInfo = (NameValueCollection)Property.GetValue(Ex, null);
                                if (AdditionalInfo.Count > 0)
                                {
                                    int i;
                                    int Count = AdditionalInfo.Count - 1;
                                    for (i = 0; i <= Count; i++)
                                    {
                                        // Each entry's key becomes a row name. A key equal to one
                                        // already added, such as an earlier property name, makes
                                        // Add throw ArgumentException, and a null key makes it
                                        // throw ArgumentNullException.
                                        Collection.Add(AdditionalInfo.GetKey(i), CleanHTML(AdditionalInfo[i]));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other property shows its ToString text. For the Data property
                            // this is usually just the type name; the actual entries are listed in
                            // the Data table below.
                            Collection.Add(Property.Name, CleanHTML(Property.GetValue(Ex, null).ToString()));
                        }
                    }
                }
            }

            HTMLReturn += RowHeaderTemplate.Replace("<!--HEADER-->", "Exception Information");
            HTMLReturn += CollectionToHtmlTable(Collection);

            // Exception.Data
            if (Ex.Data != null)
            {
                // The Data section is emitted even when the dictionary has no entries, in which
                // case the table shows the single "N/A" row.
                HTMLReturn += "<br/>";
                HTMLReturn += RowHeaderTemplate.Replace("<!--HEADER-->", "Exception Data");
                Collection.Clear();
                foreach (var Key in Ex.Data.Keys)
                {
                    // Keys are converted to strings, so two distinct keys with the same ToString
                    // text make Add throw. Convert.ToString gives an empty string for a null
                    // value.
                    Collection.Add(Key.ToString(), CleanHTML(Convert.ToString(Ex.Data[Key])));
                }
                HTMLReturn += CollectionToHtmlTable(Collection);
            }

            // Exception.StackTrace
            if (Ex.StackTrace != null)
            {
                // An exception that was never thrown has a null StackTrace, so it gets no Stack
                // Trace section.
                Collection.Clear();
                Collection.Add("StackTrace", CleanHTML(Ex.StackTrace));
                HTMLReturn += "<br/>";
                HTMLReturn += RowHeaderTemplate.Replace("<!--HEADER-->", "Stack Trace");
                HTMLReturn += CollectionToHtmlTable(Collection);
            }

            // The inner exception's section, and those of any deeper levels, follows this one in
            // the returned string.
            if (Ex.InnerException != null)
                HTMLReturn = HTMLReturn + GetExceptionHTML(Ex.InnerException, ExceptionNumber + 1);

            return HTMLReturn;
        }

        /// <summary>
        /// Plain-text form of GetExceptionHTML, with the same property rows, skips,
        /// AdditionalInformation expansion and recursion, but with unencoded values and headings
        /// written as bare text. The same exceptions from Add, from casts and from throwing getters
        /// apply here.
        /// </summary>
        private string GetExceptionPlainText(Exception Ex, int ExceptionNumber)
        {
            string strReturn;
            Dictionary<string, string> Collection = new Dictionary<string, string>();

            // The level line begins with a space; the second level, for example, starts "
            // Exception Tree Level (2)".
            strReturn = " Exception Tree Level (" + ExceptionNumber.ToString() + ")" + Environment.NewLine;
            // Message is copied as it is, so any line breaks inside it carry into the output.
            strReturn = strReturn + "Error - " + Ex.Message + Environment.NewLine;

            // Add the basic exception information
            Collection.Add("Exception Type", Ex.GetType().FullName);

            // Iterate Exception Properties
            System.Reflection.PropertyInfo[] Properties = Ex.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo Property in Properties)
            {
                // InnerException and StackTrace are skipped here as well, because the recursion
                // and the Stack Trace block cover them.
                if (Property.Name != "InnerException" & Property.Name != "StackTrace")
                {
                    if (Property.GetValue(Ex, null) == null)
                    {
                        // Empty rather than null, so the table prints "Name : " instead of "*
                        // Unknown *".
                        Collection.Add(Property.Name, "");
                    }
                    else
                    {
                        if (Property.Name == "AdditionalInformation")
                        {
                            if (Property.GetValue(Ex, null) != null)
                            {
                                NameValueCollection AdditionalInfo = (NameValueCollection)Property.GetValue(Ex, null);
                                if (AdditionalInfo.Count > 0)
                                {
                                    int i;
                                    int Count = AdditionalInfo.Count - 1;
                                    for (i = 0; i <= Count; i++)
                                    {
                                        // A null value from the collection prints as "* Unknown *"
                                        // through the table helper.
                                        Collection.Add(AdditionalInfo.GetKey(i), AdditionalInfo[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Data and other collection-typed properties print their ToString text
                            // here; Data's entries follow in their own block.
                            Collection.Add(Property.Name, Property.GetValue(Ex, null).ToString());
                        }
                    }
                }
            }


            // A heading line followed by one "key : value" line per property.
            strReturn = strReturn + "Exception Information" + Environment.NewLine;
            strReturn += CollectionToPlainTextTable(Collection);

            // Exception.Data
            if (Ex.Data != null)
            {
                strReturn += "Exception Data";
                Collection.Clear();
                // Data keys are stringified as in the HTML version, with the same duplicate-key
                // rule on Add.
                foreach (var Key in Ex.Data.Keys)
                {
                    Collection.Add(Key.ToString(), Convert.ToString(Ex.Data[Key]));
                }
                strReturn += CollectionToPlainTextTable(Collection);
            }

            // Exception.StackTrace
            if (Ex.StackTrace != null)
            {
                Collection.Clear();
                Collection.Add("StackTrace", Ex.StackTrace);
                // A newline precedes the Stack Trace heading so that it starts on its own line
                // after the Data rows.
                strReturn += Environment.NewLine;
                strReturn += "Stack Trace";
                strReturn += CollectionToPlainTextTable(Collection);
            }

            // Inner levels are appended after this level's text, each numbered one higher.
            if (Ex.InnerException != null)
                strReturn = strReturn + GetExceptionPlainText(Ex.InnerException, ExceptionNumber + 1);

            return strReturn;
        }

    }
}
