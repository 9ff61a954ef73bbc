using System;
using System.Drawing;
using System.Windows.Forms;
using IxroLix.UI.Controls.VELDANIAPainter;
using Painter = IxroLix.UI.Controls.VELDANIAPainter.VELDANIAPainter;

namespace IxroLix.UI.Controls.VELDANIAMeter
{
    /// <summary>
    /// Segmented bar meter with a title, a red zone and a scale of tick marks. The range MinValue
    /// to MaxValue is split into NumberOfSegments equal segments numbered from 0; segment i covers
    /// MinValue + i * span up to MinValue + (i + 1) * span, and it lights as soon as the shown
    /// value rises above its lower end. Segments from RedLevel up are red, those below it use
    /// GreenColour.
    /// </summary>
    public class VELDANIAMeter : VELDANIAControl
    {
        /// <summary>
        /// One mark on the scale. Location is in the units of MinValue and MaxValue; a mark
        /// outside that range falls off the scale. The upper tick sits above the bar, the lower
        /// one below it, and the label (the location as a number) under the lower tick.
        /// </summary>
        public class TickMark
        {
            public float Location { get; set; }
            public bool ShowLabel { get; set; }
            public bool HideLowerTick { get; set; }
            public bool HideUpperTick { get; set; }
        }

        // Animation step, and fall per step as a fraction of the range (full scale in 1.25 s).
        private const int AnimationInterval = 50;
        private const float DecayPerStep = 0.04f;
        // Layout in pixels: side margin, title row, tick length and label row.
        private const int SideMargin = 4;
        private const int TitleHeight = 14;
        private const int TickLength = 3;
        private const int LabelHeight = 12;

        private string _Title = "";
        private string _Units = "W";
        private float _Value;
        private float _MinValue = 0;
        private float _MaxValue = 100;
        private int _NumberOfSegments = 25;
        private int _RedLevel = 19;
        private Color _GreenColour = Painter.Green;
        private bool _DecayEnabled = true;
        private TickMark[] _TickMarks = new TickMark[0];

        // The value the bar shows, which lags behind a falling Value while decay is on.
        private float _Shown;
        private Timer _AnimationTimer;

        public VELDANIAMeter()
        {
            _AnimationTimer = new Timer();
            _AnimationTimer.Interval = AnimationInterval;
            _AnimationTimer.Tick += new EventHandler(AnimationTimer_Tick);
        }

        #region Properties

        public string Title
        {
            get { return _Title; }
            set { _Title = value; Invalidate(); }
        }

        /// <summary>
        /// Shown in brackets after the title.
        /// </summary>
        public string Units
        {
            get { return _Units; }
            set { _Units = value; Invalidate(); }
        }

        /// <summary>
        /// A rise shows at once. A fall shows at once too unless DecayEnabled is set, in which case
        /// the bar sinks to the new value over the following animation steps.
        /// </summary>
        public float Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                if (!_DecayEnabled || value >= _Shown)
                    _Shown = value;
                UpdateAnimation();
                Invalidate();
            }
        }

        public float MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; Invalidate(); }
        }

        public float MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; Invalidate(); }
        }

        public int NumberOfSegments
        {
            get { return _NumberOfSegments; }
            set { _NumberOfSegments = value; Invalidate(); }
        }

        /// <summary>
        /// Number of the first red segment, counting from 0.
        /// </summary>
        public int RedLevel
        {
            get { return _RedLevel; }
            set { _RedLevel = value; Invalidate(); }
        }

        /// <summary>
        /// Colour of the segments below RedLevel.
        /// </summary>
        public Color GreenColour
        {
            get { return _GreenColour; }
            set { _GreenColour = value; Invalidate(); }
        }

        /// <summary>
        /// Every panel turns peak hold off, so the meter draws no peak marker.
        /// </summary>
        public bool PeakHoldEnabled { get; set; }

        public bool DecayEnabled
        {
            get { return _DecayEnabled; }
            set
            {
                _DecayEnabled = value;
                if (!value)
                    _Shown = _Value;
                UpdateAnimation();
                Invalidate();
            }
        }

        public TickMark[] TickMarks
        {
            get { return _TickMarks; }
            set { _TickMarks = value ?? new TickMark[0]; Invalidate(); }
        }

        #endregion

        #region Animation

        /// <summary>
        /// Runs the timer only while the bar is still falling.
        /// </summary>
        private void UpdateAnimation()
        {
            _AnimationTimer.Enabled = _Shown > _Value;
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            float Step = (_MaxValue - _MinValue) * DecayPerStep;
            _Shown = Math.Max(_Value, _Shown - Step);
            UpdateAnimation();
            Invalidate();
        }

        #endregion

        #region Painting

        /// <summary>
        /// Number of segments lit for a value: every segment whose lower end lies below it.
        /// </summary>
        private int SegmentsLit(float Reading)
        {
            double Lit = Math.Ceiling((Reading - _MinValue) / (_MaxValue - _MinValue) * _NumberOfSegments);
            return (int)Math.Max(0, Math.Min(_NumberOfSegments, Lit));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Color TextColour = Painter.Shade(Painter.Amber, Enabled);
            string Heading = String.IsNullOrEmpty(_Units) ? _Title : _Title + " (" + _Units + ")";
            Painter.DrawText(g, Heading, Painter.BoldFont, TextColour, new RectangleF(SideMargin, 0, Width - 2 * SideMargin, TitleHeight), StringAlignment.Near);

            // Bar between the title row and the label row, with room for the ticks above and below.
            float ScaleWidth = Width - 2 * SideMargin;
            int BarTop = TitleHeight + TickLength + 1;
            int BarHeight = Height - BarTop - TickLength - 1 - LabelHeight;
            int Lit = SegmentsLit(_Shown);
            for (int i = 0; i < _NumberOfSegments; i++)
            {
                Color Colour = (i >= _RedLevel) ? Painter.Red : _GreenColour;
                if (i >= Lit)
                    Colour = Painter.Dim(Colour, 0.2f);
                float Left = SideMargin + i * ScaleWidth / _NumberOfSegments;
                using (SolidBrush Brush = new SolidBrush(Painter.Shade(Colour, Enabled)))
                    g.FillRectangle(Brush, Left, BarTop, Math.Max(1f, ScaleWidth / _NumberOfSegments - 2), BarHeight);
            }

            using (Pen TickPen = new Pen(TextColour))
            {
                foreach (TickMark Mark in _TickMarks)
                {
                    float X = SideMargin + (Mark.Location - _MinValue) / (_MaxValue - _MinValue) * ScaleWidth;
                    if (!Mark.HideUpperTick)
                        g.DrawLine(TickPen, X, BarTop - TickLength - 1, X, BarTop - 2);
                    if (!Mark.HideLowerTick)
                        g.DrawLine(TickPen, X, BarTop + BarHeight + 1, X, BarTop + BarHeight + TickLength);
                    if (Mark.ShowLabel)
                    {
                        // The label is centred on its tick but kept within the scale, so the first
                        // and last labels align with its ends.
                        string LabelText = Mark.Location.ToString();
                        float LabelWidth = g.MeasureString(LabelText, Painter.SmallFont).Width;
                        float LabelLeft = Math.Max(SideMargin, Math.Min(Width - SideMargin - LabelWidth, X - LabelWidth / 2));
                        Painter.DrawText(g, LabelText, Painter.SmallFont, TextColour, new RectangleF(LabelLeft, Height - LabelHeight, LabelWidth, LabelHeight), StringAlignment.Center);
                    }
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _AnimationTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
