using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace melleria.ExternalTools
{
   public class UpdateTool : ExternalTool
   {
      #region Member

      /// <summary>
      /// Used by Execute and the Program property; StartTool always runs a copy named
      /// "Os60Updater.exe".
      /// </summary>
      private string _Program = "Os60Updater.exe";
      private string _MenuEntry = "Update Os 6.0";
      private string _ActivationRequirement = "";
      /// <summary>
      /// Only reported through UnitList; CheckUnitList below does not read it.
      /// </summary>
      private string _UnitList = "All";
      private string _PreCondition = "DisConnecting,Disable";
      private string _PostCondition = "ENABLE";
      private string _Arguments = "";
      private object _Plugin = null;

      /// <summary>
      /// "" before a run and after success; holds an "ERROR: ..." text after a failed StartTool.
      /// </summary>
      private string _RunInformation = "";

      #region Configuration - File - Info

      /// <summary>
      /// Only records a path; no XML is read for this tool.
      /// </summary>
      private FileInfo _ConfigFile = null;

      #endregion
      #region Menu

      /// <summary>
      /// Separate from the base item; since MenuItem is overridden, the base InitMenu never runs
      /// for this tool.
      /// </summary>
      private ToolStripMenuItem _MenuItem = null;

      #endregion
      #region Eventhandling

      Func<string, ExternalTool, bool> _PreStart = null;
      Func<string, ExternalTool, bool> _PostStart = null;
      Func<string, string> _GetArgumentString = null;

      private event ExternalToolEnabledChangedEventHandler _EnabledChanged = null;
      private event ExternalToolVisibleChangedEventHandler _VisibleChanged = null;


      #endregion

      #endregion

      #region Properties

      /// <summary>
      /// Fixed, so ExternalTools.Add would key this tool as "UpdateTool" whatever Program holds.
      /// </summary>
      public override string Name
      {
         get { return "UpdateTool"; }
      }
      public override string Program
      {
         get { return _Program; }
         set { _Program = value; }
      }


      /// <summary>
      /// Updates an attached item's text, though InitMenu writes its own fixed text when the item
      /// is assigned.
      /// </summary>
      public override string MenuEntry
      {
         get { return _MenuEntry; }
         set
         {
            _MenuEntry = value;
            if (_MenuItem != null)
               _MenuItem.Text = _MenuEntry;
         }
      }
      public override string ActivationRequirement
      {
         get { return _ActivationRequirement; }
         set { _ActivationRequirement = value; }
      }

      public override string UnitList
      {
         get
         {
            return _UnitList;
         }
         set { _UnitList = value; }
      }
      public override string PreCondition
      {
         get { return _PreCondition; }
         set { _PreCondition = value; }
      }
      public override string PostCondition
      {
         get { return _PostCondition; }
         set { _PostCondition = value; }
      }

      public override string Arguments
      {
         get { return _Arguments; }
         set { _Arguments = value; }
      }
      public override object Plugin
      {
         get { return _Plugin; }
         set { _Plugin = value; }
      }


      public string RunInformation
      {
         get { return _RunInformation; }
      }

      #region Configuration - File - Info

      /// <summary>
      /// Declared without override, so it hides the base member: through an ExternalTool reference
      /// the base version runs and loads XML into the base fields instead.
      /// </summary>
      public string ConfigFile
      {
         get
         {
            if (_ConfigFile != null)
               return _ConfigFile.FullName;
            return "";
         }
         set
         {
            if (value.Length > 0)
            {
               try
               {
                  _ConfigFile = new FileInfo(value);
               }
               catch (Exception ex)
               {
                  String Info = ex.Message;

                  _ConfigFile = null;
               }

            }
         }
      }

      #endregion

      #endregion
      #region Constructors and Destructors

      public UpdateTool() : base()
      {
         
      }
      /// <summary>
      /// Path and ToolType go through the inherited properties into the base fields, the rest into
      /// this class's fields; UnitList and ActivationRequirement keep their defaults and CloseOs60
      /// is not copied. Source.MenuItem must not be null.
      /// </summary>
      public UpdateTool(IExternalTool Source)
         : base()
      {
         if (Source != null)
         {
            _Program = Source.Program;
            this.Path = Source.Path;
            this.ToolType = Source.ToolType;
            _Arguments = Source.Arguments;
            _MenuEntry = Source.MenuItem.Text;
            _Plugin = Source.Plugin;
            _PreCondition = Source.PreCondition;
            _PostCondition = Source.PostCondition;
            _PreStart = Source.PreStart;
            _PostStart = Source.PostStart;
            _GetArgumentString = Source.GetArgumentString;
         }
      }
      /// <summary>
      /// Detaches this class's own handler; the base finalizer runs afterwards for the base item.
      /// </summary>
      ~UpdateTool()
      {
         if (_MenuItem != null)
         {
            _MenuItem.Click -= new EventHandler(MenuItem_Click);
         }
         _GetArgumentString = null;
         _PreStart = null;
         _PostStart = null;
      }


      #endregion
      #region [public] {properties} MenuItem

      public override ToolStripMenuItem MenuItem
      {
         get { return _MenuItem; }
         set
         {
            _MenuItem = value;
            InitMenu();
         }
      }

      #endregion
      #region Internal Methods

      /// <summary>
      /// Uses a fixed text and tooltip rather than _MenuEntry; each call adds a further Click
      /// handler.
      /// </summary>
      private void InitMenu()
      {
         if (_MenuItem != null)
         {
            _MenuItem.Visible = true;
            _MenuItem.Enabled = true;
            _MenuItem.Text = "Update Os 6.0";
            _MenuItem.AutoToolTip = true;
            _MenuItem.ToolTipText = "Click for updating of the operator software Os 6.0.";
            _MenuItem.CheckOnClick =  false;
            _MenuItem.Click += new EventHandler(MenuItem_Click);
         }
      }

      /// <summary>
      /// Passes the raw _Arguments, without the GetArgumentString callback the base click uses.
      /// </summary>
      private void MenuItem_Click(object sender, EventArgs e)
      {
         Execute(_Arguments);
      }
      #endregion
      #region External Tool Handling

      /// <summary>
      /// Ignores Unit: always reports enabled and visible and returns true, so
      /// ExternalTools.CheckUnitList returns true whenever this tool is in the collection.
      /// </summary>
      public override bool CheckUnitList(string Unit)
      {
         OnEnabledChanged(_MenuItem, new EnabledEventArgs(true));
         OnVisibleChanged(_MenuItem, new VisibleEventArgs(true));
         return true;
      }

      public override Func<string, ExternalTool, bool> PreStart
      {
         get
         {
            return _PreStart;
         }
         set
         {
            _PreStart = value;
         }
      }
      private bool OnPreStartCondition(string Info)
      {
         if (_PreStart != null)
            return _PreStart(Info, this);
         return true;
      }

      public override Func<string, ExternalTool, bool> PostStart
      {
         get
         {
            return _PostStart;
         }
         set
         {
            _PostStart = value;
         }
      }
      private bool OnPostStartCondition(string Info)
      {
         if (_PostStart != null)
            return _PostStart(Info, this);
         return true;
      }

      public override Func<string, string> GetArgumentString
      {
         get
         {
            return _GetArgumentString;
         }
         set
         {
            _GetArgumentString = value;
         }
      }
      private string OnGetArgumentString(string Arguments)
      {
         if (_GetArgumentString != null)
            return _GetArgumentString(Arguments);
         return "";
      }


      private bool Execute(string ArgumentString)
      {
         String ToolFileName = "";
         FileInfo fi = null;


         ToolFileName = this.Path + "\\" + _Program;
         fi = new FileInfo(ToolFileName);

         if (fi.Exists == false)
         {
            return false;
         }

         if (OnPreStartCondition("Start of " + _Program + " ..") == false)
            return false;

         return true;
      }

      /// <summary>
      /// Builds the arguments through the callback; unlike the base, there is no CloseOs60 branch.
      /// </summary>
      public override bool StartTool()
      {
         String ArgumentString = OnGetArgumentString(_Arguments);
         return StartTool(ArgumentString);
      }



      /// <summary>
      /// Any exception in the steps below, from copying, starting or waiting, ends in the catch,
      /// which records it in RunInformation and returns false.
      /// </summary>
      private bool StartTool(string ArgumentString)
      {
         try
         {
            FileInfo _exeFile = new FileInfo(Application.ExecutablePath);
            DirectoryInfo dirSource = _exeFile.Directory;
            DirectoryInfo dirInst = new DirectoryInfo(dirSource.FullName + "\\updater");
            String folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DirectoryInfo dirTarget = new DirectoryInfo(System.IO.Path.Combine(folderPath, "Os60"));
            DirectoryInfo dirUpdater = new DirectoryInfo(System.IO.Path.Combine(dirTarget.FullName, "updater"));
            if (dirUpdater.Exists == false)
            {
               dirUpdater.Create();
            }

            // Each copy overwrites an earlier one and returns null when the source is missing or
            // copying fails; a null configuration or executable copy makes its use below throw
            // NullReferenceException, which the catch reports.
            FileInfo fiConfig = CopyFile(new FileInfo(dirInst.FullName + "\\Os60Update.xml"), dirUpdater.FullName + "\\Os60Update.xml",true);
            FileInfo fiExe = CopyFile(new FileInfo(dirInst.FullName + "\\Os60Updater.exe"), System.IO.Path.Combine(dirUpdater.FullName, "Os60Updater.exe"),true);
            FileInfo fiManifest = CopyFile(new FileInfo(dirInst.FullName + "\\Os60Updater.exe.manifest"), dirUpdater.FullName + "\\Os60Updater.exe.manifest", true);

            _RunInformation = "";
            ProcessStartInfo ProgramStartInfos = new ProcessStartInfo();
            ProgramStartInfos.Arguments = ArgumentString;
            // Shell execute with the "runas" verb asks Windows for elevation; the copied
            // executable runs with the target folder as working directory.
            ProgramStartInfos.UseShellExecute = true;
            ProgramStartInfos.Verb = "runas";
            ProgramStartInfos.WindowStyle = ProcessWindowStyle.Normal;
            ProgramStartInfos.WorkingDirectory = dirUpdater.FullName;
            ProgramStartInfos.FileName = fiExe.FullName;

            Process prcNew = new Process();
            prcNew.StartInfo = ProgramStartInfos;
            // Start returns false when no new process was started, which the status text
            // distinguishes.
            if (prcNew.Start())
            {
               _RunInformation = "Update starting with a new process ..";
            }
            else
            {
               _RunInformation = "Update starting with a existing process ..";
            }
            // Blocks until the updater exits; the copies are deleted only afterwards.
            prcNew.WaitForExit();
            prcNew.Dispose();

            fiConfig.Delete();
            fiExe.Delete();
            // The manifest copy may be null when the source is absent, so it is checked before
            // deletion.
            if (fiManifest != null)
            {
               if (fiManifest.Exists)
                  fiManifest.Delete();
            }

            // Same folder as before, taken from the copied executable; a getDownloadUrl.xml left
            // there is removed too.
            dirUpdater = fiExe.Directory;
            FileInfo fiDown = new FileInfo(dirUpdater.FullName + "\\getDownloadUrl.xml");
            if (fiDown.Exists)
               fiDown.Delete();

            _RunInformation = "";
            return true;
         }
         catch (Exception ex)
         {
            String TypeName = ex.GetType().Name;
            String Msg = ex.Message;
            String Source = ex.Source;
            // Example result: "ERROR: msgtype = Win32Exception;msg = ...;source = ...;". Copies
            // made before the failure stay in the target folder.
            _RunInformation = "ERROR: ";
            _RunInformation += "msgtype = " + TypeName + ";";
            _RunInformation += "msg = " + ex.Message + ";";
            _RunInformation += "source = " + ex.Source + ";";

            return false;
         }

      }

      /// <summary>
      /// Returns null when the source is missing or CopyTo throws; with Overwrite true an existing
      /// target is replaced.
      /// </summary>
      private FileInfo CopyFile(FileInfo Source,string TargetFullName,bool Overwrite)
      {
         if (Source.Exists == false)
         {
            return null;
         }   

         try
         {
            return Source.CopyTo(TargetFullName,Overwrite);
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Runs this class's own PostStart callback; true when none is set.
      /// </summary>
      public override bool PostRun(String Info)
      {
         return OnPostStartCondition(Info);
      }
      #endregion
      #region Eventhandling

      #region EnableChanged-Event

      /// <summary>
      /// Sender is this class's menu item, which can be null.
      /// </summary>
      private void OnEnabledChanged(object sender, EnabledEventArgs e)
      {
         if (_EnabledChanged != null)
         {
            _EnabledChanged(sender, e);
         }
      }
      
      /// <summary>
      /// Same single-handler rule as the base event, but stored in this class's field, so the base
      /// field stays empty.
      /// </summary>
      public override event ExternalToolEnabledChangedEventHandler EnabledChanged
      {
         add
         {
            if (_EnabledChanged == null)
            {
               _EnabledChanged += value;
            }
         }
         remove
         {
            if (_EnabledChanged != null)
            {
               _EnabledChanged -= value;
            }
         }
      }

      /// <summary>
      /// Reads this class's item and is false without one; the setter only notifies subscribers.
      /// </summary>
      public override bool Enabled
      {
         get
         {
            if (_MenuItem != null)
            {
               return _MenuItem.Enabled;
            }
            return false;
         }
         set
         {
            OnEnabledChanged(_MenuItem, new EnabledEventArgs(value));
         }
      }

      #endregion

      #region VisibleChanged-Event
      private void OnVisibleChanged(object sender, VisibleEventArgs e)
      {
         if (_VisibleChanged != null)
         {
            _VisibleChanged(sender,e);
         }
      }
      
      /// <summary>
      /// Same single-handler rule, stored in this class's field.
      /// </summary>
      public override event ExternalToolVisibleChangedEventHandler VisibleChanged
      {
         add
         {
            if (_VisibleChanged == null)
            {
               _VisibleChanged += value;
            }
         }
         remove
         {
            if (_VisibleChanged != null)
            {
               _VisibleChanged -= value;
            }
         }
      }

      /// <summary>
      /// Reads this class's item and is false without one; the setter only notifies subscribers.
      /// </summary>
      public override bool Visible
      {
         get
         {
            if (_MenuItem != null)
            {
               return _MenuItem.Visible;
            }
            return false;
         }
         set
         {
            OnVisibleChanged(_MenuItem, new VisibleEventArgs(value));
         }
      }
      #endregion
      #endregion
   }


}
