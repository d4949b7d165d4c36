/*
 * Drives a column of 32 WinForms panels as a bit display: bit i of Value paints panel i in
 * ActiveColor, and a clear bit paints it in PassivColor. Init_InternalData builds the per-bit
 * masks, and Update tests Value against them, marshalling colour changes onto a panel's UI thread
 * when called from another thread. The layout methods stack the panels under panel 0.
 * UpdateAnzeigeLabel mirrors Value as hex text into a status-bar label while IsActive is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace melleria.MM640_Config
{
    public class PanelList : IDisposable
    {
        private HilfsFunction _helpers = new HilfsFunction();
        /// <summary>
        /// _CheckBit[i] holds only bit i, with bit 31 as int.MinValue.
        /// </summary>
        private int[] _CheckBit = new int[32];
        /// <summary>
        /// _SetBit[i] has every bit set except bit i.
        /// </summary>
        private int[] _SetBit = new int[32];

        private Color _ActiveColor, _PassivColor;
        private Panel[] _Panels = new Panel[32];
        private int _Value;
        private bool _IsActive;
        private ToolStripStatusLabel _toolStripStatusLabel;

        public PanelList()
        {
            _PassivColor = Color.White;
            _ActiveColor = Color.Blue;
            Init_InternalData();
            // alle Panels anlegen
            for (int i = 0; i < 32; i++)
            {
                _Panels[i] = new Panel();
                _Panels[i].Name = "Panels_" + i.ToString();
                _Panels[i].Text = _Panels[i].Name;
                _Panels[i].Tag = i;
            }
            SetUp(_Panels[0]);
        }

        /// <summary>
        /// Out-of-range indexes clamp to 0 or 31 instead of throwing.
        /// </summary>
        public Panel this[int Index]
        {
            get
            {
                if (Index < 0) Index = 0;
                if (Index > 31) Index = 31;
                return _Panels[Index];
            }
            set
            {
                if (Index < 0) Index = 0;
                if (Index > 31) Index = 31;
                _Panels[Index] = value;
            }
        }

        public Panel[] Panels
        {
            get { return _Panels; }
        }

        public int Left
        {
            get { return _Panels[0].Left; }
        }

        public int Top
        {
            get { return _Panels[0].Top; }
        }

        public Color ActiveColor
        {
            get { return _ActiveColor; }
            set { _ActiveColor = value; }
        }

        public Color PassivColor
        {
            get { return _PassivColor; }
            set { _PassivColor = value; }
        }
        /// <summary>
        /// Anzeige des Panelsinhaltes
        /// </summary>
        public int Value
        {
            get { return _Value; }
            // Goes through Update, which does nothing when the value is unchanged.
            set { Update(value); }
        }

        /// <summary>
        /// Gates only UpdateAnzeigeLabel; panel colours update regardless of this flag.
        /// </summary>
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

        /// <summary>
        /// Every panel gets PassivColor instead of the master's back colour, so all start cleared.
        /// The master supplies border, anchor and size.
        /// </summary>
        public void SetUp(Panel Master)
        {
            for (int i = 0; i < 32; i++)
            {
                _Panels[i].BackColor = _PassivColor;
                _Panels[i].BorderStyle = Master.BorderStyle;
                _Panels[i].ForeColor = Master.ForeColor;
                _Panels[i].Text = "";
                _Panels[i].Anchor = Master.Anchor;
                _Panels[i].AutoSize = Master.AutoSize;
                _Panels[i].Size = Master.Size;
            }
        }

        public void ChangeSize(Size NewSize)
        {
            for (int i = 0; i < 32; i++) _Panels[i].Size = NewSize;
        }

        /// <summary>
        /// Example: NewTop 5, panel height 16 and ZeichenRaum 2 give tops 5, 23, 41 and so on.
        /// Negative arguments count as 0.
        /// </summary>
        public void ChangeTop(int NewTop, int ZeichenRaum)
        {
            if (NewTop < 0) NewTop = 0;
            if (ZeichenRaum < 0) ZeichenRaum = 0;

            // Anordnung der Panels untereinander
            _Panels[0].Top = NewTop;
            int iABSTAND = _Panels[0].Height + ZeichenRaum;
            for (int i = 1; i < 32; i++) _Panels[i].Top = _Panels[i - 1].Top + iABSTAND;
        }

        public void ChangeLeft(int NewLeft)
        {
            if (NewLeft < 0) NewLeft = 0;
            for (int i = 0; i < 32; i++)   
                _Panels[i].Left = NewLeft;
        }

        /// <summary>
        /// Takes the row pitch from the current gap between panels 0 and 1, so the panels must
        /// already be stacked. Panel 0's left is kept, and every panel copies panel 0's scaled
        /// size.
        /// </summary>
        public void Scaling()
        {
            ScalingScreen Screen = new ScalingScreen();
            if (Screen.Check() == true)
            {
                int iABSTAND = _Panels[1].Top - _Panels[0].Top;
                iABSTAND = Screen.ScalingHeight(iABSTAND);
                _Panels[0].Top = Screen.ScalingHeight(_Panels[0].Top);
                _Panels[0].Height = Screen.ScalingHeight(_Panels[0].Height);
                _Panels[0].Width = Screen.ScalingWidth(_Panels[0].Width);
                for (int i = 1; i < 32; i++)
                {
                    _Panels[i].Top = _Panels[i - 1].Top + iABSTAND;
                    _Panels[i].Left = _Panels[0].Left;
                    _Panels[i].Height = _Panels[0].Height;
                    _Panels[i].Width = _Panels[0].Width;
                }
            }
        }

        /// <summary>
        /// Abstand is applied unscaled, so passing Options.Abstand after Options.Scaling keeps the
        /// panels row-aligned with the labels.
        /// </summary>
        public void Scaling(int Abstand)
        {
            ScalingScreen Screen = new ScalingScreen();
            if (Screen.Check() == true)
            {
                int iABSTAND = Abstand;
                _Panels[0].Top = Screen.ScalingHeight(_Panels[0].Top);
                _Panels[0].Height = Screen.ScalingHeight(_Panels[0].Height);
                _Panels[0].Width = Screen.ScalingWidth(_Panels[0].Width);
                for (int i = 1; i < 32; i++)
                {
                    _Panels[i].Top = _Panels[i - 1].Top + iABSTAND;
                    _Panels[i].Left = _Panels[0].Left;
                    _Panels[i].Height = _Panels[0].Height;
                    _Panels[i].Width = _Panels[0].Width;
                }
            }
        }

        public void UpdateAnzeigeLabel()
        {
            if (_IsActive == true)
            {
                UpdateAnzeigeLabel(_helpers.UInt_to_HexString((uint)_Value));
            }
        }

        /// <summary>
        /// Skipping an unchanged value avoids repainting all 32 panels. Because _Value starts at 0,
        /// a first value of 0 does nothing, and the panels are already passive from SetUp. Example:
        /// 5 sets bits 0 and 2, so panels 0 and 2 turn active and the rest passive.
        /// </summary>
        public void Update(int NewValue)
        {
            // Vergleich mit alten Werten, da sonst das flackern sehr unruhig erscheint 
            if (NewValue != _Value)
            {
                _Value = NewValue;
                for (int i = 0; i < 32; i++)
                {
                    if ((_Value & _CheckBit[i]) != 0)
                        Update(_Panels[i], true);
                    else
                        Update(_Panels[i], false);
                }
            }
        }

        /// <summary>
        /// Skips equal text. From another thread it re-invokes itself on the parent ToolStrip's
        /// thread, and that second call takes the direct path. The label must sit on a ToolStrip.
        /// </summary>
        private void UpdateAnzeigeLabel(string NewValue)
        {
            if (_toolStripStatusLabel != null)
            {
                if (!(NewValue.Equals(_toolStripStatusLabel.Text)))
                {
                    ToolStrip BaseStrip = _toolStripStatusLabel.GetCurrentParent();
                    if (BaseStrip.InvokeRequired)
                    {
                        BaseStrip.Invoke(new Action<string>(UpdateAnzeigeLabel), new object[] { NewValue });
                    }
                    else
                    {
                        _toolStripStatusLabel.Text = NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// Off the UI thread the colour is compared first, so an unchanged panel costs no Invoke.
        /// Otherwise the call re-enters itself on the panel's thread and sets BackColor there.
        /// </summary>
        private void Update(Panel CurrentPanel, bool SetActive)
        {
            if (CurrentPanel.InvokeRequired)
            {
                Color BackColorChecking;
                if (SetActive) BackColorChecking = _ActiveColor;
                else BackColorChecking = _PassivColor;
                if (!(BackColorChecking.Equals(CurrentPanel.BackColor)))
                    CurrentPanel.Invoke(new Action<Panel, bool>(Update), new object[] { CurrentPanel, SetActive });
            }
            else {
                if (SetActive) CurrentPanel.BackColor = _ActiveColor;
                else CurrentPanel.BackColor = _PassivColor;
            }
        }

        private void Init_InternalData()
        {
            // Schlüsseldaten  initialisieren
            // Initialise the checkword
            _CheckBit[31] = int.MinValue;
            // Halving starts from bit 30 because half of int.MinValue would be negative, and it
            // fills each index i with 2 to the power i.
            _CheckBit[30] = 1073741824;
            for (int i = 29; i > -1; i--) _CheckBit[i] = _CheckBit[i + 1] / 2;
            // Initialise the searching mask
            _SetBit[31] = int.MaxValue;
            // -1 - x is the bitwise complement of x; index 31 is set above to int.MaxValue, the
            // complement of int.MinValue.
            for (int i = 0; i < 31; i++) _SetBit[i] = -1 - _CheckBit[i];
        }

        #region IDisposable Members
        private bool _Disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    for (int i = 0; i < 32; i++) _Panels[i].Dispose();
                }
                _Disposed = true;
            }
        }
        #endregion

    }
}
