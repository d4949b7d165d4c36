/*
 * Drives DownloadTool's MainForm the way a user would, against a local copy of stubs/download.
 * Each test starts with the installed and local-source folders removed and a fresh copy of the
 * served folder. Serve zips the tool folders and, unless told otherwise, starts StubServer. Start
 * then opens the form. Tests click toolstrip items by name, tick tree nodes, and check the node
 * names, the installed catalogue and the titles of the message boxes the timer closed. Background
 * work is awaited with PumpUntil, which keeps the message loop running so the form's workers can
 * post back. Dispose closes form and server and removes what the tests left beside the test host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using melleria.DownloadTool;
using Xunit;

namespace melleria.Tests.Download
{
    using MainForm = melleria.DownloadTool.MainForm;

    /// <summary>
    /// DownloadTool's jobs through its MainForm against stubs/download, served on 127.0.0.1:8765
    /// as the shipped Os60_DownloadTool.xml names it. MainForm reads that file from
    /// Application.StartupPath (the test host's folder here), so the tests put it there and take
    /// it away again; Documents is the test HOME set in tests.csproj.
    /// </summary>
    public class DownloadToolTests : IDisposable
    {
        static readonly string Documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        /// <summary>
        /// Tests read the installed catalogue and tool folders from Installed.
        /// </summary>
        static readonly string Installed = Path.Combine(Documents, "Os60", "ExternalTools");
        /// <summary>
        /// The served copy is rebuilt for each test, so a test may delete a zip or add a file
        /// without affecting the others.
        /// </summary>
        readonly string _Www = Path.Combine(Path.GetTempPath(), "melleria-download-www");
        /// <summary>
        /// Titles of the forms other than MainForm that the timer closed, in the order they
        /// appeared.
        /// </summary>
        readonly List<string> _Dialogs = new List<string>();
        /// <summary>
        /// A Forms timer ticks only while the thread pumps messages. That happens in PumpUntil and
        /// also inside a message box's own modal loop, so a box opened by PerformClick is still
        /// closed and recorded.
        /// </summary>
        readonly System.Windows.Forms.Timer _Closer = new System.Windows.Forms.Timer { Interval = 50 };
        StubServer _Server;
        MainForm _Form;

        public DownloadToolTests()
        {
            // Deleting these folders means each test starts with no installed tools, no local
            // source and no stale served files.
            foreach (var dir in new[] { Installed, Path.Combine(Documents, "Os60", "Data"), _Www })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            string stub = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stub, "stubs", "download"))) stub = Path.GetDirectoryName(stub);
            // CopyFolder uses File.Copy without overwrite, so this copy relies on _Www having just
            // been deleted.
            CopyFolder(Path.Combine(stub, "stubs", "download"), _Www);
            // Overwriting lets every test put the file back, including after
            // WithoutSource_CheckingIsDisabled deletes it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Os60_DownloadTool.xml"), Path.Combine(Application.StartupPath, "Os60_DownloadTool.xml"), true);
        }

        public void Dispose()
        {
            _Closer.Dispose();
            // The form is closed before the server is disposed. The server may already be null
            // when a test stopped it itself.
            if (_Form != null) { _Form.Close(); _Form.Dispose(); }
            if (_Server != null) _Server.Dispose();
            File.Delete(Path.Combine(Application.StartupPath, "Os60_DownloadTool.xml"));
            // Removes the temp and download folders under the startup path so the next test starts
            // without them.
            foreach (var dir in new[] { "temp", "download" })
                if (Directory.Exists(Path.Combine(Application.StartupPath, dir))) Directory.Delete(Path.Combine(Application.StartupPath, dir), true);
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            // Recurses so nested tool folders are copied too.
            foreach (var d in Directory.GetDirectories(from)) CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>Zips each tool folder as make_zips.py does and serves the folder.</summary>
        void Serve(bool serve = true)
        {
            // Each Tool entry in the catalogue gives its folder (Name) and its zip file
            // (FileName). Only folders that exist are zipped.
            foreach (var tool in XDocument.Load(Path.Combine(_Www, "Os60_ExternalTools.xml")).Descendants("Tool"))
            {
                string dir = Path.Combine(_Www, (string)tool.Attribute("Name"));
                // FastZip's file filter "-\.zip$" leaves out zip files, so the new zip does not
                // contain itself. With recurse set to false, only the folder's top-level files go
                // in.
                if (Directory.Exists(dir)) new FastZip().CreateZip(Path.Combine(dir, (string)tool.Attribute("FileName")), dir, false, @"-\.zip$");
            }
            // With serve false the zips still exist but nothing listens; the local-source tests
            // work this way.
            if (serve) _Server = new StubServer(_Www);
        }

        void Start()
        {
            // The form is shown first so its handle exists before FormContext calls BeginInvoke on
            // it.
            _Form = new MainForm();
            _Form.Show();
            // As on a program's window thread, the form's workers report back on it (here in PumpUntil).
            SynchronizationContext.SetSynchronizationContext(new FormContext(_Form));
            // Message boxes are closed as they come up; their titles tell what was shown.
            _Closer.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != _Form).ToList()) { _Dialogs.Add(f.Text); f.Close(); } };
            _Closer.Start();
        }

        /// <summary>
        /// Controls.Find searches nested controls. Indexing [0] throws if no such control exists.
        /// </summary>
        ToolStripItem Item(string name) { return ((ToolStrip)_Form.Controls.Find("toolStrip1", true)[0]).Items[name]; }
        TreeView Tree(string name) { return (TreeView)_Form.Controls.Find(name, true)[0]; }
        string[] Nodes(string tree) { return Tree(tree).Nodes.Cast<TreeNode>().Select(n => n.Name).ToArray(); }

        /// <summary>
        /// Calls DoEvents every 10 ms until done is true or ms elapse (20 s by default). It then
        /// asserts done one last time, so a timeout fails the test with "timed out".
        /// </summary>
        static void PumpUntil(Func<bool> done, int ms = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.True(done(), "timed out");
        }

        static string[] InstalledList()
        {
            return XDocument.Load(Path.Combine(Installed, "Os60_ExternalTools.xml")).Descendants("Tool").Select(t => t.Attribute("Name").Value + " " + t.Attribute("Version").Value).ToArray();
        }

        [Fact]
        public void D1_StartReadsConfigAndInstalledList()
        {
            Directory.CreateDirectory(Path.Combine(Installed, "ToolA"));
            // Only ToolA has a folder; "Gone" is listed in the catalogue but has none.
            File.WriteAllText(Path.Combine(Installed, "Os60_ExternalTools.xml"), "<Os60><Tools><Tool Name=\"ToolA\" Version=\"1.0.0.0\"/><Tool Name=\"Gone\" Version=\"1.0\"/></Tools></Os60>");
            Start();
            var source = (ToolStripComboBox)Item("toolStripComboBox");
            Assert.Equal("web", source.SelectedItem);
            Assert.True(Item("toolStripButtonCheckingForUpdates").Enabled);
            // The test expects the target tree to show only the listed tool that has a folder.
            Assert.Equal(new[] { "ToolA" }, Nodes("tvwDownloadTarget"));
        }

        [Fact]
        public void D2_D3_CheckLocalSourceShowsBothToolsNew()
        {
            Serve(false);
            // The local source is the served folder with its zips, copied under
            // Documents\Os60\Data\ExternalTools.
            CopyFolder(_Www, Path.Combine(Documents, "Os60", "Data", "ExternalTools"));
            Start();
            ((ToolStripComboBox)Item("toolStripComboBox")).SelectedItem = "local";
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            Assert.Equal(new[] { "ToolA", "ToolB" }, Nodes("tvwDownloadSource"));
            Assert.True(Item("tsbtnUpdate").Enabled);
        }

        [Fact]
        public void D4_DownloadInstallsToolAndLeavesOnlyTheOtherOffered()
        {
            Serve();
            Start();
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            Assert.Equal(new[] { "ToolA", "ToolB" }, Nodes("tvwDownloadSource"));
            // Ticking ToolB picks it for the download that follows.
            Tree("tvwDownloadSource").Nodes["ToolB"].Checked = true;
            Item("toolStripButtonDownloadUpdate").PerformClick();
            // The download runs in the background, so the test pumps until ToolB has left the
            // source tree.
            PumpUntil(() => Nodes("tvwDownloadSource").SequenceEqual(new[] { "ToolA" }));
            Assert.Equal(new[] { "ToolB 2.1.0.0" }, InstalledList());
            Assert.True(File.Exists(Path.Combine(Installed, "ToolB", "Os60_ExternalTool.xml")));
            Assert.Equal(new[] { "ToolB" }, Nodes("tvwDownloadTarget"));
            // A successful install shows no message box.
            Assert.Empty(_Dialogs);
        }

        [Fact]
        public void D5_AbortStopsTheDownloadAndInstallsNothing()
        {
            var data = new byte[300000];
            // 300000 random bytes with seed 1 barely compress. That keeps ToolA's zip near 300 KB,
            // or about 293 blocks of 1 KB.
            new Random(1).NextBytes(data);
            // The file is written before Serve, so it goes into ToolA's zip.
            File.WriteAllBytes(Path.Combine(_Www, "ToolA", "data.bin"), data);
            Serve();
            Start();
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            // Set after the check, so only the download is slowed. At 10 ms per block, 293 blocks
            // take about 3 s, which leaves time to abort.
            _Server.Delay = 10;
            Tree("tvwDownloadSource").Nodes["ToolA"].Checked = true;
            Item("toolStripButtonDownloadUpdate").PerformClick();
            // Waits until the node text reports ReadingData, so the abort lands mid-transfer.
            PumpUntil(() => Tree("tvwDownloadSource").Nodes["ToolA"].Text.Contains("ReadingData"));
            Item("toolStripButtonAbortDownload").PerformClick();
            PumpUntil(() => _Dialogs.Count > 0);
            // The check button becomes enabled again once the aborted job has finished.
            PumpUntil(() => Item("toolStripButtonCheckingForUpdates").Enabled);
            Assert.Equal(new[] { "Download abort" }, _Dialogs);
            Assert.Empty(InstalledList());
        }

        [Fact]
        public void FullInstallerThatDoesNotStart_IsNotRecorded()
        {
            Serve(false);
            string Catalogue = Path.Combine(_Www, "Os60_ExternalTools.xml");
            // ToolB's InstallationType is switched from ZipUpdater to FullInstaller before the
            // catalogue is copied to the local source.
            File.WriteAllText(Catalogue, File.ReadAllText(Catalogue).Replace("ToolB_2.1.0.0.zip\" InstallationType=\"ZipUpdater", "ToolB_2.1.0.0.zip\" InstallationType=\"FullInstaller"));
            CopyFolder(_Www, Path.Combine(Documents, "Os60", "Data", "ExternalTools"));
            Start();
            ((ToolStripComboBox)Item("toolStripComboBox")).SelectedItem = "local";
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            Tree("tvwDownloadSource").Nodes["ToolB"].Checked = true;
            // The zip is no program, so the installer cannot be started.
            Item("tsbtnUpdate").PerformClick();
            Assert.Equal(new[] { "Full installation of Stand-in tool B" }, _Dialogs);
            Assert.Empty(InstalledList());
        }

        [Fact]
        public void ServerStoppedBeforeDownload_ShowsErrorAndRecordsNothing()
        {
            Serve();
            Start();
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            // The server stops after the check, so the tools are listed but the download cannot
            // reach them. Setting _Server to null keeps Dispose from closing it a second time.
            _Server.Dispose();
            _Server = null;
            Tree("tvwDownloadSource").Nodes["ToolA"].Checked = true;
            Item("toolStripButtonDownloadUpdate").PerformClick();
            PumpUntil(() => _Dialogs.Count > 0);
            Assert.Equal(new[] { "Installation failed" }, _Dialogs);
            Assert.Empty(InstalledList());
            // The failed job leaves no ToolA folder behind.
            Assert.False(Directory.Exists(Path.Combine(Installed, "ToolA")));
        }

        [Fact]
        public void ToolWithMissingFile_IsLeftOutOfTheCheck()
        {
            Serve();
            // Serve has already zipped ToolB, so this removes the file the catalogue names.
            File.Delete(Path.Combine(_Www, "ToolB", "ToolB_2.1.0.0.zip"));
            Start();
            Item("toolStripButtonCheckingForUpdates").PerformClick();
            Assert.Equal(new[] { "ToolA" }, Nodes("tvwDownloadSource"));
        }

        [Fact]
        public void WithoutSource_CheckingIsDisabled()
        {
            // Removes the config copied by the constructor, so the form starts with no download
            // source.
            File.Delete(Path.Combine(Application.StartupPath, "Os60_DownloadTool.xml"));
            Start();
            Assert.Equal("No Download Source", ((ToolStripComboBox)Item("toolStripComboBox")).SelectedItem);
            Assert.False(Item("toolStripButtonCheckingForUpdates").Enabled);
        }

        /// <summary>Serves a folder on 127.0.0.1:8765 in 1 KB blocks, Delay ms apart.</summary>
        sealed class StubServer : IDisposable
        {
            readonly HttpListener _Listener = new HttpListener();
            readonly string _Root;
            public int Delay;

            public StubServer(string root)
            {
                _Root = root;
                _Listener.Prefixes.Add("http://127.0.0.1:8765/");
                _Listener.Start();
                // Requests are accepted on a background thread and each is answered on a pool
                // thread, so a slow download does not hold up the others. Closing the listener
                // makes GetContext throw, and the empty catch ends the loop.
                new Thread(() => { try { while (true) { var c = _Listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Answer(c)); } } catch { } }) { IsBackground = true }.Start();
            }

            void Answer(HttpListenerContext c)
            {
                // Any failure, such as the client dropping the connection on abort, is swallowed
                // so the pool thread ends quietly.
                try
                {
                    // The URL path is unescaped and its leading '/' trimmed; otherwise
                    // Path.Combine would take it as rooted and ignore _Root.
                    string file = Path.Combine(_Root, Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/'));
                    if (!File.Exists(file)) { c.Response.StatusCode = 404; c.Response.Close(); return; }
                    byte[] data = File.ReadAllBytes(file);
                    // The length is set before writing so the client knows the full size in
                    // advance.
                    c.Response.ContentLength64 = data.Length;
                    // For 300000 bytes this writes 293 blocks: 292 of 1024 bytes and a last one of
                    // 992.
                    for (int i = 0; i < data.Length; i += 1024)
                    {
                        c.Response.OutputStream.Write(data, i, Math.Min(1024, data.Length - i));
                        // Delay is read again for every block, so changing it mid-transfer takes
                        // effect at once.
                        Thread.Sleep(Delay);
                    }
                    c.Response.Close();
                }
                catch { }
            }

            public void Dispose()
            {
                _Listener.Close();
            }
        }
    }
}
