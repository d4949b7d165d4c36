/*
 * Groups four CheckBoxLists and one PanelList into one function row of the configuration form, and
 * gives them their codes, layout and file access together. Init gives the first check-box list the
 * relay code as its read code, and each later list the GetNextCode of the one before, so the lists
 * read consecutive codes. Layout, scaling, activation and click handlers are passed on to the
 * lists and the panel. CycleUpdate reads the condition status code into the panel list, while
 * Init() and Write() work through the check-box lists. SetFileWrapper must be called before
 * CycleUpdate can return true.
 */
using System;
using melleria.protocol.Lecom;
using System.Windows.Forms;

namespace melleria.MM640_Config
{
    public class Function : IDisposable
    {
        private string _Name = "Function";
        /// <summary>
        /// Fixed at four; several methods index 0 to 3 directly, so changing the count means
        /// changing them too.
        /// </summary>
        private CheckBoxLists[] _CheckBoxLists = new CheckBoxLists[4];
        private PanelList _PanelList = new PanelList();
        /// <summary>
        /// Start code of the chain of read codes built in Init.
        /// </summary>
        private LecomStandard.Code _RelayCode = new LecomStandard.Code();
        /// <summary>
        /// Code that CycleUpdate reads to fill the panel value.
        /// </summary>
        private LecomStandard.Code _RelayCondStatusCode = new LecomStandard.Code();
        private int _Index;
        /// <summary>
        /// UpdateAnzeigeLabel does nothing while this is false; set it through IsActive so the
        /// lists and the panel get the same value.
        /// </summary>
        private bool _IsActive;
        /// <summary>
        /// Null until SetFileWrapper is called; CycleUpdate returns false while it is null.
        /// </summary>
        private Os32FileWrapper _FileWrapper;

        public Function()
        {
            Init("Function", "00", "00");
        }

        public Function(string Name, string RelayCode, string RelayCondStatusCode)
        {
            Init(Name, RelayCode, RelayCondStatusCode);
        }

        /// <summary>
        /// Builds new lists and a new panel each time it runs, including when called from SetUp.
        /// The new objects have no master control, file wrapper, click handler or active state
        /// until those are applied again.
        /// </summary>
        private void Init(string Name, string RelayCode, string RelayCondStatusCode)
        {
            _Name = Name;
            _RelayCode.Value = RelayCode;
            _RelayCondStatusCode.Value = RelayCondStatusCode;
            for (int x = 0; x < 4; ++x)
            {
                // Tag lets code that holds only a list get back to the Function that owns it.
                _CheckBoxLists[x] = new CheckBoxLists(Name, x);
                _CheckBoxLists[x].Tag = this;
                if (x == 0)
                {
                    _CheckBoxLists[0].ReadCode.Value = _RelayCode.Value;
                }
                else
                {
                    // Each code comes from the one before it. With relay code "00", list 1 reads
                    // the code after "00", and list 2 reads the code after that.
                    _CheckBoxLists[x].ReadCode.Value = _CheckBoxLists[x - 1].ReadCode.GetNextCode();
                }
            }
            _CheckBoxLists[0].ReadCode.Value = _RelayCode.Value;
            _PanelList = new PanelList();
            // The panel shows 0 until CycleUpdate or RelayValue sets it.
            _PanelList.Value = 0;
        }

        public void SetUp(string Name, string RelayCode, string RelayCondStatusCode)
        {
            Init(Name, RelayCode, RelayCondStatusCode);
        }

        public void SetUp(CheckBox Master)
        {
            // The same master check box goes to all four lists.
            for (int x = 0; x < 4; ++x)
            {
                _CheckBoxLists[x].SetUp(Master);
            }
        }

        public void SetUp(Panel Master)
        {
            _PanelList.SetUp(Master);
        }

        public void ChangeSize(System.Drawing.Size NewSize)
        {
            for (int x = 0; x < 4; ++x)
            {
                _CheckBoxLists[x].ChangeSize(NewSize);
            }
            _PanelList.ChangeSize(NewSize);
        }

        public void ChangeTop(int NewTop, int Abstand)
        {
            _CheckBoxLists[0].ChangeTop(NewTop, Abstand);
            _CheckBoxLists[1].ChangeTop(NewTop, Abstand);
            _CheckBoxLists[2].ChangeTop(NewTop, Abstand);
            _CheckBoxLists[3].ChangeTop(NewTop, Abstand);
            _PanelList.ChangeTop(NewTop, Abstand);
        }

