/*
 * Shows a one-line header bar: a user control that fills itself with a single ToolStrip holding
 * one checkable button whose text, font and colour the properties pass through. A nested renderer
 * paints that button with a horizontal two-colour gradient and a dark border, and hides the
 * strip's grip and border. The control keeps a title-bar colour and two gradient colours in
 * fields; whenever one of them changes while the strip uses a custom renderer, a fresh renderer is
 * built from all three. InitializeComponent must run before any property is used, because the
 * strip and button only exist after it.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

#endregion

namespace melleria.controls
{
	public class HeadLine : UserControl
	{
		/// <summary>
		/// Raised by OnHeadLineTextChanged each time HeadLineText is assigned; callers attach with
		/// += on this public delegate field.
		/// </summary>
		public EventHandler HeadLineTextChanged = null;

		#region Renderer

		/// <summary>
		/// Each renderer holds its own colour fields, so renderers do not affect one another.
		/// The parameterless constructor uses the default colours.
		/// </summary>
		internal class HeadLineRenderer : ToolStripProfessionalRenderer
		{
			/// <summary>
			/// Seven row colours with titlebarColor7 as the base; Initdata derives 6 down to 1 from
			/// it by repeated SetColor steps, each slightly lighter than the one below.
			/// </summary>
			private Color titlebarColor1 = Color.FromArgb(89, 135, 214);
			private Color titlebarColor2 = Color.FromArgb(76, 123, 204);
			private Color titlebarColor3 = Color.FromArgb(63, 111, 194);
			private Color titlebarColor4 = Color.FromArgb(50, 99, 184);
			private Color titlebarColor5 = Color.FromArgb(38, 88, 174);
			private Color titlebarColor6 = Color.FromArgb(25, 76, 164);
			private Color titlebarColor7 = Color.FromArgb(12, 64, 154);
			private Color borderColor = Color.FromArgb(0, 0, 128);
			private Color gradientBegin = Color.FromArgb(203, 225, 252);
			private Color gradientEnd = Color.FromArgb(255, 255, 255);

			#region Properties

			/// <summary>
			/// Returns the base colour, the value passed to the constructor, not one of the derived
			/// lighter rows.
			/// </summary>
			public Color TitleBarColor
			{
				get { return titlebarColor7; }
			}

			public Color GradientColorBegin
			{
				get { return gradientBegin; }
			}

			public Color GradientColorEnd
			{
				get { return gradientEnd; }
			}

			#endregion

			#region Privat method

			// Calc. next color
			private Color SetColor(Color Source)
			{
				int red, green, blue;

				// Each channel is raised by a fixed step and wrapped into 0..255, e.g. base
				// 12,64,154 gives 25,76,164 and then 38,88,174; a red of 250 becomes (250+13)%256
				// = 7.
				red = (Source.R + 13) % 256;
				green = (Source.G + 12) % 256;
				blue = (Source.B + 10) % 256;

				return Color.FromArgb(red, green, blue);
			}

			// Set title bar colors with decreasing alpha
			private void SetColorDarkToLight(Color Source)
			{
				int red, green, blue;

				red = Source.R;
				green = Source.G;
				blue = Source.B;

				titlebarColor1 = Color.FromArgb(200, red, green, blue);
				titlebarColor2 = Color.FromArgb(180, red, green, blue);
				titlebarColor3 = Color.FromArgb(160, red, green, blue);
				titlebarColor4 = Color.FromArgb(140, red, green, blue);
				titlebarColor5 = Color.FromArgb(120, red, green, blue);
				titlebarColor6 = Color.FromArgb(100, red, green, blue);
				titlebarColor7 = Color.FromArgb(80, red, green, blue);
			}

			#endregion

			#region Constructors and destructors

			/// <summary>
			/// Keeps the default colours.
			/// </summary>
			public HeadLineRenderer()
			{
			}

			/// <summary>
			/// Uses the same gradient colours as the field defaults, so only the title-bar rows
			/// change.
			/// </summary>
			public HeadLineRenderer(Color TitleBarColor)
			{
				Initdata(TitleBarColor, Color.FromArgb(203, 225, 252), Color.FromArgb(255, 255, 255));
			}

			public HeadLineRenderer(Color TitleBarColor, Color GradientColorBegin, Color GradientColorEnd)
			{
				Initdata(TitleBarColor, GradientColorBegin, GradientColorEnd);
			}

			/// <summary>
			/// The rows must be filled in this order, because each derived colour is computed from
			/// the one set just before it.
			/// </summary>
			private void Initdata(Color TitleBarColor, Color GradientColorBegin, Color GradientColorEnd)
			{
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
			#endregion

			#region Events

			/// <summary>
			/// Left empty so no grip and no strip border are drawn, leaving only the button
			/// background painted below.
			/// </summary>
			protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
			{
			}

			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
			}

			/// <summary>
			/// Fills the item's own rectangle with the gradient from gradientBegin on the left to
			/// gradientEnd on the right, then outlines its top and left edges in a dark system pen.
			/// </summary>
			protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
			{
				Graphics g = e.Graphics;

				Rectangle r = new Rectangle(Point.Empty, e.Item.Size);

				ToolStripButton b = e.Item as ToolStripButton;

				using (Brush back = new LinearGradientBrush(r, gradientBegin, gradientEnd, LinearGradientMode.Horizontal))
				{
					g.FillRectangle(back, r);
				}

				e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, r);
				g.DrawLine(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Y);
				g.DrawLine(SystemPens.ControlDarkDark, r.X, r.Y, r.X, r.Height - 1);

				// The owning strip is asked for the button one pixel below this one; only when
				// there is none is the bottom edge drawn, so stacked buttons share a single
				// dividing line.
				ToolStrip owner = b.Owner;

				ToolStripButton bottomItem = owner.GetItemAt(b.Bounds.X, b.Bounds.Bottom + 1) as ToolStripButton;

				if (bottomItem == null)
				{
					g.DrawLine(SystemPens.ControlDarkDark, r.X, r.Height - 1, r.X + r.Width - 1, r.Height - 1);
				}
			}

			private void DrawTitleBar(Graphics g, Rectangle rect)
			{
				g.DrawLine(new Pen(titlebarColor1), rect.X, rect.Y, rect.X + rect.Width, rect.Y);
				g.DrawLine(new Pen(titlebarColor2), rect.X, rect.Y + 1, rect.X + rect.Width, rect.Y + 1);
				g.DrawLine(new Pen(titlebarColor3), rect.X, rect.Y + 2, rect.X + rect.Width, rect.Y + 2);
				g.DrawLine(new Pen(titlebarColor4), rect.X, rect.Y + 3, rect.X + rect.Width, rect.Y + 3);
				g.DrawLine(new Pen(titlebarColor5), rect.X, rect.Y + 4, rect.X + rect.Width, rect.Y + 4);
				g.DrawLine(new Pen(titlebarColor6), rect.X, rect.Y + 5, rect.X + rect.Width, rect.Y + 5);
				g.DrawLine(new Pen(titlebarColor7), rect.X, rect.Y + 6, rect.X + rect.Width, rect.Y + 6);
			}
			#endregion
		}

		#endregion

		#region Variable declaration

		private IContainer components = null;
		private ToolStrip _ToolStrip;
		private ToolStripButton _HeadLineButton;
		/// <summary>
		/// Holds the last value given to RenderMode; the strip's own RenderMode can differ, as the
		/// setter maps some values to ManagerRenderMode.
		/// </summary>
		private ToolStripRenderMode _RenderMode = ToolStripRenderMode.ManagerRenderMode;
		/// <summary>
		/// These three colours are the inputs for every HeadLineRenderer the control creates; the
		/// constructor seeds them from the renderer defaults.
		/// </summary>
		private Color _TitleBarColor;
		private Color _GradientColorBegin;
		private Color _GradientColorEnd;

		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes the button's text directly, and raises HeadLineTextChanged on every
		/// assignment, even when the text stays the same.
		/// </summary>
		[Browsable(true)]
		[Category("HeadLine")]
		[DefaultValue("UnitInfo")]
		[Description("Text of the HeadLine")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string HeadLineText
		{
			get
			{
				return _HeadLineButton.Text;
			}
			set
			{
				_HeadLineButton.Text = value;
				OnHeadLineTextChanged();
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[DefaultValue(ToolStripRenderMode.ManagerRenderMode)]
		[Description("Manner of drawing of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ToolStripRenderMode RenderMode
		{
			get
			{
				return _RenderMode;
			}
			set
			{
				// Values are stored only once the strip exists; before that the assignment is
				// dropped and the getter keeps returning the old value.
				if (_ToolStrip != null)
				{
					_RenderMode = value;
					switch (_RenderMode)
					{
						case ToolStripRenderMode.Professional:
							_ToolStrip.RenderMode = _RenderMode;
							break;
						case ToolStripRenderMode.System:
							_ToolStrip.RenderMode = _RenderMode;
							break;
						// Any mode other than Professional or System, such as ManagerRenderMode or
						// Custom, gets a new HeadLineRenderer built from the stored colours.
						default:
							_ToolStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
							_ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
							break;
					}
					this.Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[Description("Font of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font HeadLineFont
		{
			get
			{
				return _HeadLineButton.Font;
			}
			set
			{
				if (value != null)
				{
					_HeadLineButton.Font = value;
				}
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[DefaultValue("System.Drawing-SystemColors.HighlightText")]
		[Description("Color of the text.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color TextColor
		{
			get
			{
				return _HeadLineButton.ForeColor;
			}
			set
			{
				_HeadLineButton.ForeColor = value;
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color TitleBarColor
		{
			get
			{
				return _TitleBarColor;
			}
			set
			{
				_TitleBarColor = value;
				// Assigning a Renderer to a ToolStrip turns its RenderMode to Custom, so both
				// modes mean the HeadLineRenderer is active; in Professional or System mode the
				// colour is only stored and applies at the next switch back.
				if ((_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode) || (_ToolStrip.RenderMode == ToolStripRenderMode.Custom))
				{
					_ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
					this.Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color GradientColorBegin
		{
			get
			{
				return _GradientColorBegin;
			}
			set
			{
				_GradientColorBegin = value;
				if ((_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode) || (_ToolStrip.RenderMode == ToolStripRenderMode.Custom))
				{
					_ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
					_ToolStrip.Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("HeadLine")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color GradientColorEnd
		{
			get
			{
				return _GradientColorEnd;
			}
			set
			{
				_GradientColorEnd = value;
				if ((_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode) || (_ToolStrip.RenderMode == ToolStripRenderMode.Custom))
				{
					_ToolStrip.Renderer = new HeadLineRenderer(_TitleBarColor, _GradientColorBegin, _GradientColorEnd);
				}
			}
		}

		#endregion

		#region Constructors and destructors

		/// <summary>
		/// InitializeComponent comes first because it creates _ToolStrip and _HeadLineButton, which
		/// the renderer assignment and every property rely on.
		/// </summary>
		public HeadLine()
		{
			InitializeComponent();

			// The fields are seeded from the default renderer colours, so the property getters start
			// out matching what the renderer draws.
			HeadLineRenderer hlr = new HeadLineRenderer();
			_TitleBarColor = hlr.TitleBarColor;
			_GradientColorBegin = hlr.GradientColorBegin;
			_GradientColorEnd = hlr.GradientColorEnd;

			_ToolStrip.Renderer = hlr;
		}

		#endregion

		#region EventRising

		private void OnHeadLineTextChanged()
		{
			if (HeadLineTextChanged != null)
			{
				HeadLineTextChanged(this, new EventArgs());
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Acts only while the custom renderer is active, resetting the button font, text colour
		/// and renderer colours; the stored colour fields keep their values, and the next colour
		/// setter builds its renderer from them.
		/// </summary>
		public void SetStandard()
		{
			if ((_ToolStrip.RenderMode == ToolStripRenderMode.ManagerRenderMode) || (_ToolStrip.RenderMode == ToolStripRenderMode.Custom))
			{
				_HeadLineButton.Font = new Font("Tahoma", (float)10.0, FontStyle.Bold);
				_HeadLineButton.ForeColor = SystemColors.ControlText;
				_ToolStrip.Renderer = new HeadLineRenderer(Color.FromArgb(12, 64, 154), Color.FromArgb(203, 225, 252), Color.FromArgb(255, 255, 255));
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Runs on the Load event, wired in InitializeComponent, so the header sticks to the top of
		/// its parent and sizes itself to the strip.
		/// </summary>
		private void HeadLine_Load(object sender, EventArgs e)
		{
			this.Dock = DockStyle.Top;
			this.AutoSize = true;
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

		/// <summary>
		/// The strip stacks items vertically with overflow switched off, so the single button
		/// always stays visible and fills the strip width.
		/// </summary>
		private void InitializeComponent()
		{
            this._ToolStrip = new System.Windows.Forms.ToolStrip();
            this._HeadLineButton = new System.Windows.Forms.ToolStripButton();
            this._ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ToolStrip
            // 
            this._ToolStrip.CanOverflow = false;
            this._ToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ToolStrip.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this._ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._HeadLineButton});
            this._ToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this._ToolStrip.Location = new System.Drawing.Point(0, 0);
            this._ToolStrip.Name = "_ToolStrip";
            this._ToolStrip.Padding = new System.Windows.Forms.Padding(0);
            this._ToolStrip.Size = new System.Drawing.Size(233, 25);
            this._ToolStrip.TabIndex = 2;
            this._ToolStrip.Text = "toolStrip";
            // 
            // _HeadLineButton
            // 
            this._HeadLineButton.CheckOnClick = true;
            this._HeadLineButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._HeadLineButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this._HeadLineButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._HeadLineButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._HeadLineButton.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this._HeadLineButton.Margin = new System.Windows.Forms.Padding(0);
            this._HeadLineButton.Name = "_HeadLineButton";
            this._HeadLineButton.Size = new System.Drawing.Size(232, 20);
            this._HeadLineButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HeadLine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ToolStrip);
            this.Name = "HeadLine";
            this.Size = new System.Drawing.Size(233, 25);
            this.Load += new System.EventHandler(this.HeadLine_Load);
            this._ToolStrip.ResumeLayout(false);
            this._ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
