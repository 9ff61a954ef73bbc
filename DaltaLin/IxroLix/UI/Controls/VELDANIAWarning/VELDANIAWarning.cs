using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIAWarning
{
    /// <summary>
    /// Status bar showing Text centred on a box coloured by Mode: green for good, amber for a
    /// warning and red for a critical fault.
    /// </summary>
    public class VELDANIAWarning : VELDANIAControl
    {
        public enum WarningMode
        {
            good,
            warning,
            critical
        }

        private WarningMode _Mode = WarningMode.good;

        /// <summary>
        /// The message shown; the same value as Text.
        /// </summary>
        public string Value
        {
            get { return Text; }
            set { Text = value; }
        }

        public WarningMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Color Fill = (_Mode == WarningMode.critical) ? Painter.Red : (_Mode == WarningMode.warning) ? Painter.Amber : Painter.Dim(Painter.Green, 0.6f);
            Rectangle Box = new Rectangle(0, 1, Width, Height - 2);
            Painter.FillBox(g, Box, Painter.Shade(Fill, Enabled), Painter.Shade(Fill, Enabled));
            Color TextColour = (_Mode == WarningMode.warning) ? Painter.Dark : Color.White;
            Painter.DrawText(g, Text, Painter.BoldFont, Painter.Shade(TextColour, Enabled), Box, StringAlignment.Center);
        }
    }
}
