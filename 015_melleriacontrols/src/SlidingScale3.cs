/*
 * Packages a HeadLine, a SlidingScale2 and a Label, all created in InitializeComponent, into one
 * UserControl. Most public properties just forward to one child control, skip the work when the
 * value is unchanged, and repaint. Two remembered colors let shadow mode swap the scale's
 * background back and forth. The Value setter keeps the scale and the label text in step. Each
 * paint reads the client size into W/H/Wm/Hm and then moves the scale and label according to
 * Labelposition, so the layout follows every resize without any separate layout handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace melleria.controls
{
    /// <summary>
    /// Zusammengestelltes SlidingScale-Control mit HeadLine und Wertanzeige
    /// </summary>
    public partial class SlidingScale3 : UserControl
    {
        /// <summary>
        /// InitializeComponent has to run first, because every property below reads or writes
        /// headLine, slidingScale or label, and those fields are only assigned there.
        /// </summary>
        public SlidingScale3()
        {
            // InitializeComponent also assigns this.BorderStyle, and that goes through the hiding
            // property declared below, so the children receive the style through that setter as
            // well.
            InitializeComponent();
            // Set styles for optimized painting
            SetStyle(ControlStyles.UserPaint |
                    ControlStyles.ResizeRedraw |
            ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// W and H hold the client width and height, refreshed by CalculateDimension on every
        /// paint, and the Draw* methods read them.
        /// </summary>
        int W, H;
        /// <summary>
        /// Wm and Hm are half of W and H, using integer division, so an odd width of 349 gives Wm =
        /// 174.
        /// </summary>
        int Wm, Hm = 0;

        #region Properties

        #region Layout control
        #region HeadLine
        /// <summary>
        /// This property is only a pass-through to the headline's gradient start color; the
        /// inequality check avoids repainting when the same color is set again.
        /// </summary>
        [Browsable(true),
        Category("HeadLine"),
        Description("Color of Gradient (Start)")]
        public System.Drawing.Color GradientColorBegin
        {
            set
            {
                if (headLine.GradientColorBegin != value)
                {
                    headLine.GradientColorBegin = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.GradientColorBegin;
            }
        }
        #endregion HeadLine
        #endregion Layout control

        #region New
        /// <summary>
        /// The cache starts at None, so the first assignment of any other style, such as Fixed3D
        /// from InitializeComponent, always reaches the children and the base control.
        /// </summary>
        BorderStyle _BorderStyle = BorderStyle.None;
        /// <summary>
        /// Style der Rahmenlinien.
        /// </summary>
        public new BorderStyle BorderStyle
        {
            // Setting a new style applies it to the headline, scale, label and the base control
            // together, so all four frames match. Setting a value equal to the cache does nothing
            // at all.
            set
            {
                if (value != _BorderStyle)
                {
                    _BorderStyle = value;
                    headLine.BorderStyle = value;
                    slidingScale.BorderStyle = value;
                    label.BorderStyle = value;
                    base.BorderStyle = value;
                    Invalidate();
                }
            }
            get { return _BorderStyle; }
        }


        #region HeadLine
        /// <summary>
        /// The headline's back color, fore color, gradient end, render mode, text color and title
        /// bar color below all follow the same pattern: compare, assign to headLine, then
        /// invalidate.
        /// </summary>
        public Color HeadlineBackcolor
        {
            set
            {
                if (headLine.BackColor != value)
                {
                    headLine.BackColor = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.BackColor;
            }

        }

        public Color HeadlineForeColor
        {
            set
            {
                if (headLine.ForeColor != value)
                {
                    headLine.ForeColor = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.ForeColor;
            }

        }

        public Color HeadlineGradientColorEnd
        {
            set
            {
                if (headLine.GradientColorEnd != value)
                {
                    headLine.GradientColorEnd = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.GradientColorEnd;
            }

        }

        public Font HeadlineFont
        {
            // A null font is ignored silently, so the headline never loses its font. Refresh is
            // used here rather than Invalidate, so the repaint happens at once instead of being
            // queued.
            set
            {
                if (value != null)
                    if (headLine.HeadLineFont != value)
                    {
                        headLine.HeadLineFont = value;
                        Refresh();
                    }
            }
            get { return headLine.HeadLineFont; }
        }

        /// <summary>
        /// Zu zeichnender Kopftext.
        /// </summary>
        public string HeadlineText
        {
            set
            {
                // A null text is ignored, so the headline text can be cleared only by passing an
                // empty string.
                if (value != null)
                    if (headLine.HeadLineText != value)
                    {
                        headLine.HeadLineText = value;
                        Invalidate();
                    }
            }
            get { return headLine.HeadLineText; }
        }

        public ToolStripRenderMode HeadlineRenderMode
        {
            set
            {
                if (headLine.RenderMode != value)
                {
                    headLine.RenderMode = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.RenderMode;
            }

        }

        public Color HeadlineTextColor
        {
            set
            {
                if (headLine.TextColor != value)
                {
                    headLine.TextColor = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.TextColor;
            }

        }

        public Color HeadlineTitleBarColor
        {
            set
            {
                if (headLine.TitleBarColor != value)
                {
                    headLine.TitleBarColor = value;
                    Invalidate();
                }
            }
            get
            {
                return headLine.TitleBarColor;
            }

        }

        #endregion HeadLine


        #region SlidingScale
        /// <summary>
        /// This field remembers the scale background for normal (non-shadow) mode. It holds the
        /// default Color until it is set, and it is the value restored when shadow mode is switched
        /// off.
        /// </summary>
        Color _BackColor;
        /// <summary>
        /// Hintergrundfarbe der SlidingScale
        /// </summary>
        public Color SlidingScaleBackcolor
        {
            // The color is always stored, but it is pushed to the scale only while shadow mode is
            // off. A color set during shadow mode therefore takes effect when
            // SlidingScaleShadowEnabled becomes false.
            set
            {
                _BackColor = value;
                if (!slidingScale.ShadowEnabled)
                {
                    if (_BackColor != slidingScale.BackColor)
                    {
                        slidingScale.BackColor = _BackColor;
                        Invalidate();
                    }
                }
            }
            get { return _BackColor; }

        }

        /// <summary>
        /// Vordergrundfarbe der SlidingScale
        /// </summary>
        public Color SlidingScaleForeColor
        {
            set
            {
                if (slidingScale.ForeColor != value)
                {
                    slidingScale.ForeColor = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.ForeColor;
            }


        }

        /// <summary>
        /// SlidingScale-Schriftart
        /// </summary>
        public Font SlidingScaleFont
        {
            set
            {
                if (slidingScale.Font != value)
                {
                    slidingScale.Font = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.Font;
            }


        }

        public int SlidingScaleAlpha
        {
            set
            {
                // Only 0 to 255 is accepted, the range of a color alpha channel. Any value outside
                // it, such as 300 or -1, leaves the current alpha unchanged without an error.
                if (value >= 0 && value <= 255)
                {
                    slidingScale.Alpha = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.Alpha;
            }


        }

        public int SlidingScaleAlpha2
        {
            set
            {
                // This check uses the same 0 to 255 rule as SlidingScaleAlpha, and out-of-range
                // values are likewise dropped silently.
                if (value >= 0 && value <= 255)
                {
                    slidingScale.Alpha2 = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.Alpha2;
            }


        }

        /// <summary>
        /// Anzahl Unterteilungen des Gesamtbereiches.
        /// </summary>
        public int SlidingScaleLargeTicksCount
        {
            set
            {
                // The setter first skips unchanged values, then requires at least one division, so
                // 0 or a negative count is ignored.
                if (value != slidingScale.LargeTicksCount)
                {
                    if (value > 0)
                    {
                        slidingScale.LargeTicksCount = value;
                        Invalidate();
                    }
                }
            }
            get
            {
                return slidingScale.LargeTicksCount;
            }

        }

        /// <summary>
        /// Länge der großen Markierung.
        /// </summary>
        public int SlidingScaleLargeTicksLength
        {
            set
            {
                if (value != slidingScale.LargeTicksLength)
                {
                    // Zero is allowed here and means a tick of no length. Only negative lengths
                    // are rejected.
                    if (value > -1)
                    {
                        slidingScale.LargeTicksLength = value;
                        Invalidate();
                    }
                }
            }
            get
            {
                return slidingScale.LargeTicksLength;
            }

        }

        /// <summary>
        /// Orientierung der SlidingScale
        /// </summary>
        public Orientation SlidingScaleOrientation
        {
            set
            {
                if (slidingScale.Orientation != value)
                {
                    slidingScale.Orientation = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.Orientation;
            }

        }

        /// <summary>
        /// Zeige nur den angestellten Bereich und nicht die komplette Skala.
        /// </summary>
        public bool SlidingScaleRangeOnly
        {
            set
            {
                if (slidingScale.RangeOnly != value)
                {
                    // Forwarded to the scale; when true, only the set range is drawn instead of
                    // the whole scale.
                    slidingScale.RangeOnly = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.RangeOnly;
            }

        }

        /// <summary>
        /// Farbe des Balkenindikators
        /// </summary>
        public Color SlidingScaleNeedleColor
        {
            set
            {
                if (value != slidingScale.NeedleColor)
                {
                    slidingScale.NeedleColor = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.NeedleColor;
            }

        }

        /// <summary>
        /// Breite des Balkenindikators.
        /// </summary>
        public int SlidingScaleNeedleGauge
        {
            set
            {
                // The needle width is limited to 0 to 5 inclusive, so 6 or more is ignored.
                if ((value >= 0) && (value < 6))
                {
                    slidingScale.NeedleGauge = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.NeedleGauge;
            }

        }

        /// <summary>
        /// Bereich der SlidingScale
        /// </summary>
        public double SlidingScaleScaleRange
        {
            set
            {
                // The range must be strictly greater than 0.001, so 0, negative values and 0.001
                // itself are all rejected. This keeps the range from being zero or negative.
                if (value > 0.001)
                {
                    slidingScale.ScaleRange = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.ScaleRange;
            }

        }

        /// <summary>
        /// This field is the shadow-mode counterpart of _BackColor. SlidingScaleShadowEnabled
        /// copies it onto the scale when shadow mode is turned on.
        /// </summary>
        Color _ShadowBackColor;
        /// <summary>
        /// Hintergrundfarbe im Falle des Schattenmodus.
        /// </summary>
        public Color SlidingScaleShadowBackColor
        {
            // Like SlidingScaleBackcolor, the value is always remembered but applied only while
            // shadow mode is active.
            set
            {
                _ShadowBackColor = value;
                if (slidingScale.ShadowEnabled)
                {
                    if (_ShadowBackColor != slidingScale.BackColor)
                    {
                        slidingScale.BackColor = _ShadowBackColor;
                        Invalidate();
                    }
                }
            }
            get { return _ShadowBackColor; }

        }

        /// <summary>
        /// Farbe des Schattens
        /// </summary>
        public Color SlidingScaleShadowColor
        {
            set
            {
                if (value != slidingScale.ShadowColor)
                {
                    slidingScale.ShadowColor = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.ShadowColor;
            }


        }

        /// <summary>
        /// Farbe am Ende des Schattens
        /// </summary>
        public Color SlidingScaleShadowColor2
        {
            set
            {
                if (value != slidingScale.ShadowColor2)
                {
                    slidingScale.ShadowColor2 = value;
                    Invalidate();
                }
            }
            get
            {
                return slidingScale.ShadowColor2;
            }

        }

        /// <summary>
        /// Schattenmodus eingeschaltet
        /// </summary>
        public bool SlidingScaleShadowEnabled
        {
            // Switching modes swaps the scale background between the two remembered colors. For
            // example, turning shadow on copies _ShadowBackColor, and turning it off restores
            // _BackColor. If the matching color was never set, the field's default Color is
            // assigned.
            set
            {
                if (value != slidingScale.ShadowEnabled)
                {
                    slidingScale.ShadowEnabled = value;
                    if (value)
                    {
                        slidingScale.BackColor = _ShadowBackColor;
                    }
                    else
                    {
                        slidingScale.BackColor = _BackColor;
                    }
                    Invalidate();
                }
            }
            get { return slidingScale.ShadowEnabled; }

        }

        /// <summary>
        /// Anzeige über den gesamten Wertebereich oder nur im vordefinierten Bereich
        /// </summary>
        public bool SlidingScaleShadowMultiColor
        {
            set
            {
                if (value != slidingScale.ShadowMultiColor)
                {
                    slidingScale.ShadowMultiColor = value;
                    Invalidate();
                }
            }
            get { return slidingScale.ShadowMultiColor; }

        }

        /// <summary>
        /// Schatten werdem über oder unter der Skala angezeigt
        /// </summary>
        public bool SlidingScaleShadowOnFront
        {
            set
            {
                if (value != slidingScale.ShadowOnFront)
                {
                    slidingScale.ShadowOnFront = value;
                    Invalidate();
                }
            }
            get { return slidingScale.ShadowOnFront; }

        }

        /// <summary>
        /// Position bzw. Länge des Farb- bzw. Helligkeitsabfalles
        /// </summary>
        public int SlidingScaleShadowTransitionPosition
        {
            set
            {
                // The transition position is treated as a percentage, so only 0 to 100 is
                // accepted.
                if (value >= 0 && value <= 100)
                {
                    slidingScale.ShadowTransitionPosition = value;
                    Invalidate();
                }
            }
            get { return slidingScale.ShadowTransitionPosition; }

        }

        /// <summary>
        /// Anzahl der Untereilungen zwischen den großen Markierungen.
        /// </summary>
        public int SlidingScaleSmallTickCount
        {
            set
            {
                if (value != slidingScale.SmallTickCount)
                {
                    // Only 0 to 9 subdivisions between large ticks are accepted. Unchanged values
                    // are skipped before the range check.
                    if (value > -1 && value < 10)
                    {
                        slidingScale.SmallTickCount = value;
                        Invalidate();
                    }
                }
            }
            get
            {
                return slidingScale.SmallTickCount;
            }

        }

        /// <summary>
        /// Länge der kleinen Markierungen.
        /// </summary>
        public int SlidingScaleSmallTickLength
        {
            set
            {
                if (value != slidingScale.SmallTickLength)
                {
                    // As with large ticks, a length of 0 is allowed and only negative values are
                    // rejected.
                    if (value > -1)
                    {
                        slidingScale.SmallTickLength = value;
                        Invalidate();
                    }
                }
            }
            get
            {
                return slidingScale.SmallTickLength;
            }

        }

        /// <summary>
        /// Anzeigeort der horizontale Skala  oben / unten
        /// </summary>
        public bool SlidingScaleTickHorizontalPosionTop
        {
            set
            {
                if (value != slidingScale.TickHorizontalPosionTop)
                {
                    slidingScale.TickHorizontalPosionTop = value;
                    Invalidate();
                }
            }
            get { return slidingScale.TickHorizontalPosionTop; }

        }

        /// <summary>
        /// Anzeige der vertikale Skala links / rechts
        /// </summary>
        public bool SlidingScaleTickVerticalPosionLeft
        {
            set
            {
                if (value != slidingScale.TickVerticalPosionLeft)
                {
                    slidingScale.TickVerticalPosionLeft = value;
                    Invalidate();
                }
            }
            get { return slidingScale.TickVerticalPosionLeft; }

        }

        /// <summary>
        /// Position des Labels
        /// </summary>
        public enum eLabelposition
        {
            /// <summary>
            /// The members start at 1, so default(eLabelposition), which is 0, is not a named
            /// member. Draw's default branch treats that value, like any other unnamed value, as
            /// West.
            /// </summary>
            North = 1,
            East = 2,
            South = 3,
            West = 4
        }

        /// <summary>
        /// South is the starting position, and it matches the designer layout: scale at (30, 60),
        /// label below it.
        /// </summary>
        eLabelposition _Labelposition = eLabelposition.South;
        /// <summary>
        /// Position des Labels.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Category("SlidingScale"),
        Description("Position des Labels."),
        DefaultValue(typeof(eLabelposition), "eLabelposition.South;")]
        public eLabelposition Labelposition
        {
            set
            {
                if (_Labelposition != value)
                {
                    _Labelposition = value;
                    Invalidate();
                }
            }
            get { return _Labelposition; }

        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Category("SlidingScale"),
        Description("Aktueller Wert."),
        DefaultValue(typeof(double), "0.0;")]
        public double Value
        {
            get
            {
                return slidingScale.Value;
            }
            set
            {
                // Changes of 0.0001 or less are ignored. For example, setting 1.00005 while the
                // scale shows 1.0 changes neither the scale nor the label.
                double d = slidingScale.Value;
                if (Math.Abs(d - value) > 0.0001)
                {
                    slidingScale.Value = value;
                    // The label shows value.ToString(), so its format depends on the current
                    // culture. The label is invalidated on its own because it is a separate child
                    // control.
                    label.Text = value.ToString();
                    label.Invalidate();
                    // Refresh repaints right away, which also runs the layout pass in OnPaint.
                    Refresh();
                }
            }
        }
        #endregion Scale

        #endregion New
        #endregion

        #region Paint

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is skipped while the control is hidden or has no window handle. In that
            // case base.OnPaint is not reached either, so Paint event handlers are not raised.
            if (!Visible || !IsHandleCreated) return;


            // sehtr wichtig für draw string
            e.Graphics.TextRenderingHint =
                   System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;





            // The dimensions must be computed before Draw, because every Draw* method positions
            // the children from W and Wm.
            CalculateDimension();
            Draw(e.Graphics);
            base.OnPaint(e);
        }

        private void CalculateDimension()
        {
            W = ClientRectangle.Width;
            H = ClientRectangle.Height;
            Wm = W / 2;
            Hm = H / 2;

        }

        /// <summary>
        /// Draw does not paint anything itself. It only moves and resizes the child controls during
        /// each paint, so the layout follows size changes through ResizeRedraw.
        /// </summary>
        private void Draw(Graphics g)
        {
            switch (_Labelposition)
            {
                case eLabelposition.North:
                    DrawNorth(g);
                    break;
                case eLabelposition.East:
                    DrawEast(g);
                    break;
                case eLabelposition.South:
                    DrawSouth(g);
                    break;
                default:
                    DrawWest(g);
                    break;
            }
        }

        /// <summary>
        /// The scale takes a 40-pixel band at y 60 to 100, with 30-pixel margins on both sides; its
        /// width W - 60 is clamped at 0 for narrow controls. The 80-wide label sits 25 pixels
        /// below, centered: with W = 349, Wm = 174, so the label's Left is 134 and the scale is 289
        /// wide.
        /// </summary>
        private void DrawSouth(Graphics g)
        {
            slidingScale.Top = 60;
            slidingScale.Left = 30;
            int w = W - 60;
            if (w < 0)
            {
                w = 0;
            }
            slidingScale.Width = w;
            slidingScale.Height = 40;

            label.Top = 125;
            label.Left = Wm - (80 / 2);
            label.Width = 80;
            label.Height = 20;
        }

        /// <summary>
        /// This mirrors DrawSouth: the centered label occupies y 60 to 80, and the scale is pushed
        /// down to y 105 to 145, leaving the same 25-pixel gap.
        /// </summary>
        private void DrawNorth(Graphics g)
        {
            label.Top = 60;
            label.Left = Wm - (80 / 2);
            label.Width = 80;
            label.Height = 20;

            slidingScale.Top = 105;
            slidingScale.Left = 30;
            int w = W - 60;
            if (w < 0)
            {
                w = 0;
            }
            slidingScale.Width = w;
            slidingScale.Height = 40;
        }

        /// <summary>
        /// The label is placed at x 30 to 110, and its top of 70 centers the 20-high label in the
        /// scale's band from 60 to 100. The scale starts at 135 with width W - 165, so it ends at W
        /// - 30 and keeps a 30-pixel right margin.
        /// </summary>
        private void DrawWest(Graphics g)
        {
            label.Top = 70;
            label.Left = 30;
            label.Width = 80;
            label.Height = 20;

            slidingScale.Top = 60;
            slidingScale.Left = 135;
            int w = W - 165;
            if (w < 0)
            {
                w = 0;
            }
            slidingScale.Width = w;
            slidingScale.Height = 40;
        }

        /// <summary>
        /// The scale keeps its 30-pixel left margin and ends at W - 135. The label runs from W -
        /// 110 to W - 30, which leaves a 25-pixel gap. For example, with W = 349 the scale is 184
        /// wide and the label's Left is 239.
        /// </summary>
        private void DrawEast(Graphics g)
        {
            label.Top = 70;
            label.Left = W - 110;
            label.Width = 80;
            label.Height = 20;

            // The top of 60 keeps the scale in the same band as in the other layouts, and the
            // label's top of 70 stays centered against it.
            slidingScale.Top = 60;
            slidingScale.Left = 30;
            int w = W - 165;
            if (w < 0)
            {
                w = 0;
            }
            slidingScale.Width = w;
            slidingScale.Height = 40;
        }
        #endregion

    }
}
