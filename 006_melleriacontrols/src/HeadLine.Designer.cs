using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace melleria.controls {
  public partial class HeadLine {
    // Required designer variable.
    private IContainer components = null;
    private ToolStrip _ToolStrip;
    private ToolStripButton _HeadLineButton;

    // Clean up any resources being used.
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated Code
    private void InitializeComponent() {
      this._ToolStrip = new System.Windows.Forms.ToolStrip();
      this._HeadLineButton = new System.Windows.Forms.ToolStripButton();
      this._ToolStrip.SuspendLayout();
      this.SuspendLayout();
            // 
            // _ToolStrip
            // 
      this._ToolStrip.CanOverflow = false;
      this._ToolStrip.Dock = DockStyle.Fill;
      this._ToolStrip.Font = new Font("Tahoma", 10F, FontStyle.Bold);
      this._ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._HeadLineButton });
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
      this._HeadLineButton.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this._HeadLineButton.ForeColor = SystemColors.ControlLightLight;
      this._HeadLineButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this._HeadLineButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this._HeadLineButton.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
      this._HeadLineButton.Margin = new System.Windows.Forms.Padding(0);
      this._HeadLineButton.Name = "_HeadLineButton";
      this._HeadLineButton.Size = new System.Drawing.Size(232, 20);
      this._HeadLineButton.Text = " HeadLine";
      this._HeadLineButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // HeadLine
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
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
