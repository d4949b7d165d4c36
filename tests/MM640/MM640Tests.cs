/*
 * Tests MM640_Config's command line, scheduler, plug-in and form against a unit simulated by a
 * python script. SimulatedUnit starts that script in a fresh temp folder, which becomes the
 * current directory, with the MM640 table and one preset entry. Connect links an
 * OsSerialDevicePlugIn and an Os32Plugin through the plug-in's mailbox, starts both and records
 * every state change. ReadDump reads back the table the simulator writes. The "Serial device"
 * collection keeps these tests from running in parallel with others in that collection, since each
 * simulator claims COM1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using melleria.Devices.Serial;
using melleria.MM640_Config;
using melleria.MMConfigfile;
using Xunit;

namespace melleria.Tests.MM640
{
    /// <summary>
    /// MM640_Config's plug-in, transmit and command line against the simulated unit
    /// (stubs/unit/unit.py with stubs/mm640/table.json).
    /// </summary>
    [Collection("Serial device")]
    public class MM640Tests
    {
        [Fact]
        public void CommandLinePresetsReachTheSerialSetting()
        {
            CmdLineParser Parser = new CmdLineParser();
            // The first argument stands for the program name, as in a real command line.
            Parser.ParseCmdLine(new[] { "MM640_Config.exe", "/COMPORT=/dev/ttyUSB0", "/SETTINGS=19200;8None1", "/UNITID=12" });
            SerialDataAdapter Adapter = new SerialDataAdapter();
            // Compare gets the parsed presets and a fresh CF_SerialSettings. The test then expects
            // SerialSetting to carry the command-line values.
            Adapter.Compare(Parser.ParserResult, new CF_SerialSettings());

            ISerialSetting Setting = Adapter.SerialSetting;
            // The order is port, baud rate, frame setting, unit id.
            Assert.Equal(new[] { "/dev/ttyUSB0", "19200", "8None1", "12" }, new[] { Setting.PortName, Setting.BaudRate, Setting.Setting, Setting.UnitId });

            // The form hands the presets to its SerialControl, whose status labels and headline show them.
            using (new SimulatedUnit("98=MM640"))
            {
                SerialControl Serial = new SerialControl();
                try
                {
                    // Assigning ISetting is what fills the status labels and the headline checked
                    // below.
                    Serial.ISetting = Setting;
                    Assert.Equal("UnitId: 12", Serial.TssLabelInfo.Text);
                    Assert.Equal("COM1: 19200,8None1", Serial.TssLabelConfig.Text);
                    Assert.Equal("Current Configuration: COM1: 19200,8None1", ((melleria.controls.HeadLine)Serial.Controls.Find("headLine", true)[0]).HeadLineText);
                }
                finally
                {
                    // Done in finally so a failed assertion still releases the plug-in before the
                    // control.
                    Serial.OSPlugIn.Dispose();
                    Serial.Dispose();
                }
            }
        }

        [Fact]
        public void ASecondTransmitWhilePendingIsRefused()
        {
            Scheduler Scheduler = new Scheduler();
            FunctionList Functions = new FunctionList();
            Assert.True(Scheduler.Add(Functions.OperationTransmit));
            // Nothing runs the first transmit, so it is still pending and the same operation is
            // refused a second time.
            Assert.False(Scheduler.Add(Functions.OperationTransmit));
        }

        [Fact]
        public void PlugInRunsAndTransmitWritesTheWordsAndStores()
        {
            // "A1=5" presets code A1 in the simulator's table to 5.
            using (SimulatedUnit Unit = new SimulatedUnit("A1=5"))
            {
                FunctionList Functions = Unit.NewFunctions();
                List<eOs32States> States = Unit.Connect(Functions, "MM640");
                Assert.Contains(eOs32States.cRUNNING, States);
                // The test expects A1's preset value in CheckBoxes[1] of the first function, which
                // was set up with code A0.
                Assert.Equal(5, Functions[0].CheckBoxes[1].SwitchCondition);

                // 0x1001 is 4097, which the dump later shows under B3. The second function was set
                // up with code B0.
                Functions[1].CheckBoxes[3].SwitchCondition = 0x1001;
                Assert.Equal(1, Functions.OperationTransmit.Execute());

                Dictionary<string, string> Table = Unit.ReadDump();
                Assert.Equal("4097", Table["B3"]);
                // After the write, codes 67 and 68 both read 1 in the dump; the test takes these
                // as the store.
                Assert.Equal("1", Table["67"]);
                Assert.Equal("1", Table["68"]);
            }
        }

        [Fact]
        public void AReplyTooLongToParseIsNotTakenAsAValue()
        {
            // A 15-digit value is too large for an int.
            using (SimulatedUnit Unit = new SimulatedUnit("A1=123456789012345"))
            {
                FunctionList Functions = Unit.NewFunctions();
                Unit.Connect(Functions, "MM640");
                // The test expects such a value never to end up as int.MinValue.
                Assert.NotEqual(int.MinValue, Functions[0].CheckBoxes[1].SwitchCondition);
            }
        }

        [Fact]
        public void FamilyCheckRejectsAForeignUnit()
        {
            using (SimulatedUnit Unit = new SimulatedUnit("98=XY100"))
            {
                // Code 98 reports XY100 while only MM640 is permitted. Running never comes, so
                // Connect waits its full 10 s.
                List<eOs32States> States = Unit.Connect(Unit.NewFunctions(), "MM640");
                Assert.Contains(eOs32States.cCONNECTING, States);
                Assert.DoesNotContain(eOs32States.cRUNNING, States);
            }
        }

        [Fact]
        public void SerialSettingsChangedInTheFormReachSerial1XmlAndThePort()
        {
            using (SimulatedUnit Unit = new SimulatedUnit("98=MM640"))
            {
                bool Enabled = false;
                int BaudRate = 0;
                string Xml = null;
                // The form needs its own STA thread with a message loop. All the clicks happen in
                // Shown, on that thread.
                Thread Ui = new Thread(() =>
                {
                    MM640_TestForm Form = new MM640_TestForm();
                    Form.Shown += (sender, e) =>
                    {
                        // As the user does: show the settings, close the port, pick 19200, Change.
                        SerialControl Serial = Form.Controls.OfType<SerialControl>().Single();
                        Serial.Visible = true;
                        // The port is closed first; the test expects Change to be enabled after
                        // that.
                        Serial.PortClose();
                        ((ComboBox)Serial.Controls.Find("cboBaudRate", true)[0]).SelectedItem = "19200";
                        ToolStripItem Change = ((ToolStrip)Serial.Controls.Find("toolStripMain", true)[0]).Items["tsBtnChange"];
                        Enabled = Change.Enabled;
                        Change.PerformClick();
                        BaudRate = Serial.OSPlugIn.Rs232.BaudRate;
                        // The changed setting is expected in Serial1.xml under the startup path.
                        Xml = File.ReadAllText(Path.Combine(Application.StartupPath, "Serial1.xml"));
                        Form.Close();
                    };
                    Application.Run(Form);
                });
                Ui.SetApartmentState(ApartmentState.STA);
                Ui.Start();
                // Join returns false if the form did not close within 20 s.
                Assert.True(Ui.Join(20000));
                Assert.True(Enabled);
                Assert.Equal(19200, BaudRate);
                Assert.Contains("Baudrate=\"19200\"", Xml);
            }
        }

        /// <summary>
        /// Runs stubs/unit/unit.py on a pty linked as COM1 in a fresh folder and an Os32Plugin on
        /// the serial device plug-in that talks to it.
        /// </summary>
        private class SimulatedUnit : IDisposable
        {
            private static readonly string Root = FindRoot();
            /// <summary>
            /// Each unit gets its own folder. The previous current directory is saved so Dispose
            /// can restore it.
            /// </summary>
            private string _Dir = Path.Combine(Path.GetTempPath(), "mm640-" + Guid.NewGuid().ToString("N"));
            private string _OldDir = Environment.CurrentDirectory;
            private Process _Unit;
            private OsSerialDevicePlugIn _Device;
            private Os32Plugin _PlugIn;

            public SimulatedUnit(string Set)
            {
                Directory.CreateDirectory(_Dir);
                Environment.CurrentDirectory = _Dir;
                // The simulator answers as unit 11 on COM1, loads the table, applies the one
                // preset and writes its table to dump.json in the folder.
                ProcessStartInfo Info = new ProcessStartInfo("python3", string.Format("{0}/stubs/unit/unit.py --dir {1} --port COM1 --id 11 --table {0}/stubs/mm640/table.json --set {2} --dump {1}/dump.json", Root, _Dir, Set));
                Info.UseShellExecute = false;
                Info.RedirectStandardOutput = true;
                _Unit = Process.Start(Info);
                // Reading one line blocks until the simulator prints something; that line is taken
                // as the sign it is ready before any port is opened.
                _Unit.StandardOutput.ReadLine();
            }

            public FunctionList NewFunctions()
            {
                FunctionList Functions = new FunctionList();
                string[] Codes = { "A0", "B0", "C0", "D0" };
                for (int i = 0; i < 4; i++)
                {
                    // Four functions, set up with codes A0 to D0 and second arguments E0 to E3.
                    Functions[i].SetUp("Relay " + i, Codes[i], "E" + i);
                }
                return Functions;
            }

            /// <summary>
            /// Starts device and plug-in, waits up to 10 s for running and returns the states passed.
            /// </summary>
            public List<eOs32States> Connect(FunctionList Functions, string Permitted)
            {
                List<eOs32States> States = new List<eOs32States>();
                _Device = new OsSerialDevicePlugIn();
                // The device talks at 9600 baud with the 7Even1 setting on COM1.
                _Device.Setup(new SerialSetting("ComSetting", "COM1", "9600", "7Even1", false));
                _PlugIn = new Os32Plugin("MM640");
                _PlugIn.Device = _Device;
                // The device posts into the plug-in's mailbox, which is how replies reach the
                // plug-in.
                _Device.MailBox = _PlugIn.MailBox;
                _PlugIn.Functions = Functions;
                _PlugIn.PermittedUnits = new UnitListBase(Permitted);
                // Both the handler and the final copy lock States, in case states are added from
                // another thread while Connect reads them.
                _PlugIn.StateChanged += (sender, e) => { lock (States) States.Add(e.NewState); };
                _Device.Open();
                _Device.Start();
                _PlugIn.Start();
                _PlugIn.Connecting();
                // Polls at most 100 times, 100 ms apart, which gives about 10 s.
                for (int i = 0; i < 100 && _PlugIn.State != eOs32States.cRUNNING; i++)
                {
                    Thread.Sleep(100);
                }
                // A copy is returned so later events do not change the caller's list.
                lock (States) return new List<eOs32States>(States);
            }

            public Dictionary<string, string> ReadDump()
            {
                Dictionary<string, string> Table = new Dictionary<string, string>();
                // Picks up every two-character key with a string value, for example "B3": "4097".
                foreach (System.Text.RegularExpressions.Match M in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(Path.Combine(_Dir, "dump.json")), "\"(..)\": \"([^\"]*)\""))
                {
                    Table[M.Groups[1].Value] = M.Groups[2].Value;
                }
                return Table;
            }

            public void Dispose()
            {
                // _PlugIn is null when Connect never ran; then only the simulator is stopped.
                if (_PlugIn != null)
                {
                    _PlugIn.Stop();
                    _Device.Stop();
                    _Device.Close();
                }
                // The simulator is killed and awaited before its folder is deleted.
                _Unit.Kill();
                _Unit.WaitForExit();
                Environment.CurrentDirectory = _OldDir;
                Directory.Delete(_Dir, true);
            }

            private static string FindRoot()
            {
                string Dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(Dir, "melleria.sln")))
                {
                    // TrimEnd is needed because BaseDirectory ends with '/', and GetDirectoryName
                    // of "/a/b/" returns "/a/b" without climbing a level.
                    Dir = Path.GetDirectoryName(Dir.TrimEnd('/'));
                }
                return Dir;
            }
        }
    }
}
