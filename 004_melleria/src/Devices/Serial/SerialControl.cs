/*
 * Lets a user choose port, baud rate, line setting and unit id for a serial device, applies them
 * to the SerialPort held by an OsSerialDevicePlugIn and saves them through SerialConfig2. The
 * constructor fills the boxes from the sorted port list and the stored lists, selects the stored
 * setting and writes it to the port. Buttons, menu items and boxes are enabled from three facts
 * (ports present, control visible, port open), recomputed on show, on each plug-in state event and
 * after a rescan. The three status labels are built here and handed out through the TssLabel
 * properties, and calls from other threads reach them through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.Collections;

using melleria.protocol;
using melleria.protocol.Lecom;
using melleria.PlugIn;

namespace melleria.Devices.Serial
{
    public class SerialControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Orders port names in three groups. Null or empty names come first. Next come names that
        /// are not COM plus a positive number, compared with string.CompareTo. Last come COMn names
        /// by their number, so COM2 sorts before COM10. Example: {"COM10", "/dev/ttyS0", "COM2"}
        /// gives /dev/ttyS0, COM2, COM10.
        /// </summary>
        internal class ComComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (String.IsNullOrEmpty(x) && String.IsNullOrEmpty(y))
                {
                    return 0;
                }

                if (String.IsNullOrEmpty(x))
                {
                    return -1;
                }

                if (String.IsNullOrEmpty(y))
                {
                    return 1;
                }

                // A positive result is the port number; COM0 and names such as COMX give 0 or -1
                // and so fall into the plain string group.
                int lOrder1 = IsClassicComName(x);
                int lOrder2 = IsClassicComName(y);

                if ((lOrder1 > 0) && (lOrder2 > 0))
                {
                    return lOrder1.CompareTo(lOrder2);
                }

                if (lOrder1 > 0)
                {
                    return 1;
                }

                if (lOrder2 > 0)
                {
                    return -1;
                }

                return x.CompareTo(y);
            }

            /// <summary>
            /// Returns the integer after a case-insensitive COM prefix, or -1: com12 gives 12, and
            /// COM alone gives -1 because nothing follows the prefix.
            /// </summary>
            private int IsClassicComName(string ComName)
            {
                int lNumber = -1;
                string lStr = ComName.ToUpper();

                if (!lStr.StartsWith("COM"))
                {
                    // No Com
                    return -1;
                }

                if (lStr.Length < 4)
                {
                    // keine Binde
                    return -1;
                }

                // TryParse must read the whole rest of the name, so COM3A fails and gives -1.
                if (!Int32.TryParse(lStr.Substring(3), out lNumber))
                {
                    return -1;
                }

                return lNumber;
            }
        }

        #region Felder
        /// <summary>
        /// Cached reference to SerialSettings.ActuelSetting; each method that writes it reads it
        /// again from _SerialConfig first.
        /// </summary>
        private SerialSetting _ActuelSetting;

        /// <summary>
        /// Holds the SerialPort (Rs232) and raises StateChanged; mSerialPort and the SerialPort
        /// property both read through to it.
        /// </summary>
        private OsSerialDevicePlugIn mDevicePlugIn;
        /// <summary>
        /// Set only in the constructor, to false; IsBusy returns it.
        /// </summary>
        private bool mIsBusy;

        /// <summary>
        /// The three status labels are not built by the designer code. They stay null until
        /// InitTssLabel runs in the constructor, and they are only handed out by the TssLabel
        /// properties, never added to this control.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel mtssLabelState;
        private System.Windows.Forms.ToolStripStatusLabel mtssLabelConfig;
        private System.Windows.Forms.ToolStripStatusLabel mtssLabelInfo;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Evaluated on each access, so it follows whatever Rs232 object the plug-in holds at that
        /// moment.
        /// </summary>
        private System.IO.Ports.SerialPort mSerialPort { get { return mDevicePlugIn.Rs232; } }
        private System.Windows.Forms.ImageList imgIcon;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.Label lblUnitId;
        private System.Windows.Forms.Label lblSettings;
        private System.Windows.Forms.Label lblBaudRate;
        private System.Windows.Forms.Label lblComPort;
        private System.Windows.Forms.ComboBox cboUnitId;
        private System.Windows.Forms.ComboBox cboSettings;
        private System.Windows.Forms.ComboBox cboBaudRate;
        private System.Windows.Forms.ComboBox cboComPort;
        private System.Windows.Forms.ToolStripButton tsBtnExit;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsBtnOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsBtnUpdate;
        private System.Windows.Forms.ToolStripButton tsBtnDefault;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
        private System.Windows.Forms.Timer tmrWarning;
        private System.Windows.Forms.MenuStrip mnuStripMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tsBtnChange;
        private System.Windows.Forms.ToolStripMenuItem changeSettingsToolStripMenuItem;
        private melleria.controls.HeadLine headLine;

        #endregion //Felder

        #region Properties

        /// <summary>
        /// Get returns the stored current setting. Set copies the four values into the stored
        /// setting, then refreshes the port name, boxes, port and labels the same way the
        /// constructor does.
        /// </summary>
        public ISerialSetting ISetting
        {
            get 
            {
                return _SerialConfig.SerialSettings.ActuelSetting;       
            }
            set 
            {

                // A null value is ignored and changes nothing.
                if (value != null)
                {
                    _ActuelSetting = _SerialConfig.SerialSettings.ActuelSetting;

                    _ActuelSetting.BaudRate = value.BaudRate;
                    _ActuelSetting.PortName = value.PortName;
                    _ActuelSetting.Setting = value.Setting;
                    _ActuelSetting.UnitId = value.UnitId;
                    // _UnitId.Id is what the info label shows, so it is set alongside the stored
                    // UnitId.
                    _UnitId.Id = value.UnitId;

                    // A port name not present on the system is replaced; for example, stored COM7
                    // with ports {COM1, COM3} gives COM1, and no ports give an empty name.
                    _SerialConfig.SerialSettings.PortName = CheckPortName(_ActuelSetting.PortName);
                    UpdateComboBox(_ActuelSetting);
                    // ConvertSettings closes the port if it is open and does not reopen it, so
                    // assigning ISetting leaves the port closed.
                    ConvertSettings(_ActuelSetting);

                    // The labels are created by InitTssLabel in the constructor, so this setter
                    // needs a fully constructed control.
                    if (HasComPorts() == false)
                    {
                        mtssLabelConfig.Text = "WARNING: No ComPort ....";
                    }
                    else
                    {
                        mtssLabelConfig.Text = _SerialConfig.SerialSettings.ActuelSetting.ToString();
                    }
                    mtssLabelConfig.ToolTipText = "Current comport settings";
                    mtssLabelInfo.Text = "UnitId: " + _UnitId.Id.ToString();
                    headLine.HeadLineText = @"Current Configuration: " + _ActuelSetting.ToString();
                }
            }
        }

        /// <summary>
        /// Exposes the plug-in; ChangeSettings sets its FileName through this property.
        /// </summary>
        public OsSerialDevicePlugIn OSPlugIn
        {
            get{return(mDevicePlugIn);}
        }

        public bool IsBusy
        {
            get{ return(mIsBusy); }
        }

        /// <summary>
        /// Any exception from SerialPort.Open, such as a port in use or not present, becomes false.
        /// </summary>
        private bool Open()
        {
            try
            {
                mSerialPort.Open();
                return (true);
            }
            catch
            {
                return (false);
            }
        }		
        #endregion //Properties

        /// <summary>
        /// Field initialisers run before the constructor body, so the unit id list, the settings
        /// store and the colours already exist when the plug-in is created with the stored setting.
        /// </summary>
        UnitId _UnitId = new UnitId();
        SerialConfig2 _SerialConfig = new SerialConfig2();
        /// <summary>
        /// Replaced by SetToSafetyUnit; the headline copies its colours whenever they are applied.
        /// </summary>
        melleria.PlugIn.Os60Colors _Os60Colors = new melleria.PlugIn.Os60Colors();

        #region constructor
        /// <summary>
        /// Order matters here. mSerialPort reads through the plug-in, so the plug-in is created
        /// before anything touches the port. The boxes are filled before UpdateComboBox tries to
        /// select the stored values in them.
        /// </summary>
        public SerialControl()
		{

            // Required for Windows Form Designer support
            InitializeComponent();

            mIsBusy = false;
            // The plug-in owns the port and takes the stored setting; mSerialPort reads its port.
            mDevicePlugIn = new OsSerialDevicePlugIn(Name, this, _SerialConfig.SerialSettings.ActuelSetting);

            if (mDevicePlugIn != null)
            {
                // State events set the state label and then recompute the enabling of all controls
                // through UpdateLabelState.
                mDevicePlugIn.StateChanged += new EventHandler<SerialDeviceStateEventArgs>(this.mDevicePlugIn_SerialDeviceStateChanged);
            }

            // Null means no port or a failed listing. The warning is shown but construction goes
            // on, and InitComboBox leaves the port box empty for null.
            string[] ComNames = GetPortName();
            if (ComNames == null)
            {

                MessageBox.Show("No com port available. Please check your system.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            InitComboBox(cboComPort, ComNames);

            // Baud rate and setting choices come from the lists stored in the settings, and the
            // unit ids come from UnitId.IdList. Each box starts on its first entry until
            // UpdateComboBox selects the stored value.
            InitComboBox(cboBaudRate, _SerialConfig.ConfigLists["Baudrates"].Values);
            InitComboBox(cboSettings, _SerialConfig.ConfigLists["Settings"].Values);
            InitComboBox(cboUnitId, _UnitId.IdList);

            _ActuelSetting = _SerialConfig.SerialSettings.ActuelSetting;

            // Same port check as in the ISetting setter. Afterwards the stored values are selected
            // and written to the port, which is left closed.
            _SerialConfig.SerialSettings.PortName = CheckPortName(_ActuelSetting.PortName);
            UpdateComboBox(_ActuelSetting);
            ConvertSettings(_ActuelSetting);

            // Visible is passed as false here, so the boxes, Update, Default and Change start
            // disabled until OnVisibleChanged recomputes them on show. With ports present the Open
            // item is enabled regardless.
            bool HasComports = HasComPorts();
            InitTssLabel(HasComports);
            EnablingFeature(HasComports, false, mSerialPort.IsOpen);

            headLine.HeadLineText = @"Current Configuration: " + _ActuelSetting.ToString ();
            headLine.GradientColorBegin = _Os60Colors.GradientColorBegin;
            headLine.GradientColorEnd = _Os60Colors.GradientenColorEnd;
            headLine.TextColor = _Os60Colors.TextColor;

        }

        private void Init()
        {
        }

        #endregion //constructor

        #region public Methods
        /// <summary>
        /// Replaces all items and selects the first; null leaves the box as it was. An empty array
        /// would make SelectedIndex = 0 throw, but GetPortName returns null rather than an empty
        /// array, so the port list never reaches that case.
        /// </summary>
        private void InitComboBox(ComboBox Target, object[] Data)
        {
            if (Data != null)
            {
                Target.BeginUpdate();

                if (Target.Items.Count > 0)
                {
                    Target.Items.Clear();
                }

                Target.Items.AddRange(Data);
                Target.SelectedIndex = 0;
                Target.EndUpdate();
            }
        }

        /// <summary>
        /// SelectedItem is matched with Equals against the items. A value not in the list leaves
        /// that box's selection unchanged, and null clears it.
        /// </summary>
        private void UpdateComboBox(SerialSetting Settings)
        {
            cboComPort.SelectedItem = Settings.PortName;
            cboBaudRate.SelectedItem = Settings.BaudRate;
            cboSettings.SelectedItem = Settings.Setting;
            cboUnitId.SelectedItem = Settings.UnitId;
        }

        private void EnableComboBoxes(bool Enable)
        {
            cboComPort.Enabled = Enable;
            cboBaudRate.Enabled = Enable;
            cboSettings.Enabled = Enable;
            cboUnitId.Enabled = Enable;
        }

        /// <summary>
        /// Copies a setting onto the plug-in's port when any port exists, splitting the setting
        /// string with GetParity, GetStopBits and GetDataBits. Any exception is caught and ends the
        /// remaining assignments, for example a non-numeric baud rate in int.Parse or an empty port
        /// name from CheckPortName. The port can then hold a mix of old and new values.
        /// </summary>
        public bool ConvertSettings(SerialSetting Setting)
        {
            bool Error = false;

            try
            {
                if (HasComPorts())
                {
                    SerialPort rs232 = mDevicePlugIn.Rs232;

                    // SerialPort refuses a new PortName while open, so the port is closed first;
                    // nothing here reopens it.
                    if (rs232.IsOpen)
                    {
                        rs232.Close();
                    }

                    rs232.PortName = Setting.PortName;
                    rs232.BaudRate = int.Parse(Setting.BaudRate);
                    // The three parsers read the setting as a data-bit digit, a parity word and a
                    // stop-bit digit: "8None1" gives 8 data bits, Parity.None and StopBits.One.
                    rs232.Parity = GetParity(Setting.Setting);
                    rs232.StopBits = GetStopBits(Setting.Setting);
                    rs232.DataBits = GetDataBits(Setting.Setting);
                }
            }
            catch (Exception e)
            {
                string s = e.Message;
            }

            return (Error);
        }
        #endregion //public Methods

        #region private Methods
        /// <summary>
        /// Strips the first and last character and matches what remains; "7Even2" gives Even. Null,
        /// strings of two characters or fewer, and unknown words such as the N in "8N1" all give
        /// the default Even.
        /// </summary>
        private Parity GetParity(string Setting)
        {
            Parity rval = Parity.Even;

            if (Setting != null)
            {
                if (Setting.Length > 2)
                {
                    string buffer = Setting;
                    buffer = buffer.Remove(0, 1);
                    buffer = buffer.Substring(0, buffer.Length - 1);
                    switch (buffer)
                    {
                        case "Even": rval = Parity.Even; break;
                        case "Odd": rval = Parity.Odd; break;
                        case "None": rval = Parity.None; break;
                        case "Mark": rval = Parity.Mark; break;
                        case "Space": rval = Parity.Space; break;
                    }
                }
            }

            return (rval);
        }

        /// <summary>
        /// Reads only the last character, so "8None2" gives Two. Any other last character gives
        /// One, as do short or null strings; the 5 of "1.5" is such a character.
        /// </summary>
        private StopBits GetStopBits(string Setting)
        {
            StopBits result = StopBits.One;
            if (Setting != null)
            {
                if (Setting.Length > 2)
                {
                    string tmp = Setting.Substring(Setting.Length - 1, 1);
                    switch (tmp)
                    {
                        case "1": result = StopBits.One; break;
                        case "2": result = StopBits.Two; break;
                    }
                }
            }

            return (result);
        }

        /// <summary>
        /// Reads only the first character, accepting 5 to 8; anything else, a short string or null
        /// gives 7.
        /// </summary>
        private int GetDataBits(string Setting)
        {
            int Bits = 7;

            if (Setting != null)
            {
                if (Setting.Length > 2)
                {
                    string tmp = Setting.Substring(0, 1);

                    switch (tmp)
                    {
                        case "5": Bits = 5; break;
                        case "6": Bits = 6; break;
                        case "7": Bits = 7; break;
                        case "8": Bits = 8; break;
                    }
                }
            }

            return (Bits);
        }
        #endregion //private Methods

        #region IGuiSerial
        /// <summary>
        /// Same object as mSerialPort, read through the plug-in on each access.
        /// </summary>
        public SerialPort SerialPort
        {
            get{return(mSerialPort);}
        }

        /// <summary>
        /// Always true, because this control always supplies the three status labels.
        /// </summary>
        public bool HasTssLabels
        {
            get{return(true);}
        }

        public ToolStripStatusLabel TssLabelState
        {
            get{return (mtssLabelState);}
        }

        public ToolStripStatusLabel TssLabelConfig
        {
            get{return (mtssLabelConfig);}
        }

        public ToolStripStatusLabel TssLabelInfo
        {
            get{return (mtssLabelInfo);}
        }

        /// <summary>
        /// Called once by the constructor and builds new label objects. The image keys must match
        /// those set on imgIcon in InitializeComponent, since an unknown key gives a null image.
        /// </summary>
        private void InitTssLabel(bool HasComPortLists)
        {
            mtssLabelState = new ToolStripStatusLabel();

            mtssLabelState.Image = imgIcon.Images["Circel_grau"];
            mtssLabelState.Text = "Down";
            mtssLabelState.ToolTipText = "Current comport state";
            mtssLabelState.BorderSides = ToolStripStatusLabelBorderSides.All;

            mtssLabelConfig = new ToolStripStatusLabel();
            mtssLabelConfig.Name="SerialConfig";
            mtssLabelConfig.BorderSides = ToolStripStatusLabelBorderSides.All;

            if (HasComPortLists == false)
            {
                mtssLabelConfig.Text = "WARNING: No ComPort ....";
            }
            else
            {
                mtssLabelConfig.Text = _SerialConfig.SerialSettings.ActuelSetting.ToString();
            }
            mtssLabelConfig.ToolTipText = "Current comport settings";

            mtssLabelInfo = new ToolStripStatusLabel();
            mtssLabelInfo.ToolTipText = "Current UnitId";
            mtssLabelInfo.BorderSides = ToolStripStatusLabelBorderSides.All;
            mtssLabelInfo.Text = "UnitId: " + _UnitId.Id.ToString();
        }

        /// <summary>
        /// With ports present only the config text changes; the state label keeps its image and
        /// text.
        /// </summary>
        private void SetTssLabel(bool HasComPortLists)
        {
            if (HasComPortLists == false)
            {
                mtssLabelState.Image = imgIcon.Images["Circel_grau"];
                mtssLabelState.Text = "Down";
                mtssLabelConfig.Text = "WARNING: No ComPort ....";
                return;
            }
            
            mtssLabelConfig.Text = _SerialConfig.SerialSettings.ActuelSetting.ToString();

        }


        #region Update

        /// <summary>
        /// Updates allow GUI elements to enable/disable elements depending on 
        /// device status.
        /// </summary>
        /// <param name="HasComPorts"></param>
        /// <param name="Enable"></param>
        private void UpdateGui1(bool HasComPorts, bool Enable)
        {

            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool, bool>(UpdateGui1), new object[] { HasComPorts, Enable });
                return;
            }
            if (this.Visible)
            {
                EnableControl(HasComPorts, Enable);
                EnableChangeSettings(HasComPorts, Enable);
                EnableUpdateComPorts(HasComPorts, Enable);
                EnableDefaultValues(HasComPorts, Enable);
            }
        }

        /// <summary>
        /// Without ports the boxes are disabled whatever Value says.
        /// </summary>
        private void EnableControl(bool HasComPorts, bool Value)
        {
            if (HasComPorts)
            {
                cboBaudRate.Enabled = Value;
                cboComPort.Enabled = Value;
                cboSettings.Enabled = Value;
                cboUnitId.Enabled = Value;
            }
            else
            {
                cboBaudRate.Enabled = false;
                cboComPort.Enabled = false;
                cboSettings.Enabled = false;
                cboUnitId.Enabled = false;
            }            
        }

        private void tsBtnSettings_Click(object sender, System.EventArgs e)
        {
            ShowMeUpdate();
        }

        /// <summary>
        /// Recomputes enabling from a fresh port list, the current visibility and the port's real
        /// IsOpen.
        /// </summary>
        private void ShowMeUpdate()
        {
            bool HasComPorts = this.HasComPorts();
            EnablingFeature(HasComPorts, this.Visible, mSerialPort.IsOpen);

        }

        /// <summary>
        /// The port may have been opened or closed while the control was hidden, so the enabling
        /// follows the port state again each time the control is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                ShowMeUpdate();
            }
        }

        /// <summary>
        /// Toggles on the plug-in's IsOpen, not on the port list: a closed port gets Open then
        /// Start, and an open port gets Close.
        /// </summary>
        private void UpdateOpenClose(bool HasComPorts)
        {
            if (mDevicePlugIn.IsOpen)
            {
                mDevicePlugIn.Close();
            }
            else
            {
                mDevicePlugIn.Open();
                mDevicePlugIn.Start();
            }
        }

        /// <summary>
        /// Does nothing while the Open button sits on no strip. The menu item takes the short
        /// tooltip wording as its text.
        /// </summary>
        private void UpdateOpenComPorts1(bool Enable)
        {
            ToolStrip ActuelParent = tsBtnOpen.GetCurrentParent();
            if (ActuelParent != null)
            {
                if (ActuelParent.InvokeRequired)
                {
                    ActuelParent.Invoke(new Action<bool>(UpdateOpenComPorts1), new object[] { Enable });
                    return;
                }
                tsBtnOpen.Enabled = Enable;
                openToolStripMenuItem.Enabled = Enable;

                string lTooltip = string.Empty;
                string lToolText = string.Empty;
                string lContextMenueText = string.Empty;

                if (Enable == false)
                {
                    lContextMenueText = "Not available because no com port is connected ... ";
                    lToolText = "Open";
                    lTooltip = "Open com port";
                }
                else
                {
                    if (mSerialPort.IsOpen == true)
                    {
                        lContextMenueText = "Close current com port " + mSerialPort.PortName + ".";
                        lToolText = "Close";
                        lTooltip = "Close com port";
                    }
                    else
                    {
                        lContextMenueText = "Open current com port " + mSerialPort.PortName + ".";
                        lToolText = "Open";
                        lTooltip = "Open com port";
                    }
                }

                tsBtnOpen.Text = lToolText;
                tsBtnOpen.ToolTipText = lContextMenueText;
                openToolStripMenuItem.Text = lTooltip;
                openToolStripMenuItem.ToolTipText = lContextMenueText;
            }
        }

        private void tsBtnOk_Click(object sender, EventArgs e)
        {
            SaveAndExit();
        }

        /// <summary>
        /// Needs a selection in every box, since SelectedItem.ToString() throws when there is none.
        /// The choices go into the stored setting and the port, which ConvertSettings closes, and
        /// then UpdateOpenClose toggles. The plug-in gets the unit id and is opened. Unlike
        /// ChangeSettings, nothing is written to the settings file.
        /// </summary>
        private void SaveAndExit()
        {
            _ActuelSetting = _SerialConfig.SerialSettings.ActuelSetting;
            _SerialConfig.SerialSettings.PortName = cboComPort.SelectedItem.ToString();
            _ActuelSetting.BaudRate = cboBaudRate.SelectedItem.ToString();
            _ActuelSetting.Setting = cboSettings.SelectedItem.ToString();
            _UnitId.Id = cboUnitId.SelectedItem.ToString();
            _SerialConfig.SerialSettings.UnitId = _UnitId.Id; ;

            ConvertSettings(_ActuelSetting);
            UpdateOpenClose(HasComPorts());
            SetTssLabel(HasComPorts());

            mDevicePlugIn.Update(_UnitId.Id);
            mDevicePlugIn.Open();

            ShowMeUpdate();

        }

        /// <summary>
        /// Takes the setting as the current one and saves it to the settings file.
        /// </summary>
        public void UpdateAndSaveCurrentSettings(SerialSetting NewSettings)
        {
            // Only the stored setting changes. Boxes, labels and the open port keep their values,
            // and the port name is stored without CheckPortName.
            _ActuelSetting = _SerialConfig.SerialSettings.ActuelSetting;
            _ActuelSetting.BaudRate = NewSettings.BaudRate;
            _ActuelSetting.Setting = NewSettings.Setting;
            _SerialConfig.SerialSettings.PortName = NewSettings.PortName;
            _SerialConfig.SerialSettings.UnitId = NewSettings.UnitId;
            _SerialConfig.Save();
        }

        /// <summary>
        /// This and the two methods below may be called from any thread, because UpdateComboBoxItem
        /// moves the selection onto the UI thread.
        /// </summary>
        public void UpdateComboBoxBaudRate(string BaudRate)
        {
            UpdateComboBoxItem(cboBaudRate, BaudRate);
        }

        public void UpdateComboBoxSettings(string Setting)
        {
            UpdateComboBoxItem(cboSettings, Setting);
        }

        public void UpdateComboBoxUnitId(string UnitId)
        {
            UpdateComboBoxItem(cboUnitId, UnitId);
        }

        /// <summary>
        /// Selects the item on the UI thread; an item that is not in the list leaves the selection
        /// unchanged.
        /// </summary>
        private void UpdateComboBoxItem(ComboBox Target, string Item)
        {
            if (Target.InvokeRequired)
            {
                Target.Invoke(new Action<ComboBox, string>(UpdateComboBoxItem), new object[] { Target, Item });
                return;
            }
            Target.SelectedItem = Item;
        }

        /// <summary>
        /// Shows the connected unit in the info label.
        /// </summary>
        public void UpdateUnitInfo(string Unit)
        {
            ToolStrip ActuelParent = mtssLabelInfo.GetCurrentParent();
            if (ActuelParent != null && ActuelParent.InvokeRequired)
            {
                ActuelParent.Invoke(new Action<string>(UpdateUnitInfo), new object[] { Unit });
                return;
            }
            // Replaces the whole text, without the "UnitId: " prefix used elsewhere.
            mtssLabelInfo.Text = Unit;
        }

        /// <summary>
        /// Shows the control in the safety unit colours, or in the normal ones.
        /// </summary>
        public void SetToSafetyUnit(bool IsSafetyUnit)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(SetToSafetyUnit), new object[] { IsSafetyUnit });
                return;
            }
            // Later reads of _Os60Colors give the new set too, not only the headline.
            _Os60Colors = new melleria.PlugIn.Os60Colors(IsSafetyUnit);
            headLine.GradientColorBegin = _Os60Colors.GradientColorBegin;
            headLine.GradientColorEnd = _Os60Colors.GradientenColorEnd;
            headLine.TextColor = _Os60Colors.TextColor;
        }

        /// <summary>
        /// Selects the serial configuration of the unit family in the grouped configurations of
        /// the settings file and applies its setting to the device.
        /// </summary>
        public void SetConfigurationName(string UnitFamily)
        {
            // The groups stand in the settings file under Os60/Devices/Serial, beside the family
            // lists that name the members of each configuration.
            System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
            // Reads the file fresh on each call. A missing or malformed file makes Load throw to
            // the caller, while missing nodes just return.
            Doc.Load(_SerialConfig.FullFilePath);
            System.Xml.XmlNode Serial = Doc.SelectSingleNode("/Os60/Devices/Serial");
            if (Serial == null || Serial["Groups"] == null || Serial["FamilyLists"] == null)
            {
                return;
            }
            SerialConfigurationData ConfigurationData = new SerialConfigurationData();
            ConfigurationData.ReadXml(Serial["Groups"], Serial["FamilyLists"]);
            // Only baud rate and setting come from the family's configuration. The port name stays
            // that of the plug-in's current Rs232, and the stored ActuelSetting and the boxes are
            // not changed.
            Group Group = ConfigurationData.Entries.Current;
            Group.SetCurrent(UnitFamily);
            SerialSetting2 Setting = Group.CurrentSerialConfig.SerialSettings2.ActuelSetting;
            mDevicePlugIn.Setup(new SerialSetting(Setting.Name, mDevicePlugIn.Rs232.PortName, Setting.BaudRate, Setting.Setting, false));
        }

        /// <summary>
        /// Copies the plug-in's FileName into _UnitId.Id on the UI thread; the info label is not
        /// refreshed.
        /// </summary>
        private void UpdateUnitIds()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(UpdateUnitIds));
                return;
            }
            _UnitId.Id = mDevicePlugIn.FileName;

        }

        /// <summary>
        /// Returns true after reloading the port box. False clears the box, which leaves no
        /// selection, so a later SelectedItem.ToString() in Change or SaveAndExit would throw.
        /// </summary>
        private bool UpdateComPortList()
        {
            string[] ComPortLists = GetPortName();

            if (ComPortLists != null)
            {
                InitComboBox(cboComPort, ComPortLists);
                return true;
            }
            else
            {
                cboComPort.Items.Clear();
                return false;
            }
        }

        /// <summary>
        /// Each helper sets its own group of controls, so their order does not change the result.
        /// </summary>
        private void EnablingFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            EnablingShowUnshowFeature(HasComPorts, Isvisible, IsOpen);
            EnablingOpenCloseFeature(HasComPorts, Isvisible, IsOpen);
            EnablingChangeComPortSettingsFeature(HasComPorts, Isvisible, IsOpen);
            EnablingComPortListSettingsFeature(HasComPorts, Isvisible, IsOpen);
            EnablingSetDefaultFeature(HasComPorts, Isvisible, IsOpen);

            // com setting disable
            EnablingInputControls(HasComPorts, Isvisible, IsOpen);
        }

        /// <summary>
        /// The boxes are editable only when ports exist, the control is visible and the port is
        /// closed; for example, visible with COM1 open disables all four.
        /// </summary>
        private void EnablingInputControls(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            bool lEnable = false;

            if (HasComPorts == true)
            {
                if (Isvisible == true)
                {
                    if (IsOpen == false)
                    {
                        lEnable = true;
                    }
                    else
                    {
                        lEnable = false;
                    }
                }
            }

            cboComPort.Enabled = lEnable;
            cboBaudRate.Enabled = lEnable;
            cboSettings.Enabled = lEnable;
            cboUnitId.Enabled = lEnable;

        }

        /// <summary>
        /// The timer stops during the handler and restarts at its end, so each tick comes about
        /// 1000 ms after the previous one finishes. Without ports the config label's bold style
        /// flips on every tick, so the red warning blinks once a second.
        /// </summary>
        private void tmrWarning_Tick(object sender, System.EventArgs e)
        {
            tmrWarning.Enabled = false;

            if (HasComPorts())
            {
                if (mtssLabelConfig.Font.Equals(SystemFonts.MenuFont) == false)
                {
                    mtssLabelConfig.Font = SystemFonts.MenuFont;
                }
                mtssLabelConfig.ForeColor = SystemColors.ControlText;
            }
            else
            {
                // mtssLabelConfig is null until InitTssLabel runs. The timer is enabled from
                // InitializeComponent on, and the constructor's no-port MessageBox pumps messages,
                // so a tick can arrive in that window.
                if (mtssLabelConfig != null)
                {
                    mtssLabelConfig.Text = "Warning: no com port";

                    if (mtssLabelConfig.Font.Bold)
                    {
                        mtssLabelConfig.Font = new Font(SystemFonts.MenuFont, FontStyle.Regular);
                    }
                    else
                    {
                        mtssLabelConfig.Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
                    }

                    mtssLabelConfig.ForeColor = Color.Red;
                }
            }
            tmrWarning.Enabled = true;
        }

        /// <summary>
        /// Unknown and a missing port are shown as "Down", a closed or failed port as "Close", every
        /// other state as "Open", ErrorOccurred too: each finished reply passes through it.
        /// </summary>
        private void mDevicePlugIn_SerialDeviceStateChanged(object sender, SerialDeviceStateEventArgs e)
        {
            switch (e.State)
            {
                case eDeviceState.UNKNOWN:
                case eDeviceState.NoComPort:
                    UpdateLabelState("Down");
                    break;
                case eDeviceState.CLOSE:
                case eDeviceState.ERROR:
                    UpdateLabelState("Close");
                    break;
                default:
                    UpdateLabelState("Open");
                    break;
            }
        }

        /// <summary>
        /// Does nothing, not even the text, while the state label sits on no strip. After setting
        /// image and text it recomputes all enabling, so the Open button becomes Close once the
        /// port reports open.
        /// </summary>
        private void UpdateLabelState(string State)
        {
            ToolStrip ActuelParent = mtssLabelState.GetCurrentParent();
            if (ActuelParent != null)
            {
                if (ActuelParent.InvokeRequired)
                {
                    ActuelParent.Invoke(new Action<string>(UpdateLabelState), new object[] { State });
                    return;
                }

                switch (State)
                {
                    // Any state other than Down and Close is shown with the green image.
                    case "Down":
                        {
                            mtssLabelState.Image = imgIcon.Images["Circel_grau"];
                            break;
                        }
                    case "Close":
                        {
                            mtssLabelState.Image = imgIcon.Images["Circel_red"];
                            break;
                        }
                    default:
                        {
                            mtssLabelState.Image = imgIcon.Images["Circel_green"];
                            break;
                        }
                }
                mtssLabelState.Text = State;

                bool HasComPorts = this.HasComPorts();
                EnablingFeature(HasComPorts, this.Visible, mSerialPort.IsOpen);
            }
        }

        /// <summary>
        /// Replaces the config label text. From another thread the call is passed through the
        /// label's strip, and with no strip nothing changes.
        /// </summary>
        public void UpdateUserInfoConfig(string Config)
        {
            UpdateLabelConfig(Config);
        }

        private void UpdateLabelConfig(string Config)
        {
            ToolStrip ActuelParent = mtssLabelConfig.GetCurrentParent();
            if (ActuelParent != null)
            {
                if (ActuelParent.InvokeRequired)
                {
                    ActuelParent.Invoke(new Action<string>(UpdateLabelConfig), new object[] { Config });
                    return;
                }
                mtssLabelConfig.Text = Config;
            }
        }

        /// <summary>
        /// The texts are fixed whatever the arguments are, and this method does not touch Enabled.
        /// </summary>
        private void EnablingShowUnshowFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            string lTooltip = string.Empty;
            string lContextMenueText = string.Empty;
            string lToolText = string.Empty;

            lTooltip = "Exit com port settings";
            lContextMenueText = "Exit com port settings";
            lToolText = "Exit";

            exitToolStripMenuItem.Text = lContextMenueText;
            exitToolStripMenuItem.ToolTipText = lTooltip;

            tsBtnExit.Text = lToolText;
            tsBtnExit.ToolTipText = lTooltip;

        }
        #endregion //Update

        private void openToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            UpdateOpenClose(HasComPorts());
        }

        private void tsBtnOpen_Click(object sender, System.EventArgs e)
        {
            UpdateOpenClose(HasComPorts());
        }

        /// <summary>
        /// Differs from PortOpen() only in not calling Start after Open, and State is not read. The
        /// label shows Open without checking that Open succeeded.
        /// </summary>
        public void PortOpen(int State)
        {
            bool lHasComPorts = HasComPorts();

            if (lHasComPorts)
            {
                if (mDevicePlugIn.IsOpen == false)
                {
                    mDevicePlugIn.Open();
                }
                UpdateLabelState("Open");
            }
            else
            {
                UpdateLabelState("Close");
            }
        }


        public void PortOpen()
        {
            bool lHasComPorts = HasComPorts();

            if (lHasComPorts)
            {
                if (mDevicePlugIn.IsOpen == false)
                {
                    mDevicePlugIn.Open();
                    mDevicePlugIn.Start();
                }
                UpdateLabelState("Open");
            }
            else
            {
                UpdateLabelState("Close");
            }
        }

        /// <summary>
        /// Same as PortClose(); when the port is already closed, neither the port nor the label
        /// changes.
        /// </summary>
        public void PortClose(int State)
        {
            if (mDevicePlugIn.IsOpen)
            {
                mDevicePlugIn.Close();
                UpdateLabelState("Close");
            }
        }


        public void PortClose()
        {
            if (mDevicePlugIn.IsOpen)
            {
                mDevicePlugIn.Close();
                UpdateLabelState("Close");
            }
        }

        /// <summary>
        /// Ignores visibility. With ports, the Open item is enabled and shows Open with Ctrl+O
        /// while the port is closed, or Close with Ctrl+C while it is open. Without ports both
        /// controls are disabled and keep Ctrl+O.
        /// </summary>
        private void EnablingOpenCloseFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            string lTooltip = string.Empty;
            string lContextMenueText = string.Empty;
            string lToolText = string.Empty;

            System.Drawing.Image lImage = null;

            if (HasComPorts == false)
            {
                lContextMenueText = "Open com port";
                lToolText = "Open";
                lTooltip = "Warning: no com port is connected. Feature NOT available!!! ";
                lImage = imgIcon.Images["Open"];

                openToolStripMenuItem.Enabled = false;
                tsBtnOpen.Enabled = false;
                openToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.O));
            }
            else
            {
                if (IsOpen == false)
                {
                    lContextMenueText = "&Open com port";
                    lToolText = "&Open";
                    lTooltip = "Open current com port " + mSerialPort.PortName + ".";
                    lImage = imgIcon.Images["Open"];
                    openToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.O));
                }
                else
                {
                    lContextMenueText = "&Close com port";
                    lToolText = "&Close";
                    lTooltip = "Close current com port " + mSerialPort.PortName + ".";
                    lImage = imgIcon.Images["Close"];
                    openToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.C));
                }
                openToolStripMenuItem.Enabled = true;
                tsBtnOpen.Enabled = true;
            }

            openToolStripMenuItem.Text = lContextMenueText;
            openToolStripMenuItem.ToolTipText = lTooltip;

            tsBtnOpen.Text = lToolText;
            tsBtnOpen.ToolTipText = lTooltip;

            // lImage is null only when a key is missing from imgIcon, and then the previous image
            // stays.
            if (lImage != null)
            {
                openToolStripMenuItem.Image = lImage;
                tsBtnOpen.Image = lImage;
            }
        }


        private void updateToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            UpdateComPorts();
        }

        private void tsBtnUpdate_Click(object sender, System.EventArgs e)
        {
            UpdateComPorts();
        }

        /// <summary>
        /// Rescans ports and refills the port box with its first entry selected, dropping the
        /// previous choice. Enabling is computed with IsOpen passed as false.
        /// </summary>
        private void UpdateComPorts()
        {
            bool lHasComPorts = HasComPorts();

            // Without ports the box keeps its old items; only the enabling is refreshed.
            if (lHasComPorts == false)
            {
                EnablingFeature(lHasComPorts, this.Visible, false);
                return;
            }

            string[] ComPorts = this.GetPortName();

            this.InitComboBox(cboComPort, ComPorts);
            EnablingFeature(lHasComPorts, this.Visible, false);
        }

        /// <summary>
        /// Returns PortName when an exact, case-sensitive match is present, otherwise COM1 if
        /// present, otherwise the first port in sorted order. No ports or an error give an empty
        /// string. Example: "COM4" with {COM2, COM3} gives COM2.
        /// </summary>
        public string CheckPortName(string PortName)
        {
            string Check = string.Empty;

            try
            {
                string[] ComPorts = GetPortName();

                if (ComPorts == null)
                {
                    return (Check);
                }

                if (ComPorts.Length == 0)
                {
                    return (Check);
                }
                foreach (string port in ComPorts)
                {
                    if (port == PortName)
                    {
                        return (PortName);
                    }
                }

                foreach (string port2 in ComPorts)
                {
                    if (port2 == "COM1")
                    {
                        return ("COM1");
                    }
                }
                Check = ComPorts[0];

            }
            catch (Exception ex)
            {
                string s = ex.Message;
                Check = string.Empty;
            }
            return (Check);
        }

        /// <summary>
        /// Returns the system's port names sorted by ComComparer, or null when there are none or
        /// the listing fails.
        /// </summary>
        private string[] GetPortName()
        {
            string[] buffer = null;

            try
            {
                buffer = SerialPort.GetPortNames();
                // Mono lists only /dev/tty* names; the port checker lists the COMn ports.
                string Txt = "";
                // When the checker succeeds, its ';'-separated text replaces the list with empty
                // pieces dropped: "COM1;COM3;" gives {COM1, COM3}.
                if (Environment.OSVersion.Platform == PlatformID.Unix && new OsSerialDevicePlugIn.SerialPortChecker().GetAvailablePortListe(ref Txt))
                    buffer = Txt.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (buffer.Length == 0)
                {
                    return (null);
                }

                // Keys and values hold the same name; the SortedList only supplies the ComComparer
                // order.
                SortedList<string, string> myList = new SortedList<string, string>(new ComComparer());

                foreach (string port in buffer)
                {
                    // Names the comparer treats as equal, such as COM2 and com2 or a repeated
                    // name, make Add throw, and the catch then returns null.
                    myList.Add(port, port);
                }

                string[] NewList = new string[myList.Count];

                int i = 0;
                foreach (string x in myList.Values)
                {
                    NewList[i] = x;
                    i++;
                }

                myList.Clear();

                return (NewList);
            }
            catch (Exception ex)
            {
                string s = ex.Message;

                return (null);
            }
        }

        ///<summary>
        ///Check for system wide com ports for using rs232 port.
        ///</summary>
        public bool HasComPorts()
        {
            // The port list is queried again on every call; nothing is cached.
            bool Has = false;
            try
            {
                // The same list as the combo box; no list (null) throws and gives false.
                int ComPorts = GetPortName().Length;

                if (ComPorts != 0)
                {
                    Has = true;
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

            return (Has);
        }

        /// <summary>
        /// Enable alone decides both controls; HasComPorts only chooses the tooltip wording.
        /// </summary>
        private void EnableUpdateComPorts(bool HasComPorts, bool Enable)
        {
            tsBtnUpdate.Enabled = Enable;
            updateToolStripMenuItem.Enabled = Enable;

            string lTooltip = string.Empty;

            if (HasComPorts == false)
            {
                lTooltip = "Warning: Not available because no com port is connected ... ";
            }
            else if (Enable == false)
            {
                lTooltip = "Not available because the com port is open ... ";
            }
            else
            {
                lTooltip = "Checking for new com ports ...";
            }

            tsBtnUpdate.ToolTipText = lTooltip;
            updateToolStripMenuItem.ToolTipText = lTooltip;
        }

        /// <summary>
        /// Update is enabled only while visible, and then only if no port is present or the port is
        /// closed; visible with COM1 open gives disabled.
        /// </summary>
        private void EnablingComPortListSettingsFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            string lTooltip = string.Empty;
            string lContextMenueText = string.Empty;
            string lToolText = string.Empty;
            string lToolTooltip = string.Empty;
            bool lEnabling = false;

            if (HasComPorts == false)
            {
                lContextMenueText = "Update com port list";
                lTooltip = "Warning: no com port is connected. Ckick for checking of installed com port ... ";

                lToolText = "Update";
                lToolTooltip = "Warning: no com port is connected. Press for checking of installed com port...";

                if (Isvisible == true)
                {
                    lEnabling = true;
                }

            }
            else
            {
                lContextMenueText = "Update com port list";
                lToolText = "Update";

                if (Isvisible == false)
                {
                    lTooltip = "Ckick for checking of installed com port...";
                    lToolTooltip = "Press for checking of installed com port...";
                }
                else if (IsOpen == false)
                {
                    lEnabling = true;
                    lTooltip = "Ckick for checking of installed com port...";
                    lToolTooltip = "Press for checking of installed com port...";
                }
                else
                {
                    lTooltip = "Please close the current com port before your are checking of installed com port...";
                    lToolTooltip = lTooltip;
                    lEnabling = false;
                }
            }

            updateToolStripMenuItem.Text = lContextMenueText;
            updateToolStripMenuItem.ToolTipText = lTooltip;
            updateToolStripMenuItem.Enabled = lEnabling;

            tsBtnUpdate.Text = lToolText;
            tsBtnUpdate.ToolTipText = lToolTooltip;
            tsBtnUpdate.Enabled = lEnabling;
        }

        private void defaultToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SetDefaultValues();
        }

        private void tsBtnDefault_Click(object sender, System.EventArgs e)
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Resets baud rate, setting and unit id to the defaults in the stored setting and the
        /// boxes. The port name, the port itself and the settings file stay as they are until
        /// Change applies and saves the boxes.
        /// </summary>
        private void SetDefaultValues()
        {
            SerialSetting Default = _SerialConfig.SerialSettings.DefaultSetting;
            SerialSetting Actual = _SerialConfig.SerialSettings.ActuelSetting;
            Actual.BaudRate = Default.BaudRate;
            Actual.Setting = Default.Setting;
            _SerialConfig.SerialSettings.UnitId = _UnitId.DefaultId;
            _UnitId.Id = _UnitId.DefaultId;

            SetDefaultComboBox(Actual);
        }

        private void SetDefaultComboBox(SerialSetting Settings)
        {
            cboBaudRate.SelectedItem = Settings.BaudRate;
            cboSettings.SelectedItem = Settings.Setting;
            cboUnitId.SelectedItem = Settings.UnitId;
        }


        /// <summary>
        /// As for Update, Enable sets both controls and HasComPorts only picks which reason the
        /// tooltip gives.
        /// </summary>
        private void EnableDefaultValues(bool HasComPorts, bool Enable)
        {
            tsBtnDefault.Enabled = Enable;
            defaultToolStripMenuItem.Enabled = Enable;

            string lTooltip = string.Empty;

            if (HasComPorts == false)
            {
                lTooltip = "Not available because no com port is connected ... ";
            }
            else if (Enable == false)
            {
                lTooltip = "Not available because the com port is open ... ";
            }
            else
            {
                lTooltip = "Setting to default values ...";
            }

            tsBtnDefault.ToolTipText = lTooltip;
            defaultToolStripMenuItem.ToolTipText = lTooltip;
        }
        /// <summary>
        /// Enabled only when ports exist, the control is visible and the port is closed; every
        /// other combination leaves it disabled.
        /// </summary>
        private void EnablingSetDefaultFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            string lTooltip = string.Empty;
            string lContextMenueText = string.Empty;
            string lToolText = string.Empty;
            string lToolTooltip = string.Empty;
            bool lEnabling = false;

            if (HasComPorts == false)
            {
                lContextMenueText = "Set default values";
                lTooltip = "Warning: no com port is connected. Feature NOT available!!! ";

                lToolText = "Default";
                lToolTooltip = "Warning: no com port is connected. Feature NOT available!!! ";

                if (Isvisible == true)
                {
                    lEnabling = false;
                }
            }
            else
            {
                lContextMenueText = "Set default values";
                lTooltip = "Setting to default values ... ";
                lToolText = "Default";
                lToolTooltip = "Setting to default values ... ";

                if (Isvisible == true)
                {
                    if (IsOpen == false)
                    {
                        lEnabling = true;
                    }
                    else
                    {
                        lEnabling = false;
                    }
                }


            }

            defaultToolStripMenuItem.Text = lContextMenueText;
            defaultToolStripMenuItem.ToolTipText = lTooltip;
            defaultToolStripMenuItem.Enabled = lEnabling;

            tsBtnDefault.Text = lToolText;
            tsBtnDefault.ToolTipText = lToolTooltip;
            tsBtnDefault.Enabled = lEnabling;
        }

        /// <summary>
        /// Same rule as the Default feature: ports present, visible and port closed. The button's
        /// own tooltip is not set here.
        /// </summary>
        private void EnablingChangeComPortSettingsFeature(bool HasComPorts, bool Isvisible, bool IsOpen)
        {
            string lTooltip = string.Empty;
            bool lEnabling = false;

            if (HasComPorts == false)
            {
                lTooltip = "Warning: no com port is connected. Feature NOT available!!! ";
                lEnabling = false;
            }
            else
            {
                if (Isvisible == false)
                {
                    lTooltip = "Change com port setting an exit.";
                    lEnabling = false;
                }
                else
                {
                    if (IsOpen == false)
                    {
                        lTooltip = "Change com port setting an exit.";
                        lEnabling = true;
                    }
                    else
                    {
                        lTooltip = "Please close the current com port. An update of the settings is not possible with an open  com port ...";
                        lEnabling = false;
                    }
                }
            }

            changeSettingsToolStripMenuItem.ToolTipText = lTooltip;
            changeSettingsToolStripMenuItem.Enabled = lEnabling;
            tsBtnChange.Enabled = lEnabling;
        }

        /// <summary>
        /// Enable sets the menu item and the button; the tooltip goes to the menu item only.
        /// </summary>
        private void EnableChangeSettings(bool HasComPorts, bool Enable)
        {
            changeSettingsToolStripMenuItem.Enabled = Enable;
            tsBtnChange.Enabled = Enable;

            string lTooltip = string.Empty;

            if (HasComPorts == false)
            {
                lTooltip = "Not available because no com port is connected ... ";
            }
            else if (Enable == false)
            {
                lTooltip = "Not available because the com port is open ... ";
            }
            else
            {
                lTooltip = "Change com port setting an exit.";
            }

            changeSettingsToolStripMenuItem.ToolTipText = lTooltip;
        }

        private void tsBtnChange_Click(object sender, System.EventArgs e)
        {
            ChangeSettings();
        }

        private void changeSettingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ChangeSettings();
        }

        /// <summary>
        /// Applies the combo box choices to the stored setting, Serial1.xml and the port without
        /// opening it. The plug-in FileName is taken from the setting's UnitId, not from the selected id.
        /// </summary>
        private void ChangeSettings()
        {
            // Needs a selection in every box, as SaveAndExit does. Change is enabled only while
            // the port is closed, so ConvertSettings normally finds it closed, and the port stays
            // closed after the save.
            _ActuelSetting = _SerialConfig.SerialSettings.ActuelSetting;

            _SerialConfig.SerialSettings.PortName = cboComPort.SelectedItem.ToString();
            _ActuelSetting.BaudRate = cboBaudRate.SelectedItem.ToString();
            _ActuelSetting.Setting = cboSettings.SelectedItem.ToString();
            _UnitId.Id = cboUnitId.SelectedItem.ToString();
            _SerialConfig.SerialSettings.UnitId = _UnitId.Id; ;
            OSPlugIn.FileName = _ActuelSetting.UnitId;

            ConvertSettings(_ActuelSetting);
            _SerialConfig.Save();

            // Labels and headline are set directly, without Invoke, as this runs from the click
            // handlers on the UI thread.
            mtssLabelConfig.Text = _ActuelSetting.ToString();
            mtssLabelInfo.Text = "UnitId: " + _UnitId.Id.ToString();
            headLine.HeadLineText = @"Current Configuration: " + _ActuelSetting.ToString();
        }

        /// <summary>
        /// Opens and starts the port if it is closed, then hides; nothing is saved here.
        /// OnVisibleChanged then sees Visible false and skips the recompute.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SetTssLabel(HasComPorts());
            PortOpen();
            Hide();
        }

        private void tsBtnExit_Click(object sender, System.EventArgs e)
        {
            SetTssLabel(HasComPorts());
            PortOpen();
            Hide();
        }
        #endregion //IGuiSerial

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. The imgIcon key names Circel_grau, Circel_red, Circel_green, Open and
        /// Close are the ones looked up by the label and open/close code, and tmrWarning starts
        /// enabled at 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.cboUnitId = new System.Windows.Forms.ComboBox();
            this.cboSettings = new System.Windows.Forms.ComboBox();
            this.cboBaudRate = new System.Windows.Forms.ComboBox();
            this.cboComPort = new System.Windows.Forms.ComboBox();
            this.lblUnitId = new System.Windows.Forms.Label();
            this.lblSettings = new System.Windows.Forms.Label();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.lblComPort = new System.Windows.Forms.Label();
            this.imgIcon = new System.Windows.Forms.ImageList(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.tsBtnOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnUpdate = new System.Windows.Forms.ToolStripButton();
            this.tsBtnDefault = new System.Windows.Forms.ToolStripButton();
            this.tsBtnChange = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnExit = new System.Windows.Forms.ToolStripButton();
            this.tmrWarning = new System.Windows.Forms.Timer(this.components);
            this.mnuStripMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.changeSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.headLine = new melleria.controls.HeadLine();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.mnuStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.splitContainer2);
            this.groupBox1.Location = new System.Drawing.Point(0, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(343, 213);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 16);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.AutoScroll = true;
            this.splitContainer2.Panel1.Controls.Add(this.cboUnitId);
            this.splitContainer2.Panel1.Controls.Add(this.cboSettings);
            this.splitContainer2.Panel1.Controls.Add(this.cboBaudRate);
            this.splitContainer2.Panel1.Controls.Add(this.cboComPort);
            this.splitContainer2.Panel1.Controls.Add(this.lblUnitId);
            this.splitContainer2.Panel1.Controls.Add(this.lblSettings);
            this.splitContainer2.Panel1.Controls.Add(this.lblBaudRate);
            this.splitContainer2.Panel1.Controls.Add(this.lblComPort);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Panel2Collapsed = true;
            this.splitContainer2.Size = new System.Drawing.Size(337, 194);
            this.splitContainer2.SplitterDistance = 146;
            this.splitContainer2.TabIndex = 0;
            // 
            // cboUnitId
            // 
            this.cboUnitId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnitId.FormattingEnabled = true;
            this.cboUnitId.Location = new System.Drawing.Point(148, 133);
            this.cboUnitId.Name = "cboUnitId";
            this.cboUnitId.Size = new System.Drawing.Size(148, 21);
            this.cboUnitId.TabIndex = 8;
            // 
            // cboSettings
            // 
            this.cboSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSettings.FormattingEnabled = true;
            this.cboSettings.Location = new System.Drawing.Point(148, 98);
            this.cboSettings.Name = "cboSettings";
            this.cboSettings.Size = new System.Drawing.Size(148, 21);
            this.cboSettings.TabIndex = 7;
            // 
            // cboBaudRate
            // 
            this.cboBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBaudRate.FormattingEnabled = true;
            this.cboBaudRate.Location = new System.Drawing.Point(148, 69);
            this.cboBaudRate.Name = "cboBaudRate";
            this.cboBaudRate.Size = new System.Drawing.Size(148, 21);
            this.cboBaudRate.TabIndex = 6;
            // 
            // cboComPort
            // 
            this.cboComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboComPort.FormattingEnabled = true;
            this.cboComPort.Location = new System.Drawing.Point(148, 34);
            this.cboComPort.Name = "cboComPort";
            this.cboComPort.Size = new System.Drawing.Size(148, 21);
            this.cboComPort.TabIndex = 5;
            // 
            // lblUnitId
            // 
            this.lblUnitId.BackColor = System.Drawing.SystemColors.Control;
            this.lblUnitId.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblUnitId.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblUnitId.Location = new System.Drawing.Point(35, 135);
            this.lblUnitId.Name = "lblUnitId";
            this.lblUnitId.Size = new System.Drawing.Size(107, 18);
            this.lblUnitId.TabIndex = 3;
            this.lblUnitId.Text = "Unit Id";
            // 
            // lblSettings
            // 
            this.lblSettings.BackColor = System.Drawing.SystemColors.Control;
            this.lblSettings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSettings.Location = new System.Drawing.Point(35, 100);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(107, 18);
            this.lblSettings.TabIndex = 2;
            this.lblSettings.Text = "Settings";
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.BackColor = System.Drawing.SystemColors.Control;
            this.lblBaudRate.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblBaudRate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblBaudRate.Location = new System.Drawing.Point(35, 71);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(107, 18);
            this.lblBaudRate.TabIndex = 1;
            this.lblBaudRate.Text = "Baud Rate";
            // 
            // lblComPort
            // 
            this.lblComPort.BackColor = System.Drawing.SystemColors.Control;
            this.lblComPort.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblComPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblComPort.Location = new System.Drawing.Point(35, 36);
            this.lblComPort.Name = "lblComPort";
            this.lblComPort.Size = new System.Drawing.Size(107, 18);
            this.lblComPort.TabIndex = 0;
            this.lblComPort.Text = "Com Ports";
            // 
            // imgIcon
            // 
            this.imgIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgIcon.ImageStream")));
            this.imgIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.imgIcon.Images.SetKeyName(0, "Circel_red");
            this.imgIcon.Images.SetKeyName(1, "Circel");
            this.imgIcon.Images.SetKeyName(2, "Circel_grau");
            this.imgIcon.Images.SetKeyName(3, "Circel_green");
            this.imgIcon.Images.SetKeyName(4, "Open");
            this.imgIcon.Images.SetKeyName(5, "Close");
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.openToolStripMenuItem.Text = "&Open Com Port";
            this.openToolStripMenuItem.ToolTipText = "Open current com port";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(235, 6);
            // 
            // updateToolStripMenuItem
            // 
            this.updateToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("updateToolStripMenuItem.Image")));
            this.updateToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
            this.updateToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
            this.updateToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.updateToolStripMenuItem.Text = "&Update Com Ports";
            this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("defaultToolStripMenuItem.Image")));
            this.defaultToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            this.defaultToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.defaultToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.defaultToolStripMenuItem.Text = "Set &Default Values";
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnOpen,
            this.toolStripSeparator1,
            this.tsBtnUpdate,
            this.tsBtnDefault,
            this.tsBtnChange,
            this.toolStripSeparator5,
            this.tsBtnExit});
            this.toolStripMain.Location = new System.Drawing.Point(0, 24);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStripMain.Size = new System.Drawing.Size(343, 25);
            this.toolStripMain.TabIndex = 5;
            this.toolStripMain.Text = "toolStripMain";
            // 
            // tsBtnOpen
            // 
            this.tsBtnOpen.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnOpen.Image")));
            this.tsBtnOpen.ImageTransparentColor = System.Drawing.Color.White;
            this.tsBtnOpen.Name = "tsBtnOpen";
            this.tsBtnOpen.Size = new System.Drawing.Size(56, 22);
            this.tsBtnOpen.Text = " Open";
            this.tsBtnOpen.ToolTipText = " Open current com port";
            this.tsBtnOpen.Click += new System.EventHandler(this.tsBtnOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsBtnUpdate
            // 
            this.tsBtnUpdate.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnUpdate.Image")));
            this.tsBtnUpdate.ImageTransparentColor = System.Drawing.Color.White;
            this.tsBtnUpdate.Name = "tsBtnUpdate";
            this.tsBtnUpdate.Size = new System.Drawing.Size(62, 22);
            this.tsBtnUpdate.Text = "Update";
            this.tsBtnUpdate.ToolTipText = "Update Com Port List";
            this.tsBtnUpdate.Click += new System.EventHandler(this.tsBtnUpdate_Click);
            // 
            // tsBtnDefault
            // 
            this.tsBtnDefault.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnDefault.Image")));
            this.tsBtnDefault.ImageTransparentColor = System.Drawing.Color.White;
            this.tsBtnDefault.Name = "tsBtnDefault";
            this.tsBtnDefault.Size = new System.Drawing.Size(62, 22);
            this.tsBtnDefault.Text = "Default";
            this.tsBtnDefault.ToolTipText = "Set Default Values";
            this.tsBtnDefault.Click += new System.EventHandler(this.tsBtnDefault_Click);
            // 
            // tsBtnChange
            // 
            this.tsBtnChange.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.tsBtnChange.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnChange.Image")));
            this.tsBtnChange.ImageTransparentColor = System.Drawing.Color.White;
            this.tsBtnChange.Name = "tsBtnChange";
            this.tsBtnChange.Size = new System.Drawing.Size(64, 22);
            this.tsBtnChange.Text = "Change";
            this.tsBtnChange.Click += new System.EventHandler(this.tsBtnChange_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsBtnExit
            // 
            this.tsBtnExit.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnExit.Image")));
            this.tsBtnExit.ImageTransparentColor = System.Drawing.Color.White;
            this.tsBtnExit.Name = "tsBtnExit";
            this.tsBtnExit.Size = new System.Drawing.Size(45, 22);
            this.tsBtnExit.Text = "Exit";
            this.tsBtnExit.ToolTipText = "exit";
            this.tsBtnExit.Click += new System.EventHandler(this.tsBtnExit_Click);
            // 
            // tmrWarning
            // 
            this.tmrWarning.Enabled = true;
            this.tmrWarning.Interval = 1000;
            this.tmrWarning.Tick += new System.EventHandler(this.tmrWarning_Tick);
            // 
            // mnuStripMain
            // 
            this.mnuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem1});
            this.mnuStripMain.Location = new System.Drawing.Point(0, 0);
            this.mnuStripMain.Name = "mnuStripMain";
            this.mnuStripMain.Size = new System.Drawing.Size(343, 24);
            this.mnuStripMain.TabIndex = 6;
            this.mnuStripMain.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem1
            // 
            this.fileToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripSeparator3,
            this.updateToolStripMenuItem,
            this.defaultToolStripMenuItem,
            this.changeSettingsToolStripMenuItem,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
            this.fileToolStripMenuItem1.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem1.Text = "File";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(201, 6);
            // 
            // changeSettingsToolStripMenuItem
            // 
            this.changeSettingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("changeSettingsToolStripMenuItem.Image")));
            this.changeSettingsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.changeSettingsToolStripMenuItem.Name = "changeSettingsToolStripMenuItem";
            this.changeSettingsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H)));
            this.changeSettingsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.changeSettingsToolStripMenuItem.Text = "C&hange Settings";
            this.changeSettingsToolStripMenuItem.Click += new System.EventHandler(this.changeSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(201, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem.Image")));
            this.exitToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.exitToolStripMenuItem.Text = "E&xit and Save";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // headLine
            // 
            this.headLine.AutoSize = true;
            this.headLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.headLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.headLine.Location = new System.Drawing.Point(0, 49);
            this.headLine.Name = "headLine";
            this.headLine.Size = new System.Drawing.Size(343, 22);
            this.headLine.TabIndex = 7;
            // 
            // SerialControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(343, 281);
            this.Controls.Add(this.headLine);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.mnuStripMain);
            this.Controls.Add(this.groupBox1);
            this.Name = "SerialControl";
            this.Text = "MM640 SerialConfig";
            this.groupBox1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.mnuStripMain.ResumeLayout(false);
            this.mnuStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
