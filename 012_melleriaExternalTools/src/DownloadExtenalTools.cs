/*
 * Shows an external download program as a menu entry and starts it. Assigning MenuItem configures
 * the item and hooks its Click to a path that builds arguments through the GetArgumentString
 * callback, checks that Path plus Program exists and asks the PreStart callback for approval.
 * StartTool builds arguments the same way but launches a fixed DownloadTool.exe next to the host
 * executable, elevated, and then exits the host. The Enabled and Visible setters only raise events
 * carrying the menu item as sender, and each event keeps a single subscriber.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace melleria.ExternalTools
{
    // OS 6.0 is device safe and so the external tool
    // will ask for administrator rights
    public class DownloadExtenalTools : ExternalTool
    {
        /// <summary>
        /// Only Execute combines this name with Path; StartTool(string) ignores it and uses a fixed
        /// file name and folder.
        /// </summary>
        string _Program = "DownloadTool.exe";
        string _MenuEntry = "Os 6.0 Download Tool";

        public override string Name { get { return ("DownloadExtenalTools"); } }

        public override string Program { get { return _Program; } set { _Program = value; } }

        /// <summary>
        /// Before a MenuItem exists, the text is kept and shown once the item is assigned.
        /// </summary>
        public override string MenuEntry { get { return _MenuEntry; } set { _MenuEntry = value; if (_MenuItem != null) _MenuItem.Text = _MenuEntry; } }

        string _ActivationRequirement = "";

        public override string ActivationRequirement { get { return _ActivationRequirement; } set { _ActivationRequirement = value; } }

        string _UnitList = "All";
        public override string UnitList { get { return _UnitList; } set { _UnitList = value; } }

        string _PreCondition = "DisConnecting,Disable,ShutDown";
        public override string PreCondition { get { return _PreCondition; } set { _PreCondition = value; } }

        string _PostCondition = "ENABLE";

        public override string PostCondition { get { return _PostCondition; } set { _PostCondition = value; } }

        string _Arguments = "";
        public override string Arguments { get { return _Arguments; } set { _Arguments = value; } }

        object _Plugin = null;

        public override object Plugin { get { return _Plugin; } set { _Plugin = value; } }

        string _RunInformation = "";
        /// <summary>
        /// StartTool(string) clears this to an empty string before launching, and no other member
        /// of this class writes it.
        /// </summary>
        public string RunInformation { get { return _RunInformation; } }

        /// <summary>
        /// Null until MenuItem is assigned; while null, Enabled and Visible read as false and
        /// events are raised with a null sender.
        /// </summary>
        ToolStripMenuItem _MenuItem = null;

        public DownloadExtenalTools() : base()
        {
        }

        /// <summary>
        /// Copies settings from another tool. Source.MenuItem must not be null, since its text is
        /// read; the menu item itself is not taken over.
        /// </summary>
        public DownloadExtenalTools(IExternalTool Source)
        {
            // With a null Source every field keeps its default. Name, UnitList,
            // ActivationRequirement and RunInformation are never copied, and _MenuItem stays null
            // until MenuItem is set.
            if (Source != null)
            {
                _Program = Source.Program;
                Path = Source.Path;
                ToolType = Source.ToolType;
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
        /// Detaches the click handler when this object is finalized; the menu item handed in from
        /// outside stays with its owner, which disposes it on the UI thread.
        /// </summary>
        ~DownloadExtenalTools()
        {
            if(_MenuItem != null)
            {
                _MenuItem.Click -= MenuItem_Click;
            }
            _GetArgumentString = null;
            _PreStart = null;
            _PostStart = null;
        }

        /// <summary>
        /// Each assignment runs InitMenu, which adds one more Click subscription, so assigning the
        /// same item twice makes one click run MenuItem_Click twice; assigning null leaves the
        /// earlier item's handler attached.
        /// </summary>
        public override ToolStripMenuItem MenuItem { get { return _MenuItem; } set { _MenuItem = value; InitMenu(); } }

        void InitMenu()
        {
            if (_MenuItem != null)
            {
                _MenuItem.Visible = true;
                _MenuItem.Enabled = true;
                _MenuItem.Text = _MenuEntry;
                _MenuItem.AutoToolTip = true;
                _MenuItem.ToolTipText = "Click for updating of the external tools.";
                _MenuItem.CheckOnClick = false;
                _MenuItem.Click += new System.EventHandler(this.MenuItem_Click);
            }
        }

        void MenuItem_Click(object sender, EventArgs e)
        {
            // Without a GetArgumentString callback the configured arguments are dropped: with
            // Arguments "-x" and no callback, Execute receives "".
            string ArgumentString = OnGetArgumentString(_Arguments);
            Execute(ArgumentString);
        }

        public override bool CheckUnitList(string Unit)
        {
            // Unit is not examined; every call reports the tool as enabled and visible to the
            // subscribers and returns true.
            OnEnabledChanged(_MenuItem, new EnabledEventArgs(true));
            OnVisibleChanged(_MenuItem, new VisibleEventArgs(true));
            return true;
        }

        Func<string, ExternalTool, bool> _PreStart = null;

        public override Func<string, ExternalTool, bool> PreStart { get { return _PreStart; } set { _PreStart = value; } }

        bool OnPreStartCondition(string Info)
        {
            if (_PreStart != null)
            {
                // The callback receives a status text and this tool, and its result decides
                // whether Execute goes on; with no callback the start is always approved.
                return _PreStart.Invoke(Info, this);
            }
            return true;
        }

        Func<string, ExternalTool , bool> _PostStart = null;

        public override Func<string, ExternalTool, bool> PostStart { get { return _PostStart; } set { _PostStart = value; } }

        bool OnPostStartCondition(string Info)
        {
            if (_PostStart != null)
            {
                return _PostStart.Invoke(Info, this);
            }
            return true;
        }

        Func<string, string> _GetArgumentString = null;

        public override Func<string, string> GetArgumentString { get { return _GetArgumentString; } set { _GetArgumentString = value; } }

        string OnGetArgumentString(string Arguments)
        {
            if (_GetArgumentString != null)
            {
                return _GetArgumentString(Arguments);
            }
            // An empty string here, rather than Arguments, is what makes a missing callback drop
            // the configured arguments.
            return "";
        }

        bool Execute(string ArgumentString)
        {
            // With Path "C:\Tools" and Program "DownloadTool.exe" this gives
            // "C:\Tools\DownloadTool.exe"; a Path that already ends in a backslash yields a
            // doubled separator.
            string ProgramName = Path + "\\" + _Program;
            FileInfo ExternalTool = new FileInfo(ProgramName);

            if (!ExternalTool.Exists)
                return false;

            if (!OnPreStartCondition("Start of " + _Program + " .."))
                return false;

            // Reached only when the file exists and PreStart approved; no process is started on
            // this path.
            return true;
        }

        public override bool StartTool()
        {
            string ArgumentString = OnGetArgumentString(_Arguments);
            return StartTool(ArgumentString);
        }

        bool StartTool(string ArgumentString)
        {
            FileInfo MainEXE = new FileInfo(Application.ExecutablePath);
            DirectoryInfo EXEDir = MainEXE.Directory;
            // For a host at "C:\App\host.exe" the tool is expected at
            // "C:\App\DownloadTool\DownloadTool.exe" and runs with "C:\App\DownloadTool" as
            // working directory; a missing file returns false before anything starts.
            DirectoryInfo WorkDir = new DirectoryInfo(System.IO.Path.Combine(EXEDir.FullName, "DownloadTool"));
            string WorkFileName = System.IO.Path.Combine(WorkDir.FullName, "DownloadTool.exe");
            FileInfo WorkFile = new FileInfo(WorkFileName);

            if (!WorkFile.Exists)
                return false;

            _RunInformation = "";

            ProcessStartInfo StartArgs = new ProcessStartInfo();
            StartArgs.Arguments = ArgumentString;
            StartArgs.UseShellExecute = true;
            // The "runas" verb asks Windows for elevation, and verbs take effect only with
            // UseShellExecute set to true; a declined elevation prompt surfaces as an exception in
            // the catch below.
            StartArgs.Verb = "runas";
            StartArgs.WindowStyle = ProcessWindowStyle.Normal;
            StartArgs.WorkingDirectory = WorkDir.FullName;
            StartArgs.FileName = WorkFileName;
            Process process = new Process();
            process.StartInfo = StartArgs;
            // A failed start returns false here, leaving the host running.
            try
            {
                process.Start();
            }
            catch(Exception exc)
            {
                string Info = exc.Message;
                return false;
            }

            // The host is closed once the tool has started, and the method then reports false to
            // the caller in all cases.
            Application.Exit();
            return false;
        }

        /// <summary>
        /// Returns null both when the source is missing and when the copy throws, so a caller
        /// cannot tell the two cases apart.
        /// </summary>
        FileInfo CopyFile(FileInfo Source, string TargetFullName, bool Overwrite)
        {
            if(!Source.Exists)
            {
                return null;
            }
            try
            {
                return Source.CopyTo(TargetFullName, Overwrite);
            }
            catch { return null; }
        }

        // exit condition before deinitialization
        public override bool PostRun(string Info)
        {
            // Hands the text to the PostStart callback and returns its answer; without a callback
            // the result is true.
            return OnPostStartCondition(Info);
        }

        event ExternalToolEnabledChangedEventHandler _EnabledChanged = null;

        void OnEnabledChanged(object sender, EnabledEventArgs e)
        {
            if (_EnabledChanged != null)
            {
                _EnabledChanged(sender, e);
            }
        }

        public override event ExternalToolEnabledChangedEventHandler EnabledChanged
        {
            add
            {
                // A handler is added only while no handler is stored, so the first subscriber is
                // kept and later ones are ignored until it is removed.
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
                // The menu item itself is not changed here; any subscriber receives the item as
                // sender along with the requested value and can apply it.
                OnEnabledChanged(_MenuItem, new EnabledEventArgs(value));
            }
        }

        event ExternalToolVisibleChangedEventHandler _VisibleChanged = null;

        void OnVisibleChanged(object sender, VisibleEventArgs e)
        {
            if (_VisibleChanged != null)
            {
                _VisibleChanged(sender, e);
            }
        }

        public override event ExternalToolVisibleChangedEventHandler VisibleChanged
        {
            add
            {
                // Same single-subscriber rule as EnabledChanged: further handlers are ignored
                // while one is attached.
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
                // As with Enabled, this only raises the event; the getter keeps returning the menu
                // item's current Visible value.
                OnVisibleChanged(_MenuItem, new VisibleEventArgs (value));
            }
        }

    }
}
