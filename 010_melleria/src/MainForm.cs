/*
 * Builds the main window around the Os32Interface plugin control. The constructor creates the
 * per-user Os60 folder tree, lays out the designer controls, and moves the plugin's status items
 * and menus into the form's own strips. It then wires external tools, the download tool and the
 * updater into the Tools and Help menus, and connects when Auto Connect is checked. Tools start
 * through PreStart or PreStartUpdate, whose comma-separated conditions can disable the whole form
 * and hand the connection to the plugin; PostStart re-enables it. Calls that may arrive from other
 * threads are marshalled onto the UI thread with Invoke, and the update handlers disconnect, pass
 * the safety flag to a frmUpdate window and hide this form.
 */
#region Using Directives

using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using melleria.PlugIn;
using melleria.Os32PlugIns;
using melleria.ExternalTools;
using melleria.Update;

#endregion

namespace melleria
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Per-user root folder Os60 under the Personal folder; set by CheckOs60Directories and
        /// used as the base for the Docs and Samples folders opened from Help.
        /// </summary>
        private DirectoryInfo       _os60Directory = null;
        private DirectoryInfo       _os60ConfigDirectory = null;
        /// <summary>
        /// Folder that ExternalToolHandler reads tool definitions from; its FullName is handed over
        /// each time the handler is built or reset.
        /// </summary>
        private DirectoryInfo       _os60ExternalTools = null;
        /// <summary>
        /// Replaced by UpdateToolMenu when it is called with an empty unit, so code must read the
        /// field rather than keep its own copy.
        /// </summary>
        private ExternalToolHandler _ExternalToolHandler = null;
        /// <summary>
        /// Only set by LoadDownLoadTool and null otherwise, which is why UpdateToolMenu checks it
        /// before use.
        /// </summary>
        private ExternalTool        _DownloadTool = null;
        /// <summary>
        /// Supplies the window icon, the web page, the company id and the update URL; disposed in
        /// Dispose together with _AutoEventsPreStart, inside the check that components is not null.
        /// </summary>
        private Os60Config          _Os60Config = null;
        private AutoResetEvent      _AutoEventsPreStart = new AutoResetEvent(false);
        private object              _LockObject = new object();
        /// <summary>
        /// Holds the last update window created by either update menu handler; each click replaces
        /// it.
        /// </summary>
        private frmUpdate           _Update = null;
        /// <summary>
        /// Last safety state reported by the plugin; the update handlers pass it to frmUpdate.
        /// </summary>
        private bool                _IsSafety = false;

        private static Os60Colors _Os60Colors = new Os60Colors();

        /// <summary>
        /// Constructor
        /// </summary>
        public MainForm()
        {
            // Brackets the constructor's work with a start time and an end time.
            TimeStamp TimSt = new TimeStamp();
            TimSt.SetStartTime();
            // Runs before InitializeComponent so the ExternalTools folder already exists when
            // InitData builds the ExternalToolHandler on it.
            CheckOs60Directories();

            InitializeComponent();
            // Init puts Update Documents into Help first, so the updater entry that InitData
            // appends lands after it.
            Init();
           
            // Created after the designer controls exist because its values are applied to them
            // straight away (window icon, Web Page item).
            _Os60Config = new Os60Config();
            if(_Os60Config.ConfigData.Icon != null)
            {
                Icon = _Os60Config.ConfigData.Icon;
            }

            // With no configured web page the Help entry is both hidden and disabled; the click
            // handler also returns early on an empty value.
            if(string.IsNullOrEmpty(_Os60Config.CompanyInfo.WebPage))
            {
                webPageToolStripMenuItem.Visible = false;
                webPageToolStripMenuItem.Enabled = false;
            }
      
            // Needs os32Interface from InitializeComponent, because it moves the plugin's status
            // items and menus into this form.
            InitData();

            // Set before Connecting below, so the company id is in place for the first connection.
            os32Interface.OSPlugIn.CompanyId = _Os60Config.CompanyInfo.CompanyId;
           
            // Subscribed before connecting, so safety changes raised while the constructor
            // connects are seen here.
            os32Interface.SafetyUnitChanged += new EventHandler<IsActiveEventArgs>(os32Interface_SafetyUnitChanged);

            // call the Connecting Function
            if (toolStripMenuItemAutoConnect.Checked)
            {
                // The designer starts Auto Connect checked, so the form connects during
                // construction unless that default changes.
                os32Interface.Connecting();
            }

            // The title becomes the assembly title plus its version, replacing the designer's "OS
            // 6.0".
            this.Text = GetOs32Version();
            GetOSInformation();

            TimSt.SetEndTime();

        }

        /// <summary>
        /// Ensures the per-user tree exists: Os60 with Configs, ExternalTools, and
        /// Monitoring\Monitor with StandardFiles and SafetyFiles. Each level is checked parent
        /// first and created only when missing; existing folders are left untouched.
        /// </summary>
        private void CheckOs60Directories()
        {
            // Personal resolves to the user's documents folder, so each user gets a separate Os60
            // tree.
            string pf = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
           

            _os60Directory = new System.IO.DirectoryInfo(pf + "\\Os60");
            if (_os60Directory.Exists == false)
            {
                _os60Directory.Create();
            }

            _os60ConfigDirectory = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\Configs");
            if (_os60ConfigDirectory.Exists == false)
            {
                _os60ConfigDirectory.Create();
            }

            System.IO.FileInfo os60ExeFile = new System.IO.FileInfo(Application.ExecutablePath);
            System.IO.DirectoryInfo os60ExeDirectory = os60ExeFile.Directory;
            _os60ExternalTools = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\ExternalTools");
            if (_os60ExternalTools.Exists == false)
            {
                _os60ExternalTools.Create();
            }


            System.IO.DirectoryInfo MonDir = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\Monitoring");
            if (MonDir.Exists == false)
            {
                MonDir.Create();
            }

            MonDir = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\Monitoring\\Monitor");
            if (MonDir.Exists == false)
            {
                MonDir.Create();
            }

            MonDir = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\Monitoring\\Monitor\\StandardFiles");
            if (MonDir.Exists == false)
            {
                MonDir.Create();
            }

            MonDir = new System.IO.DirectoryInfo(_os60Directory.ToString() + "\\Monitoring\\Monitor\\SafetyFiles");
            if (MonDir.Exists == false)
            {
                MonDir.Create();
            }


        }

        /// <summary>
        /// Initilazition of form data
        /// </summary>
        private void InitData()
        {
            // we have to seperate between the Form ( extern data ) and the Plugin ( intern data )
            // because we must clear and init the FORM data in Function DisConnecting !!
            // in this function we load the FORM data with the Plugin data since we have created anything
         
            
            // ---------- body of the plugin -------------

            // add the status items into the status strip
            // previously we should initialize the Plugin
            while (os32Interface.StatusStripItems.Count > 0)
            {
                // get the first item, and copy it into our form
                System.Windows.Forms.ToolStripItem TI = os32Interface.StatusStripItems[0];
                // add this item into our status strip item (Mono's Add leaves it in the old strip)
                os32Interface.StatusStripItems.Remove(TI);
                // Removing the item before adding it keeps the loop finite: each pass shrinks the
                // plugin's collection by one, whatever Add does about the old owner.
                statusStrip.Items.Add(TI);

                // if we have detect a label then we set the label design
                if (TI.GetType().Name == "ToolStripStatusLabel")
                {
                    // The name check matches only the exact runtime type, so a subclass of
                    // ToolStripStatusLabel keeps its own border.
                    System.Windows.Forms.ToolStripStatusLabel L = (System.Windows.Forms.ToolStripStatusLabel)TI;

                    L.BorderSides = ToolStripStatusLabelBorderSides.All;
                    L.BorderStyle = Border3DStyle.RaisedOuter;
                }
            }

            // Gives the plugin ShowTool as its way to dock a tool control into the collapsed left
            // panel of splitContainer.
            os32Interface.InitShowEditorTool(ShowTool);



            // ---------- Menu List of Os32 -------------

            menuStrip.Items.Insert(1, os32Interface.MenuDevice);
            // Inserting at 1, 2 and 3 places the plugin's Device, Monitor and Produktion menus
            // between File and Tools, in that order.
            menuStrip.Items.Insert(2, os32Interface.MenuMonitor);
            menuStrip.Items.Insert(3, os32Interface.MenuProduktion);

            ToolStripMenuItem UnitMenu = os32Interface.MenuUnitFile;
            // The plugin's unit file items go to the top of File, ahead of the designer's
            // separator and Exit. Example: three unit items are inserted at 0, 1 and 2, and
            // AddMenues returns 2.
            int OldCount = AddMenues(0, this.fileToolStripMenuItem, UnitMenu);
            ToolStripMenuItem ToolMenu = os32Interface.MenuSaveToolFile;
            // Save-tool items continue right after the unit items: with OldCount 2 they start at
            // 3. If the first call returned -1, (uint)-1 + 1 wraps to 0 and these items go to the
            // top instead.
            OldCount = AddMenues((uint)OldCount + 1, this.fileToolStripMenuItem, ToolMenu);
            
            Os32Interface os32 = os32Interface;
  
            // Load the external Tools into the Tools Menu

            toolStripMenuItemTools.Enabled = true;
            // Attached after Enabled is set to true, so that assignment reaches neither handler.
            toolStripMenuItemTools.EnabledChanged += ToolStripMenuItemTools_EnabledChanged;
            toolStripMenuItemTools.VisibleChanged += ToolStripMenuItemTools_VisibleChanged;
            // The handler is given the Tools menu and the per-user ExternalTools folder to read
            // tool definitions from.
            _ExternalToolHandler = new ExternalToolHandler(toolStripMenuItemTools, _os60ExternalTools.FullName);
            
            // The download tool takes the first Tools entry plus a separator. It uses
            // PreStartUpdate, so a DISCONNECTING condition is routed to
            // PreStartDownloadExternalTool.
            if (_ExternalToolHandler.CheckDownloadTool())
            {
                DownloadExtenalTools DownLoadTool = _ExternalToolHandler.DownloadTools;
                DownLoadTool.MenuItem = new ToolStripMenuItem(DownLoadTool.MenuEntry);
                // install some event functions
                DownLoadTool.EnabledChanged += ChildMenuEnabledChanged;
                DownLoadTool.VisibleChanged += ChildMenuVisibleChanged;
                DownLoadTool.PreStart = new Func<string, ExternalTool, bool>(PreStartUpdate);
                DownLoadTool.PostStart = new Func<string, ExternalTool, bool>(PostStart);
                DownLoadTool.Plugin = os32Interface.OSPlugIn;

                toolStripMenuItemTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DownLoadTool.MenuItem, new ToolStripSeparator() } );
            }
            
            if (_ExternalToolHandler.ExternalToolList.Tools.Values.Count != 0)
            {
                foreach (ExternalTool Tool in _ExternalToolHandler.ExternalToolList.Tools.Values)
                {
                    Tool.MenuItem = new ToolStripMenuItem(Tool.MenuEntry);
                    // install some event functions
                    Tool.EnabledChanged += ChildMenuEnabledChanged;
                    Tool.VisibleChanged += ChildMenuVisibleChanged;
                    Tool.PreStart = new Func<string, ExternalTool, bool>(PreStart);
                    Tool.PostStart = new Func<string, ExternalTool, bool>(PostStart);
                    Tool.Plugin = os32Interface.OSPlugIn;
                    Tool.GetArgumentString = new Func<string, string>(GetArgumentString);

                    // Each tool entry starts hidden and disabled; after this, only the tool's own
                    // EnabledChanged and VisibleChanged events, applied through
                    // ChildMenuEnabledChanged and ChildMenuVisibleChanged, change that state.
                    Tool.MenuItem.Enabled = false;
                    Tool.MenuItem.Visible = false;
                    toolStripMenuItemTools.DropDownItems.Add(Tool.MenuItem);
                }
            }
            // Lets the plugin call UpdateToolMenu with a unit name, or with an empty one to
            // rebuild the Tools menu; the call may come from another thread, which UpdateToolMenu
            // handles.
            os32Interface.UpdateToolMenu = UpdateToolMenu;
            
            // The updater goes under Help rather than Tools. Its path is the updater entry next to
            // the executable, and its fixed arguments pass unchanged through
            // GetArgumentStringDummy.
            UpdateTool UpDate = _ExternalToolHandler.UpdateTool;
            UpDate.MenuItem = new ToolStripMenuItem(UpDate.MenuEntry);
            UpDate.EnabledChanged += ChildMenuEnabledChanged;
            UpDate.VisibleChanged += ChildMenuVisibleChanged;
            UpDate.PreStart = new Func<string, ExternalTool, bool>(PreStartUpdate);
            UpDate.PostStart = new Func<string, ExternalTool, bool>(PostStart);
            UpDate.Plugin = os32Interface.OSPlugIn;
            UpDate.GetArgumentString = new Func<string, string>(GetArgumentStringDummy);
            FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
            UpDate.Path = fileInfo.Directory+  "\\updater";
            UpDate.Arguments = " /update=true /test=true";
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { UpDate.MenuItem });
        }

        private void ToolStripMenuItemTools_VisibleChanged(object sender, EventArgs e)
        {
            string h = "";
        }

        private void ToolStripMenuItemTools_EnabledChanged(object sender, EventArgs e)
        {
            string h = "";
        }


        /// <summary>
        /// Moves every drop-down item of Child into Parent starting at startpos and returns the
        /// index of the last inserted item. A Child without items is itself added at the end of
        /// Parent and 0 is returned; a null Child or a failed insert returns -1. Example: startpos
        /// 3 with two items inserts at 3 and 4 and returns 4.
        /// </summary>
        private int AddMenues(uint  startpos, ToolStripMenuItem Parent, ToolStripMenuItem Child)
        {
            
            if( Child != null)
            {
                if (Child.DropDownItems.Count == 0)
                {
                    Parent.DropDownItems.Add(Child);
                    return 0;
                }

                try
                {
                    int count = Child.DropDownItems.Count;
                    int analyticalpos = 0;
                    for (int i = 0; i < count; i++)
                    {
                        // Index 0 is read on every pass because inserting the item into Parent
                        // takes it out of Child, so the next item moves to the front; count is
                        // captured before the loop for the same reason.
                        ToolStripItem it = Child.DropDownItems[0];
                        analyticalpos = (int)startpos + i;
                        Parent.DropDownItems.Insert(analyticalpos, it);
                    }

                    return analyticalpos;
                }
                catch (System.Exception ex)
                {
                    // Items moved before the failure stay in Parent.
                    string msg = ex.Message;
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }



        /// <summary>
        /// Show the PlugIn Toot in MainForm
        /// </summary>
        /// <param name="Control"></param>
        private void ShowTool( System.Windows.Forms.UserControl Control )
        {
            // Toggles a plugin tool in the left panel: a control already there is taken down, and
            // any other control replaces whatever is shown. Callers close a tool by setting
            // Visible to false before calling; a visible control already present only loses its
            // status label.
            System.Windows.Forms.Control.ControlCollection ctrls = splitContainer.Panel1.Controls;

            // check if Control is in splitContainer
            if (ctrls.Contains(Control ))
            {

                try
                {
                    // hide any statusstrip items from the Tool
                    IToolPlugIn Plugin = (IToolPlugIn)Control;
                    // The cast throws for a control that is not an IToolPlugIn; the catch lets the
                    // removal below go on.
                    if (statusStrip.Items.Contains(Plugin.StatusLabel))
                    {
                        statusStrip.Items.Remove(Plugin.StatusLabel);
                    }
                }
                catch (System.Exception ex)
                {
                    var x = ex.Message;
                }
                // remove it frrom control panal only when we not want to show it
                if (Control.Visible == false)
                {
                    ctrls.Remove(Control);
                }

                // Collapsing an empty Panel1 gives the plugin control in Panel2 the full width
                // again.
                if (ctrls.Count == 0)
                {
                    splitContainer.Panel1Collapsed = true;
                }
                return;
            }

           // before we add the Control into splitContainer we delete all other controls

            if (ctrls.Count > 0)
            {
                // Controls already shown are hidden and detached before the new one is added.
                foreach( System.Windows.Forms.Control ct in ctrls)
                {
                    ct.Visible = false;
                    ctrls.Remove(ct);
                }
            }

            // Panel1Collapsed starts true in the designer, so the first tool shown opens the panel
            // at SplitterDistance 210.
            splitContainer.Panel1Collapsed = false;

            Control.Visible = true;
            Control.Dock = System.Windows.Forms.DockStyle.Fill;
            ctrls.Add(Control);
        }



        #region user action function

        private void symbolLeisteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem Item = symbolLeisteToolStripMenuItem;
            ToolStripContainer Bar = toolStripContainer;

            // Flips the check mark and shows or hides the top tool strip panel to match it.
            Item.Checked = !Item.Checked;
            Bar.TopToolStripPanel.Visible = Item.Checked;

        }

        private void statusleisteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem Item = statusleisteToolStripMenuItem;

            // Flips the check mark and shows or hides the status strip to match it.
            Item.Checked = !Item.Checked;
            statusStrip.Visible = Item.Checked;
        }

        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void webPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string WebString = _Os60Config.CompanyInfo.WebPage;

            if (string.IsNullOrEmpty(WebString))
                return;
            if (!WebString.StartsWith("http://"))
            {
                WebString = "http://" + WebString;
            }
            OpenInShell(WebString);
        }

        /// <summary>
        /// Opens a folder or web page with the desktop's opener. Mono on Linux no longer hands
        /// either to xdg-open itself; a folder that does not exist throws, as it does on Windows.
        /// </summary>
        private static Process OpenInShell(string Target)
        {
            // On any platform other than Unix the target goes straight to Process.Start, which
            // opens folders and web addresses through the shell.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return Process.Start(Target);
            }
            // Paths in this form are joined with backslashes, so they are turned into slashes
            // before reaching xdg-open.
            Target = Target.Replace('\\', '/');
            // Any target not starting with http must be an existing folder; the quotes keep a path
            // with spaces as one argument.
            if (!Target.StartsWith("http") && !Directory.Exists(Target))
            {
                throw new DirectoryNotFoundException(Target);
            }
            return Process.Start("xdg-open", "\"" + Target + "\"");
        }

        private void toolStripMenuItemAutoConnect_Click(object sender, EventArgs e)
        {
            // Turning Auto Connect off only clears the check and does not disconnect. Turning it
            // on connects at once, and a failed Connecting still leaves the check set.
            toolStripMenuItemAutoConnect.Checked = !toolStripMenuItemAutoConnect.Checked;
            // toggle connection if not connected yet
            if (toolStripMenuItemAutoConnect.Checked)
            {
                try
                {
                    os32Interface.Connecting();
                
                }
                catch (System.Exception ex)
                {
                    string msg = ex.Message;
                }
            }
            
        }

        private void toolStripMenuItemOffine_Click(object sender, EventArgs e)
        {
            // The item's text doubles as its state: "Offline", the designer value, means
            // connected, so a click disconnects and the item then offers "Online".
            if (toolStripMenuItemOffine.Text == "Offline")
            {
                os32Interface.DisConnecting();
                toolStripMenuItemOffine.Text = "Online";
            }
            else
            {
                os32Interface.Connecting();
                toolStripMenuItemOffine.Text = "Offline";
            }
        }

        #endregion

        #region private function

        /// <remarks>
        /// Helper function to extract the version number from the
        /// assembly (.exe) header.
        /// </remarks>
        private string GetOs32Version()
        {
            string Version = string.Empty; ;

            #region get the assembly version
            Assembly MyAssembly = Assembly.GetExecutingAssembly();
            string AssemblyVersion = MyAssembly.GetName().Version.ToString();



            // seek version info
            AssemblyTitleAttribute titleAttr = null;
            // The title attribute is found by comparing type names, and if several match, the last
            // one wins. Without one the title falls back to "OS 6.0", and the result has the form
            // "Title [a.b.c.d]".
            object[] attr = MyAssembly.GetCustomAttributes(false);
            foreach (object a in attr)
            {
                string ty = a.GetType().ToString();
                if (ty.Equals("System.Reflection.AssemblyTitleAttribute"))
                {
                    titleAttr = (AssemblyTitleAttribute)a;
                }
            }
            AssemblyName aName = MyAssembly.GetName();

            if (titleAttr == null)
            {
                Version = "OS 6.0";
            }
            else
            {
                Version = titleAttr.Title;
            }

            Version = Version + " [" + AssemblyVersion + "]";
            #endregion

            return Version;
        }

        private void GetOSInformation()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName aName = assembly.GetName();

            string AssemblyName = aName.Name;
            string AssemblyVersion = aName.Version.ToString();

            // Hands the executable assembly's simple name and four-part version to the plugin.
            os32Interface.SetOSInformation(AssemblyName, AssemblyVersion);
        }

        public void UpdateToolMenu(string  Unit)
        {
            // Calls from other threads are re-sent to the UI thread with Invoke, which blocks the
            // caller until the menu work is done.
            if (this.menuStrip.InvokeRequired)
            {
                this.Invoke(new Action<string>(UpdateToolMenu), new object[] { Unit });
            }
            else
            {
                // An empty unit rebuilds the whole Tools menu in this order: the download entry
                // and a separator, then a fresh ExternalToolHandler that re-reads the
                // ExternalTools folder, then its tool entries, then CheckUnitList with an empty
                // name.
                if (string.IsNullOrEmpty(Unit))
                {
                    toolStripMenuItemTools.DropDownItems.Clear();
                    // if the unitname is empty then we setup the Tools Menu new

                    DownloadExtenalTools DownLoadTool = _ExternalToolHandler.DownloadTools;
                    // DownloadTools comes from the handler in place before the one created below;
                    // it needs a new menu item because Clear dropped the old one.
                    DownLoadTool.MenuItem = new ToolStripMenuItem(DownLoadTool.MenuEntry);
                    // install some event functions
                    DownLoadTool.EnabledChanged += ChildMenuEnabledChanged;
                    DownLoadTool.VisibleChanged += ChildMenuVisibleChanged;
                    DownLoadTool.PreStart = new Func<string, ExternalTool, bool>(PreStartUpdate);
                    DownLoadTool.PostStart = new Func<string, ExternalTool, bool>(PostStart);
                    DownLoadTool.Plugin = os32Interface.OSPlugIn;

                    toolStripMenuItemTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DownLoadTool.MenuItem, new ToolStripSeparator() });

                    // Replacing the handler re-reads the tool definitions, so tools added to the
                    // folder since startup appear in the menu.
                    _ExternalToolHandler = new ExternalToolHandler(toolStripMenuItemTools, _os60ExternalTools.FullName);


                    if (_ExternalToolHandler.ExternalToolList.Tools.Values.Count != 0)
                    {
                        foreach (ExternalTool Tool in _ExternalToolHandler.ExternalToolList.Tools.Values)
                        {
                            // Unlike InitData, these items are added without first being set
                            // hidden and disabled.
                            Tool.MenuItem = new ToolStripMenuItem(Tool.MenuEntry);
                            Tool.PreStart = new Func<string, ExternalTool, bool>(PreStart);
                            Tool.PostStart = new Func<string, ExternalTool, bool>(PostStart);
                            Tool.Plugin = os32Interface.OSPlugIn;
                            Tool.GetArgumentString = new Func<string, string>(GetArgumentString);

                            // install some event functions
                            Tool.VisibleChanged += ChildMenuVisibleChanged;
                            Tool.EnabledChanged += ChildMenuEnabledChanged;

                            toolStripMenuItemTools.DropDownItems.Add(Tool.MenuItem);
                        }
                    }
                    _ExternalToolHandler.CheckUnitList("");
                }
                else
                {
                    // A named unit only re-evaluates the existing entries, through CheckUnitList
                    // on the handler and, when LoadDownLoadTool has set it, on the separate
                    // download tool.
                    if ( _ExternalToolHandler != null)
                    {
                        _ExternalToolHandler.CheckUnitList(Unit);
                    }
                    
                    if( _DownloadTool != null)
                    {
                        _DownloadTool.CheckUnitList(Unit);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the launch arguments from tag tokens in the tool's configured arguments. Each
        /// space-separated token containing /COMPORT, /SETTINGS, /UNITID, /PROGRAM or /RESTART, in
        /// any case, becomes token=value followed by a space; other tokens are dropped. Example:
        /// with CurrentSetting "COM3:9600,8N1", "/comport /settings" gives "/comport=COM3
        /// /settings=9600;8N1 ".
        /// </summary>
        private string GetArgumentString(string Arguments)
        {
            string Args = "";
            // change Tag "/COMPORT" Tag into this com port
            if (Arguments.Length > 0)
            {
                // Consecutive spaces give empty tokens, which match no tag and add nothing; an
                // empty argument string returns an empty result.
                string[] Argums = Arguments.Split(' ');
                for( int i = 0; i < Argums.Length; i++)
                {
                    if (Argums[i].ToUpper().Contains("/COMPORT"))
                    {
                        Args += Argums[i] + "=" + GetComPort() + " ";
                    }
                    if (Argums[i].ToUpper().Contains("/SETTINGS"))
                    {
                        Args += Argums[i] + "=" + GetSettings() + " ";
                    }
                    if (Argums[i].ToUpper().Contains("/UNITID"))
                    {
                        Args += Argums[i] + "=" + GetUnitId() + " ";
                    }
                    if (Argums[i].ToUpper().Contains("/PROGRAM"))
                    {
                        Args += Argums[i] + "=" + GetFullPath() + " ";
                    }
                    if (Argums[i].ToUpper().Contains("/RESTART"))
                    {
                        Args += Argums[i] + "=" + "true" + " ";
                    }
                }
            }
            return Args;
        }

        /// <summary>
        /// Used for the updater, whose fixed arguments need no tag substitution.
        /// </summary>
        private string GetArgumentStringDummy(string Arguments)
        {
            return Arguments;
        }

        /// <summary>
        /// Value for /PROGRAM: the running executable's path, or empty if reading it throws.
        /// </summary>
        private string GetFullPath()
        {
            try
            {
                string fname = Application.ExecutablePath;
                return fname;
            }
            catch (System.Exception )
            {
                return "";
            }
        }

        private string GetUnitId()
        {
            // Value for /UNITID: the Name of the plugin's Os32Wrapper.
            return os32Interface.OSPlugIn.Os32Wrapper.Name;
        }
        /// <summary>
        /// Value for /COMPORT: the text before the first colon of the device setting, trimmed. A
        /// setting without a colon is returned whole. Example: "COM3 : 9600,8N1" gives "COM3".
        /// </summary>
        private string GetComPort()
        {
            string Port = os32Interface.OSPlugIn.Device.CurrentSetting;
            string[] temp = Port.Split(':');
            return temp[0].Trim();
        }

        /// <summary>
        /// Returns the part after the first colon in the tools' form "baudrate;setting" (the
        /// device shows it as "baudrate,setting"); a setting without a colon makes the index throw.
        /// </summary>
        private string GetSettings()
        {
            string Port = os32Interface.OSPlugIn.Device.CurrentSetting;
            string[] temp = Port.Split(':');
            return temp[1].Trim().Replace(',', ';');
        }

        /// <summary>
        /// Looks up a status item by its Name key and returns its text, or an empty string when no
        /// item has that name.
        /// </summary>
        private string GetStatusStripValue(string Name)
        {
            string Val = "";
            if (statusStrip.Items.ContainsKey(Name))
            {
                ToolStripItem item = statusStrip.Items[Name];
                Val = item.Text;
            }
            return Val;
        }

        /// <summary>
        /// Reads the tool's comma-separated PreCondition, trimmed and case-insensitive. DISABLE
        /// disables the whole form, DISCONNECTING hands the tool to the plugin through
        /// PreStartExternalTool, and other words are ignored. Example: "Disconnecting, disable"
        /// does both. The result is always true.
        /// </summary>
        private bool PreStart(string Info, ExternalTool Tool)
        {
            bool Disconnect = false;
            bool Disable = false;
            string PreCond = Tool.PreCondition;
            if (PreCond.Length > 0)
            {
                string[] Conds = PreCond.Split(',');
                for (int i = 0; i < Conds.Length; i++)
                {
                    switch (Conds[i].ToUpper().Trim())
                    {
                        case "DISCONNECTING":
                            Disconnect = true;
                            break;

                        case "DISABLE":
                            Disable = true;
                            break;

                    }
                }

                // Disabling comes before the plugin's disconnect, whatever order the words appear
                // in.
                if (Disable)
                {
                    EnableMy(false);
                }

                if (Disconnect)
                {
                    os32Interface.PreStartExternalTool(Tool);
                }
            }
            return true;
        }


        /// <summary>
        /// Applies the tool's PostCondition: an ENABLE word re-enables the form that PreStart
        /// disabled. Words are upper-cased but not trimmed, so "x, enable" leaves " ENABLE"
        /// unmatched; the word must be written without surrounding spaces. Always returns true.
        /// </summary>
        private bool PostStart(string Info, ExternalTool Tool)
        {
            string PreCond = Tool.PostCondition;
            if (PreCond.Length > 0)
            {
                string[] Conds = PreCond.Split(',');
                for (int i = 0; i < Conds.Length; i++)
                {
                    switch (Conds[i].ToUpper())
                    {
                        case "ENABLE":
                            EnableMy(true);
                            break;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// PostStart hook of the download tool set up in LoadDownLoadTool. It clears the loaded
        /// tool list, points the handler back at the ExternalTools folder, reloads the download
        /// tool's configuration, and then applies the usual post conditions.
        /// </summary>
        private bool PostDownloadTool(string Info, ExternalTool Tool)
        {
            _ExternalToolHandler.ExternalToolList.Clear();
            _ExternalToolHandler.ParentDirectory = _os60ExternalTools.FullName;
            LoadExternalTools();

            return PostStart(Info, Tool);
        }

        private void ChildMenuVisibleChanged(object sender, VisibleEventArgs e)
        {
            // Only a sender whose exact type is ToolStripMenuItem is handled, and an item not yet
            // placed in a strip (no Owner) is left alone.
            if (sender.GetType().Name.Equals("ToolStripMenuItem"))
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                ToolStrip Owner = menu.Owner;

                if (Owner == null)
                    return;

                // Tools may raise this off the UI thread, so the call is repeated on the owner
                // strip's thread with the same arguments before the item's Visible is set.
                if (Owner.InvokeRequired)
                {
                    Owner.Invoke(new Action<object, VisibleEventArgs>(ChildMenuVisibleChanged), new object[] { sender, e });
                }
                else
                {
                    menu.Visible = e.Visible;
                }
            }
        }

        private void ChildMenuEnabledChanged(object sender, EnabledEventArgs e)
        {
            // Same pattern as ChildMenuVisibleChanged, applied to the Enabled state of the menu
            // item.
            if (sender.GetType().Name.Equals("ToolStripMenuItem"))
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                ToolStrip Owner = menu.Owner;

                if (Owner == null)
                    return;

                if (Owner.InvokeRequired)
                {
                    Owner.Invoke(new Action<object, EnabledEventArgs>(ChildMenuEnabledChanged), new object[] { sender, e });
                }
                else
                {
                    menu.Enabled = e.Enabled;
                }
            }
        }

        /// <summary>
        /// Enables or disables the whole form from any thread; this is how PreStart, PreStartUpdate
        /// and PostStart lock and unlock the window around a tool run. Errors while setting Enabled
        /// are swallowed.
        /// </summary>
        private void EnableMy(bool Enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(EnableMy), new object[] { Enable });
            }
            else
            {
                try
                {
                    this.Enabled = Enable;
                }
                catch (System.Exception ex)
                {
                    string msg = ex.Message;
                }
            }
        }

        /// <summary>
        /// Variant of PreStart for the updater and download tools. Conditions are parsed the same
        /// way, but DISCONNECTING is routed by tool type, checked in the order UpdateTool,
        /// DownloadExtenalTools, then any other ExternalTool; the first match wins.
        /// </summary>
        private bool PreStartUpdate(string Info, ExternalTool Tool)
        {
            bool Disconnect = false;
            bool Disable = false;
            string PreCond = Tool.PreCondition;
            if (PreCond.Length > 0)
            {
                string[] Conds = PreCond.Split(',');
                for (int i = 0; i < Conds.Length; i++)
                {
                    switch (Conds[i].ToUpper().Trim())
                    {
                        case "DISCONNECTING":
                            Disconnect = true;
                            break;

                        case "DISABLE":
                            Disable = true;
                            break;

                    }
                }

                if (Disable)
                {
                    EnableMy(false);
                }
                if (Disconnect)
                {
                    if (Tool is UpdateTool)
                    {
                        os32Interface.PreStartUpdateTool(Tool);
                    }
                    else if (Tool is DownloadExtenalTools)
                    {
                        os32Interface.PreStartDownloadExternalTool(Tool);
                    }
                    else
                    {
                        os32Interface.PreStartExternalTool(Tool);
                    }
                }
            }
            return true;
        }





        /// <summary>
        /// Same post conditions as PostStart: an untrimmed ENABLE word re-enables the form.
        /// </summary>
        private bool PostStartUpdate(string Info, ExternalTool Tool)
        {
            string PreCond = Tool.PostCondition;
            if (PreCond.Length > 0)
            {
                string[] Conds = PreCond.Split(',');
                for (int i = 0; i < Conds.Length; i++)
                {
                    switch (Conds[i].ToUpper())
                    {
                        case "ENABLE":
                            EnableMy(true);
                            break;
                    }
                }
            }
            return true;
        }

        #endregion
        #region update Function
        private void updateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string Prompt1 = "";
            string Prompt2 = "";
            // The plugin state decides whether the update may start. Parameter, Alarm, Info,
            // PowerUp and Setup go on without asking; Offline shows a wait notice and stops;
            // Unknown starts only after a Yes. A state not listed here falls through and also
            // starts.
            switch (os32Interface.OSPlugIn.State)
            {
                case eOs32States.Parameter:
                case eOs32States.Alarm:
                case eOs32States.Info:
                case eOs32States.PowerUp:
                case eOs32States.Setup:

                    break;

                case eOs32States.Offline:
                    Prompt1 = "Update of the OS 6.0 documentation";
                    Prompt2 = "Please wait until all parameter was download from the unit ... \n";
                    UserMessageBox(Prompt2, Prompt1, MessageBoxButtons.OK);
                    return;

                case eOs32States.Unknown:
                    Prompt1 = "Warning: Update of OS 6.0 documentation";
                    Prompt2 = "During the update no parameter values are saved and thus YOU WILL LOSE all unsaved data.\n";
                    Prompt2 += "\n";
                    Prompt2 += "For starting of the documentation update press the yes-Button, please.\n";
                    Prompt2 += "For stopping of the documentation update press the no-Button, please.\n";
                    if (UserMessageBox(Prompt2, Prompt1) != System.Windows.Forms.DialogResult.Yes)
                       return;
                    break;
            }
            // A new update window is created on each click, with this form as its owner.
            _Update = new frmUpdate(this);

            // The updater receives the configured update URL, the executable's folder and the
            // configured Os60 directory.
            _Update.InitConfigParameterList( _Os60Config.CompanyInfo.UpdateUrl, new DirectoryInfo ( new FileInfo(Application.ExecutablePath).Directory.FullName) , _Os60Config.Os60Directory);
            // We need unload the monitor service for client transmitter sc, ba, ws and pc
            os32Interface.DisConnecting();
            // for client sc we must hand over information if app run as safety app or not
            _Update.UpdateIsSafety(_IsSafety);
            _Update.SetUpdateConfiguration(eUpdateConfiguration.eDocumentenUpdate);
            _Update.Show(this);
            // The main form is hidden rather than closed while the owned update window is shown.
            this.Visible = false;
        }

        private void changeLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens ChangeLog.txt from the executable's folder in notepad.exe; nothing happens
            // when the file is missing.
            string pattern = "ChangeLog.txt";
            string AppDirectory = Application.ExecutablePath;
            FileInfo fileInfo = new FileInfo(AppDirectory);
            AppDirectory = fileInfo.Directory + "\\" + pattern;

           
            FileInfo fileInfoChangeLog = new FileInfo( AppDirectory);

            if (fileInfoChangeLog.Exists)
            {
                Process myProcess = new Process();

                myProcess.StartInfo.FileName = "notepad.exe";
                myProcess.StartInfo.Arguments = AppDirectory; 
                myProcess.Start();
            }
        }


        #endregion

        #region external tools

        /// <summary>
        /// Prepares a separate download tool from DownloadTool\Os60_ExternalTool.xml next to the
        /// executable and binds it to the Download Tool menu entry. Without the folder the entry is
        /// hidden and disabled; with the folder but no file it is only disabled.
        /// </summary>
        private void LoadDownLoadTool()
        {
            FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
            DirectoryInfo DownToolDir = new DirectoryInfo(fileInfo.DirectoryName + "\\DownloadTool");

            if (!DownToolDir.Exists)
            {
                // no download tool presented 
                checkUpdatesToolStripMenuItem.Enabled = false;
                checkUpdatesToolStripMenuItem.Visible = false;
            }
            else
            {
                FileInfo fileInfoConf = new FileInfo(DownToolDir.FullName + "\\Os60_ExternalTool.xml");
                if (!fileInfoConf.Exists)
                {
                    checkUpdatesToolStripMenuItem.Enabled = false;
                }
                else
                {
                    _DownloadTool = new ExternalTool();
                    _DownloadTool.ConfigFile = fileInfoConf.FullName;

                    _DownloadTool.MenuItem = checkUpdatesToolStripMenuItem;
                    _DownloadTool.PreStart = new Func<string, ExternalTool, bool>(PreStart);
                    // PostDownloadTool reloads this tool's configuration after it has run.
                    _DownloadTool.PostStart = new Func<string, ExternalTool, bool>(PostDownloadTool);
                    _DownloadTool.GetArgumentString = new Func<string, string>(GetArgumentString);
                    _DownloadTool.Plugin = os32Interface.OSPlugIn;
                    // install some event functions
                    _DownloadTool.EnabledChanged += ChildMenuEnabledChanged;
                    _DownloadTool.VisibleChanged += ChildMenuVisibleChanged;
                }
            }
        }



        /// <summary>
        /// Re-applies the download tool after it has run. When the folder and the configuration
        /// file exist, the configuration is re-read and the entry is shown and enabled; otherwise
        /// it is only enabled. It reads _DownloadTool directly, so it must run only after
        /// LoadDownLoadTool created it, as it does when reached through PostDownloadTool.
        /// </summary>
        private void LoadExternalTools()
        {
            FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
            DirectoryInfo DownToolDir = new DirectoryInfo(fileInfo.DirectoryName + "\\DownloadTool");

            if (!DownToolDir.Exists)
            {
                _DownloadTool.Enabled = true;
            }
            else
            {
                FileInfo fileInfoConf = new FileInfo(DownToolDir.FullName + "\\Os60_ExternalTool.xml");
                if (!fileInfoConf.Exists)
                {
                    _DownloadTool.Enabled = true;
                }
                else
                {
                    _DownloadTool.ConfigFile = fileInfoConf.FullName;

                    _DownloadTool.Visible = true;
                    _DownloadTool.Enabled = true;
                    
                }
            }
        }



        #endregion
       
        private void hilfeAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens Os60\Data\Docs in the user's folder; any failure, including a missing folder,
            // shows a warning that points to Update Documents.
            string adir =  _os60Directory + "\\Data\\Docs";
            try
            {
                Process myProcess;
                myProcess = OpenInShell(adir);
            }
            catch(System.Exception ex)
            {
                string msg = ex.Message;
                string Prompt = "Could not open the directory of the user documentation.\n";
                Prompt += "Please update the Documentation via menu >Update Documents<.\n";
                Prompt += "The directory of user documentation is automatically generated.";
                string Title = "Warning";
                MessageBox.Show(Prompt, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Raised by the plugin, possibly during the constructor's connect; forwarded to
        /// UpdateIsSafety, which moves the work to the UI thread.
        /// </summary>
        private void os32Interface_SafetyUnitChanged(object sender, IsActiveEventArgs arg)
        {

            UpdateIsSafety(arg.Value);
        }


        /// <summary>
        /// Stores the safety flag on the UI thread; both update handlers later pass it on to
        /// frmUpdate.
        /// </summary>
        public void UpdateIsSafety(bool IsSafety)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(UpdateIsSafety), new object[] { IsSafety });
            }
            else
            {
                _IsSafety = IsSafety;
                if (_IsSafety)
                {
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Appends separator6 and Update Documents to Help after Show help and Web Page; it runs
        /// before InitData, which adds the updater entry after them.
        /// </summary>
        private void Init()
        {
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                               this.toolStripSeparator6,
                                                                                                               this.updateToolStripMenuItem});
        }

        /// <summary>
        /// Yes/No warning owned by this form. If showing it throws, the error message is shown in
        /// an unowned box with the same buttons, and that box's answer is returned instead.
        /// </summary>
        private DialogResult UserMessageBox(string msg, string caption)
        {
            DialogResult DlgRes = DialogResult.Abort;
            MessageBoxButtons buttons;
            buttons = MessageBoxButtons.YesNo;

            try
            {
                DlgRes = MessageBox.Show(this, msg, caption, buttons, MessageBoxIcon.Warning);
            }
            catch (System.Exception ex)
            {
                DlgRes = MessageBox.Show(ex.Message, "Source = " + ex.Source, buttons, MessageBoxIcon.Warning);
            }
            return DlgRes;
        }
        /// <summary>
        /// Same as the Yes/No overload, but with caller-chosen buttons; the Offline branches use
        /// OK.
        /// </summary>
        private DialogResult UserMessageBox(string msg, string caption, MessageBoxButtons buttons)
        {
            DialogResult DlgRes = DialogResult.Abort;
            try
            {
                DlgRes = MessageBox.Show(this, msg, caption, buttons, MessageBoxIcon.Warning);
            }
            catch (System.Exception ex)
            {
                DlgRes = MessageBox.Show(ex.Message, "Source = " + ex.Source, buttons, MessageBoxIcon.Warning);
            }
            return DlgRes;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Same flow as updateToolStripMenuItem_Click, except that the samples update is selected
        /// instead of the documentation update.
        /// </summary>
        private void updateSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string Prompt1 = "";
            string Prompt2 = "";
            switch (os32Interface.OSPlugIn.State)
            {
                case eOs32States.Parameter:
                case eOs32States.Alarm:
                case eOs32States.Info:
                case eOs32States.PowerUp:
                case eOs32States.Setup:
                    break;

                case eOs32States.Offline:
                    Prompt1 = "Update of the OS 6.0 samples";
                    Prompt2 = "Please wait until all parameter was download from the unit ... \n";
                    UserMessageBox(Prompt2, Prompt1, MessageBoxButtons.OK);
                    return;

                case eOs32States.Unknown:
                    Prompt1 = "Warning: Update of OS 6.0 samples";
                    Prompt2 = "During the update no parameter values are saved and thus YOU WILL LOSE all unsaved data.\n";
                    Prompt2 += "\n";
                    Prompt2 += "For starting of the samples update press the yes-Button, please.\n";
                    Prompt2 += "For stopping of the samples update press the no-Button, please.\n";
                    if (UserMessageBox(Prompt2, Prompt1) != System.Windows.Forms.DialogResult.Yes)
                        return;
                    break;
            }
            _Update = new frmUpdate(this);

            _Update.InitConfigParameterList(_Os60Config.CompanyInfo.UpdateUrl, new DirectoryInfo(new FileInfo(Application.ExecutablePath).Directory.FullName), _Os60Config.Os60Directory);
            // We need unload the monitor service for client transmitter sc, ba, ws and pc
            os32Interface.DisConnecting();
            // for client sc we must hand over information if app run as safety app or not
            _Update.UpdateIsSafety(_IsSafety);
            _Update.SetUpdateConfiguration(eUpdateConfiguration.eSamplesUpdate);
            _Update.Show(this);
            this.Visible = false;
        }

        private void showSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens Os60\Data\Samples; on any failure a warning suggests Update Documents.
            // CheckOs60Directories does not create Data or its subfolders.
            string AppDirectory = _os60Directory + "\\Data\\Samples";
            try
            {
                Process myProcess;
                myProcess = OpenInShell(AppDirectory);
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                string Prompt = "Could not open the sample directory.\n";
                Prompt += "Please update the Documentation via menu >Update Documents<.\n";
                Prompt += "The directory of user documentation is automatically generated.";
                string Title = "Warning";
                MessageBox.Show(Prompt, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
