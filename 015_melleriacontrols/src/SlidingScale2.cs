/*
 * Draws a fixed linear scale with a moving needle as a Windows Forms control, either horizontally
 * or vertically. On each paint, OnPaint first has CalculateLocals cache the client size, its
 * halves and the tick spacing in fields. It then draws the tick scale, the optional gradient
 * shadow and finally the needle through the methods for the current orientation, and all of them
 * read those cached fields. The scale and its labels depend only on ScaleRange and the tick
 * settings, while Value moves only the needle, optionally clamped to the symmetric
 * Minimum..Maximum derived from ScaleRange.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace melleria.controls
{
  public class SlidingScale2 : UserControl
  {
    #region private fields
    /// <summary>
    /// Client width and height, refreshed by CalculateLocals at the start of each paint; every draw
    /// method reads these instead of ClientRectangle.
    /// </summary>
    private int W;
    private int H;
    /// <summary>
    /// Half the client width in whole pixels (integer division, so 209 gives 104); the horizontal
    /// needle and shadow treat this column as the zero point.
    /// </summary>
    private int Wm;
    /// <summary>
    /// Needle value; no part of the scale drawing reads it.
    /// </summary>
    private double curValue = (double)0.0;
    /// <summary>
    /// Width of the visible scale in units; the ScaleRange setter keeps _Minimum and _Maximum at
    /// minus and plus half of it.
    /// </summary>
    private double _ScaleRange = (double)100.0;
    private double _Minimum = (double)-50;
    private double _Maximum = (double)50;
    /// <summary>
    /// When true the needle is clamped to _Minimum.._Maximum before its pixel position is computed.
    /// </summary>
    private bool _RangeOnly = true;
    private int largeTicksCount = 5;
    private int largeTicksLength = 15;
    private int smallTicksCount = 4;
    private int smallTicksLength = 10;
    private bool tickHorizontalPosionTop = true;
    private bool tickVerticalPosionLeft = true;
    private bool shadowEnabled = true;
    private bool _shadowMultiColor = true;
    private bool _shadowOnFront = true;
    /// <summary>
    /// Percentage of each shadow half given to the ShadowColor-to-ShadowColor2 band in multicolor
    /// mode; 0 and 100 select single-color branches.
    /// </summary>
    private int shadowTransitionPosition = 66;
    private Color needleColor = Color.Blue;
    private int needleGauge = 2;
    private Orientation orientation = Orientation.Horizontal;
    private int _Alpha = 255;
    private Color shadowColor = Color.Black;
    private int _Alpha2 = 100;
    private Color shadowColor2 = Color.Black;

    /// <summary>
    /// Half the client height, the vertical zero point; it and the three tick fields below are
    /// derived by CalculateLocals, never set by properties.
    /// </summary>
    private int Hm = 0;
    private double largeTicksDistance = (double)0.0;
    private double smallTicksDistance = (double)0.0;
    private float smallTicksPixels = (float)0.0;

    private System.ComponentModel.IContainer components = null;

    #endregion

    #region cTor
    public SlidingScale2()
    {
      InitializeComponent();
      // User painting with double buffering avoids flicker, and ResizeRedraw repaints on every
      // resize so CalculateLocals picks up the new size.
      this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
        ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
        ControlStyles.DoubleBuffer, true);
    }

    #endregion

    #region Properties

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The current position of the scale.")]
    [DefaultValue(typeof(Double), "0.0")]
    public Double Value
    {
      get { return curValue; }
      set
      {
        // The new value is always stored, but a synchronous Refresh only happens when it moves by
        // more than 0.0001, so tiny changes update state without repainting.
        double oldv = curValue;
        curValue = value;
        if (Math.Abs(oldv - curValue) > 0.0001)
          Refresh();
      }
    }


    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Sichtbarer Bereich der Skala.")]
    [DefaultValue(typeof(Double), "100.0")]
    public double ScaleRange
    {
      get
      {
        return _ScaleRange;
      }
      set
      {
        // Ranges of 0.001 or less are ignored. A range of 80 gives Minimum -40 and Maximum 40; the
        // limits stay symmetric around zero and have no setters of their own.
        if (value > 0.001)
        {
          _Maximum = value / 2;
          _Minimum = -_Maximum;
          _ScaleRange = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Minimum der Skala.")]
    [DefaultValue(typeof(Double), "-50.0")]
    public double Minimum
    {
      get
      {
        return _Minimum;
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Maximum der Skala.")]
    [DefaultValue(typeof(Double), "-50.0")]

    public double Maximum
    {
      get
      {
        return _Maximum;
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Maximum der Skala.")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool RangeOnly
    {
      get
      {
        return _RangeOnly;
      }
      // Unlike the other setters this one requests no repaint; the changed clamping shows at the
      // next paint.
      set
      {
        _RangeOnly = value;
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The number of large ticks.")]
    [DefaultValue(typeof(int), "5")]
    public int LargeTicksCount
    {
      get
      {
        return largeTicksCount;
      }

      set
      {
        // Zero or negative counts are ignored, so the division in CalculateLocals always has a
        // positive large tick count.
        if (value != largeTicksCount && value > 0)
        {
          largeTicksCount = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The length of large ticks.")]
    [DefaultValue(typeof(int), "15")]
    public int LargeTicksLength
    {
      get
      {
        return largeTicksLength;
      }

      set
      {
        if (value != largeTicksLength && value > -1)
        {
          largeTicksLength = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The number of small ticks.")]
    [DefaultValue(typeof(int), "4")]
    public int SmallTickCount
    {
      get
      {
        return smallTicksCount;
      }

      set
      {
        // Accepts 0 to 9; with 0 there are no small ticks, but the drawing loops still advance one
        // full large interval per large tick.
        if (value != smallTicksCount && value > -1 && value < 10)
        {
          smallTicksCount = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The length of small ticks.")]
    [DefaultValue(typeof(int), "10")]
    public int SmallTickLength
    {
      get
      {
        return smallTicksLength;
      }

      set
      {
        if (value != smallTicksLength && value > -1)
        {
          smallTicksLength = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Position der Teilstrich bei horizontaler Darstellung.")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool TickHorizontalPosionTop
    {
      get
      {
        return tickHorizontalPosionTop;
      }
      set
      {
        if (value != tickHorizontalPosionTop)
        {
          tickHorizontalPosionTop = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Position der Teilstrich bei vertikaler Darstellung.")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool TickVerticalPosionLeft
    {
      get
      {
        return tickVerticalPosionLeft;
      }
      set
      {
        if (value != tickVerticalPosionLeft) 
        {
          tickVerticalPosionLeft = value;
          Invalidate();
        }
      }
    }


    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Is the shadow enabled?")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool ShadowEnabled
    {
      get
      {
        return shadowEnabled;
      }
      set
      {
        if (value != shadowEnabled)
        {
          shadowEnabled = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Mehrfabiger Schatten")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool ShadowMultiColor
    {
      get
      {
        return _shadowMultiColor;
      }
      set
      {
        if (value != _shadowMultiColor)
        {
          _shadowMultiColor = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Mehrfabiger Schatten")]
    [DefaultValue(typeof(Boolean), "true")]
    public bool ShadowOnFront
    {
      get
      {
        return _shadowOnFront;
      }
      set
      {
        if (value != _shadowOnFront)
        {
          _shadowOnFront = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Positon des Überganges in Prozent.")]
    [DefaultValue(typeof(int), "66")]
    public int ShadowTransitionPosition
    {
      get
      {
        return shadowTransitionPosition;
      }
      set
      {
        // Values outside 0..100 are ignored, keeping width1 within Wm in the shadow methods.
        if (value >= 0 && value <= 100)
        {
          shadowTransitionPosition = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The gauge of the scala needle.")]
    [DefaultValue(typeof(Color), "Blue")]
    public Color NeedleColor
    {
      get
      {
        return needleColor;
      }
      set
      {
        if (value != needleColor)
        {
          this.needleColor = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Breite der Nadel")]
    [DefaultValue(typeof(int), "2")]
    public int NeedleGauge
    {
      get
      {
        return needleGauge;
      }
      set
      {
        // Accepts 0 to 5; the needle methods draw one to four lines for gauges 1 to 4 and five
        // lines for any other value.
        if (value >= 0 && value <= 5)
        {
          needleGauge = value;
          Invalidate();
        }
      }
    }


    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The orientation of the control.")]
    [DefaultValue(typeof(Orientation), "Horizontal")]
    public Orientation Orientation
    {
      get
      {
        return orientation;
      }
      set
      {
        if (value != orientation)
        {
          orientation = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Transparenz des 1.Schatten.")]
    [DefaultValue(typeof(int), "255")]
    public int Alpha
    {
      get
      {
        return _Alpha;
      }
      set
      {
        // Passed as alpha to Color.FromArgb, which accepts only 0..255, so other values are
        // ignored.
        if (value >= 0 && value <= 255)
        {
          this._Alpha = value;
          Invalidate();
        }
      }
    }


    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The shadow color of the component.")]
    [DefaultValue(typeof(Color), "Black")]
    public Color ShadowColor
    {
      get
      {
        return shadowColor;
      }
      set
      {
        if (value != shadowColor)
        {
          shadowColor = value;
          Invalidate();
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("Transparenz des 2.Schatten.")]
    [DefaultValue(typeof(int), "100")]
    public int Alpha2
    {
      get
      {
        return _Alpha2;
      }
      set
      {
        if (value >= 0 && value <= 255)
        {
          this._Alpha2 = value;
          Invalidate();
        }
      }
    }


    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Scaling Gauge")]
    [Description("The 2. shadow color of the component.")]
    [DefaultValue(typeof(Color), "Black")]
    public Color ShadowColor2
    {
      get
      {
        return shadowColor2;
      }
      set
      {
        if (value != shadowColor2)
        {
          shadowColor2 = value;
          Invalidate();
        }
      }
    }

    #endregion


    #region Private aruments,functions and methods


    /// <summary>
    /// Caches sizes and tick spacing for the current paint and must run before any draw method.
    /// Example: range 100, 5 large and 4 small ticks and width 208 give largeTicksDistance 20,
    /// smallTicksDistance 4 and smallTicksPixels 8.32.
    /// </summary>
    private void CalculateLocals()
    {
      W = this.ClientRectangle.Width; //CalcWidth
      H = this.ClientRectangle.Height; //CalcHieght

      Wm = W / 2; //Half of the constCalcWidth
      Hm = H / 2; //Half of the constCalcHieght

      largeTicksDistance = _ScaleRange / largeTicksCount;
      // The +1 turns smallTicksCount ticks into smallTicksCount+1 equal steps per large interval,
      // and keeps the divisor non-zero when the count is 0.
      smallTicksDistance = largeTicksDistance / (smallTicksCount + 1);

      // The pixel step follows the axis the scale runs along: width for horizontal, height for
      // vertical.
      if (Orientation == Orientation.Horizontal)
        smallTicksPixels = (float)((float)W / _ScaleRange * smallTicksDistance);
      else
        smallTicksPixels = (float)((float)H / _ScaleRange * smallTicksDistance);
    }



    #region draw horizontal


    /// <summary>
    /// Draw order decides what shows on top: with _shadowOnFront the shadow is painted over the
    /// ticks and labels, otherwise under them; the needle is drawn last in both cases.
    /// </summary>
    private void DrawHorizontal(Graphics g)
    {
      if (_shadowOnFront)
      {
        DrawScalaHorizontal(g);

        if (ShadowEnabled)
        {
          DrawShadowHorizontal(g);
        }
      }
      else
      {
        if (ShadowEnabled)
        {
          DrawShadowHorizontal(g);
        }

        DrawScalaHorizontal(g);
      }

      DrawNeedleHorizontal(g);
    }



    /// <summary>
    /// Draws largeTicksCount+1 labelled large ticks, each followed by its small ticks, stepping
    /// right from the first multiple of largeTicksDistance at or below -ScaleRange/2.
    /// </summary>
    private void  DrawScalaHorizontal(Graphics g)
    {
      // Example: range 100 with 5 large ticks gives floor(-2.5)*20 = -60, so at width 208 the
      // first tick lands at floor(104 - 124.8) = -21, left of the visible area; with 4 large ticks
      // it is -50 at pixel 0.
      double position = Math.Floor((-ScaleRange / 2) / largeTicksDistance) * largeTicksDistance;  //First value == Min value
      float pos = (float)Math.Floor((Wm) - ((float)W / _ScaleRange * (-position)));

      Pen p = new Pen(ForeColor);
      Brush b = new SolidBrush(ForeColor);

      // Ticks that land past the right edge, as the last interval's small ticks can, fall outside
      // the client area and are not visible.
      for (int i = 0; i <= largeTicksCount; i++)
      {
        if (tickHorizontalPosionTop)
        {
          // Each large tick is two pixels wide, drawn at pos and pos-1.
          g.DrawLine(p, (float)(pos - 0), (float)(0), (float)(pos - 0), (float)(largeTicksLength));
          g.DrawLine(p, (float)(pos - 1), (float)(0), (float)(pos - 1), (float)(largeTicksLength));
        }
        else
        {
          g.DrawLine(p, (float)(pos - 0), (float)(H - largeTicksLength), (float)(pos - 0), (float)(H));
          g.DrawLine(p, (float)(pos - 1), (float)(H - largeTicksLength), (float)(pos - 1), (float)(H));
        }

        StringFormat sf = new StringFormat();
        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;

        // The label is centered on the tick column and vertically at (H + largeTicksLength) / 2 in
        // integer math; with H 66 and length 15 that is y 40.
        g.DrawString(Math.Round(position, 2).ToString(), Font, b, new PointF(pos, (H + largeTicksLength) / 2), sf);

        for (int j = 1; j <= smallTicksCount; j++)
        {
          // position and pos advance together, one small step in units and in pixels; the extra
          // step after this loop completes the large interval.
          position += smallTicksDistance;
          pos += smallTicksPixels;

          if(tickHorizontalPosionTop)
          {
            g.DrawLine(p, (float)(pos), (float)(0), (float)(pos), (float)(smallTicksLength));
          }
          else
          {
            g.DrawLine(p, (float)(pos), (float)(H - smallTicksLength), (float)(pos), (float)(H));
          }
        }
        position += smallTicksDistance;
        pos += smallTicksPixels;
      }

      b.Dispose();
      p.Dispose();
    }

    /// <summary>
    /// Fills each half of the width with a gradient that is strongest at the outer edge and fades
    /// to BackColor with alpha 0, which is fully transparent, at the center.
    /// </summary>
    private void DrawShadowHorizontal(Graphics g)
    {
      if (!_shadowMultiColor)
      {
        // Angle 0 puts the first color on the left and angle 180 on the right, which mirrors the
        // right half.
        this.FillRectangle(g, 0, 0, (int)(Wm), H, this.ShadowColor, this.BackColor, _Alpha, 0, 0);
        this.FillRectangle(g, (int)(Wm), 0, (int)(Wm), H, this.ShadowColor, this.BackColor, _Alpha, 0, 180);
      }
      else
      {
        int width1, width2;

        // MultiColor on, check position
        switch (shadowTransitionPosition)
        {
          case 0:
            this.FillRectangle(g, 0, 0, (int)(Wm), H, this.ShadowColor2, this.BackColor , _Alpha2, 0, 0);
            this.FillRectangle(g, (int)(Wm), 0, (int)(Wm), H, this.ShadowColor2, this.BackColor , _Alpha2, 0, 180);
            break;
          case 100:
            width1 = Wm;
            width2 = 0;

            this.FillRectangle(g, 0, 0, (int)(Wm), H, this.ShadowColor, this.BackColor, _Alpha, 0, 0);
            this.FillRectangle(g, (int)(Wm), 0, (int)(Wm), H, this.ShadowColor, this.BackColor, _Alpha, 0, 180);
         
            break;
          default:
            // Example: transition 66 and Wm 104 give width1 68 and width2 36; the outer 68 pixels
            // fade ShadowColor into ShadowColor2 and the inner 36 fade ShadowColor2 to
            // transparent.
            width1 = (shadowTransitionPosition * Wm) / 100;
            width2 = Wm - width1;

            this.FillRectangle(g, 0, 0, (int)(width1), H, this.ShadowColor, this.ShadowColor2, _Alpha, _Alpha2, 0);
            this.FillRectangle(g, (int)(width1), 0, (int)(width2), H, this.ShadowColor2, this.BackColor, _Alpha2, 0, 0);

            // The right half is laid out inner band first, starting at Wm, so the outer band ends
            // at Wm + width2 + width1 = 2*Wm.
            this.FillRectangle(g, (int)(Wm), 0, (int)(width2), H, this.ShadowColor2, this.BackColor, _Alpha2, 0, 180);
            this.FillRectangle(g, (int)(Wm + width2), 0, (int)(width1), H, this.ShadowColor, this.ShadowColor2, _Alpha, _Alpha2, 180);
            break;

        }
      }
    }

    /// <summary>
    /// Maps the value to a column with zero at Wm and draws a full-height needle there.
    /// </summary>
    private void DrawNeedleHorizontal(Graphics g)
    {
      Pen p = new Pen(NeedleColor);

      // Value position.
      float pos;
      double diagramPosition = 0.0;
      // 2*Wm is integer math, so an odd width loses a pixel. With width 208 and range 100 this is
      // 2.08 pixels per unit, and value 25 lands at floor(104 + 52) = 156.
      double pixelPerUnit = (2 * Wm) / _ScaleRange;

      // Clamping stops the needle at the scale ends; without it, out-of-range values put it beyond
      // the client area, where it does not show.
      if (_RangeOnly)
      {
        if (curValue < _Minimum)
        {
          diagramPosition = _Minimum;
        }
        else  if (curValue > _Maximum)
        {
          diagramPosition = _Maximum;
        }
        else
        {
          diagramPosition = this.curValue;
        }
      }
      else
      {
        diagramPosition = this.curValue;
      }
      
      pos = (float)Math.Floor(Wm + (pixelPerUnit * (diagramPosition)));
      
      int start, end;
      // The offsets' count is the line width: 1, 2, 3 and 4 lines for gauges 1 to 4, and five
      // (-2..2) otherwise.
      switch (needleGauge)
      {
        case 1:
          start = 0;
          end = 0;
          break;
        case 2:
          start = 0;
          end = 1;
          break;
        case 3:
          start = -1;
          end = 1;
          break;
        case 4:
          start = -1;
          end = 2;
          break;
        default:
          start = -2;
          end = 2;
          break;
      }

      for (int i = start; i <= end; i++)
      {
        // pos - i spreads the lines around pos; gauge 2 draws pos and pos-1, the same columns as a
        // large tick.
        g.DrawLine(p, (float)(pos - i), (float)(0), (float)(pos - i), (float)(H));
      }

      p.Dispose();
    }

    #endregion


    #region draw vertical

    /// <summary>
    /// Same layering rules as DrawHorizontal, using the vertical routines.
    /// </summary>
    private void DrawVertical(Graphics g)
    {
      if (_shadowOnFront)
      {
        DrawScalaVertical(g);

        if (ShadowEnabled)
        {
          DrawShadowVertical(g);
        }
      }
      else
      {

        if (ShadowEnabled)
        {
          DrawShadowVertical(g);
        }

        DrawScalaVertical(g);
      }

      DrawNeedleVertical(g);
    }


    /// <summary>
    /// Vertical form of the scale, but values increase upward: the first tick sits near the bottom
    /// and pos moves up by smallTicksPixels per small step.
    /// </summary>
    private void DrawScalaVertical(Graphics g)
    {

      // Here the first tick is rounded with Ceiling: range 100 with 5 large ticks gives
      // ceil(-2.5)*20 = -40, and at height 66 pos = ceil(33 + 26.4) = 60.
      double position = Math.Ceiling((-ScaleRange / 2) / largeTicksDistance) * largeTicksDistance;  //First value == Min value
      float pos = (float)Math.Ceiling(Hm + (((float)H / _ScaleRange) * (-position)));

      Pen p = new Pen(ForeColor);
      Brush b = new SolidBrush(ForeColor);
      for (int i = 0; i <= largeTicksCount; i++)
      {
        if (tickVerticalPosionLeft)
        {
          // Large ticks are two pixels tall, at pos and pos+1.
          g.DrawLine(p, (float)(0), (float)(pos + 0), (float)(largeTicksLength), (float)(pos + 0));
          g.DrawLine(p, (float)(0), (float)(pos + 1), (float)(largeTicksLength), (float)(pos + 1));
        }
        else
        {
          g.DrawLine(p, (float)(W - largeTicksLength), (float)(pos + 0), (float)(W), (float)(pos + 0));
          g.DrawLine(p, (float)(W - largeTicksLength), (float)(pos + 1), (float)(W), (float)(pos + 1));
        }

        StringFormat sf = new StringFormat();
        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;

        // Labels are centered on the tick row and horizontally at (W + largeTicksLength) / 2 in
        // integer math.
        g.DrawString(Math.Round(position, 2).ToString(), Font, b, new PointF((W + largeTicksLength) / 2, pos), sf);

        for (int j = 1; j <= smallTicksCount; j++)
        {
          position += smallTicksDistance;
          pos -= smallTicksPixels;


          if (tickVerticalPosionLeft)
          {
            g.DrawLine(p, (float)(0), (float)(pos), (float)(smallTicksLength), (float)(pos));
          }
          else
          {
            g.DrawLine(p, (float)(W - smallTicksLength), (float)(pos), (float)(W), (float)(pos));
          }
        }

        position += smallTicksDistance;
        pos -= smallTicksPixels;

      }

      b.Dispose();
      p.Dispose();
    }

    /// <summary>
    /// Angle 90 puts the first color at the top and 270 at the bottom, so both halves are strongest
    /// at the outer edges and fade toward the middle.
    /// </summary>
    private void DrawShadowVertical(Graphics g)
    {
      if (!_shadowMultiColor)
      {
        this.FillRectangle(g, 0, 0, W, (int)(Hm), this.ShadowColor, this.BackColor, _Alpha, 0, 90);
        this.FillRectangle(g, 0, (int)(Hm+1), W, (int)(Hm), this.ShadowColor, this.BackColor, _Alpha, 0, 270);
      }
      else
      {
        int height1, height2;

        // MultiColor on, check position
        switch (shadowTransitionPosition)
        {
          case 0:
            this.FillRectangle(g, 0, 0, W, (int)(Hm), this.ShadowColor2, this.BackColor, _Alpha2, 0, 90);
            this.FillRectangle(g, 0, (int)(Hm+1), W, (int)(Hm), this.ShadowColor2, this.BackColor, _Alpha2, 0, 270);
            break;
          case 100:
            height1 = Wm;
            height2 = 0;

            this.FillRectangle(g, 0, 0, W, (int)(Hm), this.ShadowColor, this.BackColor, _Alpha, 0, 90);
            this.FillRectangle(g, 0, (int)(Hm+1), W, (int)(Hm), this.ShadowColor, this.BackColor, _Alpha, 0, 270);
            break;
          default:
            // Example: transition 66 and Hm 33 give height1 21 and height2 12.
            height1 = (shadowTransitionPosition * Hm) / 100;
            height2 = Hm - height1;

            this.FillRectangle(g, 0, 0, W, (int)(height1), this.ShadowColor, this.ShadowColor2, _Alpha, _Alpha2, 90);
            this.FillRectangle(g, 0, (int)(height1+1), W, (int)(height2), this.ShadowColor2, this.BackColor, _Alpha2, 0, 90);

            this.FillRectangle(g, 0, (int)(Hm), W, (int)(height2), this.ShadowColor2, this.BackColor, _Alpha2, 0, 270);
            this.FillRectangle(g, 0, (int)(Hm + height2), W, (int)(height1), this.ShadowColor, this.ShadowColor2, _Alpha, _Alpha2, 270);
            break;

        }
      }


    }

    /// <summary>
    /// Maps the value to a row with zero at Hm; pixelPerUnit is subtracted, so positive values move
    /// the needle up. Height 66 and range 100 give 0.66 per unit, so value 25 lands at floor(33 -
    /// 16.5) = 16.
    /// </summary>
    private void DrawNeedleVertical(Graphics g)
    {
      Pen p = new Pen(ForeColor);

      // Value position.
      double pixelPerUnit = (2 * Hm) / _ScaleRange;
      float pos = 0;
      double diagramPosition = 0.0;

      if (_RangeOnly)
      {
        if (curValue < _Minimum)
        {
          diagramPosition = _Minimum;
        }
        else if (curValue > _Maximum)
        {
          diagramPosition = _Maximum;
        }
        else
        {
          diagramPosition = curValue;
        }
      }
      else
      {
        diagramPosition = curValue;
      }

      pos = (float)Math.Floor((Hm) - (pixelPerUnit * diagramPosition));
      p = new Pen(NeedleColor);

      int start, end;
      switch (needleGauge)
      {
        case 1:
          start = 0;
          end = 0;
          break;
        case 2:
          start = 0;
          end = 1;
          break;
        case 3:
          start = -1;
          end = 1;
          break;
        case 4:
          start = -1;
          end = 2;
          break;
        default:
          start = -2;
          end = 2;
          break;
      }

      for (int i = start; i <= end; i++)
      {
        // Each line spans the full width, one row per offset from the gauge switch.
        g.DrawLine(p, (float)(0), (float)(pos - i), (float)(W), (float)(pos - i));
      }

      p.Dispose();
    }

    #endregion


    #region Filling

    /// <summary>
    /// Fills one gradient band from color1 to color2 with their alphas replaced by alpha1 and
    /// alpha2. Empty sizes are skipped because a LinearGradientBrush cannot be built on an empty
    /// rectangle; transition 1 with Wm 50 gives width1 0.
    /// </summary>
    private void FillRectangle(Graphics g, int x, int y, int width, int height, Color color1, Color color2, int alpha1, int alpha2, double angle)
    {
      if (width > 0 && height > 0)
      {
        System.Drawing.Drawing2D.LinearGradientBrush b = null;
        Rectangle r = new Rectangle(x, y, width, height);

        // With the last argument true, the angle is scaled to the rectangle's proportions.
        b = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.FromArgb(alpha1, color1), Color.FromArgb(alpha2, color2), (float)(angle), true);

        g.FillRectangle(b, r);

        b.Dispose();
      }
    }

    #endregion

    #endregion


    protected override void OnPaint(PaintEventArgs e)
    {
      // Nothing is drawn while the control is hidden or has no window handle.
      if (!Visible || !IsHandleCreated)
        return;

      // Labels are rendered without antialiasing, snapped to the pixel grid.
      e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

      // Must precede drawing, since every draw method reads the fields it sets.
      CalculateLocals();

      if(Orientation == Orientation.Horizontal)
        DrawHorizontal(e.Graphics);
      else
        DrawVertical(e.Graphics);

      // Called after drawing, so Paint handlers draw over the scale and needle.
      base.OnPaint(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Sets the defaults: white background, black ticks and labels, and a 208 by 66 size.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.White;
      this.ForeColor = System.Drawing.Color.Black;
      this.Name = "SlidingScale2";
      this.Size = new System.Drawing.Size(208, 66);
      this.ResumeLayout(false);
    }

  }
}
