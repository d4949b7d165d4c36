/*
 * Shows a one-line heading as a user control that wraps a ToolStrip holding a single checkable
 * button, whose background is painted by the nested HeadLineRenderer. The control keeps its own
 * copies of the title bar color and the two gradient colors. A renderer's colors are fixed when it
 * is built, so whenever one of these colors changes in manager or custom render mode, a new
 * renderer is built from all three and assigned. RenderMode switches between the stock
 * Professional and System renderers and this custom one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace melleria.controls {
  /// <summary>
  /// Name:     HeadLine
  /// 
  /// Summary:  Display a Headline (colored obviously in editor)
  /// </summary>

    public partial class HeadLine : System.Windows.Forms.UserControl {
    public HeadLine() {
      InitializeComponent();

      // The parameterless renderer keeps its built-in defaults, so reading them back seeds the
      // three color fields with exactly what it draws with, for example a title bar color of (12,
      // 64, 154).
      HeadLineRenderer r = new HeadLineRenderer();

      _TitleBarColor = r.TitleBarColor;
      _GradientColorBegin = r.GradientColorBegin;
      _GradientColorEnd = r.GradientColorEnd;
      // Assigning a Renderer puts the ToolStrip into Custom render mode, which is why the color
      // setters and SetStandard accept Custom as well as ManagerRenderMode.
      _ToolStrip.Renderer = r;
    }


    #region "Properties"
    [Category ("HeadLine"), Browsable(true)]
    [Description ("Manner of drawing of the control.")]
    [DefaultValue (ToolStripRenderMode.ManagerRenderMode)]
    [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
    public ToolStripRenderMode RenderMode {
      get{ 
        return _RenderMode;
      }
      set {
        // The value is stored only once InitializeComponent has created the strip.
        if (_ToolStrip != null) {
          _RenderMode = value;

          // Professional and System hand drawing to the stock renderers. Any other value, Custom
          // included, is stored as given, but the strip is set to ManagerRenderMode and then given
          // a fresh HeadLineRenderer built from the stored colors.
          switch (_RenderMode) {
            case ToolStripRenderMode.Professional:
              _ToolStrip.RenderMode = _RenderMode;
              break;

            case ToolStripRenderMode.System:
              _ToolStrip.RenderMode = _RenderMode;
              break;

            default:
              _ToolStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
              _ToolStrip.Renderer = new HeadLineRenderer (_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
              break;
          }
          this.Invalidate ();
        }
      }
    }

    /// <summary>
    /// The Font for the headline text
    /// </summary>
    [Category("HeadLine"), Browsable(true)]
    [Description("Font of the control.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Font HeadLineFont {
      get{
        return _HeadLineButton.Font;
      }
      set{
        // A null font is ignored and the current font stays.
        if (value != null) _HeadLineButton.Font = value;
      }
    }


    /// <summary>
    /// The color of the headline's text
    /// </summary>
    [Category("HeadLine"), Browsable(true)]
    [Description("Color of the text.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("System.Drawing-SystemColors.HighlightText")]
    public Color TextColor{
      get{
        return _HeadLineButton.ForeColor;
      }
      set{
        _HeadLineButton.ForeColor = value;
      }
    }


    /// <summary>
    /// Backing field for RenderMode; it can differ from the strip's own mode, which becomes Custom
    /// whenever a renderer is assigned.
    /// </summary>
    private ToolStripRenderMode _RenderMode = ToolStripRenderMode.ManagerRenderMode;

    /// <summary>
    /// Text of the HeadLine
    /// </summary>
    [Category ("HeadLine"), Browsable (true)]
    [Description ("Text of the HeadLine")]
    [DefaultValue ("UnitInfo")]
    [DesignerSerializationVisibility (DesignerSerializationVisibility.Visible)]
    public string HeadLineText {
      get{
        return _HeadLineButton.Text;
      }
      set{
        _HeadLineButton.Text = value;
      }
    }


    /// <summary>
    /// The color of the headline's background
    /// </summary>
    [Category("HeadLine"), Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color TitleBarColor {
      get {
        return _TitleBarColor;
      }
      set {
        _TitleBarColor = value;

        // The color is always stored, but the renderer is rebuilt only in manager or custom mode.
        // In Professional or System mode the value waits until RenderMode is set to another mode,
        // which rebuilds the renderer from the stored colors.
        if (_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode || _ToolStrip.RenderMode == ToolStripRenderMode.Custom) {
          _ToolStrip.Renderer = new HeadLineRenderer (_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
          this.Invalidate ();
        }
      }
    }


    /// <summary>
    /// The GradientColorBegin of the headline's background
    /// </summary>
    [Category("HeadLine"), Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color GradientColorBegin {
      get {
        return _GradientColorBegin;
      }
      set {
        _GradientColorBegin = value;

        if (_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode || _ToolStrip.RenderMode == ToolStripRenderMode.Custom) {
          _ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
          _ToolStrip.Invalidate ();
        }
      }
    }


    /// <summary>
    /// The GradientColorEnd of the headline's background
    /// </summary>
    [Category("HeadLine"), Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color GradientColorEnd {
      get {
        return _GradientColorEnd;
      }
      set {
        _GradientColorEnd = value;
        
        if (_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode || _ToolStrip.RenderMode == ToolStripRenderMode.Custom) {
          _ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
        }
      }
    }
    #endregion

    /// <summary>
    /// Applies a fixed look, only in manager or custom mode: bold Tahoma 10, ControlText text, and
    /// a title bar of (12, 64, 154) over a gradient from (203, 225, 252) to white. The three color
    /// fields are left as they were, so the color properties keep returning their earlier values.
    /// The next color assignment rebuilds the renderer from those fields and replaces these colors.
    /// </summary>
    public void SetStandard () {
      if (_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode || _ToolStrip.RenderMode == ToolStripRenderMode.Custom) {
        _HeadLineButton.Font = new Font ("Tahoma", 10, FontStyle.Bold);
        _HeadLineButton.ForeColor = SystemColors.ControlText;
        _ToolStrip.Renderer = new HeadLineRenderer (Color.FromArgb (12, 64, 154), Color.FromArgb (203, 225, 252), Color.FromArgb (255, 255, 255));
      }
    }


    /// <summary>
    /// The colors each new HeadLineRenderer is built from; the renderer exposes its own colors only
    /// through read-only properties.
    /// </summary>
    private System.Drawing.Color _TitleBarColor;
    private System.Drawing.Color _GradientColorBegin;
    private System.Drawing.Color _GradientColorEnd;


    #region  "Event Handler"
    /// <summary>
    /// Once loaded, the control docks to the top of its parent and sizes itself to its content.
    /// </summary>
    private void HeadLine_Load(object sender, EventArgs e) {
      this.Dock = DockStyle.Top;
      this.AutoSize = true;
    }

    #endregion

    internal class HeadLineRenderer : ToolStripProfessionalRenderer {
      /// <summary>
      /// Seven title bar shades run from lightest (1) to darkest (7). The defaults are close to,
      /// but not all equal to, what Initdata derives from (12, 64, 154).
      /// </summary>
      Color titlebarColor1 = Color.FromArgb(89, 135, 214), titlebarColor2 = Color.FromArgb(76, 123, 204);
      Color titlebarColor3 = Color.FromArgb(63, 111, 194), titlebarColor4 = Color.FromArgb(50, 99, 184);
      Color titlebarColor5 = Color.FromArgb(38, 88, 174), titlebarColor6 = Color.FromArgb(25, 76, 164);
      Color titlebarColor7 = Color.FromArgb(12, 64, 154), borderColor = Color.FromArgb(0, 0, 128);
      Color gradientBegin = Color.RoyalBlue, gradientEnd = SystemColors.GradientInactiveCaption;


      public Color TitleBarColor {
        get{ return titlebarColor7; }
      }


      public Color GradientColorBegin {
        get{ return gradientBegin; }
      }


      public Color GradientColorEnd {
        get{ return gradientEnd; }
      }


      /// <summary>
      /// Returns a color slightly lighter than the source color
      /// </summary>
      /// <param name="Source">Source color</param>
      /// <returns>A color slightly lighter from source</returns>
      private Color SetColor(Color Source) {
        // Each channel rises by 13, 12 and 10 and wraps modulo 256 instead of clamping, so a red
        // of 250 becomes 7. The result is always fully opaque, whatever the source alpha.
        int r = (Source.R + 13) % 256;
        int g = (Source.G + 12) % 256;
        int b = (Source.B + 10) % 256;

        return Color.FromArgb (r, g, b);
      }


      /// <summary>
      /// Sets the title bar colors to the source color with decreasing alpha
      /// </summary>
      /// <param name="Source">Source color</param>
      private void SetColorDarkToLight(Color Source) {
        int r = Source.R;
        int g = Source.G;
        int b = Source.B;

        // Keeps the source RGB and lowers alpha from 200 to 80 in steps of 20, so titlebarColor1
        // is the most opaque.
        titlebarColor1 = Color.FromArgb (200, r, g, b); 
        titlebarColor2 = Color.FromArgb (180, r, g, b);
        titlebarColor3 = Color.FromArgb (160, r, g, b);
        titlebarColor4 = Color.FromArgb (140, r, g, b);
        titlebarColor5 = Color.FromArgb (120, r, g, b);
        titlebarColor6 = Color.FromArgb (100, r, g, b);
        titlebarColor7 = Color.FromArgb (80, r, g, b);
      }

      public HeadLineRenderer() {}


      public HeadLineRenderer(Color TitleBarColor) {
        // Uses a default gradient from (203, 225, 252) to white.
        Initdata (TitleBarColor, Color.FromArgb(203, 225, 252), Color.FromArgb(255, 255, 255));
      }


      public HeadLineRenderer(Color TitleBarColor, Color GradientColorBegin, Color GradientColorEnd) {
        Initdata (TitleBarColor, GradientColorBegin, GradientColorEnd);
      }


      private void Initdata(Color TitleBarColor, Color GradientColorBegin, Color GradientColorEnd) { 
        // Builds the shades by repeatedly lightening from the darkest. For (12, 64, 154) this
        // gives (25, 76, 164), then (38, 88, 174), and so on up to (90, 136, 214) for
        // titlebarColor1.
        titlebarColor7 = TitleBarColor;

        titlebarColor6 = SetColor(titlebarColor7);
        titlebarColor5 = SetColor(titlebarColor6);
        titlebarColor4 = SetColor(titlebarColor5);
        titlebarColor3 = SetColor(titlebarColor4);
        titlebarColor2 = SetColor(titlebarColor3);
        titlebarColor1 = SetColor(titlebarColor2);

        gradientBegin = GradientColorBegin;
        gradientEnd = GradientColorEnd;
      }


      /// <summary>
      /// Empty override, so no grip is drawn; the border override below does the same for the strip
      /// border.
      /// </summary>
      protected override void OnRenderGrip(ToolStripGripRenderEventArgs e) { 
        ; 
      }


      protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { 
        ; 
      }



      protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) {
        Graphics g = e.Graphics;
        // The rectangle is in item coordinates, starting at (0, 0) and spanning the item's size.
        Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
        ToolStripButton b = e.Item as ToolStripButton;

        // The gradient runs left to right from gradientBegin to gradientEnd across the whole
        // button.
        using (Brush b2 = new LinearGradientBrush (r, gradientBegin, gradientEnd, LinearGradientMode.Horizontal)) {
          g.FillRectangle (b2, r);
        }

        e.Graphics.DrawRectangle (SystemPens.ControlDarkDark, r);
        g.DrawLine (SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Y);
        g.DrawLine (SystemPens.ControlDarkDark, r.X, r.Y, r.X, r.Height - 1);

        ToolStrip ts = b.Owner;

        // Probes the point one pixel below the button. When another ToolStripButton sits there,
        // its top line serves as the divider. Otherwise, with no item or a different kind, this
        // button draws its own bottom line. With the single headline button nothing is found, so
        // the bottom line is drawn.
        if (!(ts.GetItemAt (b.Bounds.X, b.Bounds.Bottom + 1) is ToolStripButton)) {
          g.DrawLine (SystemPens.ControlDarkDark, r.X, r.Height - 1, r.X + r.Width - 1, r.Height - 1);
        }     
      } // method OnRenderButtonBackground


      /// <summary>
      /// Paints seven one-pixel rows from rect.Y to rect.Y + 6, shading from titlebarColor1 at the
      /// top to titlebarColor7 at the bottom. It uses the shades set by Initdata or
      /// SetColorDarkToLight.
      /// </summary>
      private void DrawTitleBar(Graphics g, Rectangle rect) {
        g.DrawLine(new Pen(titlebarColor1), rect.X, rect.Y, rect.X + rect.Width, rect.Y);
        g.DrawLine(new Pen(titlebarColor2), rect.X, rect.Y + 1, rect.X + rect.Width, rect.Y + 1);
        g.DrawLine(new Pen(titlebarColor3), rect.X, rect.Y + 2, rect.X + rect.Width, rect.Y + 2);
        g.DrawLine(new Pen(titlebarColor4), rect.X, rect.Y + 3, rect.X + rect.Width, rect.Y + 3);
        g.DrawLine(new Pen(titlebarColor5), rect.X, rect.Y + 4, rect.X + rect.Width, rect.Y + 4);
        g.DrawLine(new Pen(titlebarColor6), rect.X, rect.Y + 5, rect.X + rect.Width, rect.Y + 5);
        g.DrawLine(new Pen(titlebarColor7), rect.X, rect.Y + 6, rect.X + rect.Width, rect.Y + 6);
      }
    } // class HeadLineRenderer
  } // class HeadLine
}
