using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIALabel
{
    /// <summary>
    /// A reading with its caption: the label section on the left is filled with BackColor and
    /// shows Label in dark text, the value section on the right is dark and shows Text in
    /// BackColor.
    /// </summary>
    public class VELDANIALabel : VELDANIAControl
    {
        private string _Label = "";
        private int _LabelSectionWidth = 50;

        /// <summary>
        /// Caption shown in the label section.
        /// </summary>
        public string Label
        {
            get { return _Label; }
            set { _Label = value; Invalidate(); }
        }

        /// <summary>
        /// Width of the label section in percent of the control's width.
        /// </summary>
        public int LabelSectionWidth
        {
            get { return _LabelSectionWidth; }
            set { _LabelSectionWidth = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color Accent = Painter.Shade(BackColor, Enabled);
            int Split = Width * _LabelSectionWidth / 100;
            Painter.FillBox(g, ClientRectangle, Painter.Shade(Painter.Panel, Enabled), Accent);
            using (SolidBrush Brush = new SolidBrush(Accent))
                g.FillRectangle(Brush, 0, 0, Split, Height);
            Painter.DrawText(g, _Label, Painter.BoldFont, Painter.Shade(Painter.Dark, Enabled), new RectangleF(4, 0, Split - 6, Height), StringAlignment.Near);
            Painter.DrawText(g, Text, Painter.BoldFont, Accent, new RectangleF(Split + 6, 0, Width - Split - 10, Height), StringAlignment.Near);
        }
    }
}
