using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Modal window that shows the HTML error report built by ExceptionManager and closes on its
    /// button.
    /// </summary>
    public class ExceptionReportForm : Form
    {
        public WebBrowser WebBrowser1;
        private Button _CloseButton;

        /// <summary>
        /// The exception the report describes.
        /// </summary>
        public Exception Exception { get; set; }

        public ExceptionReportForm()
        {
            WebBrowser1 = new WebBrowser();
            WebBrowser1.Dock = DockStyle.Fill;

            _CloseButton = new Button();
            _CloseButton.Text = "Close";
            _CloseButton.Dock = DockStyle.Bottom;
            _CloseButton.DialogResult = DialogResult.OK;

            Text = ExceptionManager.SystemName + " - Error Report";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = _CloseButton;
            Controls.Add(WebBrowser1);
            Controls.Add(_CloseButton);
        }
    }
}
