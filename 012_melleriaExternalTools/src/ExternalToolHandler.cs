/*
 * Finds the external tools in the subfolders of a parent directory and keeps the update and
 * download tools that live beside the running executable. Setting ParentDirectory to an existing
 * folder rebuilds the ExternalTools collection from each immediate subfolder holding
 * "Os60_ExternalTool.xml"; a missing folder only clears the DirectoryInfo and leaves the loaded
 * tools in place. Init, run by both constructors, points UpdateTool at the "updater" folder and
 * DownloadTools at the "DownloadTool" folder under the executable's directory, and the two Check
 * methods report whether their required files are there.
 */
using System.IO;
using System.Windows.Forms;

namespace melleria.ExternalTools
{
   public class ExternalToolHandler
   {
      #region Member

      /// <summary>
      /// Non-null only while ParentDirectory names an existing directory.
      /// </summary>
      private DirectoryInfo _PDir = null;
      private string _ParentDirectory = "";
      private ToolStripMenuItem _ParentMenu = null;
      /// <summary>
      /// Created once and refilled by LoadTools, so a reference taken from ExternalToolList stays
      /// current across reloads.
      /// </summary>
      private ExternalTools _ExternalTools = new ExternalTools();

      private UpdateTool _UpdateTool = new UpdateTool();
      private DirectoryInfo _UpdateDir = null;

      private DownloadExtenalTools _DownloadTools = new DownloadExtenalTools();
      private DirectoryInfo _DownloadDir = null;

      #endregion
      #region Properties

      public string ParentDirectory
      {
         get { return _ParentDirectory; }
         set
         {
            _ParentDirectory = value;
            if (Directory.Exists(_ParentDirectory))
            {
               _PDir = new DirectoryInfo(_ParentDirectory);
               LoadTools();
            }
            else
            {
               _PDir = null;
            }

         }
      }

      public ToolStripMenuItem ParentMenu
      {
         get { return _ParentMenu; }
         set
         {
            _ParentMenu = value;
         }
      }

      #endregion
      #region [public] {properties} ExternalToolList

      public ExternalTools ExternalToolList
      {
         get { return _ExternalTools; }
      }

      #endregion

      #region Constructor

      public ExternalToolHandler()
      {
         Init();
      }

      /// <summary>
      /// The ParentDirectory setter loads the tools before Init runs; loading does not use the
      /// folders Init sets.
      /// </summary>
      public ExternalToolHandler(ToolStripMenuItem ParentMenu, string ParentDirectory)
      {
         this.ParentMenu = ParentMenu;
         this.ParentDirectory  = ParentDirectory;
         Init();
      }

      #endregion

      #region Private methods

      /// <summary>
      /// DirectoryInfo does not require the folders to exist; CheckUpdateTool and CheckDownloadTool
      /// test that later.
      /// </summary>
      private void Init()
      {
         FileInfo fiExe = new FileInfo(Application.ExecutablePath);
         DirectoryInfo di = new DirectoryInfo(fiExe.DirectoryName);

         _UpdateDir = new DirectoryInfo(fiExe.DirectoryName + "\\updater");
         _UpdateTool.Path = _UpdateDir.FullName;

         _DownloadDir = new DirectoryInfo(fiExe.DirectoryName + "\\DownloadTool");
         _DownloadTools.Path = _DownloadDir.FullName;
      }

      /// <summary>
      /// Clears first, then looks only at immediate subfolders, not the parent itself or deeper
      /// levels. Tools without a Program attribute are dropped by Add, and when two folders name
      /// the same program only the first one enumerated is kept.
      /// </summary>
      private void LoadTools()
      {
         if (_PDir != null)
         {
            _ExternalTools.Clear();
            foreach (DirectoryInfo ToolDir in _PDir.EnumerateDirectories())
            {
               foreach (FileInfo fi in ToolDir.EnumerateFiles("Os60_ExternalTool.xml", SearchOption.TopDirectoryOnly))
               {
                  ExternalTool Tool = new ExternalTool();
                  Tool.ConfigFile = fi.FullName;
                  _ExternalTools.Add(Tool);
               }
            }
         }
      }

      #endregion

      #region [public]{methods} External Tool Handling

      /// <summary>
      /// True when at least one loaded tool matches Unit; each tool also raises its own events.
      /// </summary>
      public bool CheckUnitList(string Unit)
      {
         return _ExternalTools.CheckUnitList(Unit);
      }

      #endregion
      #region Updater
      #region [public] {properties} UpdateTool

      public UpdateTool UpdateTool
      {
         get { return _UpdateTool; }
      }
      public DirectoryInfo UpdateDirectory
      {
         get { return _UpdateDir; }
      }

      #endregion
      #region [public] {methods} UpdateTool

      /// <summary>
      /// The folder, the update configuration and the updater executable must all exist; the first
      /// missing one gives false.
      /// </summary>
      public bool CheckUpdateTool()
      {
         if (!_UpdateDir.Exists)
         {
            return false;
         }
         FileInfo fi = new FileInfo(_UpdateDir.FullName + "\\Os60Update.xml");
         if (!fi.Exists)
         {
            return false;
         }

         fi = new FileInfo(_UpdateDir.FullName + "\\Os60Updater.exe");
         if (!fi.Exists)
         {
            return false;
         }
         return true;
      }

      #endregion
      #region [private] {methods} UpdateTool

      private void InitUpdateTool()
      {

      }

      #endregion
      #region [public] {properties} ParentUpdateMenu

      /// <summary>
      /// Setting it hooks the update tool's click handler through UpdateTool.MenuItem.
      /// </summary>
      public ToolStripMenuItem ParentUpdateMenu
      {
         get { return _UpdateTool.MenuItem; }
         set { _UpdateTool.MenuItem = value; }
      }

      #endregion
      #endregion
      #region Downloader
      #region [public] {properties} DownloadTools

      public DownloadExtenalTools DownloadTools
      {
         get { return _DownloadTools; }
      }

      #endregion
      #region [public] {method} CheckDownloadTool

      /// <summary>
      /// The folder and all four files must exist; the first missing one gives false.
      /// </summary>
      public bool CheckDownloadTool()
      {
         if (!_DownloadDir.Exists)
         {
            return false;
         }
         FileInfo fi = new FileInfo(_DownloadDir.FullName + "\\DownloadTool.exe");
         if (!fi.Exists)
         {
            return false;
         }

         fi = new FileInfo(_DownloadDir.FullName + "\\controls.dll");
         if (!fi.Exists)
         {
            return false;
         }

         fi = new FileInfo(_DownloadDir.FullName + "\\ICSharpCode.SharpZipLib.dll");
         if (!fi.Exists)
         {
            return false;
         }

         fi = new FileInfo(_DownloadDir.FullName + "\\Os60_DownloadTool.xml");
         if (!fi.Exists)
         {
            return false;
         }
         return true;
      }

      #endregion
      #endregion

   }
}
