using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace IxroLix.UI
{
    /// <summary>
    /// Borderless window shown while the program starts.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 140);
            BackColor = Color.FromArgb(24, 24, 24);
            ForeColor = Color.White;

            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold),
                Text = "VELDANIA Director Plus" + Environment.NewLine +
                       "Version " + Assembly.GetExecutingAssembly().GetName().Version + Environment.NewLine + "Starting..."
            });
        }
    }
}
