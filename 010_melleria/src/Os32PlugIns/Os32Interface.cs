using System;
using System.Drawing;
using System.Windows.Forms;

using melleria.controls;
using melleria.Devices.Serial;
using melleria.ExternalTools;

namespace melleria.Os32PlugIns
{
    /// <summary>
    /// The unit pane of the main window: a headline with the plug-in's state and unit, the Device
    /// menu (connect, disconnect, serial settings) and the serial status labels, which the host
    /// moves into its own menu and status strip.
    /// </summary>
    public class Os32Interface : UserControl
    {
        #region Internal Variable
        private HeadLine _HeadLine = new HeadLine();
        private ToolStrip _StatusStrip = new ToolStrip();
        private ToolStripMenuItem _MenuDevice = new ToolStripMenuItem("Device");
        private ToolStripMenuItem _MenuConnect = new ToolStripMenuItem("Connect");
        private ToolStripMenuItem _MenuDisConnect = new ToolStripMenuItem("Disconnect");
        private ToolStripMenuItem _MenuSerialSettings = new ToolStripMenuItem("Serial settings");
        private ToolStripMenuItem _MenuMonitor = new ToolStripMenuItem("Monitor");
        private ToolStripMenuItem _MenuProduktion = new ToolStripMenuItem("Production");
        private Os32UnitPlugIn _OSPlugIn;
        private Action<UserControl> _ShowTool = null;
        private string _HeadLineText = "Unit";
        #endregion

        #region Properties
        public Color GradientColorBegin
        {
            get { return _HeadLine.GradientColorBegin; }
            set { _HeadLine.GradientColorBegin = value; }
        }

        public Color GradientColorEnd
        {
            get { return _HeadLine.GradientColorEnd; }
            set { _HeadLine.GradientColorEnd = value; }
        }

        public Color TextColor
        {
            get { return _HeadLine.TextColor; }
            set { _HeadLine.TextColor = value; }
        }

        public Color TitleBarColor
        {
            get { return _HeadLine.TitleBarColor; }
            set { _HeadLine.TitleBarColor = value; }
        }

        public Font HeadLineFont
        {
            get { return _HeadLine.HeadLineFont; }
            set { _HeadLine.HeadLineFont = value; }
        }

        /// <summary>
        /// The headline's title; the plug-in's state and unit follow it.
        /// </summary>
        public string HeadLineText
        {
            get { return _HeadLineText; }
            set
            {
                _HeadLineText = value;
                _HeadLine.HeadLineText = value;
            }
        }

        public ToolStripRenderMode RenderMode
        {
            get { return _HeadLine.RenderMode; }
            set { _HeadLine.RenderMode = value; }
        }

        /// <summary>
        /// The host's Tools menu update, called with the connected unit's family.
        /// </summary>
        public Action<string> UpdateToolMenu { get; set; }

        public Os32UnitPlugIn OSPlugIn
        {
            get { return _OSPlugIn; }
        }

        /// <summary>
        /// The items of the pane's own strip; the host moves them into its status strip.
        /// </summary>
        public ToolStripItemCollection StatusStripItems
        {
            get { return _StatusStrip.Items; }
        }

        public ToolStripItem MenuDevice
        {
            get { return _MenuDevice; }
        }

        public ToolStripItem MenuMonitor
        {
            get { return _MenuMonitor; }
        }

        public ToolStripItem MenuProduktion
        {
            get { return _MenuProduktion; }
        }

        /// <summary>
        /// The plug-in has no unit file entries.
        /// </summary>
        public ToolStripMenuItem MenuUnitFile
        {
            get { return null; }
        }

        /// <summary>
        /// The plug-in has no tool save entries.
        /// </summary>
        public ToolStripMenuItem MenuSaveToolFile
        {
            get { return null; }
        }
        #endregion

        public event EventHandler<IsActiveEventArgs> SafetyUnitChanged;

