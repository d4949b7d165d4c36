// Klasse repräsentiert eine Menge mit 32 CheckBoxen und ein Label

using System;
using System.Windows.Forms;
using System.Drawing;
using Code = melleria.protocol.Lecom.LecomStandard.Code;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Ties 32 check boxes and one label to a single 32-bit value. Box i stands for bit i of
    /// SwitchCondition, and box 0 is the least significant bit. Clicks change the value through
    /// Set_Relay_SC. A device read pushes a value into the boxes through Init and Update. Write
    /// sends the value back under ReadCode through the wrapper given by SetFileWrapper. ChangeTop
    /// and Scaling stack the boxes in one column and place the label one step above the first box.
    /// </summary>
    public class CheckBoxLists : IDisposable
    {
        private string _Name = "";
        private Label _Label = new Label();
        /// <summary>
        /// Fixed at 32 entries. Every loop here runs over indices 0 to 31, and the indexer clamps
        /// to that range.
        /// </summary>
        private CheckBox[] _CheckBoxes = new CheckBox[32];
        /// <summary>
        /// Zero-based index from the constructor. The list name shows it one-based, so Index 0
        /// gives the name suffix _1.
        /// </summary>
        private int _Index = 0;
        private EventHandler _EventHandle_Click;
        private object _Tag;
        /// <summary>
        /// Mirrors the boxes: bit i is set when box i is checked. The value is negative whenever
        /// box 31 is checked, because that is the sign bit.
        /// </summary>
        private int _SwitchCondition;
        private Code _ReadCode = new Code();
        /// <summary>
        /// Only an active list writes its value to the status label.
        /// </summary>
        private bool _IsActive = false;
        private HilfsFunction _helpers = new HilfsFunction();
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel;

        private Os32FileWrapper _FileWrapper;
        /// <summary>
        /// _CheckBit[i] holds only bit i. _SetBit[i] holds every bit except i and is combined with
        /// &amp; to clear that bit.
        /// </summary>
        private int[] _CheckBit = new int[32];
        private int[] _SetBit = new int[32];
        private void Init_InternalData()
        {
            // Initialisiert die Masken für die bitweise Operation auf dem "_SwitchContition"

            _CheckBit[31] = Int32.MinValue; // 0x80000000 = 1000 0000 0000 0000 .... 
            // Bit 30 is set explicitly because halving Int32.MinValue gives -0x40000000
            // (0xC0000000), not the single bit 30. For that reason the halving loop below starts
            // at bit 29.
            _CheckBit[30] = 0x40000000; // 0x40000000 = 0100 0000 0000 0000 .... 
            for (int i = 29; i > -1; i--)
            {
                // Integer halving moves the single bit down one place, e.g. 0x40000000 / 2 =
                // 0x20000000, and the loop ends with _CheckBit[0] = 1.
                _CheckBit[i] = _CheckBit[i + 1] / 2;
            }

            // Bit 31 is left out of the loop below, and Int32.MaxValue already is every bit except
            // 31.
            _SetBit[31] = Int32.MaxValue; // 0x7FFFFFFF
            for (int i = 0; i < 31; i++)
            {
                // -1 - x is the bitwise complement of x, e.g. -1 - 1 = -2 = 0xFFFFFFFE clears only
                // bit 0.
                _SetBit[i] = -1 - _CheckBit[i];
            }

        }//  end: Init_InternalData
        // Konstruktoren ------------------------------------------------------------------------------------------
        public CheckBoxLists()
        {
            Init("CheckBoxList", 0);
        }
        public CheckBoxLists(string ParentName, int Index)
        {
            Init(ParentName + " - CheckBoxList", Index);
        }
        private void Init(string Name, int Index)
        {
            // With the default constructor this gives CheckBoxList_1; with a parent name P and
            // Index 2 it gives "P - CheckBoxList_3".
            _Name = Name + "_" + (Index + 1).ToString();
            _Index = Index;
            _Label.BackColor = Color.White;
            for (int i = 0; i < 32; i++)
            {
                _CheckBoxes[i] = new CheckBox();
                _CheckBoxes[i].Text = "";
                // The name ends in "CheckBox_" plus the one-based position, e.g. "CheckBoxList_1 -
                // CheckBox_5" for bit 4. GetIndex parses this suffix back into a bit index, so the
                // form must be kept.
                _CheckBoxes[i].Name = _Name + " - CheckBox_" + (i + 1).ToString();
                // Each box points back to its owning list, and Set_Relay_SC casts Tag back to
                // CheckBoxLists to find the owner of a clicked box.
                _CheckBoxes[i].Tag = this;
                _CheckBoxes[i].BackColor = Color.White;
                _CheckBoxes[i].ForeColor = Color.Black;
            }
            // The first box serves as its own template here, so all boxes and the label start with
            // the same font, colours and size.
            this.SetUp(_CheckBoxes[0]);

            // The masks are filled here, and Set_Relay_SC and Update read them afterwards.
            Init_InternalData();

        }//end: Init 

        // Properties ---------------------------------------------------------------------------------------------

        // Name der Klasse die die Instanz erzeugt hat.
        public string Name
        {
            get { return _Name; }
        }

        // liefert den zugeordneten EmpfangsIndex
        public int Index
        {
            get { return _Index; }
        }

        // liefert das verwendete Label
        public Label Label
        {
            get { return _Label; }
        }
        
        // Text des Labels liefern
        public string Text
        {
            get { return _Label.Text; }
            set { _Label.Text = value; }
        }

        // Indexer auf die Checkboxen
        public CheckBox this[int Index]
        {
            // Out-of-range indices are clamped rather than rejected: -3 reads box 0 and 40 reads
            // box 31.
            get
            {
                if (Index < 0)
                {
                    Index = 0;
                }
                if (Index > 31)
                {
                    Index = 31;
                }

                return _CheckBoxes[Index];
            }
            // A box stored through the setter gets no click handler, Tag or name from this class.
            // Set_Relay_SC and GetIndex depend on the Tag and the name.
            set
            {
                if (Index < 0)
                {
                    Index = 0;
                }
                if (Index > 31)
                {
                    Index = 31;
                }

                _CheckBoxes[Index] = value;
            }
        }// end: Indexer

        // CheckBoxen-Array liefern
        public CheckBox[] CheckBoxes
        {
            get { return _CheckBoxes; }
        }

        // Event-Handler für Click-Event übergeben
        public EventHandler EventHandle_Click
        {
            get { return _EventHandle_Click; }
            set
            {
                // A null value is ignored. Each non-null value is subscribed to all 32 boxes and
                // earlier handlers are not removed, so after two assignments both handlers run on
                // a click. The getter reports only the last one.
                if (value != null)
                {
                    _EventHandle_Click = value;
                    this.AddClickEvent();
                }
            }
        }// end: EventHandle_Click
        private void AddClickEvent()
        {
            if (_EventHandle_Click != null)
            {
                foreach (CheckBox CB in _CheckBoxes)
                {
                    CB.Click += _EventHandle_Click;
                }
            }
        }
        // liefert den Left-Versatz der Chrckboxen
        public int Left
        {
            // The position comes from the first box; after ChangeLeft every box shares that Left.
            get { return _CheckBoxes[0].Left; }
        }
        // liefert den Top-Versatz der ersten Checkbox
        public int Top
        {
            get { return _CheckBoxes[0].Top; }
        }
        // Anwendungsspezifischen Tag für dieses Objekt schreinbar machen            
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        public int SwitchCondition
        {
            get { return _SwitchCondition; }
            set { _SwitchCondition = value; }
        }
        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }
        public ToolStripStatusLabel StatusLabel
        {
            get { return _toolStripStatusLabel; }
            set { _toolStripStatusLabel = value; }
        }

        public void UpdateAnzeigeLabel()
        {
            // Does nothing while inactive. The cast to uint keeps the bit pattern, so a value with
            // bit 31 set reaches the helper as 2147483648 or more rather than as a negative
            // number.
            if (_IsActive)
            {
                UpdateAnzeigeLabel(_helpers.UInt_to_HexString((uint)_SwitchCondition));
            }
        }
        private void UpdateAnzeigeLabel(string NewValue)
        {
            {
                // Skips the update when there is no status label or its text already matches. Off
                // the UI thread, the method re-runs itself through Invoke on the owning ToolStrip
                // and returns, so Text is only assigned on the UI thread.
                if (_toolStripStatusLabel != null && !NewValue.Equals(_toolStripStatusLabel.Text))
                {
                    ToolStrip tst = _toolStripStatusLabel.GetCurrentParent();
                    if (tst.InvokeRequired)
                    {
                        tst.Invoke(new Action<string>(UpdateAnzeigeLabel), NewValue);
                        return;
                    }
                    _toolStripStatusLabel.Text = NewValue;
                }
            }
        }

        // liefert den linkt für das Lesen der Parameter vom MM640
        public Code ReadCode
        {
            get { return _ReadCode; }
        }

        // Methoden ----------------------------------------------------------------
        // Speicher für die Versorgung des IOs ref-Objekt mitgeben.
        public void SetFileWrapper(ref Os32FileWrapper Source)
        {
            // Only the reference is kept. Init and Write return false until a wrapper has been set
            // here.
            _FileWrapper = Source;
        }

        // Checkboxen gleiche Größe zuweisen
        public void ChangeSize(Size NewSize)
        {
            // Every box gets the same size; the label keeps its own.
            for (int i = 0; i < 32; i++)
            {
                _CheckBoxes[i].Size = NewSize;
            }
        }
        // Top-Koordinate ändern und rest einrücken lassen
        public void ChangeTop(int NewTop, int Abstand)
        {
            // Negative top and spacing values are raised to 0.
            if (NewTop < 0)
            {
                NewTop = 0;
            }
            if (Abstand < 0)
            {
                Abstand = 0;
            }

            int Zwi = 0;

            _CheckBoxes[0].Top = NewTop;

            // The step between box tops is at least one box height. With height 17, Abstand 3
            // gives a step of 20, while Abstand 25 is used as is.
            if (Abstand < _CheckBoxes[0].Height)
            {
                Zwi = _CheckBoxes[0].Height + Abstand;
            }
            else
            {
                Zwi = Abstand;
            }
            for (int i = 1; i < 32; i++)
            {
                // Each box is placed relative to the one before, so box 31 ends 31 steps below
                // NewTop.
                _CheckBoxes[i].Top = _CheckBoxes[i - 1].Top + Zwi;
            }

            // The label sits one step above the first box, e.g. NewTop 100 with step 20 puts it at
            // 80.
            _Label.Top = NewTop - Zwi;
        }
        // Left-Koordinate ändern
        public void ChangeLeft(int NewLeft)
        {
            // Negative values are raised to 0, and boxes and label all get the same Left.
            if (NewLeft < 0)
            {
                NewLeft = 0;
            }

            for (int i = 0; i < 32; i++)
            {
                _CheckBoxes[i].Left = NewLeft;
            }
            _Label.Left = NewLeft;
        }

        // auf Scalierung prüfen und übernehmen

        public void Scaling()
        {
            ScalingScreen ScaleSc = new ScalingScreen();

            // The layout only changes when ScalingScreen.Check returns true; otherwise nothing is
            // touched.
            if (ScaleSc.Check())
            {
                // The gap is read from the first two boxes before box 0 moves, since moving box 0
                // first would change that gap.
                int Zwi = _CheckBoxes[1].Top - _CheckBoxes[0].Top;
                Zwi = ScaleSc.ScalingHeight(Zwi);

                _CheckBoxes[0].Top = ScaleSc.ScalingHeight(_CheckBoxes[0].Top);
                _CheckBoxes[0].Height = ScaleSc.ScalingHeight(_CheckBoxes[0].Height);
                _CheckBoxes[0].Width = ScaleSc.ScalingWidth(_CheckBoxes[0].Width);

                _Label.Top = _CheckBoxes[0].Top - Zwi;
                // The first box's Left is not scaled; it is copied to the label and to every other
                // box.
                _Label.Left = _CheckBoxes[0].Left;
                _Label.Height = ScaleSc.ScalingHeight(_Label.Height);
                _Label.Width = ScaleSc.ScalingWidth(_Label.Width);

                for (int i = 1; i < 32; i++)
                {
                    // Boxes 1 to 31 are rebuilt from box 0 and the scaled step, so their own
                    // earlier positions and sizes are discarded.
                    _CheckBoxes[i].Top = _CheckBoxes[i - 1].Top + Zwi;
                    _CheckBoxes[i].Left = _CheckBoxes[0].Left;
                    _CheckBoxes[i].Height = _CheckBoxes[0].Height;
                    _CheckBoxes[i].Width = _CheckBoxes[0].Width;
                }
            }
        }
        // auf Scalierung prüfen und übernehmen
        public void Scaling(int Abstand)
        {
            ScalingScreen ScaleSc = new ScalingScreen();

            if (ScaleSc.Check())
            {
                // Unlike the other overload, the step is used as given and is not scaled.
                int Zwi = Abstand;

                _CheckBoxes[0].Top = ScaleSc.ScalingHeight(_CheckBoxes[0].Top);
                _CheckBoxes[0].Height = ScaleSc.ScalingHeight(_CheckBoxes[0].Height);
                _CheckBoxes[0].Width = ScaleSc.ScalingWidth(_CheckBoxes[0].Width);

                _Label.Top = _CheckBoxes[0].Top - Zwi;
                _Label.Left = _CheckBoxes[0].Left;
                _Label.Height = ScaleSc.ScalingHeight(_Label.Height);
                _Label.Width = ScaleSc.ScalingWidth(_Label.Width);

                for (int i = 1; i < 32; i++)
                {
                    _CheckBoxes[i].Top = _CheckBoxes[i - 1].Top + Zwi;
                    _CheckBoxes[i].Left = _CheckBoxes[0].Left;
                    _CheckBoxes[i].Height = _CheckBoxes[0].Height;
                    _CheckBoxes[i].Width = _CheckBoxes[0].Width;
                }
            }
        }

        // SwitchCondition auf Basis der übergebenen Checkbox wert des Bits Updaten
        // Eingabe: Die Checkbox die Aufsetzen muss.
        public void Set_Relay_SC(CheckBox SelectBox, bool WithLabelUpdate)
        {
            // Tag was set to the owning list in Init. The name comparison makes a call on a list
            // that does not own the box a no-op.
            CheckBoxLists CheckBoxOrg = (CheckBoxLists)SelectBox.Tag;

            if (this.Name == CheckBoxOrg.Name)
            {
                // Example: box "... - CheckBox_3" gives index 2. Checking it ORs in 4, and
                // unchecking it ANDs with 0xFFFFFFFB.
                int Index = GetIndex(SelectBox);
                if (SelectBox.Checked)
                {
                    _SwitchCondition |= _CheckBit[Index];
                }
                else
                {
                    _SwitchCondition &= _SetBit[Index];
                }
                // The status label is only touched when the caller asks for it and this list is
                // active.
                if (WithLabelUpdate && _IsActive == true)
                {
                    string Anzeige = _helpers.UInt_to_HexString((uint)_SwitchCondition);
                    if (!Anzeige.Equals(_toolStripStatusLabel.Text))
                    {
                        this.UpdateAnzeigeLabel(Anzeige);
                    }
                }
            }
        } // end: Set_Relay_SC


        // liefert den Index für die überfebene CheckBox
        private int GetIndex(CheckBox SelectBox)
        {
            int RetVal = 0;

            string[] Trennzeichen = { "CheckBox_" };
            // Splitting "CheckBoxList_1 - CheckBox_5" on "CheckBox_" gives two parts, the second
            // being "5". A name with no "CheckBox_", or with more than one, yields index 0.
            string[] Ergebnis = SelectBox.Name.Split(Trennzeichen, StringSplitOptions.None);

            if (Ergebnis.Length == 2)
            {
                // liefert im 2. Element den Index
                if(!Int32.TryParse(Ergebnis[1], out RetVal))
                {
                    return 0;
                }
                // The one-based number becomes zero-based, e.g. 5 becomes 4. A parsed 0 stays 0
                // instead of becoming -1, which would fall outside the mask arrays.
                if (RetVal > 0) { RetVal--; }
            }

            return RetVal;
        }

        #region Hilfsmethoden CF <-> MM640

        public void SetUp(CheckBox Master)
        {
            for (int i = 0; i < 32; i++)
            {
                _CheckBoxes[i].BackColor = Master.BackColor;
                _CheckBoxes[i].CheckAlign = Master.CheckAlign;
                _CheckBoxes[i].FlatStyle = Master.FlatStyle;
                // Each control gets its own Font object, taken from the template's font with the
                // style forced to regular.
                _CheckBoxes[i].Font = new Font(Master.Font, FontStyle.Regular);
                _CheckBoxes[i].ForeColor = Master.ForeColor;
                _CheckBoxes[i].Text = "";

                _CheckBoxes[i].Anchor = Master.Anchor;
                _CheckBoxes[i].AutoSize = Master.AutoSize;

                _CheckBoxes[i].Size = Master.Size;
            }

            _Label.BackColor = Color.White;
            _Label.BorderStyle = BorderStyle.FixedSingle;
            _Label.FlatStyle = Master.FlatStyle;
            _Label.Font = new Font(Master.Font, FontStyle.Regular);
            _Label.ForeColor = Master.ForeColor;
            _Label.ForeColor = Master.ForeColor;
            _Label.Text = "";

            _Label.Anchor = Master.Anchor;
            _Label.AutoSize = true;

            _Label.Size = Master.Size;

        }// ende SetUp

        /// <summary>
        /// Subscribes the handler to every box without storing it, so EventHandle_Click does not
        /// report it. A null handler is ignored.
        /// </summary>
        public void SetUp(EventHandler ClickEvent)
        {
            if (ClickEvent != null)
            {
                for (int i = 0; i < 32; i++)
                {
                    _CheckBoxes[i].Click += ClickEvent;
                }
            }

        }// ende SetUp
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Set after the first Dispose, so a repeated call does not dispose the controls again.
        /// </summary>
        private bool _Disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!this._Disposed)
            {
                // The label and boxes are only disposed when disposing is true.
                if (disposing)
                {
                    this._Label.Dispose();
                    for (int i = 0; i < 32; i++)
                    {
                        this._CheckBoxes[i].Dispose();
                    }
                }
                this._Disposed = true;
            }
        }
        #endregion

        #region Read /Write-Logik

        // Parameter vom MM-Device lesen und Updaten
        public bool Init()
        {
            if (_FileWrapper == null)
            {
                return false;
            }
            // Reads the parameter named by ReadCode. A negative Result counts as failure and
            // leaves SwitchCondition and the boxes untouched.
            Os32FileWrapper.sResultInt sResultInt = _FileWrapper.ReadInt(_ReadCode);
            if (sResultInt.Result < 0)
            {
                return false;
            }
            Update(sResultInt.Value);
            return true;
        }
        // Zuerst die Anzeige updaten dann den Wert an das MM senden
        // Der neue Wert wurde im Element SwitchCondition bereits bei Click umgesetzt (Set_Relay_SC)
        public void Update(int NewValue)
        {
            // An unchanged value returns at once without refreshing the boxes. After clicks have
            // already changed SwitchCondition through Set_Relay_SC, reading the same value back
            // therefore leaves the boxes as they were clicked.
            if (NewValue != _SwitchCondition)
            {
                _SwitchCondition = NewValue;

                for (int i = 0; i < 32; i++)
                {
                    // Example: NewValue 5 checks boxes 0 and 2 and unchecks all the others.
                    if ((_SwitchCondition & _CheckBit[i]) != 0)
                    {
                        Update(_CheckBoxes[i], true);
                    }
                    else
                    {
                        Update(_CheckBoxes[i], false);
                    }
                }
            }
        }

        private void Update(CheckBox CurrentBox, bool SetActive)
        {
            // Off the UI thread, the state is compared first and the change is only marshalled
            // through Invoke when it differs. Invoke waits until the UI thread has applied it.
            if (CurrentBox.InvokeRequired)
            {
                if (!CurrentBox.Checked.Equals(SetActive))
                {
                    CurrentBox.Invoke(new Action<CheckBox, bool>(Update), CurrentBox, SetActive);
                }
                return;
            }
            // Setting CheckState from code does not raise Click, so handlers subscribed through
            // this class are not triggered again.
            if (SetActive)
            {
                CurrentBox.CheckState = CheckState.Checked;
            }
            else
            {
                CurrentBox.CheckState = CheckState.Unchecked;
            }
        }

        // Write nur ausführen wenn ein _FileWrapper gesetzt ist.
        public bool Write()
        {
            if (_FileWrapper == null)
            {
                return false;
            }

            // Sends the current SwitchCondition to the parameter named by ReadCode. A negative
            // result from the wrapper is reported as false.
            int Test = _FileWrapper.Write(_ReadCode.Value, _SwitchCondition);
            if (Test < 0)
            {
                return false;
            }
            return true;
        }
        #endregion

   }// end: class CheckBoxLists

} // end: namespace
