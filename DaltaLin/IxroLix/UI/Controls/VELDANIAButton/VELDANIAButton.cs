using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIAButton
{
    /// <summary>
    /// Flat push button showing Label. Click is the ordinary Control click, raised when the left
    /// button is released over the control, for every press, a quick second one too; the face
    /// turns amber while the button is held down. A disabled control raises no Click.
    /// </summary>
    public class VELDANIAButton : VELDANIAControl
    {
        private string _Label = "";
        private bool _Pressed;

        public string Label
        {
            get { return _Label; }
            set { _Label = value; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _Pressed = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _Pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// A quick second press arrives as a double-click instead of a Click.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            OnClick(e);
            base.OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Color Accent = Painter.Shade(Painter.Amber, Enabled);
            Color Face = Painter.Shade(Painter.Panel, Enabled);
            Painter.FillBox(g, ClientRectangle, _Pressed ? Accent : Face, Accent);
            Painter.DrawText(g, _Label, Painter.BoldFont, _Pressed ? Face : Accent, ClientRectangle, StringAlignment.Center);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            _Pressed = false;
            base.OnEnabledChanged(e);
        }
    }
}
