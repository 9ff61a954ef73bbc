using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIAMessageDisplay
{
    /// <summary>
    /// Display window showing one message line centred in large amber letters.
    /// </summary>
    public class VELDANIAMessageDisplay : VELDANIAControl
    {
        private string _MessageLine1 = "";

        public string MessageLine1
        {
            get { return _MessageLine1; }
            set { _MessageLine1 = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Rectangle Window = new Rectangle(0, 1, Width, Height - 2);
            Painter.FillBox(g, Window, Painter.Shade(Painter.Panel, Enabled), Painter.Shade(Painter.Dim(Painter.Amber, 0.5f), Enabled));
            Painter.DrawText(g, _MessageLine1, Painter.LargeFont, Painter.Shade(Painter.Amber, Enabled), Window, StringAlignment.Center);
        }
    }
}
