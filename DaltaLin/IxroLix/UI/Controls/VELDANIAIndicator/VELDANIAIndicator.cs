using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIAIndicator
{
    /// <summary>
    /// A round lamp lit red or green, or dark when off, beside its text, inside a frame of
    /// BackColor.
    /// </summary>
    public class VELDANIAIndicator : VELDANIAControl
    {
        public enum IndicatorState
        {
            Off,
            Red,
            Green
        }

        private IndicatorState _State = IndicatorState.Off;

        /// <summary>
        /// The text beside the lamp; the same value as Text.
        /// </summary>
        public string Label
        {
            get { return Text; }
            set { Text = value; }
        }

        public IndicatorState State
        {
            get { return _State; }
            set { _State = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color Accent = Painter.Shade(BackColor, Enabled);
            Painter.FillBox(g, ClientRectangle, Painter.Shade(Painter.Panel, Enabled), Accent);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int Diameter = Height - 16;
            Rectangle Lamp = new Rectangle(8, (Height - Diameter) / 2, Diameter, Diameter);
            Color LampColour = (_State == IndicatorState.Red) ? Painter.Red : (_State == IndicatorState.Green) ? Painter.Green : Painter.Dim(Painter.Amber, 0.25f);
            using (SolidBrush Brush = new SolidBrush(Painter.Shade(LampColour, Enabled)))
                g.FillEllipse(Brush, Lamp);
            using (Pen Rim = new Pen(Accent))
                g.DrawEllipse(Rim, Lamp);
            Painter.DrawText(g, Text, Painter.LargeFont, Accent, new RectangleF(Lamp.Right + 8, 0, Width - Lamp.Right - 12, Height), StringAlignment.Near);
        }
    }
}
