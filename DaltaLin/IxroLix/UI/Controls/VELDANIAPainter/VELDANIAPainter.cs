using System;
using System.Drawing;

namespace IxroLix.UI.Controls.VELDANIAPainter
{
    /// <summary>
    /// Colours, fonts and drawing steps shared by the owner-drawn VELDANIA controls, so that every
    /// control of a panel has the same dark look and greys out the same way when disabled.
    /// </summary>
    public static class VELDANIAPainter
    {
        /// <summary>
        /// Accent used for text and frames where a control has no colour of its own.
        /// </summary>
        public static readonly Color Amber = Color.FromArgb(216, 165, 86);
        public static readonly Color Red = Color.FromArgb(230, 40, 30);
        public static readonly Color Green = Color.FromArgb(60, 220, 60);
        /// <summary>
        /// Dark fill of value areas, lamps that are off and button faces.
        /// </summary>
        public static readonly Color Panel = Color.FromArgb(30, 30, 30);
        public static readonly Color Dark = Color.FromArgb(12, 12, 12);

        public static readonly Font SmallFont = new Font(FontFamily.GenericSansSerif, 6.75f, FontStyle.Regular);
        public static readonly Font BoldFont = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold);
        public static readonly Font LargeFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);

        /// <summary>
        /// Returns the colour unchanged for an enabled control. For a disabled one it returns a
        /// dull grey of about a third of the colour's brightness, lifted off black so that frames
        /// and text stay faintly visible.
        /// </summary>
        public static Color Shade(Color Colour, bool Enabled)
        {
            if (Enabled)
                return Colour;
            int Grey = 40 + (int)(Colour.R * 0.30 + Colour.G * 0.59 + Colour.B * 0.11) / 3;
            return Color.FromArgb(Grey, Grey, Grey);
        }

        /// <summary>
        /// Scales the brightness of a colour, 0 giving black and 1 the colour itself.
        /// </summary>
        public static Color Dim(Color Colour, float Factor)
        {
            return Color.FromArgb((int)(Colour.R * Factor), (int)(Colour.G * Factor), (int)(Colour.B * Factor));
        }

        /// <summary>
        /// Fills a rectangle and draws a one pixel frame just inside its edge.
        /// </summary>
        public static void FillBox(Graphics g, Rectangle Box, Color Fill, Color Frame)
        {
            using (SolidBrush Brush = new SolidBrush(Fill))
                g.FillRectangle(Brush, Box);
            using (Pen FramePen = new Pen(Frame))
                g.DrawRectangle(FramePen, Box.X, Box.Y, Box.Width - 1, Box.Height - 1);
        }

        /// <summary>
        /// Draws one line of text centred vertically in the box. Text too long for the box is cut
        /// with an ellipsis rather than wrapped.
        /// </summary>
        public static void DrawText(Graphics g, string Text, Font TextFont, Color Colour, RectangleF Box, StringAlignment Alignment)
        {
            using (StringFormat Format = new StringFormat(StringFormatFlags.NoWrap))
            using (SolidBrush Brush = new SolidBrush(Colour))
            {
                Format.Alignment = Alignment;
                Format.LineAlignment = StringAlignment.Center;
                Format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(Text ?? "", TextFont, Brush, Box, Format);
            }
        }
    }
}
