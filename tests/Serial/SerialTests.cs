using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using melleria.Devices.Serial;
using melleria.ExternalTools;
using melleria.Messaging;
using melleria.MMConfigfile;
using melleria.protocol.Lecom;
using Xunit;

namespace melleria.Tests.Serial
{
    /// <summary>
    /// The serial device plug-in (003) started with its SerialControl, the config readers and the
    /// external tools, on this machine. The unit is stubs/unit/unit.py (id 11, code 67 = "5") on a
    /// pty linked as COM1 in a folder of the test, which is the working folder while it runs: Mono
    /// opens the port name "COM1" there. The test host needs LD_PRELOAD of libmodemlines.so and
    /// MONO_IOMAP=all (tests.csproj passes both). The plug-in keeps its state in static fields,
    /// so every test that creates one runs in this collection.
    /// </summary>
    [Collection("Serial device")]
    public class SerialTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "melleria-serial-" + Guid.NewGuid().ToString("N"));
        private readonly string _OldDir = Environment.CurrentDirectory;
        private readonly MailBoxPipe _Pipe = new MailBoxPipe();
        private Process _Unit;
        private SerialControl _Control;

        public SerialTests()
        {
            Directory.CreateDirectory(_Dir);
            Environment.CurrentDirectory = _Dir;
            // Another port of the machine, so that the control finds a port list without the unit.
            Process.Start(new ProcessStartInfo("ln", "-s /dev/null COM2") { UseShellExecute = false }).WaitForExit();
        }

        public void Dispose()
        {
            if (_Control != null)
            {
                OsSerialDevicePlugIn plugIn = _Control.OSPlugIn;
                plugIn.Stop();
                SpinWait.SpinUntil(() => !plugIn.IsWorking, 5000);
                plugIn.Close();
                plugIn.Dispose();
                Ui().Invoke(new Action(_Control.Dispose));
            }
            if (_Unit != null)
            {
                _Unit.Kill();
                _Unit.WaitForExit();
            }
            Environment.CurrentDirectory = _OldDir;
            Directory.Delete(_Dir, true);
        }

        /// <summary>Starts the simulated unit and waits for its COM1 link.</summary>
        private void StartUnit()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/unit/unit.py")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            File.WriteAllText(Path.Combine(_Dir, "table.json"), "{\"67\": \"5\"}");
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs/unit/unit.py") + "\" --dir . --port COM1 --id 11 --table table.json --dump dump.json");
            info.WorkingDirectory = _Dir;
            info.UseShellExecute = false;
            info.EnvironmentVariables.Remove("LD_PRELOAD");
            _Unit = Process.Start(info);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(_Dir, "COM1")), 5000));
        }

        private static Control _Ui;

        /// <summary>
        /// A control on a message-loop thread that the tests share, as a program's window thread:
        /// the plug-in updates its SerialControl through Invoke and reports through its
        /// BackgroundWorker there.
        /// </summary>
        private static Control Ui()
        {
            if (_Ui == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread ui = new Thread(() => { _Ui = new Control(); _Ui.CreateControl(); ready.Set(); Application.Run(); });
                ui.IsBackground = true;
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                ready.WaitOne();
            }
            return _Ui;
        }

        /// <summary>
        /// Creates the SerialControl on the window thread, joins its plug-in to the test's
        /// mailbox as a host does and starts it on the port there.
        /// </summary>
        private OsSerialDevicePlugIn StartPlugIn(string PortName)
        {
            Ui().Invoke(new Action(() =>
            {
                _Control = new SerialControl();
                _Control.OSPlugIn.MailBox = _Pipe.MailBoxExtern;
                _Control.OSPlugIn.Setup(new SerialSetting("ActuelSetting", PortName, "9600", "7Even1", false));
                _Control.OSPlugIn.Open();
                _Control.OSPlugIn.Start();
            }));
            return _Control.OSPlugIn;
        }

        /// <summary>Sends a request through the plug-in's mailbox, as Os32FileWrapper does, and returns the reply's data.</summary>
        private object Ask(object Data)
        {
            _Pipe.MailBoxIntern.Write(new MessageBase(eMessagePriority.cPRIORITY_NORMAL, "serial", "test", Data));
            IMessageBase reply = _Pipe.MailBoxIntern.Read(5000);
            Assert.NotNull(reply);
            return reply.Data;
        }

        [Fact]
        public void PlugInReadsAndWritesTheUnitThroughItsMailbox()
        {
            StartUnit();
            StartPlugIn("COM1");
            // The state label on a host's strip shows each state the exchanges pass through.
            StringBuilder shown = new StringBuilder();
            Ui().Invoke(new Action(() => { ToolStrip strip = new ToolStrip(); strip.Items.Add(_Control.TssLabelState); strip.CreateControl(); strip.PerformLayout(); }));
            _Control.TssLabelState.TextChanged += (sender, e) => shown.Append(_Control.TssLabelState.Text + ";");

            LecomStandard.ResultData read = Assert.IsType<LecomStandard.ResultData>(Ask(new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"))));
            Assert.True(read.ErrorCode > 0);
            Assert.Equal("675", Encoding.ASCII.GetString(read.Msg, 1, 3));

            LecomStandard.ResultData write = Assert.IsType<LecomStandard.ResultData>(Ask(new LecomStandard.Write(new UnitId(11), new LecomStandard.Code("67"), "7")));
            Assert.True(write.ErrorCode > 0);
            Assert.Contains("\"67\": \"7\"", File.ReadAllText(Path.Combine(_Dir, "dump.json")));
            Assert.DoesNotContain("Close", shown.ToString());
        }

        [Fact]
        public void LostLineIsReopenedByCloseAndOpen()
        {
            StartUnit();
            OsSerialDevicePlugIn plugIn = StartPlugIn("COM1");
            Assert.IsType<LecomStandard.ResultData>(Ask(new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"))));

            // The unit ends, its link goes, and it comes back on a new pty; closing and opening the
            // port, as Disconnect and Connect do, reaches it (Connect's search asks until it answers).
            _Unit.Kill();
            _Unit.WaitForExit();
            File.Delete(Path.Combine(_Dir, "COM1"));
            StartUnit();
            _Control.PortClose();
            _Control.PortOpen();
            Assert.True(SpinWait.SpinUntil(() => Ask(new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"))) is LecomStandard.ResultData, 5000));
        }

        [Fact]
        public void RequestNobodyAnswersComesBackAsTimeOut()
        {
            StartUnit();
            StartPlugIn("COM1");

            ErrorDataBase error = Assert.IsType<ErrorDataBase>(Ask(new LecomStandard.Read(new UnitId(12), new LecomStandard.Code("67"))));
            Assert.Equal((int)eErrorCode.cError_TimeOut, error.ErrorCode);
        }

        [Fact]
        public void AdminCommandsAnswerWithTheirOwnCommand()
        {
            StartUnit();
            StartPlugIn("COM1");

            AdminData state = Assert.IsType<AdminData>(Ask(new AdminData(eAdminMessageCmds.cADMINCMD_GET_STATE, "")));
            Assert.Equal("Open", state.Data);
            Assert.Equal(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_INIT, Assert.IsType<AdminData>(Ask(new AdminData(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_INIT, "IsFastInit=true"))).Cmd);
            Assert.Equal(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_STANDARD, Assert.IsType<AdminData>(Ask(new AdminData(eAdminMessageCmds.cADMINCMD_SET_CONFIG_TO_STANDARD, "IsFastInit=true"))).Cmd);
        }

        [Fact]
        public void MissingPortAnswersNoComPortAndIsTakenUpWhenItAppears()
        {
            OsSerialDevicePlugIn plugIn = StartPlugIn("COM1");
            _Control.Invoke(new Action(() => _Control.Visible = false));
            plugIn.IsAutoReconnect = true;

            ErrorDataBase error = Assert.IsType<ErrorDataBase>(Ask(new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"))));
            Assert.Equal((int)eErrorCode.cError_NoComPort, error.ErrorCode);

            StartUnit();
            Assert.True(SpinWait.SpinUntil(() => ((AdminData)Ask(new AdminData(eAdminMessageCmds.cADMINCMD_GET_STATE, ""))).Data == "Open", 5000));
            Assert.IsType<LecomStandard.ResultData>(Ask(new LecomStandard.Read(new UnitId(11), new LecomStandard.Code("67"))));
        }

        [Fact]
        public void SerialSettingIsSavedToSerial1XmlAndReadBack()
        {
            SerialControl control = new SerialControl();
            try
            {
                control.UpdateAndSaveCurrentSettings(new SerialSetting("ActuelSetting", "COM3", "19200", "8None1", false));
                SerialConfig2 config = new SerialConfig2();
                Assert.Equal("COM3", config.SerialSettings.PortName);
                Assert.Equal("19200", config.SerialSettings.ActuelSetting.BaudRate);
                Assert.Equal("8None1", config.SerialSettings.ActuelSetting.Setting);
            }
            finally
            {
                control.OSPlugIn.Dispose();
                control.Dispose();
                File.Delete(new SerialConfig2().FullFilePath.Replace('\\', '/'));
            }
        }

        [Fact]
        public void ConfigReadersReadTheirFiles()
        {
            string tool = "<Tool Name=\"T\"><UnitList Names=\"MM640,MM650\" /><Devices><SerialConfig><SerialSettings PortName=\"COM2\" UnitId=\"12\">"
                + "<SerialSetting Name=\"ActuelSetting\" Baudrate=\"19200\" Parity=\"None\" Stopbits=\"1\" Databits=\"8\" /></SerialSettings></SerialConfig></Devices>";
            File.WriteAllText(Path.Combine(_Dir, "Os60_MM640_Config.xml"), "<Os60><Company Name=\"ACME\" />" + tool + "</Tool></Os60>");
            File.WriteAllText(Path.Combine(_Dir, "Os60_Adjust.xml"), "<Os60><Company Name=\"ACME\" />" + tool
                + "<CodeListen><CodeListe Name=\"Adjust\"><CodeEntries Name=\"Search\"><CodeEntry Name=\"67\" Value=\"5\" Visualisation=\"Text\" /></CodeEntries></CodeListe></CodeListen></Tool></Os60>");

            MMConfig mm = new MMConfig();
            mm.ReadConfigFile(_Dir);
            Assert.Equal("ACME", mm.CompanyInfo.Name);
            Assert.True(mm.CheckUnitFam("MM650"));
            Assert.Equal("19200", mm.ActuelSetting.Baudrate);

            melleria.StandardAdjust.StandardAdjust adjust = new melleria.StandardAdjust.StandardAdjust();
            adjust.ReadConfigFile(_Dir);
            Assert.True(adjust.CheckUnitFam("MM640"));
            Assert.Equal("19200", adjust.ActuelSetting.Baudrate);
            Assert.Equal("5", adjust.CodeListen["Adjust"]["Search"]["67"].Value);
        }

        [Fact]
        public void ExternalToolHandlerFindsToolFolders()
        {
            Directory.CreateDirectory(Path.Combine(_Dir, "ExternalTools/MM640"));
            File.WriteAllText(Path.Combine(_Dir, "ExternalTools/MM640/Os60_ExternalTool.xml"), "<Os60><Tool Program=\"MM640_Config.exe\" MenuEntry=\"MM640 Config\" UnitList=\"MM640\" /></Os60>");

            ExternalToolHandler handler = new ExternalToolHandler(new ToolStripMenuItem("Tools"), Path.Combine(_Dir, "ExternalTools"));
            Assert.True(handler.ExternalToolList.Exist("MM640_Config.exe"));
            Assert.True(handler.CheckUnitList("MM640"));
            Assert.False(handler.CheckUnitList("MM700"));
        }
    }
}
