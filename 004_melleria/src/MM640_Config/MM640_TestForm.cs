/*
 * Builds the MM640 config window and wires it to the unit. The constructor reads the config file
 * beside the exe and merges it with the command-line presets into one serial setting. It then
 * builds the toolbar, the status strip and the four relays' controls. Finally it hands the
 * FunctionList, a unit list and the serial device to an Os32Plugin that shares the device's
 * mailbox. Connect runs when the form loads, and Offline runs when it closes. Edits are queued as
 * FunctionList's transmit operation on the scheduler, a 500 ms timer refreshes the status labels,
 * and headline updates from the worker thread are marshalled onto the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using HeadLine = melleria.controls.HeadLine;
using melleria.Devices.Serial;
using melleria.MMConfigfile;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Main window of the MM640 config tool: reads Os60_MM640_Config.xml beside the exe and the
    /// command-line presets, shows the switch conditions of the 4 relays with their live status,
    /// and connects the Os32Plugin to the unit over SerialControl's serial device.
    /// </summary>
    public class MM640_TestForm : Form
    {
        #region Internal Variable
        /// <summary>
        /// Relay n reads its 4 condition words at the 4 consecutive codes from RelayCodes[n] and
        /// its live status word at StatusCodes[n].
        /// </summary>
        private static readonly string[] RelayCodes = { "A0", "B0", "C0", "D0" };
        private static readonly string[] StatusCodes = { "E0", "E1", "E2", "E3" };

        private MMConfig _Config = new MMConfig();
        private FunctionList _FunctionList = new FunctionList();
        private Options _Options = new Options();
        private Os32Plugin _PlugIn;
        private ISchedulerInPut _Scheduler;

        private HeadLine _HeadLine = new HeadLine();
        private ToolStrip _ToolStrip = new ToolStrip();
        private ToolStripComboBox _RelaySelector = new ToolStripComboBox();
        private StatusStrip _StatusStrip = new StatusStrip();
        /// <summary>
        /// Shared by all four relays: InitFunctions gives column k of every relay label k, so the
        /// strip holds a single set of words.
        /// </summary>
        private ToolStripStatusLabel[] _WordLabels = new ToolStripStatusLabel[4];
        private ToolStripStatusLabel _StatusLabel = new ToolStripStatusLabel();
        private Panel _Body = new Panel();
        private SerialControl _SerialControl = new SerialControl();
        private Timer _LabelTimer = new Timer();
        #endregion

        #region Properties
        /// <summary>
        /// Set by Os32Plugin.Interface; the transmit operation is queued here.
        /// </summary>
        public Scheduler Scheduler
        {
            set { _Scheduler = value; }
        }

        #endregion

        public MM640_TestForm()
        {
            // Must come first, because the title, the plug-in's name and its unit list below all
            // read _Config.
            _Config.ReadConfigFile(Application.StartupPath);

            CmdLineParser Parser = new CmdLineParser();
            Parser.ParseCmdLine(Environment.GetCommandLineArgs());
            SerialDataAdapter Adapter = new SerialDataAdapter();
            // Adapter.SerialSetting, the result of comparing the presets with the config file's
            // settings, feeds both the SerialControl here and the device setup below.
            Adapter.Compare(Parser.ParserResult, _Config.Devices.SerialDevice.SerialSettings);
            _SerialControl.ISetting = Adapter.SerialSetting;

            // Must come before InitFunctions, which hands the _WordLabels and _StatusLabel created
            // here to the relays.
            InitComponents();
            InitFunctions();

            _PlugIn = new Os32Plugin(_Config.Name);
            OsSerialDevicePlugIn Device = _SerialControl.OSPlugIn;
            _PlugIn.Device = Device;
            // The device and the plug-in are linked both ways: the plug-in gets the device, and
            // the device gets the plug-in's mailbox.
            Device.MailBox = _PlugIn.MailBox;
            Device.Setup(Adapter.SerialSetting);
            Device.Update(Adapter.SerialSetting.UnitId);
            _PlugIn.Functions = _FunctionList;
            _PlugIn.PermittedUnits = (UnitListBase)_Config.UnitList.Clone();
            _PlugIn.Interface = this;

            // SerialControl's handle exists from its constructor (device notifications); Mono puts
            // it into the form only when the form's handle exists too, so it is added on Load.
            Load += (sender, e) => { Controls.Add(_SerialControl); Controls.SetChildIndex(_SerialControl, 1); Connect(); };
            // The plug-in is stopped before the device, so the worker no longer uses the port when
            // the device stops.
            FormClosing += (sender, e) => { Offline(); _SerialControl.OSPlugIn.Stop(); };
        }

        #region Layout
        private void InitComponents()
        {
            melleria.PlugIn.Os60Colors Colors = new melleria.PlugIn.Os60Colors();
            // With an empty company name the title is the full name alone; otherwise it becomes
            // "FullName - CompanyName".
            Text = _Config.FullName + (_Config.CompanyInfo.Name.Length > 0 ? " - " + _Config.CompanyInfo.Name : "");
            ClientSize = new Size(880, 780);
            BackColor = Color.White;

            _HeadLine.Dock = DockStyle.Top;
            _HeadLine.HeadLineText = "Offline";
            _HeadLine.GradientColorBegin = Colors.GradientColorBegin;
            _HeadLine.GradientColorEnd = Colors.GradientenColorEnd;
            _HeadLine.TextColor = Colors.TextColor;

            for (int i = 0; i < 4; i++)
            {
                _RelaySelector.Items.Add("Relay " + (i + 1).ToString());
            }
            _RelaySelector.DropDownStyle = ComboBoxStyle.DropDownList;
            // This runs before the handler is attached on the next line, so it does not call
            // SelectRelay; InitFunctions does that once the relays exist.
            _RelaySelector.SelectedIndex = 0;
            _RelaySelector.SelectedIndexChanged += (sender, e) => SelectRelay(_RelaySelector.SelectedIndex);
            _ToolStrip.Items.Add(_RelaySelector);
            _ToolStrip.Items.Add(new ToolStripButton("Transmit/Save", null, (sender, e) => Transmit()));
            _ToolStrip.Items.Add(new ToolStripSeparator());
            _ToolStrip.Items.Add(new ToolStripButton("Serial settings", null, (sender, e) => _SerialControl.Visible = !_SerialControl.Visible));
            _ToolStrip.Items.Add(new ToolStripButton("Connect", null, (sender, e) => Connect()));
            _ToolStrip.Items.Add(new ToolStripButton("Offline", null, (sender, e) => Offline()));
            _ToolStrip.Items.Add(new ToolStripSeparator());
            _ToolStrip.Items.Add(new ToolStripButton("Exit", null, (sender, e) => Close()));

            for (int k = 0; k < 4; k++)
            {
                _WordLabels[k] = new ToolStripStatusLabel("0x00000000");
                _WordLabels[k].ToolTipText = "Condition word " + (k + 1).ToString();
                _StatusStrip.Items.Add(_WordLabels[k]);
            }
            _StatusLabel.Text = "0x00000000";
            _StatusLabel.ToolTipText = "Relay status";
            _StatusStrip.Items.Add(_StatusLabel);
            // SerialControl updates its toolbar and inputs only through labels that sit on a strip.
            _StatusStrip.Items.AddRange(new ToolStripItem[] { _SerialControl.TssLabelState, _SerialControl.TssLabelConfig, _SerialControl.TssLabelInfo });

            // The Load handler moves the SerialControl to child index 1, just above _Body, so it
            // docks to the right between the strips and the body fills what is left.
            _SerialControl.Dock = DockStyle.Right;
            _SerialControl.Visible = false;
            _Body.Dock = DockStyle.Fill;
            _Body.AutoScroll = true;

            // Docking works from the last added control back, so the headline docks on top first,
            // the tool strip below it, the status strip at the bottom, and _Body takes the rest.
            Controls.Add(_Body);
            Controls.Add(_StatusStrip);
            Controls.Add(_ToolStrip);
            Controls.Add(_HeadLine);

            // The hex words and the status word are shown in the status bar of the selected relay.
            _LabelTimer.Interval = 500;
            // A Windows Forms timer ticks on the UI thread, so the labels can be set directly.
            _LabelTimer.Tick += (sender, e) => _FunctionList.UpdateAnzeigeLabel();
            _LabelTimer.Start();
        }

        /// <summary>
        /// Rows of 15 px boxes with 5 px gaps, so boxes, status panels and captions share a pitch
        /// of 20 px; all 4 relays stand at the same place and only the selected one is shown.
        /// </summary>
        private void InitFunctions()
        {
            CheckBox MasterBox = new CheckBox();
            MasterBox.Size = new Size(15, 15);
            Panel MasterPanel = new Panel();
            MasterPanel.Size = new Size(15, 15);
            MasterPanel.BorderStyle = BorderStyle.FixedSingle;

            Label MasterLabel = new Label();
            MasterLabel.BackColor = Color.White;
            _Options.SetUp(MasterLabel);
            // The options start their rows at the same top of 40 px as the relays' ChangeTop(40,
            // 5), so each caption lines up with its row of boxes.
            _Options.ChangeTop(40, 15, 5);
            _Options.ChangeLeft(10, 250);
            _Body.Controls.AddRange(_Options.Labels);

            Label StatusCaption = new Label();
            StatusCaption.Text = "Status";
            // At y 20 the caption sits one 20 px pitch above the first row at 40.
            StatusCaption.SetBounds(398, 20, 50, 15);
            _Body.Controls.Add(StatusCaption);

            for (int i = 0; i < 4; i++)
            {
                Function F = _FunctionList[i];
                // Relay i takes the codes at index i, e.g. relay 2 reads its words from B0 on and
                // its status from E1.
                F.SetUp("Relay " + (i + 1).ToString(), RelayCodes[i], StatusCodes[i]);
                F.SetUp(MasterBox);
                F.SetUp(MasterPanel);
                F.ChangeSize(MasterBox.Size);
                F.ChangeTop(40, 5);
                F.ChangeLeft(250, 20);
                for (int k = 0; k < 4; k++)
                {
                    CheckBoxLists Column = F.CheckBoxes[k];
                    Column.Text = (k + 1).ToString();
                    Column.Label.AutoSize = false;
                    Column.Label.Size = new Size(20, 18);
                    // The same strip label goes to column k of every relay; see the field
                    // _WordLabels.
                    Column.StatusLabel = _WordLabels[k];
                    _Body.Controls.AddRange(Column.CheckBoxes);
                    _Body.Controls.Add(Column.Label);
                }
                F.Panels.StatusLabel = _StatusLabel;
                _Body.Controls.AddRange(F.Panels.Panels);
            }
            _FunctionList.EventHandle_Click = new EventHandler(CheckBox_Click);

            // The options are scaled first, because the relays' scaling takes _Options.Abstand.
            _Options.Scaling();
            _FunctionList.Scaling(_Options.Abstand);
            // Hides relays 2 to 4, whose controls lie at the same positions as relay 1's.
            SelectRelay(0);
        }
        #endregion

        #region User actions
        private void CheckBox_Click(object sender, EventArgs e)
        {
            // The box's Tag must hold its CheckBoxLists column; any other sender or Tag makes the
            // cast throw.
            CheckBox Box = (CheckBox)sender;
            ((CheckBoxLists)Box.Tag).Set_Relay_SC(Box, true);
        }

        private void SelectRelay(int Index)
        {
            // The visibility below follows each function's IsActive once this index is set.
            _FunctionList.Index = Index;
            foreach (Function F in _FunctionList.Functions)
            {
                foreach (CheckBoxLists Column in F.CheckBoxes)
                {
                    foreach (CheckBox Box in Column.CheckBoxes)
                    {
                        Box.Visible = F.IsActive;
                    }
                    Column.Label.Visible = F.IsActive;
                }
                foreach (Panel P in F.Panels.Panels)
                {
                    P.Visible = F.IsActive;
                }
            }
            // Refreshes the labels at once instead of waiting up to 500 ms for the timer.
            _FunctionList.UpdateAnzeigeLabel();
        }

        private void Transmit()
        {
            // A false result means the operation was not queued, and the headline reports that a
            // transmission is still pending.
            if (!_Scheduler.Add(_FunctionList.OperationTransmit))
            {
                UpdateHeadline("ERROR: a transmission is still pending");
            }
        }

        /// <summary>
        /// Opens and starts the serial device, then lets the plug-in search the unit.
        /// </summary>
        public void Connect()
        {
            OsSerialDevicePlugIn Device = _SerialControl.OSPlugIn;
            // The port is opened only when it is closed, but the device and the plug-in are
            // started on every call, so pressing Connect again restarts the search on an open
            // port.
            if (!Device.IsOpen)
            {
                Device.Open();
            }
            Device.Start();
            _PlugIn.Start();
            _PlugIn.Connecting();
        }

        public void Offline()
        {
            // Only the plug-in stops here; the port stays open for the next Connect.
            _PlugIn.Stop();
            UpdateHeadline("Offline");
        }
        #endregion

        /// <summary>
        /// Called from the plug-in's worker thread; shows the text on the UI thread.
        /// </summary>
        public void UpdateHeadline(string NewInfo)
        {
            // A disposed form is left alone, and text equal to the current headline is dropped
            // before any marshalling.
            if (IsDisposed || NewInfo == _HeadLine.HeadLineText)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke needs a window handle, so text that arrives before the handle exists
                // is dropped; the caller does not wait for the update.
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action<string>(UpdateHeadline), NewInfo);
                }
                return;
            }
            _HeadLine.HeadLineText = NewInfo;
        }
    }
}
