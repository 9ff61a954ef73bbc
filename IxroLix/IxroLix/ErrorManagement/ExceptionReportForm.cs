using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Modal window that shows the HTML error report built by ExceptionManager, with the plain-text
    /// report below it (Mono's WebBrowser has no engine to show HTML), and closes on its button.
    /// </summary>
    public class ExceptionReportForm : Form
    {
        public WebBrowser WebBrowser1;
        private TextBox _ReportText;
        private Button _CloseButton;

        /// <summary>
        /// The exception the report describes; setting it fills the plain-text report.
        /// </summary>
        public Exception Exception
        {
            set
            {
                _ReportText.Text = new ExceptionFormatter().GetPlainTextError(value, ExceptionManager.SystemName, ExceptionManager.SystemVersion);
            }
        }

        public ExceptionReportForm()
        {
            WebBrowser1 = new WebBrowser();
            WebBrowser1.Dock = DockStyle.Fill;

            _ReportText = new TextBox();
            _ReportText.Multiline = true;
            _ReportText.ReadOnly = true;
            _ReportText.ScrollBars = ScrollBars.Both;
            _ReportText.WordWrap = false;
            _ReportText.Dock = DockStyle.Bottom;
            _ReportText.Height = 240;

            _CloseButton = new Button();
            _CloseButton.Text = "Close";
            _CloseButton.Dock = DockStyle.Bottom;
            _CloseButton.DialogResult = DialogResult.OK;

            Text = ExceptionManager.SystemName + " - Error Report";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = _CloseButton;
            Controls.Add(WebBrowser1);
            Controls.Add(_ReportText);
            Controls.Add(_CloseButton);
        }
    }
}
