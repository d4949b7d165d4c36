using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using melleria.Os32PlugIns;
using melleria.Update;
using Xunit;

namespace melleria.Tests.Os60
{
    public class Os60Tests
    {
        // The translator's two directions map the unit's indices and the PC's texts.
        [Fact]
        public void TranslatorMapsBothWays()
        {
            Translator T = new Translator();
            Assert.Equal(5, T.PcToOs32.Baud("19200"));
            Assert.Equal("19200", T.Os32ToPc.Baud(5));
            Assert.Equal(-1, T.PcToOs32.Baud("115200"));
            Assert.Equal(T.PcToOs32.SerialSettings("7Odd1"), 2);
            Assert.Equal("7Odd1", T.Os32ToPc.SerialSettings(2));
        }

        // The per-file address keeps the update server's port.
        [Fact]
        public void UpdateRootUriKeepsPort()
        {
            UpdateDataWeb Web = (UpdateDataWeb)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UpdateDataWeb));
            MethodInfo GetRootUri = typeof(UpdateDataWeb).GetMethod("GetRootUri", BindingFlags.NonPublic | BindingFlags.Instance);
            Uri Root = (Uri)GetRootUri.Invoke(Web, new object[] { new Uri("http://127.0.0.1:8000/Data/Docs/Os60FileListDocs.xml"), "Os60FileListDocs.xml" });
            Assert.Equal("http://127.0.0.1:8000/Data/Docs/", Root.AbsoluteUri);
        }
    }

    /// <summary>
    /// Os60's jobs as the program joins them: MainForm with its unit pane against the simulated
    /// unit (stubs/unit/unit.py, family MM640, on a pty linked as COM1 in the test's working
    /// folder), and frmUpdate against an update server on 127.0.0.1:8766. Forms live on a
    /// message-loop thread; the serial plug-in keeps static state, hence the collection.
    /// </summary>
    [Collection("Serial device")]
    public class Os60JobTests : IDisposable
    {
        private static readonly string Root = FindRoot();
        private static Control _Ui;
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "os60-" + Guid.NewGuid().ToString("N"));
        private readonly string _OldDir = Environment.CurrentDirectory;
        private readonly string _Os60 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Os60");
        private Process _Unit;
        private Form _Form;
        private string _LaidOut;

        public Os60JobTests()
        {
            Directory.CreateDirectory(_Dir);
            Environment.CurrentDirectory = _Dir;
        }

        public void Dispose()
        {
            if (_Form is MainForm)
            {
                Os32UnitPlugIn PlugIn = Pane().OSPlugIn;
                Ui().Invoke(new Action(Pane().DisConnecting));
                PlugIn.Device.Stop();
                SpinWait.SpinUntil(() => !PlugIn.Device.IsWorking, 5000);
                PlugIn.Device.Dispose();
            }
            if (_Form != null)
                Ui().Invoke(new Action(_Form.Dispose));
            if (_Unit != null)
            {
                _Unit.Kill();
                _Unit.WaitForExit();
            }
            Environment.CurrentDirectory = _OldDir;
            Directory.Delete(_Dir, true);
            if (Directory.Exists(Path.Combine(_Os60, "Data")))
                Directory.Delete(Path.Combine(_Os60, "Data"), true);
            if (_LaidOut != null)
                Directory.Delete(_LaidOut, true);
            if (Directory.Exists(Path.Combine(_Os60, "updater")))
                Directory.Delete(Path.Combine(_Os60, "updater"), true);
            File.Delete(new melleria.Devices.Serial.SerialConfig2().FullFilePath.Replace('\\', '/'));
            foreach (string Tool in new[] { "T640", "T100" })
                if (Directory.Exists(Path.Combine(_Os60, "ExternalTools", Tool)))
                    Directory.Delete(Path.Combine(_Os60, "ExternalTools", Tool), true);
        }

        // The main window makes the Documents\Os60 tree, reads Os60Config.xml and merges the
        // unit pane's menu and status items.
        [Fact]
        public void MainFormStartsWithFoldersConfigAndUnitPane()
        {
            Directory.CreateDirectory(Path.Combine(_Os60, "Data", "Configs"));
            File.WriteAllText(Path.Combine(_Os60, "Data", "Configs", "Os60Config.xml"), File.ReadAllText(Path.Combine(Root, "stubs/os60/Configs/Os60Config.xml")).Replace("PORT", "8766"));
            File.Copy(Path.Combine(Root, "stubs/os60/Configs/Os60.ico"), Path.Combine(_Os60, "Data", "Configs", "Os60.ico"));
            File.Copy(Path.Combine(Root, "stubs/os60/Configs/Os60.png"), Path.Combine(_Os60, "Data", "Configs", "Os60.png"));
            StartUnit();
            StartMainForm();

            Assert.True(Directory.Exists(Path.Combine(_Os60, "Monitoring", "Monitor", "SafetyFiles")));
            Assert.True(Directory.Exists(Path.Combine(_Os60, "ExternalTools")));
            Assert.Equal("07", Pane().OSPlugIn.CompanyId);
            MenuStrip Menu = (MenuStrip)Field(_Form, "menuStrip");
            Assert.Same(Pane().MenuDevice, Menu.Items[1]);
            StatusStrip Status = (StatusStrip)Field(_Form, "statusStrip");
            Assert.Contains(Pane().OSPlugIn.SerialControl.TssLabelConfig, Status.Items.Cast<ToolStripItem>());
            Assert.Empty(Pane().StatusStripItems);
            Assert.StartsWith("OS 6.0", _Form.Text);
        }

        // The unit pane connects to the unit, reads its family and fills Tools with that
        // family's external tools; disconnecting releases the port.
        [Fact]
        public void UnitPaneConnectsAndFiltersToolsForTheFamily()
        {
            WriteTool("T640", "MM640");
            WriteTool("T100", "XY100");
            StartUnit();
            StartMainForm();

            Assert.True(SpinWait.SpinUntil(() => Pane().OSPlugIn.State == eOs32States.Parameter, 10000));
            Assert.Equal("MM640", Pane().OSPlugIn.Unit);
            ToolStripMenuItem Tools = (ToolStripMenuItem)Field(_Form, "toolStripMenuItemTools");
            Func<string, ToolStripItem> Entry = Text => Tools.DropDownItems.Cast<ToolStripItem>().First(Item => Item.Text == Text);
            Assert.True(SpinWait.SpinUntil(() => (bool)Ui().Invoke(new Func<bool>(() => Entry("T640 entry").Available)), 5000));
            Assert.False((bool)Ui().Invoke(new Func<bool>(() => Entry("T100 entry").Available)));

            Ui().Invoke(new Action(Pane().DisConnecting));
            Assert.Equal(eOs32States.Unknown, Pane().OSPlugIn.State);
            Assert.False(Pane().OSPlugIn.Device.IsOpen);
        }

        // File > Exit (Ctrl+X) ends Os60.exe with status 0; nothing left to the finalizers
        // touches the window system after it has shut down.
        [Fact]
        public void FileExitEndsOs60WithStatusZero()
        {
            StartUnit();
            string Exe = Path.Combine(Root, "010_melleria", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).Parent.Name, "net48", "Os60.exe");
            using (Process Os60 = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\"") { UseShellExecute = false }))
            {
                Process.Start(new ProcessStartInfo("timeout", "30 xdotool search --sync --onlyvisible --pid " + Os60.Id + " --name \"OS 6.0\" sleep 2 key --window %1 ctrl+x") { UseShellExecute = false });
                Assert.True(Os60.WaitForExit(40000));
                Assert.Equal(0, Os60.ExitCode);
            }
        }

        // The update form fetches the server's document list, downloads the newer documents
        // into Data\Docs and records them in the local list.
        [Fact]
        public void UpdateDocumentsDownloadsAndRecordsTheServersDocuments()
        {
            using (UpdateServer Server = new UpdateServer(Path.Combine(Root, "stubs/os60/server")))
            {
                frmUpdate Update = CheckForUpdate();
                Assert.True(SpinWait.SpinUntil(() => Button(Update, "tsbtnDownloadNewer").Enabled, 10000));
                Ui().Invoke(new Action(Button(Update, "tsbtnDownloadNewer").PerformClick));

                string Docs = Path.Combine(_Dir, "Os60", "Data", "Docs");
                Assert.True(SpinWait.SpinUntil(() => LocalList().Contains("MM640_Relays.txt") && LocalList().Contains("Os60_Manual.txt"), 10000));
                Assert.Equal(File.ReadAllText(Path.Combine(Root, "stubs/os60/server/Data/Docs/Os60_Manual.txt")), File.ReadAllText(Path.Combine(Docs, "Os60_Manual.txt")));

                // A second check offers none of the documents now there.
                Assert.True(SpinWait.SpinUntil(() => !((melleria.Threading.BgW)Field(Update, "_BgWDownload")).IsBusy, 10000));
                Ui().Invoke(new Action(Button(Update, "toolStripButtonCheckforUpdates").PerformClick));
                Assert.True(SpinWait.SpinUntil(() => InfoLines(Update).Any(Line => Line.Contains("No new documents")), 10000));
            }
        }

        // The server's list missing: the form says so and records nothing.
        [Fact]
        public void UpdateDocumentsWithoutTheServersListSaysSo()
        {
            using (UpdateServer Server = new UpdateServer(_Dir))
            {
                frmUpdate Update = CheckForUpdate();
                Assert.True(SpinWait.SpinUntil(() => InfoLines(Update).Any(Line => Line.Contains("could not connect to the update server")), 10000));
                Assert.False(Button(Update, "tsbtnDownloadNewer").Enabled);
                Assert.DoesNotContain("<File", LocalList());
            }
        }

        // A download that fails after the check (server gone) is neither copied nor recorded as
        // a current document.
        [Fact]
        public void FailedDownloadIsNotRecorded()
        {
            using (UpdateServer Server = new UpdateServer(Path.Combine(Root, "stubs/os60/server")))
            {
                frmUpdate Update = CheckForUpdate();
                Assert.True(SpinWait.SpinUntil(() => Button(Update, "tsbtnDownloadNewer").Enabled, 10000));
                Server.Fail = true;
                Ui().Invoke(new Action(Button(Update, "tsbtnDownloadNewer").PerformClick));

                Assert.True(SpinWait.SpinUntil(() => !((melleria.Threading.BgW)Field(Update, "_BgWDownload")).IsBusy, 10000));
                Assert.DoesNotContain("<File", LocalList());
                Assert.False(File.Exists(Path.Combine(_Dir, "Os60", "Data", "Docs", "Os60_Manual.txt")));
            }
        }

        // A broken list on the server: the check ends without documents to offer.
        [Fact]
        public void UpdateDocumentsWithABrokenServerListOffersNothing()
        {
            Directory.CreateDirectory(Path.Combine(_Dir, "Data", "Docs"));
            File.WriteAllText(Path.Combine(_Dir, "Data", "Docs", "Os60FileListDocs.xml"), "<Os60><Data><Docs><File Name=\"Os60_Manual.txt\"");
            using (UpdateServer Server = new UpdateServer(_Dir))
            {
                frmUpdate Update = CheckForUpdate();
                Assert.True(SpinWait.SpinUntil(() => InfoLines(Update).Any(Line => Line.Contains("No new documents")), 10000));
                Assert.False(Button(Update, "tsbtnDownloadNewer").Enabled);
            }
        }

        // Device > Serial settings shows the SerialControl in the left panel; a baud rate
        // changed there is in use and in Serial1.xml once the menu closes the control again.
        [Fact]
        public void SerialSettingsShownFromDeviceMenuAndSavedOnClose()
        {
            StartUnit();
            StartMainForm();
            Assert.True(SpinWait.SpinUntil(() => Pane().OSPlugIn.State == eOs32States.Parameter, 10000));
            melleria.Devices.Serial.SerialControl Serial = Pane().OSPlugIn.SerialControl;
            Action<string> Click = Name => Ui().Invoke(new Action(((ToolStripMenuItem)Field(Pane(), Name)).PerformClick));
            Click("_MenuDisConnect");
            Click("_MenuSerialSettings");
            Assert.Same(((SplitContainer)Field(_Form, "splitContainer")).Panel1, Serial.Parent);

            ToolStripButton Change = (ToolStripButton)Field(Serial, "tsBtnChange");
            Assert.True(Change.Enabled);
            Ui().Invoke(new Action(() => ((ComboBox)Field(Serial, "cboBaudRate")).SelectedItem = "19200"));
            Ui().Invoke(new Action(Change.PerformClick));
            Click("_MenuSerialSettings");
            Assert.Null(Serial.Parent);
            Assert.Equal("COM1: 19200,7Even1", Pane().OSPlugIn.Device.CurrentSetting);
            Assert.Equal("19200", new melleria.Devices.Serial.SerialConfig2().SerialSettings.ActuelSetting.BaudRate);

            // Connected and disconnected while hidden: shown again, the inputs follow the closed port.
            Click("_MenuConnect");
            Assert.True(SpinWait.SpinUntil(() => Pane().OSPlugIn.State == eOs32States.Parameter, 10000));
            Click("_MenuDisConnect");
            Click("_MenuSerialSettings");
            Assert.True(((ComboBox)Field(Serial, "cboBaudRate")).Enabled);
        }

        // Help > Web Page and Show help hand the company page and the Docs folder to the
        // desktop's opener (xdg-open, which passes them to $BROWSER without a desktop).
        [Fact]
        public void HelpOpensWebPageAndDocsFolder()
        {
            Directory.CreateDirectory(Path.Combine(_Os60, "Data", "Configs"));
            File.WriteAllText(Path.Combine(_Os60, "Data", "Configs", "Os60Config.xml"), "<Os60><Company CompanyId=\"07\" Name=\"T\" WebPage=\"www.example.com\" /></Os60>");
            Environment.SetEnvironmentVariable("BROWSER", Recorder("browser"));
            StartUnit();
            StartMainForm();

            Ui().Invoke(new Action(((ToolStripMenuItem)Field(_Form, "webPageToolStripMenuItem")).PerformClick));
            Assert.True(SpinWait.SpinUntil(() => Recorded("browser").Contains("http://www.example.com"), 10000));
            // Without the Docs folder the opener is not started; the warning box says so.
            ToolStripMenuItem ShowHelp = (ToolStripMenuItem)Field(_Form, "hilfeAnzeigenToolStripMenuItem");
            Ui().BeginInvoke(new Action(ShowHelp.PerformClick));
            Func<Form> Warning = () => (Form)Ui().Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().FirstOrDefault(F => F.Text == "Warning")));
            Assert.True(SpinWait.SpinUntil(() => Warning() != null, 10000));
            Ui().Invoke(new Action(Warning().Close));
            Directory.CreateDirectory(Path.Combine(_Os60, "Data", "Docs"));
            Ui().Invoke(new Action(ShowHelp.PerformClick));
            Assert.True(SpinWait.SpinUntil(() => Recorded("browser").Contains(Path.Combine(_Os60, "Data", "Docs")), 10000));
            Assert.Equal(2, Recorded("browser").Trim().Split('\n').Length);
        }

        // Help > Update Os 6.0 copies the updater from updater\ beside the exe into
        // Documents\Os60\updater, starts it with its arguments there and removes the copy.
        [Fact]
        public void UpdateOs60StartsTheCopiedUpdater()
        {
            LayOut("updater");
            StartUnit();
            StartMainForm();
            ToolStripMenuItem Help = (ToolStripMenuItem)Field(_Form, "helpToolStripMenuItem");
            Ui().Invoke(new Action(Help.DropDownItems.Cast<ToolStripItem>().First(Item => Item.Text == "Update Os 6.0").PerformClick));

            string Log = Path.Combine(_Os60, "updater", "Os60Updater.log");
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Log) && !File.Exists(Path.Combine(_Os60, "updater", "Os60Updater.exe")), 20000));
            Assert.Contains("arguments=/update=true /test=true", File.ReadAllText(Log));
        }

        // A Tools entry of the connected unit's family starts its tool with the port,
        // settings, unit id, program and restart; the Download Tool entry is there when
        // DownloadTool\ lies beside the exe.
        [Fact]
        public void ToolsEntryStartsToolWithUnitArgumentsAndDownloadToolIsOffered()
        {
            LayOut("DownloadTool");
            string Dir = Path.Combine(_Os60, "ExternalTools", "T640");
            Directory.CreateDirectory(Dir);
            File.Copy(Recorder("tool"), Path.Combine(Dir, "T640.sh"));
            File.WriteAllText(Path.Combine(Dir, "Os60_ExternalTool.xml"), "<Os60><Tool Program=\"T640.sh\" MenuEntry=\"T640 entry\" UnitList=\"MM640\" Arguments=\"/COMPORT /SETTINGS /UNITID /PROGRAM /RESTART\" PreCondition=\"DISCONNECTING\" PostCondition=\"ENABLE\" /></Os60>");
            StartUnit();
            StartMainForm();

            ToolStripMenuItem Tools = (ToolStripMenuItem)Field(_Form, "toolStripMenuItemTools");
            Func<string, ToolStripItem> Entry = Text => Tools.DropDownItems.Cast<ToolStripItem>().First(Item => Item.Text == Text);
            Assert.True(SpinWait.SpinUntil(() => (bool)Ui().Invoke(new Func<bool>(() => Entry("T640 entry").Available)), 10000));
            Ui().Invoke(new Action(Entry("T640 entry").PerformClick));
            Assert.True(SpinWait.SpinUntil(() => Recorded("tool").Length > 0, 10000));
            Assert.Equal("/COMPORT=COM1 /SETTINGS=9600;7Even1 /UNITID=11 /PROGRAM=" + Application.ExecutablePath + " /RESTART=true", Recorded("tool").Trim());

            melleria.ExternalTools.ExternalToolHandler Handler = (melleria.ExternalTools.ExternalToolHandler)Field(_Form, "_ExternalToolHandler");
            Assert.NotNull(Entry("Os 6.0 Download Tool"));
            Assert.True(File.Exists(Path.Combine(Handler.DownloadTools.Path, Handler.DownloadTools.Program).Replace('\\', '/')));
        }

        /// <summary>Writes a script that appends its arguments to the file Recorded(Name) reads; returns its path.</summary>
        private string Recorder(string Name)
        {
            string Script = Path.Combine(_Dir, Name + ".sh");
            File.WriteAllText(Script, "#!/bin/sh\necho \"$*\" >> \"" + Script + ".txt\"\n");
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + Script + "\"") { UseShellExecute = false }).WaitForExit();
            return Script;
        }

        private string Recorded(string Name)
        {
            string File = Path.Combine(_Dir, Name + ".sh.txt");
            return System.IO.File.Exists(File) ? System.IO.File.ReadAllText(File) : "";
        }

        /// <summary>Copies a folder that the build lays out beside Os60.exe beside the test host's exe, where the program looks for it.</summary>
        private void LayOut(string Folder)
        {
            string Source = Path.Combine(Root, "010_melleria", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).Parent.Name, "net48", Folder);
            string Target = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Folder);
            _LaidOut = Target;
            Directory.CreateDirectory(Target);
            foreach (string File in Directory.GetFiles(Source))
                System.IO.File.Copy(File, Path.Combine(Target, Path.GetFileName(File)), true);
        }

        /// <summary>Shows the update form for the documents of a target under the test folder and checks the server.</summary>
        private frmUpdate CheckForUpdate()
        {
            frmUpdate Update = null;
            Ui().Invoke(new Action(() =>
            {
                Update = new frmUpdate();
                Update.InitConfigParameterList(new Uri("http://127.0.0.1:8766/"), new DirectoryInfo(_Dir), new DirectoryInfo(Path.Combine(_Dir, "Os60")));
                Update.SetUpdateConfiguration(eUpdateConfiguration.eDocumentenUpdate);
                Update.Show();
            }));
            _Form = Update;
            Ui().Invoke(new Action(Button(Update, "toolStripButtonCheckforUpdates").PerformClick));
            return Update;
        }

        private string LocalList()
        {
            string List = Path.Combine(_Dir, "Os60", "Data", "Docs", "Os60FileListDocs.xml");
            return File.Exists(List) ? File.ReadAllText(List) : "";
        }

        private string[] InfoLines(frmUpdate Update)
        {
            return (string[])Ui().Invoke(new Func<string[]>(() => ((ListView)Field(Update, "lvwDowloadInfo")).Items.Cast<ListViewItem>().Select(Item => Item.Text).ToArray()));
        }

        private static ToolStripButton Button(Form Owner, string Name)
        {
            return (ToolStripButton)Field(Owner, Name);
        }

        private void WriteTool(string Name, string Units)
        {
            string Dir = Path.Combine(_Os60, "ExternalTools", Name);
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, Name + ".exe"), "");
            File.WriteAllText(Path.Combine(Dir, "Os60_ExternalTool.xml"), "<Os60><Tool Program=\"" + Name + ".exe\" MenuEntry=\"" + Name + " entry\" UnitList=\"" + Units
                + "\" Arguments=\"/COMPORT\" PreCondition=\"DISCONNECTING\" PostCondition=\"ENABLE\" ToolType=\"External\" CloseOs60=\"false\" /></Os60>");
        }

        private void StartMainForm()
        {
            Ui().Invoke(new Action(() =>
            {
                _Form = new MainForm();
                _Form.Show();
            }));
        }

        private Os32Interface Pane()
        {
            return (Os32Interface)Field(_Form, "os32Interface");
        }

        private static object Field(object Owner, string Name)
        {
            return Owner.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Owner);
        }

        /// <summary>Starts the simulated MM640 unit (id 11) and waits for its COM1 link.</summary>
        private void StartUnit()
        {
            ProcessStartInfo Info = new ProcessStartInfo("python3", string.Format("{0}/stubs/unit/unit.py --dir {1} --port COM1 --id 11 --table {0}/stubs/mm640/table.json", Root, _Dir));
            Info.UseShellExecute = false;
            Info.EnvironmentVariables.Remove("LD_PRELOAD");
            _Unit = Process.Start(Info);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(_Dir, "COM1")), 5000));
        }

        /// <summary>
        /// A message-loop thread for the forms, as a program's window thread. Its context posts
        /// there (the update form's workers report through it): Mono's forms context posts to the
        /// thread that first made one, in the test host another, and a new control puts it back.
        /// </summary>
        private static Control Ui()
        {
            if (_Ui == null)
            {
                ManualResetEvent Ready = new ManualResetEvent(false);
                Thread Loop = new Thread(() =>
                {
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    _Ui = new Control();
                    _Ui.CreateControl();
                    SynchronizationContext.SetSynchronizationContext(new FormContext(_Ui));
                    Ready.Set();
                    Application.Run();
                });
                Loop.IsBackground = true;
                Loop.SetApartmentState(ApartmentState.STA);
                Loop.Start();
                Ready.WaitOne();
            }
            return _Ui;
        }

        private static string FindRoot()
        {
            string Dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Dir, "melleria.sln")))
                Dir = Path.GetDirectoryName(Dir.TrimEnd('/'));
            return Dir;
        }

        /// <summary>Serves a folder on 127.0.0.1:8766; with Fail set it answers 500.</summary>
        private sealed class UpdateServer : IDisposable
        {
            private readonly HttpListener _Listener = new HttpListener();
            public volatile bool Fail;

            public UpdateServer(string Folder)
            {
                _Listener.Prefixes.Add("http://127.0.0.1:8766/");
                _Listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext C = _Listener.GetContext();
                            string File = Path.Combine(Folder, Uri.UnescapeDataString(C.Request.Url.AbsolutePath).TrimStart('/'));
                            C.Response.StatusCode = Fail ? 500 : System.IO.File.Exists(File) ? 200 : 404;
                            if (C.Response.StatusCode == 200)
                            {
                                byte[] Data = System.IO.File.ReadAllBytes(File);
                                C.Response.OutputStream.Write(Data, 0, Data.Length);
                            }
                            C.Response.Close();
                        }
                    }
                    catch { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                _Listener.Close();
            }
        }
    }
}