        public void ChangeLeft(int NewLeft, int Width)
        {
            _CheckBoxLists[0].ChangeLeft(NewLeft);
            // Each position is built from the Left of the list before it, two widths further on.
            // If Left takes the value passed, NewLeft 10 and Width 20 put the lists at 10, 50, 90
            // and 130 and the panel at 170.
            _CheckBoxLists[1].ChangeLeft(_CheckBoxLists[0].Left + (2 * Width));
            _CheckBoxLists[2].ChangeLeft(_CheckBoxLists[1].Left + (2 * Width));
            _CheckBoxLists[3].ChangeLeft(_CheckBoxLists[2].Left + (2 * Width));
            _PanelList.ChangeLeft(_CheckBoxLists[3].Left + (2 * Width));
        }

        public void Scaling()
        {
            _CheckBoxLists[0].Scaling();
            _CheckBoxLists[1].Scaling();
            _CheckBoxLists[2].Scaling();
            _CheckBoxLists[3].Scaling();
            _PanelList.Scaling();
        }

        public void Scaling(int Abstand)
        {
            _CheckBoxLists[0].Scaling(Abstand);
            _CheckBoxLists[1].Scaling(Abstand);
            _CheckBoxLists[2].Scaling(Abstand);
            _CheckBoxLists[3].Scaling(Abstand);
            _PanelList.Scaling(Abstand);
        }

        public void UpdateAnzeigeLabel()
        {
            if (_IsActive)
            {
                _PanelList.UpdateAnzeigeLabel();
                _CheckBoxLists[0].UpdateAnzeigeLabel();
                _CheckBoxLists[1].UpdateAnzeigeLabel();
                _CheckBoxLists[2].UpdateAnzeigeLabel();
                _CheckBoxLists[3].UpdateAnzeigeLabel();
            }
        }

        /// <summary>
        /// Keeps the wrapper for CycleUpdate and hands the same one to every check-box list, which
        /// read and write through it.
        /// </summary>
        public void SetFileWrapper(ref Os32FileWrapper Source)
        {
            _FileWrapper = Source;
            foreach (CheckBoxLists cb in _CheckBoxLists)
            {
                cb.SetFileWrapper(ref Source);
            }
        }

        public bool CycleUpdate()
        {
            if (_FileWrapper == null) return false;

            Os32FileWrapper.sResultInt IntResult = _FileWrapper.ReadInt(_RelayCondStatusCode);
            // A negative Result means the read failed; the panel keeps its old value and the
            // method reports false.
            if (IntResult.Result < 0) return false;

            _PanelList.Value = IntResult.Value;

            return true;
        }

        public bool Init()
        {
            // Stops at the first list that fails, so later lists are not initialised.
            foreach (CheckBoxLists cb in _CheckBoxLists)
            {
                if (!cb.Init()) return false;
            }
            return true;
        }

        public bool Write()
        {
            // Stops at the first failure; lists before it may already be written.
            foreach (CheckBoxLists cb in _CheckBoxLists)
            {
                if (!cb.Write()) return false;
            }
            return true;
        }

        #region Event Handling

        public EventHandler EventHandle_Click
        {
            get
            {
                return _CheckBoxLists[0].EventHandle_Click;
            }

            set
            {
                // A null value is ignored, so this setter cannot remove a handler. The getter
                // returns only list 0's handler.
                if (value != null)
                {
                    _CheckBoxLists[0].EventHandle_Click = value;
                    _CheckBoxLists[1].EventHandle_Click = value;
                    _CheckBoxLists[2].EventHandle_Click = value;
                    _CheckBoxLists[3].EventHandle_Click = value;
                }
            }
        }

        #endregion

        #region public variables

        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
            }
        }

        public CheckBoxLists[] CheckBoxes
        {
            get
            {
                return _CheckBoxLists;
            }
        }

        public PanelList Panels
        {
            get
            {
                return _PanelList;
            }
        }

        public int Index
        {
            get
            {
                return _Index;
            }

            set
            {
                _Index = value;
            }
        }

        public LecomStandard.Code RelayCode
        {
            get
            {
                return _RelayCode;
            }
        }

        public LecomStandard.Code RelayCondStatusCode
        {
            get
            {
                return _RelayCondStatusCode;
            }
        }

        /// <summary>
        /// Same value as the panel list, which CycleUpdate fills from the condition status code.
        /// </summary>
        public int RelayValue
        {
            get
            {
                return _PanelList.Value;
            }
            set
            {
                _PanelList.Value = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                _IsActive = value;
                _PanelList.IsActive = _IsActive;
                _CheckBoxLists[0].IsActive = _IsActive;
                _CheckBoxLists[1].IsActive = _IsActive;
                _CheckBoxLists[2].IsActive = _IsActive;
                _CheckBoxLists[3].IsActive = _IsActive;
            }
        }

        #endregion

        #region IDisposable Support

        private bool _Disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _Disposed makes later calls do nothing. Of the owned objects, only the panel list is
        /// disposed here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    _PanelList.Dispose();
                }
                _Disposed = true;
            }
        }

        #endregion

    }
}
