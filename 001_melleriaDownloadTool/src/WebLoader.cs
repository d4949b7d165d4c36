/*
 * Fetches a tool catalogue file and the tool packages it lists from a web root into local folders
 * under a startup path. WebLoader owns the flow: it empties "temp" and "download", blocks until
 * WebLoaderConfig has fetched and parsed the catalogue, and can probe each listed tool's URL.
 * WebLoaderPluginList holds one WebLoaderPlugin per tool; each plugin builds a WebLoaderFile for
 * its own subfolder. Every download ends in a SingleWebLoader, which opens the destination file
 * and passes its progress, end and error callbacks back up the chain as events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#pragma warning disable CS1591

namespace melleria.DownloadTool
{
    /// <summary>
    /// Top-level entry point; construct it with a startup path and root URL, call DownloadToolsList
    /// before CheckConnections, and dispose it to release the wait handle and the catalogue
    /// downloader.
    /// </summary>
    class WebLoader : IDisposable
    {
        private DirectoryInfo _TempDir;
        private DirectoryInfo _DownloadDir;
        private string _Url = "";
        private WebLoaderConfig _WebLoaderConfig;
        private bool _IsDownload;
        private bool _HasDownloadError;
        /// <summary>
        /// Signalled by the pool worker that polls the two download flags; it turns the
        /// asynchronous catalogue download into a blocking call.
        /// </summary>
        private AutoResetEvent _AutoEventWebLoaderConfig;
        private WebLoaderPluginList _WebLoaderPluginList;
        private bool _Disposed;

        public WebLoader() { }
        public WebLoader(string StartupPath, string Url)
        {
            Init(StartupPath, Url);
        }
        /// <summary>
        /// An empty or nonexistent startup path returns early and leaves the folders, config and
        /// plugin list null, so DownloadToolsList, CheckConnections and the plugin list only work
        /// after this passes. The config is created before the plugin list and both share the same
        /// root URL and download folder.
        /// </summary>
        private void Init(string StartupPath, string Url)
        {
            if (string.IsNullOrEmpty(StartupPath))
                return;
            if (Directory.Exists(StartupPath) == false)
                return;
            // Both folders are emptied on every construction, so files from an earlier run never
            // survive; for startup path "C:\app" these are "C:\app\temp" and "C:\app\download".
            _TempDir = MakeACleanDir(StartupPath, "temp");
            _DownloadDir = MakeACleanDir(StartupPath, "download");
            _Url = Url;
            InitWebLoaderConfig();
            InitWebLoaderPluginList();
        }

        public string Url
        {
            get { return _Url; }
        }
        public DirectoryInfo TempDir
        {
            get { return _TempDir; }
        }
        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }
        /// <summary>
        /// Removes every subfolder recursively and then every file, leaving Parent itself in place.
        /// </summary>
        private void DeleteSubDir(DirectoryInfo Parent)
        {
            foreach (var dir in Parent.GetDirectories())
            {
                dir.Delete(true);
            }
            foreach (var file in Parent.GetFiles())
            {
                file.Delete();
            }
        }
        /// <summary>
        /// Creates the folder if it is missing; otherwise keeps it and deletes its contents, so the
        /// caller always gets an existing, empty folder.
        /// </summary>
        private DirectoryInfo MakeACleanDir(string ParentPath, string DirName)
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(ParentPath, DirName));
            if (di.Exists == false)
            {
                di.Create();
            }
            else
            {
                DeleteSubDir(di);
            }
            return di;
        }
        /// <summary>
        /// Blocks until the catalogue download ends or fails, then parses the saved file; returns
        /// false on a failed download, a missing file or a parse failure.
        /// </summary>
        public bool DownloadToolsList()
        {
            if (Download_ExternalToolsList())
            {
                return _WebLoaderConfig.ParseConfigFile();
            }
            return false;
        }
        /// <summary>
        /// Marks catalogue tools whose URLs do not answer; it reads the list loaded by
        /// ParseConfigFile, so DownloadToolsList must succeed first.
        /// </summary>
        public void CheckConnections()
        {
            _WebLoaderConfig.CheckConnections();
        }
        private void BuildPluginList()
        {
        }
        public WebLoaderConfig WebLoaderConfig
        {
            get { return _WebLoaderConfig; }
        }
        /// <summary>
        /// The handlers only set flags, which the polling worker reads; the AutoResetEvent starts
        /// unsignalled so the first WaitOne really waits.
        /// </summary>
        private void InitWebLoaderConfig()
        {
            _WebLoaderConfig = new WebLoaderConfig(_Url, _DownloadDir);
            _WebLoaderConfig.DownloadEnd += _WebLoaderConfig_DownloadEnd;
            _WebLoaderConfig.DownloadError += _WebLoaderConfig_DownloadError;
            _AutoEventWebLoaderConfig = new AutoResetEvent(false);
        }
        /// <summary>
        /// Returns true only if the end event arrived; an error event also releases the wait but
        /// leaves _IsDownload false.
        /// </summary>
        private bool Download_ExternalToolsList()
        {
            // Both flags are reset before starting so a result left over from an earlier call
            // cannot end this wait at once.
            _IsDownload = false;
            _HasDownloadError = false;
            _WebLoaderConfig.Download();
            ThreadPool.QueueUserWorkItem(new WaitCallback(WaitCallBackWebLoaderConfig), _AutoEventWebLoaderConfig);
            // The calling thread sleeps here until the worker sets the event; because the event
            // auto-resets, the same handle can serve the next call.
            _AutoEventWebLoaderConfig.WaitOne();
            if (_IsDownload)
                return true;
            return false;
        }
        /// <summary>
        /// Fires for any completed download, including a cancelled one, because IsCancelAsync is
        /// not inspected.
        /// </summary>
        private void _WebLoaderConfig_DownloadEnd(object sender, DownloadEndProgressArgs e)
        {
            _IsDownload = true;
        }
        private void _WebLoaderConfig_DownloadError(object sender, System.IO.ErrorEventArgs e)
        {
            _HasDownloadError = true;
        }
        /// <summary>
        /// Polls every 2 ms on a pool thread until either flag is set, then signals the event that
        /// Download_ExternalToolsList waits on.
        /// </summary>
        private void WaitCallBackWebLoaderConfig(object state)
        {
            AutoResetEvent Event = (AutoResetEvent)state;
            while ((_IsDownload == false) && !_HasDownloadError)
            {
                Thread.Sleep(2);
            }
            if (Event != null)
                Event.Set();
        }
        public WebLoaderPluginList WebLoaderPlugins
        {
            get { return _WebLoaderPluginList; }
        }
        private void InitWebLoaderPluginList()
        {
            _WebLoaderPluginList = new WebLoaderPluginList(_Url, _DownloadDir);
        }
        /// <summary>
        /// Releases the wait handle and the catalogue downloader once; further calls do nothing
        /// because _Disposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_AutoEventWebLoaderConfig != null)
                        _AutoEventWebLoaderConfig.Dispose();
                    if(_WebLoaderConfig != null)
                        _WebLoaderConfig.Dispose();
                }
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

    }
    /// <summary>
    /// Collects one WebLoaderPlugin per tool name, all sharing the root URL and download folder
    /// given at construction.
    /// </summary>
    class WebLoaderPluginList
    {
        private string _Name = "WebLoaderPluginList";
        private Dictionary<string, WebLoaderPlugin> _PluginList = new Dictionary<string, WebLoaderPlugin>();
        private string _Url = "";
        private DirectoryInfo _DownloadDir;

        public WebLoaderPluginList() { }
        public WebLoaderPluginList(string Url, DirectoryInfo DownloadDir)
        {
            Init(Url, DownloadDir);
        }
        private void Init(string Url, DirectoryInfo DownloadDir)
        {
            _Url = Url;
            _DownloadDir = DownloadDir;
        }
        public string Name
        {
            get { return _Name; }
        }
        public Dictionary<string, WebLoaderPlugin> PluginList
        {
            get { return _PluginList; }
        }
        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }
        public string SourceUrl
        {
            get { return _Url; }
        }
        public bool IsEmpty
        {
            get { return (_PluginList.Count == 0); }
        }
        /// <summary>
        /// Tool names are the keys, so a name already present keeps its first plugin and later
        /// duplicates are skipped; an empty tool set adds nothing.
        /// </summary>
        public void AddDownLoad(ExternalTools Tools)
        {
            if (Tools.IsNotEmpty == false)
                return;
            foreach (var tool in Tools.Children.Values)
            {
                if (_PluginList.ContainsKey(tool.Name) == false)
                {
                    WebLoaderPlugin WebLoaderPlugin = new WebLoaderPlugin(_Url, _DownloadDir, tool);
                    _PluginList.Add(tool.Name, WebLoaderPlugin);
                }
            }
        }
        /// <summary>
        /// Calls Download on each plugin in dictionary order; the boolean results are not gathered,
        /// so success shows only through each plugin's state and events.
        /// </summary>
        public void Download()
        {
            foreach (var plugin in _PluginList.Values)
            {
                plugin.Download();
            }
        }
    }
    /// <summary>
    /// Downloads one tool's file into its own subfolder and relays the file downloader's progress,
    /// end and error events to its subscribers with the original sender.
    /// </summary>
    class WebLoaderPlugin : IDisposable
    {
        private string _Name = "";
        private string _FileName = "";
        private string _Url = "";
        private DirectoryInfo _DownloadDir;
        private bool _HasFileDownLoaded;
        private bool _HasZipDownLoadError;
        private bool _HasConfigDownLoadError;
        private ExternalTool _ExternalTool;
        private object _Tag;
        private WebLoaderFile _FileDownLoader;
        private DirectoryInfo _BaseDir;
        private bool _Disposed;

        public event DownLoadProgressEventHandler DownLoadProgress;
        public event EventHandler<DownloadEndProgressArgs> DownloadEnd;
        public event ErrorEventHandler DownloadError;

        public WebLoaderPlugin() { }
        public WebLoaderPlugin(string Url, DirectoryInfo DownloadDir, ExternalTool Tool)
        {
            Init(Url, DownloadDir, Tool);
        }
        /// <summary>
        /// For root R, tool name "ToolA" and file "a.zip", the plugin URL becomes "R/ToolA", the
        /// folder becomes "&lt;download&gt;\ToolA", and the file downloader fetches "R/ToolA/a.zip"
        /// into "&lt;download&gt;\ToolA\a.zip".
        /// </summary>
        private void Init(string Url, DirectoryInfo DownloadDir, ExternalTool Tool)
        {
            _Name = Tool.Name;
            _FileName = Tool.FileName;
            _Url = Url + "/" + _Name;
            _Tag = Tool.Tag;
            _BaseDir = DownloadDir;
            _DownloadDir = new DirectoryInfo(DownloadDir.FullName + "\\" + _Name);
            _FileDownLoader = new WebLoaderFile(_FileName, _Url, _DownloadDir);
            _FileDownLoader.DownloadEnd += OnDownloadEndFile;
            _FileDownLoader.DownloadError += OnDownloadErrorFile;
            _FileDownLoader.DownLoadProgress += OnDownloadProgressFile;
            _ExternalTool = Tool;
        }
        private void OnDownloadProgressFile(object sender, DownLoadProgressArgs e)
        {
            if (DownLoadProgress != null)
                DownLoadProgress(sender, e);
        }
        /// <summary>
        /// Records completion before forwarding, so a DownloadEnd subscriber that reads
        /// HasDownLoaded already sees true.
        /// </summary>
        private void OnDownloadEndFile(object sender, DownloadEndProgressArgs e)
        {
            _HasFileDownLoaded = true;
            if (DownloadEnd != null)
                DownloadEnd(sender, e);
        }
        private void OnDownloadErrorFile(object sender, ErrorEventArgs e)
        {
            _HasZipDownLoadError = true;
            if (DownloadError != null)
                DownloadError(sender, e);
        }
        public string Name
        {
            get { return _Name; }
        }
        public string FileName
        {
            get { return _FileName; }
        }
        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }
        public string Url
        {
            get { return _Url; }
        }
        public bool HasDownLoaded
        {
            get { return _HasFileDownLoaded; }
        }
        /// <summary>
        /// True if either error flag is set; the end event does not clear them.
        /// </summary>
        public bool HasDownLoadError
        {
            get { return _HasZipDownLoadError | _HasConfigDownLoadError; }
        }
        public ExternalTool ExternalTool
        {
            get { return _ExternalTool; }
        }
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        public bool IsBusy
        {
            get
            {
                if (_FileDownLoader == null)
                    return false;
                return _FileDownLoader.IsBusy;
            }
        }
        /// <summary>
        /// Resolves both paths and requires the target to start with the base path plus a
        /// separator. With base "C:\d", "C:\d\ToolA" gives true, while "C:\d" itself and
        /// "C:\dx\ToolA" give false because neither starts with "C:\d\". Any exception from path
        /// resolution yields false.
        /// </summary>
        private static bool IsInsideDir(string path, DirectoryInfo baseDir)
        {
            try
            {
                string root = Path.GetFullPath(baseDir.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The containment check runs before the recursive delete, so a tool name that resolves
        /// outside the base folder returns false without touching the disk.
        /// </summary>
        public bool Download()
        {
            if (_BaseDir != null && !IsInsideDir(_DownloadDir.FullName, _BaseDir))
                return false;
            // The folder is wiped and recreated so each download starts empty, and it must exist
            // before SingleWebLoader opens the destination file.
            if (_DownloadDir.Exists)
                _DownloadDir.Delete(true);
            _DownloadDir.Create();
            if (_FileDownLoader != null)
            {
                // Copied at download time so the latest Tag set on the plugin reaches the
                // DownloadEndProgressArgs raised when the file finishes.
                _FileDownLoader.Tag = _Tag;
                _FileDownLoader.Download();
                return true;
            }
            return false;
        }
        public void CancelAsync()
        {
            if(_FileDownLoader != null)
            {
                _FileDownLoader.CancelAsync();
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_FileDownLoader != null)
                        _FileDownLoader.Dispose();
                }
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

    }
    /// <summary>
    /// Downloads the fixed catalogue file from the root URL into the download folder, loads it into
    /// a LocalSource and can probe every listed tool's URL.
    /// </summary>
    class WebLoaderConfig : IDisposable
    {
        private LocalSource _LocalDataSource = new LocalSource();
        private string _FileName = "Os60_ExternalTools.xml";
        private string _RootUrl = "";
        private string _Url = "";
        private DirectoryInfo _DownloadDir;
        private FileLoader _FileLoader;
        private SingleWebLoader _WebLoader;
        private WebDownload.DownloadProgress _DownloadProgress;
        private bool _Disposed;

        public WebLoaderConfig() { }
        public WebLoaderConfig(string Url, DirectoryInfo DownloadDir)
        {
            Init(Url, DownloadDir);
        }
        /// <summary>
        /// With root R the catalogue URL is "R/Os60_ExternalTools.xml" and the file is saved under
        /// that same name in the download folder.
        /// </summary>
        private void Init(string Url, DirectoryInfo DownloadDir)
        {
            _RootUrl = Url;
            _Url = Url + "/" + _FileName;
            _DownloadDir = DownloadDir;
            string FileName = _DownloadDir.FullName + "\\" + _FileName;
            _WebLoader = new SingleWebLoader(_Url, FileName, OnDownloadProgress, OnDownloadEnd, OnDownloadError);
        }
        private void OnDownloadProgress(WebDownload.DownloadState downloadState, long currentBytes, long totalBytes)
        {
            if (_DownloadProgress != null)
                _DownloadProgress(downloadState, currentBytes, totalBytes);
        }
        public event EventHandler<DownloadEndProgressArgs> DownloadEnd;
        /// <summary>
        /// Raised with a null Tag; the stream is already closed by SingleWebLoader when this runs.
        /// </summary>
        private void OnDownloadEnd(Stream destStream, bool IsCancelAsync)
        {
            if (DownloadEnd != null)
                DownloadEnd(this, new DownloadEndProgressArgs(IsCancelAsync, null));
        }
        public event ErrorEventHandler DownloadError;
        /// <summary>
        /// Wraps the text message in an Exception so subscribers get the standard ErrorEventArgs
        /// shape.
        /// </summary>
        private void OnDownloadError(string Message)
        {
            if (DownloadError != null)
                DownloadError(this, new ErrorEventArgs(new Exception(Message)));
        }
        public void Download()
        {
            if (_WebLoader != null)
                _WebLoader.DownloadAsync();
        }
        /// <summary>
        /// Looks only for the catalogue file in the download folder; a missing file or any
        /// exception during loading returns false instead of throwing.
        /// </summary>
        public bool ParseConfigFile()
        {
            try
            {
                var FileName = new FileInfo(Path.Combine(_DownloadDir.FullName, _FileName));
                if (FileName.Exists)
                {
                    return _LocalDataSource.LoadConfigFile(FileName);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Builds each tool's URL as root/name/fileName, the same address a WebLoaderPlugin and its
        /// WebLoaderFile download from. The probe has no destination file or callbacks because it
        /// only checks the connection. Tools whose probe fails get SetToFaulty(true), and tools
        /// that respond are left unchanged.
        /// </summary>
        public void CheckConnections()
        {
            foreach (var GroupTool in _LocalDataSource.ToolList.List.Values)
            {
                foreach(var filetool in GroupTool.List.Values)
                {
                    string fileName = filetool.FileName;
                    string name = filetool.Name;
                    string Url = _RootUrl + "/" + name + "/" + fileName;
                    SingleWebLoader Probe = new SingleWebLoader(Url, "", null, null, null);
                    if(Probe.CheckConnection() == false)
                    {
                        filetool.SetToFaulty(true);
                    }
                }
            }
        }
        public LocalSource Source
        {
            get { return _LocalDataSource; }
        }
        public string FileName
        {
            get { return _FileName; }
        }
        public string RootUrl
        {
            get { return _RootUrl; }
        }
        public string Url
        {
            get { return _Url; }
        }
        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }
        public FileLoader ConfigFile
        {
            get { return _FileLoader; }
        }
        /// <summary>
        /// Disposes the catalogue downloader once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_WebLoader != null)
                        _WebLoader.Dispose();
                }
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
    /// <summary>
    /// Downloads one named file from a URL folder into a local folder, turning SingleWebLoader
    /// callbacks into events that carry this object as sender.
    /// </summary>
    class WebLoaderFile : IDisposable
    {
        private string _FileName = "";
        private string _Url = "";
        private DirectoryInfo _DownloadDir;
        private SingleWebLoader _WebLoader;
        private object _Tag;
        private bool _Disposed;

        public event DownLoadProgressEventHandler DownLoadProgress;
        public event EventHandler<DownloadEndProgressArgs> DownloadEnd;
        public event ErrorEventHandler DownloadError;
        public WebLoaderFile() { }
        public WebLoaderFile(string FileName, string Url, DirectoryInfo DownloadDir)
        {
            Init(FileName, Url, DownloadDir);
        }
        /// <summary>
        /// The URL and local path both append the file name: URL "R/ToolA" and file "a.zip" give
        /// "R/ToolA/a.zip", saved as "&lt;folder&gt;\a.zip".
        /// </summary>
        private void Init(string FileName, string Url, DirectoryInfo DownloadDir)
        {
            _FileName = FileName;
            _Url = Url + "/" + _FileName;
            _DownloadDir = DownloadDir;
            string Filename = _DownloadDir.FullName + "\\" + _FileName;
            _WebLoader = new SingleWebLoader(_Url,
                                                Filename,
                                                OnDownloadProgress,
                                                OnDownloadEnd,
                                                OnDownloadError);
        }
        private void OnDownloadProgress(WebDownload.DownloadState downloadState, long currentBytes, long totalBytes)
        {
            if (DownLoadProgress != null)
                DownLoadProgress(this, new DownLoadProgressArgs(downloadState, currentBytes, totalBytes));
        }
        /// <summary>
        /// The Tag is read when the download ends, so the value set before Download is the one
        /// reported.
        /// </summary>
        private void OnDownloadEnd(Stream destStream, bool IsCancelAsync)
        {
            if (DownloadEnd != null)
                DownloadEnd(this, new DownloadEndProgressArgs(IsCancelAsync, _Tag));
        }
        private void OnDownloadError(string Message)
        {
            if (DownloadError != null)
                DownloadError(this, new ErrorEventArgs(new Exception(Message)));
        }
        public string FileName
        {
            get { return _FileName; }
        }
        public string Url
        {
            get { return _Url; }
        }
        public DirectoryInfo DownloadDir
        {
            get { return _DownloadDir; }
        }
        public Object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        public bool IsBusy
        {
            get
            {
                if (_WebLoader == null)
                    return false;
                return _WebLoader.IsBusy;
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_WebLoader != null)
                        _WebLoader.Dispose();
                }
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        public bool CheckConnection()
        {
            return _WebLoader.CheckConnection();
        }

        /// <summary>
        /// Same rule as the plugin's check: the resolved path must start with the base folder plus
        /// a separator, and any exception gives false.
        /// </summary>
        private static bool IsInsideDir(string path, DirectoryInfo baseDir)
        {
            try
            {
                string root = Path.GetFullPath(baseDir.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A file name that resolves outside the download folder is reported through DownloadError
        /// instead of starting, so subscribers see it the same way as a network failure.
        /// </summary>
        public void Download()
        {
            if (_WebLoader != null)
            {
                if (!IsInsideDir(_WebLoader.FileName, _DownloadDir))
                {
                    OnDownloadError("Invalid file name: " + _FileName);
                    return;
                }
                _WebLoader.DownloadAsync();
            }
        }
        public void CancelAsync()
        {
            if (_WebLoader != null)
                _WebLoader.CancelAsync();
        }
    }
    /// <summary>
    /// Runs a single download from a URL into a file through WebDownload, or a connection check,
    /// and forwards results to the delegates given at construction; any of them may be null.
    /// </summary>
    class SingleWebLoader : IDisposable
    {
        private string _Url = "";
        private string _FileName = "";
        private FileStream _DownloadStream;
        private WebDownload.DownloadProgress _DownloadProgress;
        private WebDownload.DownloadEnd _DownloadEnd;
        private WebDownload.DownloadError _DownloadError;
        private bool _Disposed;
        WebDownload webDownload;

        public SingleWebLoader() { }
        /// <summary>
        /// The destination may be empty when the object is used only for CheckConnection, which
        /// never opens a file.
        /// </summary>
        public SingleWebLoader(string Url, 
                                    string DestinationFile,
                                    WebDownload.DownloadProgress DownloadProgress,
                                    WebDownload.DownloadEnd DownloadEnd,
                                    WebDownload.DownloadError DownloadError)
        {
            Init(Url, DestinationFile, DownloadProgress, DownloadEnd, DownloadError);
        }

        private void Init(string Url,
                                string DestinationFile,
                                WebDownload.DownloadProgress DownloadProgress,
                                WebDownload.DownloadEnd DownloadEnd,
                                WebDownload.DownloadError DownloadError)
        {
            _Url = Url;
            _FileName = DestinationFile;
            _DownloadProgress = DownloadProgress;
            _DownloadEnd = DownloadEnd;
            _DownloadError = DownloadError;
        }
        public string SourceUrl
        {
            get { return _Url; }
        }
        public string FileName
        {
            get { return _FileName; }
        }
        /// <summary>
        /// False until CheckConnection or DownloadAsync has created a WebDownload.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (webDownload == null)
                    return false;
                return webDownload.IsBusy;
            }
        }
        private void OnDownloadProgress(WebDownload.DownloadState downloadState, long currentBytes, long totalBytes)
        {
            if(_DownloadProgress != null)
                _DownloadProgress(downloadState, currentBytes, totalBytes);
        }
        /// <summary>
        /// The stream is closed before the end callback runs, so the finished file is flushed and
        /// released before handlers such as the catalogue parse open it.
        /// </summary>
        private void OnDownloadEnd(Stream destStream, bool IsCancelAsync)
        {
            destStream.Close();
            if(_DownloadEnd != null)
                _DownloadEnd(destStream, IsCancelAsync);
        }
        private void OnDownloadError(string Message)
        {
            if(_DownloadError != null)
                _DownloadError(Message);
        }
        /// <summary>
        /// Disposes the current WebDownload and the destination stream once; later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (webDownload != null)
                        webDownload.Dispose();
                    if (_DownloadStream != null)
                        _DownloadStream.Dispose();
                }
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, and the containing folder
        /// must already exist. On failure the message goes to the error callback and false is
        /// returned so no download starts.
        /// </summary>
        private bool BuildDownloadStream()
        {
            _DownloadStream = null;
            try
            {
                _DownloadStream = new FileStream(_FileName, FileMode.Create, FileAccess.Write);
                return true;
            }
            catch (Exception ex)
            {
                OnDownloadError(ex.Message);
                try
                {
                    _DownloadStream.Close();
                }
                catch { }
                return false;
            }
        }
        /// <summary>
        /// Replaces any earlier WebDownload with a fresh one and returns its verdict for the URL.
        /// </summary>
        public bool CheckConnection()
        {
            webDownload = new WebDownload();
            return webDownload.CheckConnection(_Url);
        }
        /// <summary>
        /// Returns false if the file cannot be opened or starting the transfer throws; in both
        /// cases the error callback has already received the message. True means the transfer was
        /// started, not that it finished.
        /// </summary>
        public bool DownloadAsync()
        {
            if (BuildDownloadStream() == false)
                return false;
            try
            {
                webDownload = new WebDownload();
                webDownload.DownloadAsync(_Url, _DownloadStream, 1024, OnDownloadProgress, OnDownloadEnd, OnDownloadError);
                return true;
            }
            catch(Exception ex)
            {
                OnDownloadError(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Does nothing if no WebDownload has been created yet.
        /// </summary>
        public void CancelAsync()
        {
            if (webDownload == null)
                return;
            webDownload.CancelAsync();
        }
    }

    /// <summary>
    /// Progress snapshot handed to DownLoadProgress subscribers: the state plus the current and
    /// total byte counts given by WebDownload.
    /// </summary>
    public class DownLoadProgressArgs : EventArgs
    {
        private long _CurrentBytes;
        private long _TotalBytes;
        private WebDownload.DownloadState _DownloadState;

        public DownLoadProgressArgs() { }
        public DownLoadProgressArgs(WebDownload.DownloadState DownloadState, long CurrentBytes, long TotalBytes)
        {
            _CurrentBytes = CurrentBytes;
            _TotalBytes = TotalBytes;
            _DownloadState = DownloadState;
        }
        public long CurrentBytes
        {
            get { return _CurrentBytes; }
        }
        public long TotalBytes
        {
            get { return _TotalBytes; }
        }
        public WebDownload.DownloadState DownloadState
        {
            get { return _DownloadState; }
        }
    }
    /// <summary>
    /// End-of-download data: whether the transfer ended by cancellation and the Tag attached to it,
    /// which is null for the catalogue download.
    /// </summary>
    public class DownloadEndProgressArgs : EventArgs
    {
        private bool _IsCancelAsync;
        private Object _Tag;

        public DownloadEndProgressArgs() { }
        public DownloadEndProgressArgs(bool IsCancelAsync, Object Tag)
        {
            _IsCancelAsync = IsCancelAsync;
            _Tag = Tag;
        }
        public bool IsCancelAsync
        {
            get { return _IsCancelAsync; }
        }
        public Object Tag
        {
            get { return _Tag; }
        }
    }
}
