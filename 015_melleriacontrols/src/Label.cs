/*
 * Draws a text string on a user-painted, double-buffered control, placed by a horizontal and a
 * vertical alignment plus pixel offsets. Every paint first reads the client size into fields, then
 * measures the string, works out its top-left corner from the alignments, fills a box of exactly
 * the measured size with TextBackColor and draws the text over it. Each property setter skips
 * unchanged values and asks for a repaint; the control's own BackColor fills the rest of the area.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Text;

#endregion

namespace melleria.controls
{
    public class Label : UserControl
    {
        #region Variable declaration
        /// <summary>
        /// Width and height of the client area plus their halves, refreshed by CalculateDimension
        /// at the start of every paint, so they always match the current size.
        /// </summary>
        private int W;
        private int H;
        private int Wm;
        private int Hm = 0;

        private string _Text = "Text";
        private eHorizontalPosition _HorizontalAlignment = eHorizontalPosition.Center;
        private int _HorizontalOffset = 0;
        private eVerticalPosition _VerticalAlignment = eVerticalPosition.Center;
        private int _VerticalOffset = 0;

        private Color _TextBackColor = Color.White;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Properties
        /// <summary>
        /// Ignores null and unchanged values; a change calls Refresh, which repaints at once,
        /// whereas the other setters only Invalidate and wait for the next paint.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Anzeigetext des Labels.")]
        [DefaultValue(typeof(string), "Text")]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                if (value != null)
                {
                    if (_Text != value) { _Text = value; this.Refresh(); }
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Horizontale Ausrichtung der Zeichenfolge.")]
        [DefaultValue(typeof(eHorizontalPosition), "Center")]
        public eHorizontalPosition HorizontalAlignment
        {
            get
            {
                return _HorizontalAlignment;
            }
            set
            {
                if (value != _HorizontalAlignment)
                {
                    _HorizontalAlignment = value;
                    this.Invalidate();
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Horizontaler Offset")]
        [DefaultValue(typeof(int), "0")]
        public int HorizontalOffset
        {
            get
            {
                return _HorizontalOffset;
            }
            set
            {
                if (_HorizontalOffset != value)
                {
                    _HorizontalOffset = value;
                    this.Invalidate();
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Vericale Ausrichtung der Zeichenfolge.")]
        [DefaultValue(typeof(eVerticalPosition), "Center")]
        public eVerticalPosition VerticalAlignment
        {
            get
            {
                return _VerticalAlignment;
            }
            set
            {
                if (value != _VerticalAlignment)
                {
                    _VerticalAlignment = value;
                    this.Invalidate();
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Verticaler Offset")]
        [DefaultValue(typeof(int), "0")]
        public int VerticalOffset
        {
            get
            {
                return _VerticalOffset;
            }
            set
            {
                if (_VerticalOffset != value)
                {
                    _VerticalOffset = value;
                    this.Invalidate();
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Label")]
        [Description("Hintergrundfarbe des Textes")]
        [DefaultValue(typeof(Color), "Color.White")]
        public Color TextBackColor
        {
            get
            {
                return _TextBackColor;
            }
            set
            {
                if (_TextBackColor != value)
                {
                    _TextBackColor = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region Constructors and destructors
        /// <summary>
        /// UserPaint with AllPaintingInWmPaint and DoubleBuffer lets OnPaint draw everything
        /// off-screen without flicker; ResizeRedraw repaints on every resize so the alignment is
        /// recomputed from the new size.
        /// </summary>
        public Label()
        {
            // Dieser Aufruf ist für den Windows Forms-Designer erforderlich.
            InitializeComponent();
            // Attribute
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
        }
        #endregion

        #region Enums
        /// <summary>
        /// Values start at 1, so default(eHorizontalPosition) is 0, which matches no member and
        /// falls into the Right branch in Draw.
        /// </summary>
        public enum eHorizontalPosition
        {
            Left = 1,
            Center = 2,
            Right = 3
        }
        public enum eVerticalPosition
        {
            Top = 1,
            Center = 2,
            Botton = 3
        }
        #endregion

        #region Öffentliche Ereignisse

        protected override void OnPaint(PaintEventArgs e)
        {
            // Returns without painting while hidden or before a window handle exists, so no
            // Graphics work is done then.
            if ( ! Visible || !IsHandleCreated ) return;

            // One-bit grid-fitted text draws without anti-aliasing, which keeps the glyph edges
            // crisp on top of the filled background box.
            e.Graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            CalculateDimension();
            Draw(e.Graphics);
            base.OnPaint(e);
        }
        #endregion

        #region Interne Methoden
        private void CalculateDimension()
        {
            W = this.ClientRectangle.Width;
            H = this.ClientRectangle.Height;
            Wm = W / 2;
            Hm = H / 2;
        }
 
        //
        // Beschriftung erzeugen
        //
        private void Draw(Graphics g)
        {
            Brush solidBrush = new SolidBrush(this.ForeColor);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;

            SizeF size; size = new SizeF();
            // The measured size sets both the text position and the size of the background box, so
            // both always cover the same area.
            size = g.MeasureString(_Text, Font);

            // Position in x
            int xpos;
            switch (_HorizontalAlignment)
            {
                case eHorizontalPosition.Left:
                    xpos = 0;
                    break;
                case eHorizontalPosition.Center:
                    // Centres by halving the free space, e.g. W 150 and a text width of 40 give
                    // xpos 55; text wider than the control gives a negative position, e.g. width
                    // 200 gives -25, and the string is clipped on both sides.
                    xpos = (W - (int)size.Width) / 2;
                    break;
                // Covers Right and any other value, placing the right edge of the text at the
                // control's edge, e.g. 150 - 40 = 110.
                default:
                    xpos = (W - (int)size.Width);
                    break;
            }
            // Position in y
            int ypos;
            switch (_VerticalAlignment)
            {
                case eVerticalPosition.Top:
                    ypos = 0;
                    break;
                case eVerticalPosition.Center:
                    ypos = (H - (int)size.Height) / 2;
                    break;
                default:
                    ypos = (H - (int)size.Height);
                    break;
            }

            // The offsets shift both the box and the text by the same amount, after alignment, so
            // a positive HorizontalOffset moves right and a positive VerticalOffset moves down.
            Rectangle rect = new Rectangle(xpos + _HorizontalOffset, ypos + _VerticalOffset, (int)size.Width, (int)size.Height);
            g.FillRectangle((Brush)new SolidBrush(_TextBackColor), rect);

            int txpos = xpos; 
            int typos = ypos;

            // Near alignment with a point is used, so the string starts exactly at the computed
            // corner, the same corner as the filled box.
            g.DrawString(_Text, this.Font, solidBrush, new PointF(txpos + _HorizontalOffset, typos + _VerticalOffset), sf);
 
            solidBrush.Dispose();
        }
        #endregion


        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Label
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "Label";
            this.Size = new System.Drawing.Size(150, 68);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