        public Os32Interface()
        {
            SerialControl Serial = new SerialControl();
            _OSPlugIn = new Os32UnitPlugIn(Serial);
            _OSPlugIn.StateChanged += OSPlugIn_StateChanged;
            // The SerialControl hides itself on its Exit; the host then takes it out of its panel.
            Serial.VisibleChanged += SerialControl_VisibleChanged;

            _StatusStrip.Visible = false;
            _StatusStrip.Items.AddRange(new ToolStripItem[] { Serial.TssLabelState, Serial.TssLabelConfig, Serial.TssLabelInfo });

            _MenuConnect.Click += (s, e) => Connecting();
            _MenuDisConnect.Click += (s, e) => DisConnecting();
            _MenuSerialSettings.Click += MenuSerialSettings_Click;
            _MenuDevice.DropDownItems.AddRange(new ToolStripItem[] { _MenuConnect, _MenuDisConnect, new ToolStripSeparator(), _MenuSerialSettings });
            // Nothing of the unit offers monitor or production work yet.
            _MenuMonitor.Visible = false;
            _MenuProduktion.Visible = false;

            Controls.Add(_StatusStrip);
            Controls.Add(_HeadLine);
            UpdateHeadLine();
        }

        public void InitShowEditorTool(Action<UserControl> ShowTool)
        {
            _ShowTool = ShowTool;
        }

        public void SetOSInformation(string AsmName, string AsmVersion)
        {
            _OSPlugIn.SetOSInformation(AsmName, AsmVersion);
        }

        public void Connecting()
        {
            _OSPlugIn.Connecting();
        }

        public void DisConnecting()
        {
            _OSPlugIn.DisConnecting();
        }

        public bool PreStartExternalTool(ExternalTool Tool)
        {
            return RunTool(Tool);
        }

        public bool PreStartUpdateTool(ExternalTool Tool)
        {
            return RunTool(Tool);
        }

        public bool PreStartDownloadExternalTool(ExternalTool Tool)
        {
            return RunTool(Tool);
        }

        /// <summary>
        /// Releases the unit, then starts the tool on a worker thread (StartTool waits for the
        /// tool's end) and hands back to the host with PostRun.
        /// </summary>
        private bool RunTool(ExternalTool Tool)
        {
            DisConnecting();
            System.Threading.Thread Run = new System.Threading.Thread(() =>
            {
                bool Started = Tool.StartTool();
                Tool.PostRun(Started ? "" : "ERROR: " + Tool.Program + " could not be started");
            });
            Run.IsBackground = true;
            Run.Start();
            return true;
        }

        private void MenuSerialSettings_Click(object sender, EventArgs e)
        {
            if (_ShowTool == null)
                return;
            SerialControl Serial = _OSPlugIn.SerialControl;
            // A shown SerialControl is hidden, which takes it out of the host's panel.
            if (Serial.Parent != null && Serial.Visible)
                Serial.Visible = false;
            else
                _ShowTool(Serial);
        }

        private void SerialControl_VisibleChanged(object sender, EventArgs e)
        {
            SerialControl Serial = (SerialControl)sender;
            if (_ShowTool != null && !Serial.Visible && Serial.Parent != null)
            {
                // The device saves the settings left in use to Serial1.xml.
                _OSPlugIn.Device.SaveSettings(_OSPlugIn.Device.GetCurrentSetting());
                _ShowTool(Serial);
            }
        }

        /// <summary>
        /// Runs on the plug-in's thread; the pane is updated on the UI thread.
        /// </summary>
        private void OSPlugIn_StateChanged(object sender, ValueEventArgs<eOs32States> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ValueEventArgs<eOs32States>>(OSPlugIn_StateChanged), sender, e);
                return;
            }
            UpdateHeadLine();
            if (e.Value == eOs32States.Parameter)
            {
                if (UpdateToolMenu != null)
                    UpdateToolMenu(_OSPlugIn.Unit);
                if (SafetyUnitChanged != null)
                    SafetyUnitChanged(this, new IsActiveEventArgs(_OSPlugIn.Device.IsSafetyUnit));
            }
        }

        private void UpdateHeadLine()
        {
            bool Connected = _OSPlugIn.State != eOs32States.Unknown;
            string Info = _OSPlugIn.State.ToString();
            if (_OSPlugIn.State == eOs32States.Offline)
                Info = "Searching unit " + _OSPlugIn.Os32Wrapper.Name + " ....";
            else if (!string.IsNullOrEmpty(_OSPlugIn.Unit))
                Info += ": unit " + _OSPlugIn.Unit + " (id " + _OSPlugIn.Os32Wrapper.Name + ")";
            _HeadLine.HeadLineText = _HeadLineText + " - " + Info;
            _MenuConnect.Enabled = !Connected;
            _MenuDisConnect.Enabled = Connected;
        }
    }
}
