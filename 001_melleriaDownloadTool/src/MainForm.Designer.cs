namespace melleria.DownloadTool
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MainForm ) );
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripButtonCheckingForUpdates = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDownloadUpdate = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAbortDownload = new System.Windows.Forms.ToolStripButton();
			this.tsbtnUpdate = new System.Windows.Forms.ToolStripButton();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.tvwDownloadSource = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList( this.components );
			this.headLineSource = new melleria.controls.HeadLine();
			this.tvwDownloadTarget = new System.Windows.Forms.TreeView();
			this.headLineTarget = new melleria.controls.HeadLine();
			this.imageList = new System.Windows.Forms.ImageList( this.components );
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.toolStripMenuItemDownLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemAbort = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemUpdate = new System.Windows.Forms.ToolStripMenuItem();
			this.headLine = new melleria.controls.HeadLine();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.splitContainer ) ).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem} );
			this.menuStrip1.Location = new System.Drawing.Point( 0, 0 );
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size( 806, 24 );
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem} );
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size( 35, 20 );
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Image = ( (System.Drawing.Image)( resources.GetObject( "exitToolStripMenuItem.Image" ) ) );
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X ) ) );
			this.exitToolStripMenuItem.Size = new System.Drawing.Size( 133, 22 );
			this.exitToolStripMenuItem.Text = "E&xit";
			this.exitToolStripMenuItem.Click += new System.EventHandler( this.exitToolStripMenuItem_Click );
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.showHelpToolStripMenuItem,
            this.toolStripSeparator1} );
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size( 40, 20 );
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// showHelpToolStripMenuItem
			// 
			this.showHelpToolStripMenuItem.Image = ( (System.Drawing.Image)( resources.GetObject( "showHelpToolStripMenuItem.Image" ) ) );
			this.showHelpToolStripMenuItem.Name = "showHelpToolStripMenuItem";
			this.showHelpToolStripMenuItem.Size = new System.Drawing.Size( 124, 22 );
			this.showHelpToolStripMenuItem.Text = "Show Help";
			this.showHelpToolStripMenuItem.Click += new System.EventHandler( this.showHelpToolStripMenuItem_Click );
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size( 121, 6 );
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBox,
            this.toolStripButtonCheckingForUpdates,
            this.toolStripButtonDownloadUpdate,
            this.toolStripButtonAbortDownload,
            this.tsbtnUpdate} );
			this.toolStrip1.Location = new System.Drawing.Point( 0, 24 );
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size( 806, 25 );
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripComboBox
			// 
			this.toolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBox.Name = "toolStripComboBox";
			this.toolStripComboBox.Size = new System.Drawing.Size( 121, 25 );
			// 
			// toolStripButtonCheckingForUpdates
			// 
			this.toolStripButtonCheckingForUpdates.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripButtonCheckingForUpdates.Image" ) ) );
			this.toolStripButtonCheckingForUpdates.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCheckingForUpdates.Name = "toolStripButtonCheckingForUpdates";
			this.toolStripButtonCheckingForUpdates.Size = new System.Drawing.Size( 70, 22 );
			this.toolStripButtonCheckingForUpdates.Text = "Checking";
			this.toolStripButtonCheckingForUpdates.ToolTipText = "Press for checking  of new Tools";
			this.toolStripButtonCheckingForUpdates.Click += new System.EventHandler( this.toolStripButtonCheckingForUpdates_Click );
			// 
			// toolStripButtonDownloadUpdate
			// 
			this.toolStripButtonDownloadUpdate.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripButtonDownloadUpdate.Image" ) ) );
			this.toolStripButtonDownloadUpdate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDownloadUpdate.Name = "toolStripButtonDownloadUpdate";
			this.toolStripButtonDownloadUpdate.Size = new System.Drawing.Size( 127, 22 );
			this.toolStripButtonDownloadUpdate.Text = "Download and Install";
			this.toolStripButtonDownloadUpdate.ToolTipText = "Download all new Tools";
			this.toolStripButtonDownloadUpdate.Click += new System.EventHandler( this.toolStripButtonDownloadUpdate_Click );
			// 
			// toolStripButtonAbortDownload
			// 
			this.toolStripButtonAbortDownload.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripButtonAbortDownload.Image" ) ) );
			this.toolStripButtonAbortDownload.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAbortDownload.Name = "toolStripButtonAbortDownload";
			this.toolStripButtonAbortDownload.Size = new System.Drawing.Size( 109, 22 );
			this.toolStripButtonAbortDownload.Text = "Abort Downloads";
			this.toolStripButtonAbortDownload.ToolTipText = "Press to stop the Download";
			this.toolStripButtonAbortDownload.Click += new System.EventHandler( this.toolStripButtonAbortDownload_Click );
			// 
			// tsbtnUpdate
			// 
			this.tsbtnUpdate.Enabled = false;
			this.tsbtnUpdate.Image = ( (System.Drawing.Image)( resources.GetObject( "tsbtnUpdate.Image" ) ) );
			this.tsbtnUpdate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtnUpdate.Name = "tsbtnUpdate";
			this.tsbtnUpdate.Size = new System.Drawing.Size( 56, 22 );
			this.tsbtnUpdate.Text = "Install";
			this.tsbtnUpdate.ToolTipText = "Install select tool";
			this.tsbtnUpdate.Click += new System.EventHandler( this.tsbtnUpdate_Click );
			// 
			// statusStrip1
			// 
			this.statusStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.statusStrip1.Location = new System.Drawing.Point( 0, 457 );
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size( 806, 22 );
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point( 0, 71 );
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add( this.tvwDownloadSource );
			this.splitContainer.Panel1.Controls.Add( this.headLineSource );
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add( this.tvwDownloadTarget );
			this.splitContainer.Panel2.Controls.Add( this.headLineTarget );
			this.splitContainer.Size = new System.Drawing.Size( 806, 386 );
			this.splitContainer.SplitterDistance = 416;
			this.splitContainer.TabIndex = 4;
			// 
			// tvwDownloadSource
			// 
			this.tvwDownloadSource.BackColor = System.Drawing.Color.White;
			this.tvwDownloadSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvwDownloadSource.ImageIndex = 0;
			this.tvwDownloadSource.ImageList = this.imageList1;
			this.tvwDownloadSource.Location = new System.Drawing.Point( 0, 22 );
			this.tvwDownloadSource.Name = "tvwDownloadSource";
			this.tvwDownloadSource.SelectedImageIndex = 0;
			this.tvwDownloadSource.ShowNodeToolTips = true;
			this.tvwDownloadSource.Size = new System.Drawing.Size( 416, 364 );
			this.tvwDownloadSource.TabIndex = 0;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageList1.ImageStream" ) ) );
			this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageList1.Images.SetKeyName( 0, "Circel_?" );
			this.imageList1.Images.SetKeyName( 1, "Check_S" );
			this.imageList1.Images.SetKeyName( 2, "Downloading_S" );
			this.imageList1.Images.SetKeyName( 3, "Downloaded_S" );
			this.imageList1.Images.SetKeyName( 4, "Abort_S" );
			this.imageList1.Images.SetKeyName( 5, "Check" );
			this.imageList1.Images.SetKeyName( 6, "Downloading" );
			this.imageList1.Images.SetKeyName( 7, "Downloaded" );
			this.imageList1.Images.SetKeyName( 8, "Abort" );
			this.imageList1.Images.SetKeyName( 9, "Old" );
			this.imageList1.Images.SetKeyName( 10, "Old_S" );
			// 
			// headLineSource
			// 
			this.headLineSource.AutoSize = true;
			this.headLineSource.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.headLineSource.Dock = System.Windows.Forms.DockStyle.Top;
			this.headLineSource.Location = new System.Drawing.Point( 0, 0 );
			this.headLineSource.Margin = new System.Windows.Forms.Padding( 4 );
			this.headLineSource.Name = "headLineSource";
			this.headLineSource.Size = new System.Drawing.Size( 416, 22 );
			this.headLineSource.TabIndex = 1;
			// 
			// tvwDownloadTarget
			// 
			this.tvwDownloadTarget.BackColor = System.Drawing.Color.White;
			this.tvwDownloadTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvwDownloadTarget.ImageIndex = 0;
			this.tvwDownloadTarget.ImageList = this.imageList1;
			this.tvwDownloadTarget.Location = new System.Drawing.Point( 0, 22 );
			this.tvwDownloadTarget.Name = "tvwDownloadTarget";
			this.tvwDownloadTarget.SelectedImageIndex = 0;
			this.tvwDownloadTarget.ShowNodeToolTips = true;
			this.tvwDownloadTarget.Size = new System.Drawing.Size( 386, 364 );
			this.tvwDownloadTarget.TabIndex = 0;
			// 
			// headLineTarget
			// 
			this.headLineTarget.AutoSize = true;
			this.headLineTarget.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.headLineTarget.Dock = System.Windows.Forms.DockStyle.Top;
			this.headLineTarget.Location = new System.Drawing.Point( 0, 0 );
			this.headLineTarget.Margin = new System.Windows.Forms.Padding( 4 );
			this.headLineTarget.Name = "headLineTarget";
			this.headLineTarget.Size = new System.Drawing.Size( 386, 22 );
			this.headLineTarget.TabIndex = 1;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageList.ImageStream" ) ) );
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName( 0, "Folder" );
			this.imageList.Images.SetKeyName( 1, "FoldersEmpty" );
			this.imageList.Images.SetKeyName( 2, "FoldersZip" );
			this.imageList.Images.SetKeyName( 3, "Info" );
			this.imageList.Images.SetKeyName( 4, "NotUsed" );
			this.imageList.Images.SetKeyName( 5, "Ok" );
			this.imageList.Images.SetKeyName( 6, "Fail" );
			this.imageList.Images.SetKeyName( 7, "Config" );
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDownLoad,
            this.toolStripMenuItemAbort,
            this.toolStripSeparator2,
            this.toolStripMenuItemUpdate} );
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size( 152, 76 );
			// 
			// toolStripMenuItemDownLoad
			// 
			this.toolStripMenuItemDownLoad.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripMenuItemDownLoad.Image" ) ) );
			this.toolStripMenuItemDownLoad.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripMenuItemDownLoad.Name = "toolStripMenuItemDownLoad";
			this.toolStripMenuItemDownLoad.Size = new System.Drawing.Size( 151, 22 );
			this.toolStripMenuItemDownLoad.Text = "DownLoad";
			// 
			// toolStripMenuItemAbort
			// 
			this.toolStripMenuItemAbort.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripMenuItemAbort.Image" ) ) );
			this.toolStripMenuItemAbort.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripMenuItemAbort.Name = "toolStripMenuItemAbort";
			this.toolStripMenuItemAbort.Size = new System.Drawing.Size( 151, 22 );
			this.toolStripMenuItemAbort.Text = "Abort Download";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size( 148, 6 );
			// 
			// toolStripMenuItemUpdate
			// 
			this.toolStripMenuItemUpdate.Image = ( (System.Drawing.Image)( resources.GetObject( "toolStripMenuItemUpdate.Image" ) ) );
			this.toolStripMenuItemUpdate.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripMenuItemUpdate.Name = "toolStripMenuItemUpdate";
			this.toolStripMenuItemUpdate.Size = new System.Drawing.Size( 151, 22 );
			this.toolStripMenuItemUpdate.Text = "Update";
			// 
			// headLine
			// 
			this.headLine.AutoSize = true;
			this.headLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.headLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.headLine.Location = new System.Drawing.Point( 0, 49 );
			this.headLine.Margin = new System.Windows.Forms.Padding( 4 );
			this.headLine.Name = "headLine";
			this.headLine.Size = new System.Drawing.Size( 806, 22 );
			this.headLine.TabIndex = 3;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size( 806, 479 );
			this.Controls.Add( this.splitContainer );
			this.Controls.Add( this.headLine );
			this.Controls.Add( this.statusStrip1 );
			this.Controls.Add( this.toolStrip1 );
			this.Controls.Add( this.menuStrip1 );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Text = "Os60 Download Tool";
			this.menuStrip1.ResumeLayout( false );
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout( false );
			this.toolStrip1.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout( false );
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout( false );
			this.splitContainer.Panel2.PerformLayout();
			( (System.ComponentModel.ISupportInitialize)( this.splitContainer ) ).EndInit();
			this.splitContainer.ResumeLayout( false );
			this.contextMenuStrip.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private melleria.controls.HeadLine headLine;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBox;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.TreeView tvwDownloadSource;
		private System.Windows.Forms.TreeView tvwDownloadTarget;
		private melleria.controls.HeadLine headLineSource;
		private melleria.controls.HeadLine headLineTarget;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolStripButton tsbtnUpdate;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showHelpToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonCheckingForUpdates;
		private System.Windows.Forms.ToolStripButton toolStripButtonDownloadUpdate;
		private System.Windows.Forms.ToolStripButton toolStripButtonAbortDownload;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownLoad;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbort;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUpdate;
	}
}
