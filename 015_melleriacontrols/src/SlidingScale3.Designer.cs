using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace melleria.controls
{
    partial class SlidingScale3
    {
        
        private HeadLine headLine;
        private Label label;
        private SlidingScale2 slidingScale;
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.headLine = new melleria.controls.HeadLine();
            this.slidingScale = new melleria.controls.SlidingScale2();
            this.label = new melleria.controls.Label();
            this.SuspendLayout();
            // 
            // headLine
            // 
            this.headLine.AutoSize = true;
            this.headLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.headLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.headLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.headLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headLine.Location = new System.Drawing.Point(0, 0);
            this.headLine.Name = "headLine";
            this.headLine.Size = new System.Drawing.Size(353, 26);
            this.headLine.TabIndex = 1;
            // 
            // slidingScale
            // 
            this.slidingScale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.slidingScale.BackColor = System.Drawing.Color.White;
            this.slidingScale.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.slidingScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.slidingScale.ForeColor = System.Drawing.Color.Black;
            this.slidingScale.Location = new System.Drawing.Point(30, 60);
            this.slidingScale.Name = "slidingScale";
            this.slidingScale.ShadowColor = System.Drawing.Color.BlanchedAlmond;
            this.slidingScale.ShadowEnabled = false;
            this.slidingScale.ShadowOnFront = false;
            this.slidingScale.Size = new System.Drawing.Size(290, 40);
            this.slidingScale.TabIndex = 6;
            // 
            // label
            // 
            this.label.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.label.BackColor = System.Drawing.Color.White;
            this.label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label.ForeColor = System.Drawing.Color.Black;
            this.label.Location = new System.Drawing.Point(136, 125);
            this.label.Margin = new System.Windows.Forms.Padding(5);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(80, 20);
            this.label.TabIndex = 7;
            this.label.Text = "0";
            this.label.TextBackColor = System.Drawing.Color.White;
            // 
            // SlidingScale3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.headLine);
            this.Controls.Add(this.slidingScale);
            this.Controls.Add(this.label);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "SlidingScale3";
            this.Size = new System.Drawing.Size(353, 176);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
