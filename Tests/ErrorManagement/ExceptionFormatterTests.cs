using System;
using System.Runtime.CompilerServices;
using IxroLix.ErrorManagement;
using Xunit;

namespace VELDANIA.Tests.ErrorManagement
{
    public class ExceptionFormatterTests
    {
        [Fact]
        public void Reports_ListEveryLevelWithTypeDataAndStack()
        {
            var fault = Fault("PA relay stuck");
            var formatter = new ExceptionFormatter();
            var html = formatter.GetHTMLError(fault, "Director", "1.2.3");
            var text = formatter.GetPlainTextError(fault, "Director", "1.2.3");

            foreach (var report in new[] { html, text })
            {
                Assert.Contains("Director - Experienced an unhandled error", report);
                Assert.Contains("Exception Tree Level (1)", report);
                Assert.Contains("Exception Tree Level (2)", report);
                // The tree has exactly two levels: the wrapper and the inner relay fault.
                Assert.DoesNotContain("Exception Tree Level (3)", report);
                Assert.Contains("System.ApplicationException", report);
                Assert.Contains("System.InvalidOperationException", report);
                Assert.Contains("Error - PA relay stuck", report);
                // Method names come from the stack traces, which is why both helpers are thrown
                // for real and marked NoInlining.
                Assert.Contains(nameof(ThrowRelayFault), report);
                Assert.Contains(nameof(WrapInLinkFault), report);
            }
            Assert.Contains("AmpSerial : SN-4711", text);
            Assert.Contains(">AmpSerial</FONT>", html);
            Assert.Contains(">SN-4711</FONT>", html);
        }

        [Fact]
        public void Reports_EncodeTheMessageHeadingAndShowANullDataValueAsEmpty()
        {
            var fault = new InvalidOperationException("band <10m> locked");
            fault.Data["LastBand"] = null;
            var formatter = new ExceptionFormatter();
            var html = formatter.GetHTMLError(fault, "Director", "1.2.3");
            var text = formatter.GetPlainTextError(fault, "Director", "1.2.3");

            Assert.Contains("Error - band &lt;10m&gt; locked", html);
            // The raw message must not appear anywhere in the HTML, not even outside the heading.
            Assert.DoesNotContain("<10m>", html);
            Assert.Contains(">LastBand</FONT>", html);
            // A null Data value leaves nothing after the separator, and no exception is raised.
            Assert.Contains("LastBand : ", text);
        }

        [Fact]
        public void CrashHash_IsTheSameForTheSameFaultOnly()
        {
            var hash = ExceptionFormatter.GetCrashHash(Fault("PA relay stuck"));

            // Each call throws afresh, so an equal hash shows that nothing differing between two
            // throws of one fault goes into it.
            Assert.Equal(hash, ExceptionFormatter.GetCrashHash(Fault("PA relay stuck")));
            // Only the message differs here, and that alone is enough to change the hash.
            Assert.NotEqual(hash, ExceptionFormatter.GetCrashHash(Fault("fan stopped")));
        }

        /// <summary>
        /// A thrown two-level exception: the inner one carries a Data entry.
        /// </summary>
        private static Exception Fault(string message)
        {
            // The exception is thrown and caught rather than only constructed, since only a thrown
            // exception carries a stack trace.
            try
            {
                WrapInLinkFault(message);
            }
            catch (Exception ex)
            {
                return ex;
            }
            // Never reached, because WrapInLinkFault always throws; the compiler still needs a
            // return here.
            return null;
        }

        /// <summary>
        /// Without inlining, this method keeps its own frame, so its name shows in the report.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WrapInLinkFault(string message)
        {
            try
            {
                ThrowRelayFault(message);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("amplifier link failed", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThrowRelayFault(string message)
        {
            var ex = new InvalidOperationException(message);
            ex.Data["AmpSerial"] = "SN-4711";
            throw ex;
        }
    }
}
