/*
 * Drives an update window that compares a server's file list with a local target folder and copies
 * newer files into it. A caller runs InitConfigParameterList and then SetUpdateConfiguration,
 * which builds the Updater and the target data and fills the Target list from the local file list.
 * Check for Update downloads the server file list into a working folder, reads it into the Source
 * list, and starts the checking worker to probe each file. When that worker completes, entries
 * missing from the server or not younger than the target are dropped. The download worker then
 * fetches the remaining files one at a time, waiting on a flag set by download events, and moves
 * each into the target folder. Worker threads reach the controls only through the Invoke-based
 * Async helpers.
 */
namespace melleria.Update
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using melleria.Threading;

    /// <summary>
    /// Main class of the update view
    /// User interface for update the Os60 help documents and the monitor files
    /// </summary>
    public partial class frmUpdate : Form
    {
        #region PrivateClassen

        /// <summary>
        /// Is used by the UpdateConfigParameterList for creating a update configuration
        /// </summary>
        public class UpdateConfigParameter
        {
            #region Private Value

            /// <summary>
            /// Defaults are replaced by the constructor's arguments, which is the only way to set
            /// these fields, so every instance is read-only after construction.
            /// </summary>
            private eUpdateConfiguration _Configuration = eUpdateConfiguration.eDocumentenUpdate;
            private string _Name = "Docs";
            private string _HeadLine = "Update OS 6.0 documentation";
            private Uri _SourceUrl = null;
            private DirectoryInfo _WorkingDir = null;
            private FileInfo _TargetFile = null;

            #endregion Private Value

            #region Public Property

            /// <summary>
            /// The update configuration
            /// </summary>
            public eUpdateConfiguration Configuration { get { return _Configuration; } }

            /// <summary>
            /// The Name of the update configuration
            /// </summary>
            public string Name { get { return _Name; } }
            
            /// <summary>
            /// The information text for the user interface
            /// </summary>
            public string HeadLine { get { return _HeadLine; } }

            /// <summary>
            /// Source directory url
            /// </summary>
            public Uri SourceUrl { get { return _SourceUrl; } }

            /// <summary>
            /// Working directory for the temporary file
            /// </summary>
            public DirectoryInfo WorkingDir { get { return _WorkingDir; } }

            /// <summary>
            /// Target File with path
            /// </summary>
            public FileInfo TargetFile { get { return _TargetFile; } }

            #endregion Public Property

            #region Constructor

             /// <summary>
             /// Stores each argument unchanged; none is checked for null, so a null SourceUrl or
             /// TargetFile surfaces later, when the form builds its Updater or touches
             /// TargetFile.Directory.
             /// </summary>
             public UpdateConfigParameter(eUpdateConfiguration Configuration, string Name, string HeadLine, Uri SourceUrl, DirectoryInfo WorkingDir, FileInfo TargetFile)
            {
                _Configuration = Configuration;
                _Name = Name;
                _HeadLine = HeadLine;
                _SourceUrl = SourceUrl;
                _WorkingDir = WorkingDir;
                _TargetFile = TargetFile;
            }

            #endregion Constructor
        }

        /// <summary>
        /// the update configuration destionary with the all update configuration
        /// </summary>
        public class UpdateConfigParameterList
        {
            #region PrivateVariable

            /// <summary>
            /// The three roots are kept only so AddNewConfigurationen can derive each entry's
            /// paths; they stay null when the constructor returns early.
            /// </summary>
            private Uri _RootSourceUrl = null;
            private DirectoryInfo _ApplicationDir = null;
            private DirectoryInfo _RootTargetDir = null;
            /// <summary>
            /// Keyed by configuration value, so each eUpdateConfiguration can appear once; a second
            /// Add with the same key would throw.
            /// </summary>
            private Dictionary<eUpdateConfiguration, UpdateConfigParameter> _Configurationen = new Dictionary<eUpdateConfiguration, UpdateConfigParameter>();

            #endregion PrivateVariable

            #region Properties

            /// <summary>
            /// all update configurationen 
            /// </summary>
            public Dictionary<eUpdateConfiguration, UpdateConfigParameter> Configurationen { get { return _Configurationen; } }

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Builds the fixed set of configurations from three roots; any null root makes the
            /// constructor return with an empty dictionary, and SetUpdateConfiguration then finds
            /// no key and does nothing.
            /// </summary>
            public UpdateConfigParameterList(Uri RootSourceUrl, DirectoryInfo ApplicationDir, DirectoryInfo RootTargetDir)
            {
                if (RootSourceUrl == null)
                {
                    return;
                }

                if (ApplicationDir == null)
                {
                    return;
                }

                if (RootTargetDir == null)
                {
                    return;
                }

                _RootSourceUrl = RootSourceUrl;
                _ApplicationDir = ApplicationDir;
                _RootTargetDir = RootTargetDir;

                // Two entries are registered, documentation and samples; each gets its file list
                // under Data/<Parentdirname>/ on both the server and the local side.
                AddNewConfigurationen(eUpdateConfiguration.eDocumentenUpdate, "Docs", "Update OS 6.0 documentation", "Os60FileListDocs.xml", "Docs");
                AddNewConfigurationen(eUpdateConfiguration.eSamplesUpdate, "Samples", "Update OS 6.0 Samples", "Os60FileListSamples.xml", "Samples");
            }
            #endregion Constructors

            #region PubicMethode

            #endregion PubicMethode

            #region PrivateMethode

            /// <summary>
            /// Derives the three locations of one configuration from the stored roots and adds it
            /// to the dictionary, so it relies on the constructor having set all roots first.
            /// </summary>
            private void AddNewConfigurationen(eUpdateConfiguration Configuration, string Name, string HeadLine, string Filelistname, string Parentdirname)
            {
                Uri SourceUrl = null;
                // The slash test keeps exactly one separator between root and path: a root ending
                // in "/" gets "Data/Docs/Os60FileListDocs.xml" appended, otherwise
                // "/Data/Docs/Os60FileListDocs.xml", giving the same address in both cases.
                if (_RootSourceUrl.AbsoluteUri.EndsWith("/"))
                {
                    SourceUrl = new Uri(_RootSourceUrl + ("Data/" + Parentdirname + "/" + Filelistname));
                }
                else
                {
                    SourceUrl = new Uri(_RootSourceUrl + ("/Data/" + Parentdirname + "/" + Filelistname));
                }

                // Every configuration shares the same Working folder under the application
                // directory, which ClearOldWorkingData empties before each check.
                DirectoryInfo WorkingDir = new DirectoryInfo(_ApplicationDir.FullName + "\\Working");
                // The local file list lives at the target root plus
                // \Data\<Parentdirname>\<Filelistname>; its directory is what
                // SetUpdateConfiguration creates and what downloaded files are copied into.
                FileInfo TargetFile = new FileInfo(_RootTargetDir + "\\Data\\" + Parentdirname + "\\" + Filelistname);
               _Configurationen.Add(Configuration, new UpdateConfigParameter(Configuration, Name, HeadLine, SourceUrl, WorkingDir, TargetFile));           
            }

            #endregion PrivateMethode
        }

        #endregion PrivateClassen

        #region Enum

        /// <summary>
        /// Type ot the Download information
        /// </summary>
        internal enum eDownloadInfoType
        {
            /// <summary>
            /// Download error
            /// </summary>
            eIsError = -1,

            /// <summary>
            /// no specification
            /// </summary>
            eIsDummy = 0,

            /// <summary>
            /// This are normal infos
            /// </summary>
            eIsInfo = 1
        }

        /// <summary>
        /// Type of download
        /// </summary>
        internal enum eDownloadType
        {
            /// <summary>
            /// A single file
            /// </summary>
            eSingleFile = 0,

            /// <summary>
            /// Only the new files
            /// </summary>
            eNewerFiles = 1,

            /// <summary>
            /// only the selectet files
            /// </summary>
            eSelectFiles = 2,

            /// <summary>
            /// all files
            /// </summary>
            eAllFiles = 3
        }

        /// <summary>
        /// states of the update
        /// </summary>
        public enum eUpdateState
        {
            /// <summary>
            /// The states run from checking to download to restart; the field holding them is
            /// written only through StateMashine in this form.
            /// </summary>
            Error = -1,
            eReadyForChecking = 0,
            eChecking = 1,
            eReadyForDownload = 2,
            eDownload = 3,
            eReadyForRestart = 4
        }

        #endregion Enum

        #region Privateclassen

        /// <summary>
        /// Is used for the transfer of the function call
        /// </summary>
        internal class DownloadStartObjekt
        {
            #region Value
            #endregion Value

            #region Properties

            /// <summary>
            /// type of the download
            /// </summary>
            public eDownloadType DownloadType { get { return _DownloadType; } }

            /// <summary>
            /// Object of the download
            /// </summary>
            public object DownloadObject { get { return _DownloadObject; } }
            #endregion

            #region Private Value

            /// <summary>
            /// Thread_Download switches on this value; the object carried alongside it is passed as
            /// null by every caller here.
            /// </summary>
            private eDownloadType _DownloadType = eDownloadType.eSingleFile;
            private object _DownloadObject = null;

            #endregion Private Value

            #region Constructor
            public DownloadStartObjekt(eDownloadType DownloadType, object DownloadObject)
            {
                _DownloadType = DownloadType;
                _DownloadObject = DownloadObject;
            }
            #endregion

            #region public Method
            #endregion

            #region private Method
            #endregion
        }

        /// <summary>
        /// Is used for the transfer Check information
        /// </summary>
        internal class CheckInfo
        {
            #region Value
            #endregion Value

            #region Properties
            /// <summary>
            /// The File Entry of the Data List
            /// </summary>
            public FileEntryDataWeb File { get { return _File; } }

            /// <summary>
            /// true when the file exist on the server
            /// </summary>
            public bool Exist { get { return _Exist; } }

            #endregion

            #region Private Value

            /// <summary>
            /// CheckInfo is the payload the checking worker sends through ReportProgress; the
            /// progress handler reads File.Tag to find the row to mark and Exist to choose the
            /// icon.
            /// </summary>
            private  FileEntryDataWeb _File = null;
            private bool _Exist = false;

            #endregion Private Value

            #region Constructor
            public CheckInfo()
            {

            }
            public CheckInfo(FileEntryDataWeb File, bool Exist)
            {
                _File = File;
                _Exist = Exist;
            }
            #endregion

            #region public Method
            #endregion

            #region private Method
            #endregion

        }

        /// <summary>
        /// Is used for the transfer output information
        /// </summary>
        internal class DownloadInfo : CheckInfo
        {

            #region ownValue
            #endregion Value

            #region ownProperties
            /// <summary>
            /// The message text
            /// </summary>
            public string Message { get { return _Message; } }

            /// <summary>
            /// Type of downloadInformation
            /// </summary>
            public eDownloadInfoType eInfoType { get { return _eInfoType; } }

            #endregion

            #region ownPrivate Value

            /// <summary>
            /// Both non-default constructors set the type to eIsInfo; the download progress path
            /// stores the percentage string here.
            /// </summary>
            string _Message ="";
            eDownloadInfoType _eInfoType = eDownloadInfoType.eIsDummy;

            #endregion Private Value

            #region ownConstructor
            public DownloadInfo()
            {

            }
            /// <summary>
            /// Used for plain text messages without a file; File stays null from the base default
            /// constructor, so such an instance would fail in _BgWDownload_ProgressChanged, which
            /// reads File.Tag.
            /// </summary>
            public DownloadInfo(string Message)
            {
                _Message = Message;
                _eInfoType = eDownloadInfoType.eIsInfo;
            }
            /// <summary>
            /// The download progress handler uses this form, passing the file whose row should show
            /// the percentage.
            /// </summary>
            public DownloadInfo(FileEntryDataWeb File, bool Exist, string Message, eDownloadInfoType InfoType)
                : base(File, Exist)
            {
                _Message = Message;
                _eInfoType = eDownloadInfoType.eIsInfo;
            }
            #endregion

            #region ownPublic Method
            #endregion

            #region ownPrivate Method
            #endregion

        }
                        
        #endregion Privateclassen

        #region ownValue

        /// <summary>
        /// Server-side file list, rebuilt on each check by InitFileListDownload and read by the
        /// checking and download workers.
        /// </summary>
        private UpdateDataWeb _ConsumerSourceData = null;
        /// <summary>
        /// Local file list for the target folder, built in SetUpdateConfiguration; the download
        /// worker adds and removes entries and persists it with WriteXml.
        /// </summary>
        private UpdateData _ConsumerTargetData = null;
        /// <summary>
        /// Holds the "n new documents" line so the download worker can rewrite the count after each
        /// file.
        /// </summary>
        private ListViewItem _DowloadInfoItem = null;
        /// <summary>
        /// Created per configuration; supplies the source file list address, the working folder and
        /// the connection test used by the check button.
        /// </summary>
        private Updater _UpdaterTool = null;

        private eUpdateConfiguration _UpdateConfiguration = eUpdateConfiguration.eDocumentenUpdate;
        
        private Uri _Url = null;
        private DirectoryInfo _TargetDir = null;
        
        private UpdateConfigParameter _Configuration = null;  

        /// <summary>
        /// Starts at eReadyForDownload and changes only through StateMashine.
        /// </summary>
        private eUpdateState _State = eUpdateState.eReadyForDownload;       
        private bool _IsSafety   = false;

        /// <summary>
        /// The checking worker probes each listed file on the server; the check, restart and cancel
        /// paths test IsBusy on it before acting.
        /// </summary>
        private BgW _BgWChecking = null;
        /// <summary>
        /// Shared cursor row: during the file list download it is the status line in the info list,
        /// during file downloads it is the Source row of the file in progress, and the progress
        /// handlers write through it.
        /// </summary>
        private ListViewItem _ListViewItem = null;
        private BgW _BgWDownload = null;
        /// <summary>
        /// Set true before each file download and cleared by DownloadEnd or a terminal progress
        /// state; the download worker polls it every 10 ms to serialise downloads.
        /// </summary>
        private bool _IsdownLoading = false;
        /// <summary>
        /// Reset before each file in the newer and selected paths and set by the error handler, so
        /// a failed file is skipped instead of copied.
        /// </summary>
        private bool _IsDownloadFailed = false;
        /// <summary>
        /// Lock object taken whenever an event handler clears _IsdownLoading.
        /// </summary>
        private object _Mutex = new object();
        /// <summary>
        /// Stays null until InitConfigParameterList runs; the public SetUpdateConfiguration does
        /// nothing while it is null.
        /// </summary>
        private UpdateConfigParameterList _ConfigParameterList = null;
        #endregion ownValue

        #region Properties

        [System.ComponentModel.BrowsableAttribute(false)]
        public StatusStrip StatusStripMain
        {
            get
            {
                // Always returns null, so callers get no access to the form's own status strip
                // through this property.
                return null;
            }
        }

        [System.ComponentModel.BrowsableAttribute(false)]
        public ToolStrip ToolStripMain
        {
            get
            {
                return null;
            }
        }

        public eUpdateConfiguration Configuration
        {
            set
            {
                _UpdateConfiguration = value;
            }

            get
            {
                return _UpdateConfiguration;
            }
        }

        /// <summary>
        /// Stores a fresh Uri built from the given one's AbsoluteUri, or null when given null.
        /// </summary>
        public Uri UpdateUrl
        {
            set
            {
                if (value == null)
                {
                    _Url = null;
                    return;
                }

                _Url = new Uri(value.AbsoluteUri);
            }

            get
            {
                return _Url;
            }
        }

        /// <summary>
        /// Like UpdateUrl, keeps its own DirectoryInfo created from the full path, so later changes
        /// to the caller's object do not reach the form.
        /// </summary>
        public DirectoryInfo TargetDir
        {
            get
            {
                return _TargetDir;
            }

            set
            {
                if (value == null)
                {
                    _TargetDir = null;
                    return;
                }

                _TargetDir = new DirectoryInfo(value.FullName);
            }
        }

        public UpdateConfigParameterList ConfigParameterList
        {
            get
            {
                return _ConfigParameterList;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Both constructors end in InitForm, which builds the controls and both workers; no
        /// configuration is loaded until SetUpdateConfiguration is called.
        /// </summary>
        public frmUpdate()
        {
            InitForm();
        }

        /// <summary>
        /// Owner is set before InitializeComponent runs, unlike the parameterless form.
        /// </summary>
        public frmUpdate(Form Owner)
        {
            this.Owner = Owner;
            InitForm();
        }

        /// <summary>
        /// Variant that takes explicit paths: it builds the Updater directly, titles the window
        /// from the Updater's name and always names the target data "Docs"; it does not set
        /// _Configuration, which InitFileListDownload needs.
        /// </summary>
        private void SetUpdateConfiguration(eUpdateConfiguration Configuration, string Name, Uri SourceConfigFile, FileInfo TargetConfigFile, DirectoryInfo WorkingDir)
            {
            // The Updater is replaced on every call, so a check started afterwards uses the new
            // source, target and working folder.
            _UpdaterTool = new Updater(Name, SourceConfigFile, TargetConfigFile, WorkingDir);

            this.Text = "Update of " + _UpdaterTool.Name;
            // Erzeuge beim Konsumenten den Root wenn er nicht vorhanden ist
            if (!TargetConfigFile.Directory.Exists)
            {
                // The target folder must exist before UpdateData is built on it and before
                // downloads are copied there.
                TargetConfigFile.Directory.Create();
            }

            // Konfiguration des Konsumenten (Ziel)
            _ConsumerTargetData = new UpdateData("Docs", TargetConfigFile.Directory, this);
            // Fills the Target list from the local file list and prunes entries whose files are
            // gone.
            ConsumerInitTarget();
        }

        /// <summary>
        /// Selects one entry from the configuration list and rebuilds the Updater, window title and
        /// target data from it; an unset list or unknown key leaves everything as it was.
        /// </summary>
        public void SetUpdateConfiguration(eUpdateConfiguration Configuration)
        {
            if (_ConfigParameterList == null)
            {
                return;
            }

            if (!_ConfigParameterList.Configurationen.ContainsKey(Configuration))
            {
                return;
            }

            // _Configuration is what InitFileListDownload later needs to build the source data;
            // without a successful call here a check does nothing further.
            _Configuration = _ConfigParameterList.Configurationen[Configuration];
            _UpdaterTool = new Updater(_Configuration.Name, _Configuration.SourceUrl, _Configuration.TargetFile, _Configuration.WorkingDir);

            this.Text = "Update of " + _Configuration.HeadLine;
            // Erzeuge beim Konsumenten den Root wenn er nicht vorhanden ist
            if (!_Configuration.TargetFile.Directory.Exists)
            {
                _Configuration.TargetFile.Directory.Create();
            }

            // Konfiguration des Konsumenten (Ziel)
            _ConsumerTargetData = new UpdateData(_Configuration.Name, _Configuration.TargetFile.Directory, this);
            ConsumerInitTarget();
        }

        #endregion Constructor

        #region Methodes

        #region PrivatMethodes
        /// <summary>
        /// Shared by both constructors; the workers are created here once and reused for every
        /// check and download.
        /// </summary>
        private void InitForm()
        {
            InitializeComponent();

            // The info list starts with the two usage hints; the check button clears it.
            lvwDowloadInfo.Items.Add("--> Press the >Check for Update< button for checking of updates ..");
            lvwDowloadInfo.Items.Add("--> Press the >Exit< button for restarting of the OS 60 application ..");
       

            InitBgWChecking();
            InitBgWDownload();

         
          
            // Download buttons stay off until a finished check finds at least one newer file.
            tsbtnDownloadNewer.Enabled = false;
            tsbtnDownloadSelect.Enabled = false;

            // Checkbox changes are hooked here rather than in the designer; checkboxes are only
            // switched on after a check has found files.
            this.listViewConsumerWorking.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewConsumerWorking_ItemChecked);
        }

        /// <summary>
        /// Formats "Name = value", or "Name = No Data" when Source is null; WriteInfo below
        /// produces the same text with its arguments swapped.
        /// </summary>
        private string GetInfoString(object Source, string Name)
        {
            if (Source == null)
            {
                return Name + " = No Data";
            }

            return Name + " = " + Source.ToString();
        }

        private string WriteInfo(string Text, object Source)
        {
            if (Source == null)
            {
                return Text + " = No Data";
            }

            return Text + " = " + Source.ToString();
        }

        #region Event
        /// <summary>
        /// The File menu Exit and the Exit button both go through Restart, so leaving this window
        /// relaunches the application.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Restart();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Restart();
        }

        /// <summary>
        /// Restart the applikation
        /// </summary>
        private void Restart()
        {
          

            // Restart is refused while either worker is busy, so a check or download is never cut
            // off halfway; the user gets a wait message instead.
            if (_BgWChecking != null)
            {
                if (_BgWChecking.IsBusy)
                {
                    lvwDowloadInfo.Items.Add("----> (please wait until the checking is finished)");
                    return;
                }
            }

            if (_BgWDownload != null)
            {
                if (_BgWDownload.IsBusy)
                {
                    lvwDowloadInfo.Items.Add("----> (please wait until the downloading is finished)");
                    return;
                }
            }
            // Application.Restart closes the application and starts a new instance of it.
            this.Visible = true;
            Application.Restart();
        }
        /// <summary>
        /// Setup eUpdateData state 
        /// </summary>
        private void StateMashine(eUpdateState NewState)
        {          
            // Only assignment of _State; no transitions are validated.
            _State = NewState;
        }

        #endregion Event

        private void updateDocumenationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpDateSource(updateDocumenationToolStripMenuItem.Text);
        }

        private void updateMonitorFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpDateSource(updateMonitorFilesToolStripMenuItem.Text);
        }

        /// <summary>
        /// Matches on the menu item's visible text, so renaming either menu item in the designer
        /// makes its case unreachable; both cases check the documentation item and uncheck the
        /// monitor item.
        /// </summary>
        private void SetUpDateSource(string SourceName)
        {
            switch (SourceName)
            {
                case "Update Documenation":

                    updateDocumenationToolStripMenuItem.Checked = true;
                    updateMonitorFilesToolStripMenuItem.Checked = false;
                    this.Text = "Check for new OS 6.0 Documentation";
                    toolStripButtonCheckforUpdates.Text = "Check for new Documentation";
                    // Images come by key from the older image list, not the one the list views
                    // use.
                    toolStripButtonCheckforUpdates.Image = imageList_OLD.Images["Doku"];
                    break;

                case "Update Monitor Files":

                    updateDocumenationToolStripMenuItem.Checked = true;
                    updateMonitorFilesToolStripMenuItem.Checked = false;
                    this.Text = "Check for new OS 6.0 Monitor Files";
                    toolStripButtonCheckforUpdates.Text = "Check for new Monitor files";
                    toolStripButtonCheckforUpdates.Image = imageList_OLD.Images["Monitor"];
                    break;
            }
        }

        /// <summary>
        /// May be called from any thread: off the UI thread it re-enters itself through Invoke,
        /// which waits until the UI thread has applied the colours.
        /// </summary>
        public void UpdateIsSafety(bool IsSafety)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(UpdateIsSafety), IsSafety);
            }
            else
            {
                _IsSafety = IsSafety;

                // True paints the four views in the system Info colour, false returns them to the
                // Window colour.
                if (_IsSafety)
                {
                    this.tvwInternet.BackColor = System.Drawing.SystemColors.Info;
                    this.lvwDowloadInfo.BackColor = System.Drawing.SystemColors.Info;
                    listViewConsumerWorking.BackColor = System.Drawing.SystemColors.Info;
                    lvwConsumerTarget.BackColor = System.Drawing.SystemColors.Info;
                }
                else
                {
                    this.tvwInternet.BackColor = System.Drawing.SystemColors.Window;
                    this.lvwDowloadInfo.BackColor = System.Drawing.SystemColors.Window;
                    listViewConsumerWorking.BackColor = System.Drawing.SystemColors.Window;
                    lvwConsumerTarget.BackColor = System.Drawing.SystemColors.Window;
                }
            }

        }

        /// <summary>
        /// Mirrors a Source row's checkbox onto the file entry's IsSelected, which the
        /// selected-files download path reads; rows without a FileEntryDataWeb tag are ignored.
        /// </summary>
        private void listViewConsumerWorking_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
        {
            if (e.Item.Tag is FileEntryDataWeb)
            {
                FileEntryDataWeb file = (FileEntryDataWeb)e.Item.Tag;
                file.IsSelected = e.Item.Checked;
                EnableDownloadSelectButton(file);
            }

        }

        /// <summary>
        /// Scans every entry in the same file list as the changed one; the first selected entry
        /// enables Download Select, and if none is selected it is disabled.
        /// </summary>
        private void EnableDownloadSelectButton(FileEntryDataWeb FileEntry)
        {
            foreach (FileEntryDataWeb file in FileEntry.Parent.Files.Values)
            {
                if (file.IsSelected)
                {
                    tsbtnDownloadSelect.Enabled = true;
                    return;
                }
            }
            tsbtnDownloadSelect.Enabled = false;
        }

        /// <summary>
        /// Rebuilds the Target list from the local file list, dropping entries whose XML was not
        /// read correctly or whose file no longer exists, and writes the pruned list back.
        /// </summary>
        private void ConsumerInitTarget()
        {
            // The list view and each row point back to their data through Tag, and each entry
            // points to its row through its own Tag, so either side can find the other.
            lvwConsumerTarget.Tag = _ConsumerTargetData;
            lvwConsumerTarget.Sorting = System.Windows.Forms.SortOrder.Ascending;
            lvwConsumerTarget.Items.Clear();
            // The array is a separate snapshot, so removing entries from the Files dictionary
            // inside the loop does not disturb the iteration.
            FileEntryData[] files = _ConsumerTargetData.GetFileListArray();
            if (files != null)
            {
                for (int index = 0; index < files.Length; index++)
                {
                    FileEntryData file = files[index];
                    if (file.IsXmlReadingCorrect)
                    {
                        System.IO.FileInfo localfile = new System.IO.FileInfo(file.FullPath);
                        if (localfile.Exists)
                        {
                            // The row uses the dictionary's entry for that name rather than the
                            // array element.
                            FileEntryData newRecord  = _ConsumerTargetData.FileList.Files[file.Name];
                            System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem(newRecord.Name);
                            listViewItem.Tag = newRecord;
                            newRecord.Tag = listViewItem;
                            lvwConsumerTarget.Items.Add(listViewItem);
                        }
                        else
                        {
                            _ConsumerTargetData.FileList.Files.Remove(file.Name);
                        }
                    }
                    else
                    {
                        _ConsumerTargetData.FileList.Files.Remove(file.Name);
                    }
                    
                }
                // Only reached when the array is not null; persists removals so the file list
                // matches the folder.
                _ConsumerTargetData.WriteXml();
            }
            lvwConsumerTarget.Sort();
        }       

        #region Checking
        /// <summary>
        /// Starts a check: refuses while a worker is busy, resets the views, tests the server,
        /// empties the working folder and begins downloading the server's file list; the rest
        /// continues in the file list download events.
        /// </summary>
        private void toolStripButtonCheckforUpdates_Click(object sender, EventArgs e)
        {
            if (_BgWChecking != null)
            {
                if (_BgWChecking.IsBusy)
                {
                    lvwDowloadInfo.Items.Add("----> (please wait until the checking is finished)");
                    return;
                }
            }

            if (_BgWDownload != null)
            {
                if (_BgWDownload.IsBusy)
                {
                    lvwDowloadInfo.Items.Add("----> (please wait until the downloading is finished)");
                    return;
                }
            }


            // Checkboxes are hidden while checking, so no selection can be made on rows that may
            // still be removed.
            listViewConsumerWorking.CheckBoxes = false;
          
            tsbtnDownloadNewer.Enabled = false;
            tsbtnDownloadSelect.Enabled = false;

            lvwDowloadInfo.Items.Clear();
            lvwDowloadInfo.Items.Add("--> Check for Update:");
            lvwDowloadInfo.Items.Add("----> (please wait until the checking is finished)");

            // With no configuration set, _UpdaterTool is null and the connection error branch is
            // taken.
            if (_UpdaterTool != null && _UpdaterTool.SourceData.CheckConnection())
            {
                lvwDowloadInfo.Items.Add("----> The update server was found");
                // Deletes the previous run's downloads and clears the Source list before the new
                // file list arrives.
                ClearOldWorkingData();
                // This row becomes the progress line that the file list download events rewrite.
                _ListViewItem = lvwDowloadInfo.Items.Add("----> Check update information file ..");
                 InitFileListDownload();
                // A true result only means the download was started; its end arrives through
                // DownloadEvents_FileListDownloadEnd.
                if (!DownloadFileList())
                 {
                     ListViewItem errorItem = new ListViewItem("---->Error: Checking of the update information file failed ..");
                     // The bold font is derived from the progress row's font so the error line
                     // matches the list.
                     errorItem.Font = new Font(_ListViewItem.Font, FontStyle.Bold);
                     errorItem.ForeColor = Color.Red;
                     lvwDowloadInfo.Items.Add(errorItem);
                     lvwDowloadInfo.Items.Add("--> Press the >Exit< button for restarting of the OS 60 application ..");
                     _ListViewItem = null;
                 }
                 else
                 {
                     _ListViewItem.Text = "----> Downloading update information file ..";
                 }
            }
            else
            {
                ListViewItem errorItem = new ListViewItem("----> ERROR: could not connect to the update server ..");
                errorItem.Font = new Font(errorItem.Font, FontStyle.Bold);
                errorItem.ForeColor = Color.Red;
                lvwDowloadInfo.Items.Add(errorItem);

                if (_UpdaterTool != null)
                    lvwDowloadInfo.Items.Add("----> Source: " + _UpdaterTool.SourceData.ConfigFileUrl.AbsoluteUri);
                
                lvwDowloadInfo.Items.Add("--> Press the >Exit< button for restarting of the OS 60 application ..");

            }
        }

        /// <summary>
        /// Recursively deletes every subfolder and then every file of the Updater's working folder,
        /// then clears the Source list.
        /// </summary>
        private void ClearOldWorkingData()
        {
            System.IO.FileInfo[] files = _UpdaterTool.WorkingDir.GetFiles();
            System.IO.DirectoryInfo[] dirs = _UpdaterTool.WorkingDir.GetDirectories();

            for (int index = 0; index < dirs.Length; index++)
            {
                dirs[index].Delete(true);
            }

            for (int index = 0; index < files.Length; index++)
            {
                files[index].Delete();
            }
            listViewConsumerWorking.Items.Clear();
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates the server file list object for the current configuration and subscribes the
        /// three file list download events; it does nothing when no configuration has been
        /// selected.
        /// </summary>
        private void InitFileListDownload()
        {
            if (_Configuration == null)
            {
                return;
            }

            _ConsumerSourceData = new UpdateDataWeb(_Configuration.Name, _UpdaterTool.SourceConfigFile, this, _UpdaterTool.WorkingDir);
            if (_ConsumerSourceData.DownloadEvents != null)
            {
                _ConsumerSourceData.DownloadEvents.DownLoadProgress += new EventHandler<DownLoadProgressArgs>(DownloadEvents_FileListDownLoadProgress);
                _ConsumerSourceData.DownloadEvents.DownloadEnd += new EventHandler<EventArgs>(DownloadEvents_FileListDownloadEnd);
                _ConsumerSourceData.DownloadEvents.DownloadError += new EventHandler<System.IO.ErrorEventArgs>(DownloadEvents_FileListDownloadError);
            }
        }

        /// <summary>
        /// Each new delegate compares equal to the one subscribed because it has the same target
        /// and method, so -= detaches the earlier handlers.
        /// </summary>
        private void RemoveFileListDownload()
        {
            if (_ConsumerSourceData.DownloadEvents != null)
            {
                _ConsumerSourceData.DownloadEvents.DownLoadProgress -= new EventHandler<DownLoadProgressArgs>(DownloadEvents_FileListDownLoadProgress);
                _ConsumerSourceData.DownloadEvents.DownloadEnd -= new EventHandler<EventArgs>(DownloadEvents_FileListDownloadEnd);
                _ConsumerSourceData.DownloadEvents.DownloadError -= new EventHandler<System.IO.ErrorEventArgs>(DownloadEvents_FileListDownloadError);
            }
        }

        /// <summary>
        /// Tests the server again through the source data before starting its download.
        /// </summary>
        private bool DownloadFileList()
        {
            if (_ConsumerSourceData.CheckConnection())
            {
                _ConsumerSourceData.Download();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only continues when the downloaded file list is present in the download folder;
        /// otherwise the Source list stays empty and the checking worker is not started.
        /// </summary>
        private void LoadDownloadFileList()
        {
            System.IO.FileInfo checking = new System.IO.FileInfo(_ConsumerSourceData.DownloadDir + "\\" + _ConsumerSourceData.ConfigFileName);
            if (checking.Exists)
            {
                ClearDowloadInfo_Async("--> Load and check update file list");
                UpdatelistViewConsumerWorking_Async();
            }
        }

        /// <summary>
        /// Clears the info list and starts it again with Text, making the new line the progress row
        /// in _ListViewItem; marshals to the UI thread when needed.
        /// </summary>
        private void ClearDowloadInfo_Async(string Text)
        {
            if (lvwDowloadInfo.InvokeRequired)
            {
                lvwDowloadInfo.Invoke(new Action<string>(ClearDowloadInfo_Async),  Text);
            }
            else
            {
                lvwDowloadInfo.Items.Clear();
                _ListViewItem = lvwDowloadInfo.Items.Add(Text);
            }
        }

        /// <summary>
        /// On the UI thread it reads the downloaded list, shows each file with the question-mark
        /// icon and starts the checking worker with the whole file list.
        /// </summary>
        private void UpdatelistViewConsumerWorking_Async()
        {
            if (listViewConsumerWorking.InvokeRequired)
            {
                listViewConsumerWorking.Invoke(new Action(UpdatelistViewConsumerWorking_Async));
            }
            else
            {
                _ConsumerSourceData.ReadXml();

                listViewConsumerWorking.Items.Clear();
                foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
                {
                    ListViewItem fileItem = new ListViewItem(file.Name);
                    fileItem.Tag = file;
                    fileItem.ImageKey = "fragezeichen";
                    // The file's Tag points to its row so the checking progress handler can change
                    // the icon later.
                    file.Tag = fileItem;
                    listViewConsumerWorking.Items.Add(fileItem);
                }
               
                _BgWChecking.RunWorkerAsync(_ConsumerSourceData.FileList);
            }
        }

        /// <summary>
        /// Rewrites the progress row as "name current/total" bytes, through AsyncUpdate because the
        /// event may come from another thread.
        /// </summary>
        private void DownloadEvents_FileListDownLoadProgress(object sender, DownLoadProgressArgs e)
        {
            AsyncUpdate(_ListViewItem, "----> " + _ConsumerSourceData.ConfigFileName + " " + e.CurrentBytes.ToString() + "/" + e.TotalBytes.ToString());
        }

        /// <summary>
        /// After an error the handlers are removed and nothing loads the list, so the check stops
        /// here.
        /// </summary>
        private void DownloadEvents_FileListDownloadError(object sender, System.IO.ErrorEventArgs e)
        {
            AsyncUpdate(_ListViewItem, "----> " + _ConsumerSourceData.ConfigFileName + " - Error: " + e.GetException().Message);
            RemoveFileListDownload();
        }

        /// <summary>
        /// Detaches the file list handlers first so repeated events from this object cannot start
        /// another load, then loads the list and starts checking.
        /// </summary>
        private void DownloadEvents_FileListDownloadEnd(object sender, EventArgs e)
        {
            AsyncUpdate(_ListViewItem, "----> " + _ConsumerSourceData.ConfigFileName + " downloaded");
            RemoveFileListDownload();
            LoadDownloadFileList();
        }

        private void toolStripButtonStopChecking_Click(object sender, EventArgs e)
        {
            CheckForUpdateAsyncCancel();
        }

        private void cancelCheckingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CheckForUpdateAsyncCancel();
        }

        /// <summary>
        /// Only requests cancellation; the checking worker sees it before the next file and
        /// completion then reports the cancel.
        /// </summary>
        private void CheckForUpdateAsyncCancel()
        {
            lvwDowloadInfo.Items.Add("----> .. Stop Checking ..");
            _BgWChecking.CancelAsync();
        }

        private void tsbtnCPCompare_Click(object sender, EventArgs e)
        {
            CompareWorkingWithCTarget();
        }

        /// <summary>
        /// Sets each source entry's age against the target data and keeps only rows whose file is
        /// younger there, marking them green.
        /// </summary>
        private void CompareWorkingWithCTarget ()
        {
            _ConsumerSourceData.CompareTo(_ConsumerTargetData);
            // The loop runs over an ArrayList copy because rows are removed from the live Items
            // collection inside it.
            foreach (ListViewItem item in new System.Collections.ArrayList(listViewConsumerWorking.Items))
            {
                // Rows with no Tag are left in the list untouched.
                if (item.Tag != null)
                {
                    FileEntryDataWeb EntryData = (FileEntryDataWeb)item.Tag;
                    if (EntryData.AgeState == eAgeComparison.IsYounger)
                    {
                        item.ImageKey = "green";
                    }
                    else
                    {
                        item.ImageKey = "empty";
                        listViewConsumerWorking.Items.Remove(item);
                   
                    }
                }

            }
        }

        #endregion Checking

        #region Download

        private void toolStripButtonStartUpdate_Click(object sender, EventArgs e)
        {
        }


        private void startUpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes from both the file list and the Source list every entry the checking worker did
        /// not find on the server.
        /// </summary>
        private void ClearList()
        {
            
            int count = _ConsumerSourceData.FileList.Files.Values.Count;
            if (count > 0)
            {
                FileEntryDataWeb[] files = new FileEntryDataWeb[count];
                // Values are copied into an array first so entries can be removed from the
                // dictionary during the loop.
                _ConsumerSourceData.FileList.Files.Values.CopyTo(files, 0);

                for (int index = 0; index < count; index++)
                {
                    if (!files[index].IsOnTheInternet)
                    {
                        _ConsumerSourceData.FileList.Files.Remove(files[index].Name);

                        if (files[index].Tag != null)
                        {
                            if (files[index].Tag is ListViewItem)
                            {
                                ListViewItem item = (ListViewItem)files[index].Tag;
                                listViewConsumerWorking.Items.Remove(item);
                            }
                        }
                    }
                }
            }
        }

        private void toolStripButtonStopUpdating_Click(object sender, EventArgs e)
        {
            UpdateAsyncCancel();
        }

        /// <summary>
        /// Only adds a message to the info list; the download worker is not signalled.
        /// </summary>
        private void UpdateAsyncCancel()
        {
            lvwDowloadInfo.Items.Add("Stopping Update  - Please wait ");
        }

        private void toolStripButtonRestart_Click(object sender, EventArgs e)
        {
            Restart();
        }

        private void restartApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Restart();
        }
        #endregion Download



        #endregion PrivatMethodes

        #region PublicMethodes

        /// <summary>
        /// Must run before the public SetUpdateConfiguration; null roots leave the list empty, so
        /// no configuration can then be selected.
        /// </summary>
        public void InitConfigParameterList(Uri RootSourceUrl, DirectoryInfo ApplicationDir, DirectoryInfo RootTargetDir)
        {
            _ConfigParameterList = new UpdateConfigParameterList(RootSourceUrl, ApplicationDir, RootTargetDir);
        }

        #endregion PublicMethodes

        #endregion Methodes

        #region Threading
        #region CheckingThread
      

        /// <summary>
        /// The worker runs Thread_Checking, reports per-file results through progress and can be
        /// cancelled between files.
        /// </summary>
        private void InitBgWChecking()
        {
            _BgWChecking = new BgW(Thread_Checking, "Checking");
            _BgWChecking.ProgressChanged += new ProgressChangedEventHandler(_BgWChecking_ProgressChanged);
            _BgWChecking.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_BgWChecking_RunWorkerCompleted);
            _BgWChecking.WorkerSupportsCancellation = true;
            _BgWChecking.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Finishes a check on the controls directly, so this event must be raised on the form's
        /// thread: drops files missing on the server, keeps only newer ones and enables downloading
        /// when any remain.
        /// </summary>
        private void _BgWChecking_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                // The user canceled the operation.
                lvwDowloadInfo.Items.Add("---->Checking canceled");
            }           
            else
            {
                lvwDowloadInfo.Items.Add("---->Checking complete");
                ListViewItem newItem = lvwDowloadInfo.Items.Add("---->Compare with current documents ...");
                // ClearList has to run before the comparison so only files that exist on the
                // server are compared.
                ClearList();
                CompareWorkingWithCTarget();
               
                newItem.Text = "---->Compare with current documents complete";
                if (listViewConsumerWorking.Items.Count == 0)
                {
                    tsbtnDownloadNewer.Enabled = false;
                    tsbtnDownloadSelect.Enabled = false;
                    lvwDowloadInfo.Items.Add("---->No new documents was founded ...");
                    listViewConsumerWorking.CheckBoxes = false;
                }
                else
                {
                    tsbtnDownloadNewer.Enabled = true;
                    listViewConsumerWorking.CheckBoxes = true;
                    // Kept so the download worker can rewrite this count line after each finished
                    // file.
                    _DowloadInfoItem = lvwDowloadInfo.Items.Add("---->" + listViewConsumerWorking.Items.Count.ToString() + " new documents was founded ...");
                }
            }
           
        }

        /// <summary>
        /// Turns each CheckInfo into an icon on the file's row: green tick when found on the
        /// server, red cross when not; the percentage is ignored.
        /// </summary>
        private void _BgWChecking_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                if (e.UserState is CheckInfo)
                {
                    CheckInfo Info = (CheckInfo)e.UserState;
                    FileEntryDataWeb file = Info.File;
                    if (file.Tag != null)
                    {
                        if (file.Tag is ListViewItem)
                        {
                            ListViewItem currentItem = (ListViewItem)file.Tag;
                            if (Info.Exist)
                            {
                                currentItem.ImageKey = "hacken_gruen";
                            }
                            else
                            {
                                currentItem.ImageKey = "kreutz_rot";
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Runs on the worker thread: probes each file in the list and reports the result; the
        /// outer loop always ends after one pass because Done is cleared at its end.
        /// </summary>
        private void Thread_Checking(object sender, DoWorkEventArgs e)
        {
            bool Done = true;
            while (Done)
            {
                if (_BgWChecking.CancellationPending)
                {
                    e.Cancel = true;
                    Done = false;
                }
                else
                {
                    // An argument of any other type makes the pass do nothing and the worker
                    // completes normally.
                    if (e.Argument is FileListDataWeb)
                    {
                        FileListDataWeb checkFiles = (FileListDataWeb)e.Argument;
                        int count = checkFiles.Files.Values.Count;
                        // Index starts at 1 so the last report is 100: with 4 files the reports
                        // are 25, 50, 75 and 100; an empty list runs no iteration, so count is
                        // never a divisor of zero.
                        int index = 1;
                        foreach (FileEntryDataWeb file in checkFiles.Files.Values)
                        {
                            if (_BgWChecking.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            if (file.CheckConnection())
                            {
                                // Integer division truncates, so with 3 files the reports are 33,
                                // 66 and 100.
                                _BgWChecking.ReportProgress(checked(index * 100) / count, new CheckInfo(file, true));
                            }
                            else
                            {
                                _BgWChecking.ReportProgress(checked(index * 100) / count, new CheckInfo(file, false));

                            }

                            index++;
                        }
                    }
                    Done = false;

                }
            }
        }

        /// <summary>
        /// Rebuilds the tree under a single "Internet" node from ClickOnce update-check results;
        /// null and no update available each add one child, an available update adds none.
        /// </summary>
        private void UpdateInetInformation(System.Deployment.Application.CheckForUpdateCompletedEventArgs arg)
        {
            tvwInternet.Nodes.Clear();
            TreeNode SourceNode = tvwInternet.Nodes.Add("Internet");

            if (arg == null)
            {
                SourceNode.Nodes.Add("No Update information available");
            }
            else
            {
                if (!arg.UpdateAvailable)
                {
                    SourceNode.Nodes.Add("No Update available");
                }
            }
        }
        #endregion CheckingThread

        #region DownloadThread
        #region AsyncUpdate

        /// <summary>
        /// Sets a row's text from any thread; a null row or one no longer in a list view is
        /// skipped, which happens once the info list has been cleared.
        /// </summary>
        private void AsyncUpdate(ListViewItem Item, string Text)
        {
            if (Item == null)
            {
                return;
            }

            if (Item.ListView == null)
            {
                return;
            }
            if (Item.ListView.InvokeRequired)
            {
                // Invoke blocks the calling worker until the UI thread has set the text.
                Item.ListView.Invoke(new Action<ListViewItem, string>(AsyncUpdate), Item, Text);
            }
            else
            {
                Item.Text = Text;
            }
        }

        /// <summary>
        /// Sets the row's icon from any thread, falling back to "empty" when the key is not in the
        /// image list, and repaints the list at once.
        /// </summary>
        private void AsyncUpdateListviewItemImage(ListViewItem Item, string Key)
        {
            if (Item == null)
            {
                return;
            }

            if (Item.ListView.InvokeRequired)
            {
                Item.ListView.Invoke(new Action<ListViewItem, string>(AsyncUpdateListviewItemImage), Item, Key);
            }
            else
            {
                if (imageList.Images.ContainsKey(Key))
                {
                    Item.ImageKey = Key;
                }
                else
                {
                    Item.ImageKey = "empty";
                }
                Item.ListView.Update();
               
            }
        }

        /// <summary>
        /// Appends a green row for a freshly copied file to the Target list, marshalling to the UI
        /// thread when needed.
        /// </summary>
        private void AsyncUpdateAddTargetListItem(FileEntryData NewEntry)
        {
            if (NewEntry == null)
            {
                return;
            }
            if (this.lvwConsumerTarget.InvokeRequired)
            {
                this.lvwConsumerTarget.Invoke(new Action<FileEntryData>(AsyncUpdateAddTargetListItem), NewEntry);
            }
            else
            {
                ListViewItem FileItem = new ListViewItem(NewEntry.Name);
                FileItem.Tag = NewEntry;
                FileItem.ImageKey = "green";
                FileItem.Tag = NewEntry;
                lvwConsumerTarget.Items.Add(FileItem);
            }
        }



        /// <summary>
        /// Removes every Target row whose text equals Name exactly with a case-sensitive
        /// comparison; an empty or null name does nothing.
        /// </summary>
        private void AsyncUpdateRemoveTargetItem(string Name)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            if (this.lvwConsumerTarget.InvokeRequired)
            {
                this.lvwConsumerTarget.Invoke(new Action<string>(AsyncUpdateRemoveTargetItem), Name);
            }
            else
            {
                foreach (ListViewItem item in lvwConsumerTarget.Items)
                {
                    if (item.Text.Equals(Name))
                    {
                        lvwConsumerTarget.Items.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal by exact text for the Source list.
        /// </summary>
        private void AsyncUpdateRemoveSourceItem(string Name)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            if (this.listViewConsumerWorking.InvokeRequired)
            {
                this.listViewConsumerWorking.Invoke(new Action<string>(AsyncUpdateRemoveSourceItem), Name);
            }
            else
            {
                foreach (ListViewItem item in listViewConsumerWorking.Items)
                {
                    if (item.Text.Equals(Name))
                    {
                        listViewConsumerWorking.Items.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// Removes a specific Source row; the download worker uses this form with the row of the
        /// file just copied.
        /// </summary>
        private void AsyncUpdateRemoveSourceItem(ListViewItem Item)
        {
            if (Item == null)
            {
                return;
            }
            if (this.listViewConsumerWorking.InvokeRequired)
            {
                this.listViewConsumerWorking.Invoke(new Action<ListViewItem>(AsyncUpdateRemoveSourceItem), Item);
            }
            else
            {
                listViewConsumerWorking.Items.Remove(Item);
            }
        }

        /// <summary>
        /// Enables or disables a tool button from any thread, marshalling through the tool strip
        /// that hosts it, and skips the refresh when the state is already as requested.
        /// </summary>
        private void AsyncUpdateEnableToolButton(System.Windows.Forms.ToolStripButton Button, bool Enable)
        {
            if (Button == null)
            {
                return;
            }
            ToolStrip toolStrip = Button.GetCurrentParent();
            if (toolStrip.InvokeRequired)
            {
                toolStrip.Invoke(new Action<ToolStripButton, bool>(AsyncUpdateEnableToolButton), Button, Enable);
            }
            else
            {
                if (Button.Enabled.Equals(Enable))
                {
                    return;
                }
                Button.Enabled =Enable;
                toolStrip.Refresh();
            }
        }

        /// <summary>
        /// Empties a list view from any thread and, when NewText is not empty, leaves it as the
        /// single line.
        /// </summary>
        private void AsyncUpdateClearListView(System.Windows.Forms.ListView Target, string NewText)
        {
            if (Target == null)
            {
                return;
            }
            if (Target.InvokeRequired)
            {
                Target.Invoke(new Action<System.Windows.Forms.ListView, string>(AsyncUpdateClearListView), Target, NewText);
            }
            else
            {
                Target.Items.Clear();
                if (string.IsNullOrEmpty(NewText))
                {
                    return;
                }
                Target.Items.Add(NewText);
            }
        }

        #endregion AsyncUpdate

        /// <summary>
        /// Rebuilds the Source list with only files younger than the target; the new rows are not
        /// stored back in the files' Tag.
        /// </summary>
        private void tsbtnShowNewer_Click(object sender, EventArgs e)
        {
            listViewConsumerWorking.Items.Clear();
            foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
            {
                if (file.AgeState == eAgeComparison.IsYounger)
                {
                    ListViewItem listViewItem = new ListViewItem(file.Name);
                    listViewItem.Tag = file;
                    listViewItem.ImageKey = "green";
                    listViewConsumerWorking.Items.Add(listViewItem);
                }
            }
            listViewConsumerWorking.Sort();
        }

        /// <summary>
        /// Rebuilds the Source list with every file, green for younger files and empty otherwise.
        /// </summary>
        private void tsbtnShowAll_Click(object sender, EventArgs e)
        {
            listViewConsumerWorking.Items.Clear();
            foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
            {
                ListViewItem listViewItem = new ListViewItem(file.Name);
                listViewItem.Tag = file;
                if (file.AgeState == eAgeComparison.IsYounger)
                {
                    listViewItem.ImageKey = "green";
                }
                else
                {
                    listViewItem.ImageKey = "empty";
                }
                listViewConsumerWorking.Items.Add(listViewItem);
            }
            listViewConsumerWorking.Sort();
        }

        /// <summary>
        /// Refuses while a download runs; otherwise starts the all-files path of the download
        /// worker.
        /// </summary>
        private void tsbtnDownloadAll_Click(object sender, EventArgs e)
        {
            if (_BgWDownload.IsBusy)
            {
                lvwDowloadInfo.Items.Add("----> (please wait until the downloading is finished)");
                return;
            }
            DownloadStartObjekt StartObject = new DownloadStartObjekt(eDownloadType.eAllFiles, null);
            _BgWDownload.RunWorkerAsync(StartObject);
        }

        /// <summary>
        /// Both download buttons are switched off as the worker starts, so a second run cannot be
        /// started from them while this one is busy.
        /// </summary>
        private void tsbtnDownloadNewer_Click(object sender, EventArgs e)
        {
            DownloadStartObjekt StartObject = new DownloadStartObjekt(eDownloadType.eNewerFiles, null);
            _BgWDownload.RunWorkerAsync(StartObject);
            tsbtnDownloadNewer.Enabled = false;
            tsbtnDownloadSelect.Enabled = false;
        }

        private void tsbtnDownloadSelect_Click(object sender, EventArgs e)
        {
            DownloadStartObjekt StartObject = new DownloadStartObjekt(eDownloadType.eSelectFiles, null);
            _BgWDownload.RunWorkerAsync(StartObject);
            tsbtnDownloadNewer.Enabled = false;
            tsbtnDownloadSelect.Enabled = false;
        }

        /// <summary>
        /// The download worker runs Thread_Download and reports per-file percentages through
        /// progress.
        /// </summary>
        private void InitBgWDownload()
        {
            _BgWDownload = new BgW(Thread_Download, "Download");
            _BgWDownload.ProgressChanged += new ProgressChangedEventHandler(_BgWDownload_ProgressChanged);
            _BgWDownload.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_BgWDownload_RunWorkerCompleted);
            _BgWDownload.WorkerSupportsCancellation = true;
            _BgWDownload.WorkerReportsProgress = true;
        }
       
        /// <summary>
        /// Runs on the worker thread and processes files strictly one after another: each download
        /// is started and then waited on by polling _IsdownLoading until an event clears it.
        /// </summary>
        private void Thread_Download(object sender, DoWorkEventArgs e)
        {
            bool Done = true;
            while (Done)
            {
                if (_BgWDownload.CancellationPending)
                {
                    e.Cancel = true;
                    Done = false;
                }
                else
                {
                    if (e.Argument is DownloadStartObjekt)
                    {
                        DownloadStartObjekt StartObjekt = (DownloadStartObjekt)e.Argument;
                        switch (StartObjekt.DownloadType)
                        {
                            #region DownloadAll

                            // This path downloads every listed file in turn; it subscribes no
                            // error handler and copies nothing into the target folder.
                            case eDownloadType.eAllFiles:

                                foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
                                {
                                    // _ListViewItem must point to this file's row before Download
                                    // starts, because the progress handler reads the file from
                                    // that row.
                                    _ListViewItem = null;

                                    if (file.Tag is ListViewItem)
                                    {
                                        _ListViewItem = (ListViewItem)file.Tag;
                                    }

                                    file.DownloadEvents.DownLoadProgress += new EventHandler<DownLoadProgressArgs>(DownloadEvents_DownLoadProgress);
                                    file.DownloadEvents.DownloadEnd += new EventHandler<EventArgs>(DownloadEvents_DownloadEnd);

                                    _IsdownLoading = true;
                                    file.Download();
                                    // Sleeps in 10 ms steps until DownloadEnd or a terminal
                                    // progress state clears the flag.
                                    while (_IsdownLoading)
                                    {
                                        Thread.Sleep(10);
                                    }
                                }
                                break;
                            #endregion DownloadAll

                            #region DownloadNewer

                            // Downloads each file marked younger by the comparison, moves it into
                            // the target folder, records it in the local list and moves its row
                            // from Source to Target.
                            case eDownloadType.eNewerFiles:
                                bool fileDownloaded = false;
                                foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
                                {
                                    if (file.AgeState == eAgeComparison.IsYounger)
                                    {
                                        _ListViewItem = null;
                                        _ListViewItem = (ListViewItem)file.Tag;
                                        file.DownloadEvents.DownLoadProgress += new EventHandler<DownLoadProgressArgs>(DownloadEvents_DownLoadProgress);
                                        file.DownloadEvents.DownloadEnd += new EventHandler<EventArgs>(DownloadEvents_DownloadEnd);
                                        file.DownloadEvents.DownloadError += new EventHandler<ErrorEventArgs>(DownloadEvents_DownloadError);
                                        // Both flags are reset before each file so one failure
                                        // does not carry into the next.
                                        _IsDownloadFailed = false;
                                        _IsdownLoading = true;
                                        file.Download();
                                        while (_IsdownLoading)
                                        {
                                            Thread.Sleep(10);
                                        }
                                        // A failed transfer is neither copied nor recorded.
                                        if (_IsDownloadFailed)
                                        {
                                            AsyncUpdate(_ListViewItem, file.Name + " download failed");
                                            continue;
                                        }
                                        AsyncUpdate(_ListViewItem, file.Name + " downloaded");

                                        // Verschiebe die Datei von Working in das Zielverzeichnis

                                        string localtargetPath = _ConsumerTargetData.ConfigFileInfo.Directory.FullName;
                                        FileInfo SourceFile = new FileInfo(file.FullPath);
                                        // The new local entry keeps the server's release date,
                                        // which later comparisons use to decide age.
                                        FileEntryData NewEntry = new FileEntryData(null, file.DateOfRelease, file.Name, "");
                                        NewEntry.Path = localtargetPath;
                                        NewEntry.Parent = _ConsumerTargetData.FileList;
                                        // Resolves the full path and skips the file unless it
                                        // resolves inside the target folder; the working copy then
                                        // stays where it was downloaded.
                                        if (!IsInsideDirectory(localtargetPath, NewEntry.FullPath))
                                        {
                                            continue;
                                        }

                                        // Overwrites any existing file of the same name before the
                                        // old entry is dropped from the list.
                                        SourceFile.CopyTo(NewEntry.FullPath, true);
                                        if (_ConsumerTargetData.FileList.Exist(NewEntry.Name))
                                        {
                                            FileEntryData OldEntry = _ConsumerTargetData.FileList.Files[NewEntry.Name];
                                            AsyncUpdateRemoveTargetItem(NewEntry.Name);
                                            _ConsumerTargetData.FileList.Remove(NewEntry);
                                        }
                                        // The working copy is deleted only after the copy
                                        // succeeded, so the working folder is left empty of
                                        // finished files.
                                        SourceFile.Delete();
                                        _ConsumerTargetData.FileList.Files.Add(NewEntry.Name, NewEntry);
                                        // Recomputes the source entry's age against the entry just
                                        // added.
                                        _ConsumerSourceData.CompareTo(NewEntry);
                                        AsyncUpdateAddTargetListItem(NewEntry);

                                        AsyncUpdateRemoveSourceItem(_ListViewItem);

                                        // The count is read from the Source list after the row
                                        // removal was queued, so it shows the files still waiting.
                                        AsyncUpdate(_DowloadInfoItem, "---->" + listViewConsumerWorking.Items.Count.ToString() + " new dokuments was founded ...");

                                        fileDownloaded = true;
                                    }

                                }
                                // Runs whatever was downloaded, replacing all info lines with the
                                // single closing message.
                                AsyncUpdateClearListView(lvwDowloadInfo, "---->No new dokuments was founded ...");
                                if (fileDownloaded)
                                {
                                    // The local list is stamped and saved only when at least one
                                    // file was copied, so a run without copies leaves the file on
                                    // disk unchanged.
                                    _ConsumerTargetData.FileList.SetDateOfRelease(new TimeStamp());
                                    _ConsumerTargetData.WriteXml();

                                }
                                break;
                            #endregion DownloadNewer


                            #region DownloadSelect

                            // Same steps as the newer-files path, restricted to younger files
                            // whose checkbox set IsSelected.
                            case eDownloadType.eSelectFiles:
                                bool fileDownloadedSelected = false;
                                foreach (FileEntryDataWeb file in _ConsumerSourceData.FileList.Files.Values)
                                {
                                    if (file.AgeState == eAgeComparison.IsYounger)
                                    {
                                        if (file.IsSelected)
                                        {
                                            _ListViewItem = null;
                                            _ListViewItem = (ListViewItem)file.Tag;
                                            file.DownloadEvents.DownLoadProgress += new EventHandler<DownLoadProgressArgs>(DownloadEvents_DownLoadProgress);
                                            file.DownloadEvents.DownloadEnd += new EventHandler<EventArgs>(DownloadEvents_DownloadEnd);
                                            file.DownloadEvents.DownloadError += new EventHandler<ErrorEventArgs>(DownloadEvents_DownloadError);
                                            _IsDownloadFailed = false;
                                            _IsdownLoading = true;
                                            file.Download();
                                            while (_IsdownLoading)
                                            {
                                                Thread.Sleep(10);
                                            }
                                            if (_IsDownloadFailed)
                                            {
                                                AsyncUpdate(_ListViewItem, file.Name + " download failed");
                                                continue;
                                            }
                                            AsyncUpdate(_ListViewItem, file.Name + " downloaded");

                                            // Verschiebe die Datei von Working in das Zielverzeichnis
                                            string localtargetPath = _ConsumerTargetData.ConfigFileInfo.Directory.FullName;
                                            FileInfo SourceFile = new FileInfo(file.FullPath);
                                            FileEntryData NewEntry = new FileEntryData(null, file.DateOfRelease, file.Name, "");
                                            NewEntry.Path = localtargetPath;
                                            NewEntry.Parent = _ConsumerTargetData.FileList;
                                            if (!IsInsideDirectory(localtargetPath, NewEntry.FullPath))
                                            {
                                                continue;
                                            }
                                            
                                            SourceFile.CopyTo(NewEntry.FullPath, true);                                          
                                            if (_ConsumerTargetData.FileList.Exist(NewEntry.Name))
                                            {
                                                FileEntryData OldEntry = _ConsumerTargetData.FileList.Files[NewEntry.Name];
                                                AsyncUpdateRemoveTargetItem(NewEntry.Name);
                                                _ConsumerTargetData.FileList.Remove(NewEntry);
                                            }
                                           
                                            SourceFile.Delete();
                                            _ConsumerTargetData.FileList.Files.Add(NewEntry.Name, NewEntry);
                                            _ConsumerSourceData.CompareTo(NewEntry);
                                            AsyncUpdateAddTargetListItem(NewEntry);

                                            AsyncUpdateRemoveSourceItem(_ListViewItem);
                                           
                                            AsyncUpdate(_DowloadInfoItem, "---->" + listViewConsumerWorking.Items.Count.ToString() + " new dokuments was founded ...");
                                           
                                            fileDownloadedSelected = true;
                                        }
                                    }
                                }
                                // When rows remain, Download Select is switched off and Download
                                // All on again so the rest can still be fetched; otherwise the
                                // info list gets the closing message.
                                if (listViewConsumerWorking.Items.Count>0)
                                {
                                    AsyncUpdateEnableToolButton(this.tsbtnDownloadSelect, false);
                                    AsyncUpdateEnableToolButton(this.tsbtnDownloadNewer, true);
                                }
                                else
                                {
                                    AsyncUpdateClearListView(lvwDowloadInfo, "---->No new dokuments was founded ...");
                                }
                                
                                if (fileDownloadedSelected)
                                {
                                    _ConsumerTargetData.FileList.SetDateOfRelease(new TimeStamp());
                                    _ConsumerTargetData.WriteXml();
                                }
                                break;
                            #endregion DownloadSelect
                            case eDownloadType.eSingleFile:
                                break;
                        }
                    }
                    Done = false;
                }
            }
        }


        /// <summary>
        /// Checks that FilePath resolves inside BaseDir after full path normalisation, ignoring
        /// case.
        /// </summary>
        private static bool IsInsideDirectory(string BaseDir, string FilePath)
        {
            // The trailing separator keeps sibling folders out: with base "C:\Target",
            // "C:\Target\a.pdf" passes but "C:\TargetOld\a.pdf" does not, and a name like
            // "..\a.pdf" resolves to "C:\a.pdf" and fails.
            string basePath = Path.GetFullPath(BaseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(FilePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ends the worker's wait for the current file.
        /// </summary>
        private void DownloadEvents_DownloadEnd(object sender, EventArgs e)
        {
            lock (_Mutex)
            {
                _IsdownLoading = false;
            }
        }

        /// <summary>
        /// Marks the current file's transfer as failed; it comes before the transfer's end.
        /// </summary>
        private void DownloadEvents_DownloadError(object sender, ErrorEventArgs e)
        {
            _IsDownloadFailed = true;
        }

        /// <summary>
        /// Rewrites the current file's progress through the worker; the file is taken from
        /// _ListViewItem's Tag, so that field must hold the row of the file being downloaded.
        /// </summary>
        private void DownloadEvents_DownLoadProgress(object sender, DownLoadProgressArgs e)
        {
            if (_ListViewItem.Tag is FileEntryDataWeb)
            {
                 switch (e.DownloadState)
                    {
                       case WebDownload.DownloadState.OpeningConnection:
                            break;

                        case WebDownload.DownloadState.ReadingData:
                            FileEntryDataWeb file = (FileEntryDataWeb)_ListViewItem.Tag;
                            bool fileExist = true;

                            DownloadInfo Info;
                            // Both divisions are integer divisions and need TotalBytes above zero:
                            // 512 of 2048 bytes gives 25.
                            long TimePercent = checked(e.CurrentBytes * 100) / e.TotalBytes;

                            Info = new DownloadInfo(file, fileExist, TimePercent.ToString(), eDownloadInfoType.eIsInfo);
                            _BgWDownload.ReportProgress(checked((int)(e.CurrentBytes * 100 / e.TotalBytes)), Info);
                            break;

                        // Any state other than opening a connection or reading data ends the
                        // worker's wait, just as DownloadEnd does.
                        default:
                            lock (_Mutex)
                            {
                                _IsdownLoading = false;
                            }
                            break;
                    }
            }
        }

        /// <summary>
        /// Shows the worker's percentage next to the file name on the file's row, for example
        /// "manual.pdf 25%".
        /// </summary>
        private void _BgWDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                if (e.UserState is DownloadInfo)
                {
                    DownloadInfo Info = (DownloadInfo)e.UserState;
                    if (Info.File.Tag is ListViewItem)
                    {
                        ListViewItem fileItem = (ListViewItem)Info.File.Tag;
                            fileItem.Text = Info.File.Name + " " + e.ProgressPercentage.ToString() + "%";
                    }
                }

            }
        }

        private void _BgWDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void Download_DownloadEnd(object sender, EventArgs e)
        {
        }

        private void Download_DownloadError(object sender, EventArgs e)
        {

        }

        private void Download_DownLoadProgress(object sender, DownLoadProgressArgs e)
        {
        }


        #endregion DownloadThread

        #endregion Threading



    }
}
