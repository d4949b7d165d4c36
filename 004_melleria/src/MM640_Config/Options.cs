/*
 * Builds and lays out a fixed column of 32 WinForms labels, one per condition text, for a form to
 * host. The constructor creates the labels, spreads label 0's style over all of them and writes
 * the 32 condition texts. ChangeTop and ChangeLeft place the labels as an evenly spaced stack and
 * store the row pitch in _Abstand. Scaling later rescales that pitch for the primary screen and
 * re-stacks every label below label 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace melleria.MM640_Config
{
    internal class Options : IDisposable
    {
        /// <summary>
        /// Condition texts joined into one string, each ended by '}', then split apart again in
        /// Init_ConditionsMenuTexte.
        /// </summary>
        private string _ConditionsMenu_Texte = "";
        /// <summary>
        /// Row pitch in pixels, label height plus gap. It is set by ChangeTop, rescaled by Scaling,
        /// and stays 0 until one of them runs.
        /// </summary>
        private int _Abstand;
        private Label[] _Labels = new Label[32];

        public Options()
        {
            // alle Label anlegen
            for (int i = 0; i < 32; i++)
            {
                _Labels[i] = new Label();
                _Labels[i].Name = "lblName_" + i.ToString();
                _Labels[i].Text = _Labels[i].Name;
                _Labels[i].Tag = i;
                _Labels[i].BackColor = Color.White;
                _Labels[i].ForeColor = Color.Black;
            }
            // Label 0 acts as its own master here, so this only spreads its default style to the
            // others. A caller can pass a designer label later to restyle all 32.
            SetUp(_Labels[0]);

            // Text in Labels schreiben
            Init_ConditionsMenuTexte();
        }

        /// <summary>
        /// Out-of-range indexes are clamped rather than rejected: -3 reads label 0 and 40 reads
        /// label 31. The setter only replaces the array slot.
        /// </summary>
        public Label this[int Index]
        {
            get
            {
                if (Index < 0) Index = 0;
                if (Index > 31) Index = 31;
                return _Labels[Index];
            }
            set
            {
                if (Index < 0) Index = 0;
                if (Index > 31) Index = 31;
                _Labels[Index] = value;
            }
        }

        public Label[] Labels
        {
            get { return _Labels; }
        }

        public int Abstand
        {
            get { return _Abstand; }
        }

        /// <summary>
        /// Copies the master's look and size onto all 32 labels, rebuilding the font as Regular, so
        /// a bold master still gives regular labels. Position and text are untouched.
        /// </summary>
        public void SetUp(Label Master)
        {
            for (int i = 0; i < 32; i++)
            {
                _Labels[i].BackColor = Master.BackColor;
                _Labels[i].BorderStyle = Master.BorderStyle;
                _Labels[i].FlatStyle = Master.FlatStyle;
                _Labels[i].Font = new Font(Master.Font, FontStyle.Regular);
                _Labels[i].ForeColor = Master.ForeColor;
                _Labels[i].Anchor = Master.Anchor;
                _Labels[i].AutoSize = Master.AutoSize;
                _Labels[i].Size = Master.Size;
            }
        }

        public void ChangeSize(Size NewSize)
        {
            for (int i = 0; i < 32; i++) _Labels[i].Size = NewSize;
        }

        /// <summary>
        /// Stacks the labels from NewTop down, using label 0's current height for every row;
        /// negative arguments count as 0. Example: NewTop 10, height 20 and ZeichenRaum 4 give
        /// _Abstand 24 and tops 10, 34, 58 and so on.
        /// </summary>
        public void ChangeTop(int NewTop, int ZeichenRaum)
        {
            if (NewTop < 0) NewTop = 0;
            if (ZeichenRaum < 0) ZeichenRaum = 0;

            // Anordnung der Labels untereinander
            _Labels[0].Top = NewTop;
            _Abstand = _Labels[0].Height + ZeichenRaum;
            for (int i = 1; i < 32; i++) _Labels[i].Top = _Labels[i - 1].Top + _Abstand;
        }

        /// <summary>
        /// Same stacking, but a positive Height is first set on label 0 and copied down to every
        /// label. A Height of 0 or less keeps label 0's current height.
        /// </summary>
        public void ChangeTop(int NewTop, int Height, int ZeichenRaum)
        {
            if (NewTop < 0) NewTop = 0;
            if (ZeichenRaum < 0) ZeichenRaum = 0;
            if (Height > 0) _Labels[0].Height = Height;

            // Anordnung der Labels untereinander
            _Labels[0].Top = NewTop;
            _Abstand = _Labels[0].Height + ZeichenRaum;
            for (int i = 1; i < 32; i++)
            {
                _Labels[i].Top = _Labels[i - 1].Top + _Abstand;
                _Labels[i].Height = _Labels[i - 1].Height;
            }
        }

        /// <summary>
        /// Leaves NewLeft pixels on both sides of a container Width wide. Example: NewLeft 10 and
        /// Width 200 give left 10 and width 180. When the margins exceed the width, NewLeft drops
        /// to half of it, so NewLeft 10 and Width 15 give left 7 and width 1.
        /// </summary>
        public void ChangeLeft(int NewLeft, int Width)
        {
            if (NewLeft < 0) NewLeft = 0;
            if (Width < 0) Width = 0;
            if (Width < 2 * NewLeft) NewLeft = Width / 2;
            int iActBreite = Width - 2 * NewLeft;
            
            for (int i = 0; i < 32; i++)
            {
                _Labels[i].Width = iActBreite;
                _Labels[i].Left = NewLeft;
            }
        }

        /// <summary>
        /// Scales _Abstand and label 0's top, height and left, then places label i at label 0's top
        /// plus i times _Abstand. Widths are not scaled.
        /// </summary>
        public void Scaling()
        {
            ScalingScreen Screen = new ScalingScreen();
            if (Screen.Check() == true)
            {
                _Abstand = Screen.ScalingHeight(_Abstand);

                _Labels[0].Top = Screen.ScalingHeight(_Labels[0].Top);
                _Labels[0].Height = Screen.ScalingHeight(_Labels[0].Height);
                _Labels[0].Left = Screen.ScalingWidth(_Labels[0].Left);
                for (int i = 1; i < 32; i++)
                {
                    _Labels[i].Top = _Labels[0].Top + (i * _Abstand);
                    _Labels[i].Left = _Labels[0].Left;
                    _Labels[i].Height = _Labels[0].Height;
                }
            }
        }

        private void Init_ConditionsMenuTexte()
        {
            _ConditionsMenu_Texte = "";
            _ConditionsMenu_Texte += @"/Login 1 (low)}";
            _ConditionsMenu_Texte += @"/Login 2 (low)}";
            _ConditionsMenu_Texte += @"/Login 3 (low)}";
            _ConditionsMenu_Texte += @"/Login 4 (low)}";
            _ConditionsMenu_Texte += @"/Login 5 (low)}";
            _ConditionsMenu_Texte += @"/Login 6 (low)}";

            _ConditionsMenu_Texte += @" Login 1 (high)}";
            _ConditionsMenu_Texte += @" Login 2 (high)}";
            _ConditionsMenu_Texte += @" Login 3 (high)}";
            _ConditionsMenu_Texte += @" Login 4 (high)}";
            _ConditionsMenu_Texte += @" Login 5 (high)}";
            _ConditionsMenu_Texte += @" Login 6 (high)}";

            _ConditionsMenu_Texte += @"|V1| <= Set Speed 1.1}";
            _ConditionsMenu_Texte += @"|V1| >= Set Speed 1.1}";
            _ConditionsMenu_Texte += @"|V1| >= Set Speed 1.2}";
            _ConditionsMenu_Texte += @"V1 = 0}";
            _ConditionsMenu_Texte += @"V1 != 0}";

            _ConditionsMenu_Texte += @"|V2| <= Set Speed 2.1}";
            _ConditionsMenu_Texte += @"|V2| >= Set Speed 2.1}";
            _ConditionsMenu_Texte += @"|V2| >= Set Speed 2.2}";
            _ConditionsMenu_Texte += @"V2 = 0}";
            _ConditionsMenu_Texte += @"V2 != 0}";

            _ConditionsMenu_Texte += @"|Z1| >= Setpoint Counter 1}";
            _ConditionsMenu_Texte += @"|Z1| <= Setpoint Counter 1}";
            _ConditionsMenu_Texte += @"Z1 = ++}";
            _ConditionsMenu_Texte += @"Z1 = --}";

            _ConditionsMenu_Texte += @"|Z2| >= Setpoint Counter 2}";
            _ConditionsMenu_Texte += @"|Z2| <= Setpoint Counter 2}";
            _ConditionsMenu_Texte += @"Z2 = ++}";
            _ConditionsMenu_Texte += @"Z2 = --}";

            _ConditionsMenu_Texte += @"|Z1-Z2| >= Differential Setpoint}";
            _ConditionsMenu_Texte += @"|Z1-Z2| <= Differential Setpoint}";

            // Texte in die Labels schreiben
            string[] Message = _ConditionsMenu_Texte.Split('}');
            // The trailing '}' leaves an empty 33rd element at the upper bound, index 32, so
            // stopping below it fills labels 0 to 31. A 33rd text would index past the label
            // array.
            for (int i = Message.GetLowerBound(0); i < Message.GetUpperBound(0); i++)
            {
                _Labels[i].Text = Message[i];
            }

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
                    for (int i = 0; i < 32; i++) _Labels[i].Dispose();
                }
                _Disposed = true;
            }
        }
        #endregion
    }
}
