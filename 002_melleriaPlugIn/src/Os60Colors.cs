using System.Drawing;
using System.Linq;

namespace melleria.PlugIn
{
    /// <summary>
    /// This class is only a copy from melleria.Os60.Colors. This class is need here because this OS60 PlugIn project is
    /// a separate SVN-Subversion and only these parts from a full project source tree are checked out.
    /// </summary>
    public class Os60Colors
    {
        #region Constructors
        /// <summary>
        /// Create the default colour pattern for the UC.
        /// </summary>
        public Os60Colors()
        {
        }

        /// <summary>
        /// Create the color pattern for the UC. Select the colour pattern with an boolean attribute.
        /// </summary>
        /// <param name="SetToSafetyColor">Select the colour mode.</param>
        public Os60Colors(bool SetToSafetyColor)
        {
            SetColor(SetToSafetyColor);
        }
        #endregion

        #region Parameter
        /// <summary>
        /// The initial values equal SetStandardColor, so new Os60Colors() matches new
        /// Os60Colors(false).
        /// </summary>
        string _Name = "StandardColor";
        public string Name { get { return (_Name); } }

        Color _GradientColorBegin = Color.FromArgb(255, 65, 105, 225);
        public Color GradientColorBegin { get { return (_GradientColorBegin); } }

        Color _GradientenColorEnd = Color.FromArgb(255, 192, 192, 192);
        public Color GradientenColorEnd { get { return (_GradientenColorEnd); } }

        Color _TextColor = Color.FromArgb(255, 255, 255, 255);
        public Color TextColor { get { return (_TextColor); } }

        Color _BackColor = Color.FromArgb(255, 255, 255, 255);
        public Color BackColor { get { return (_BackColor); } }

        Color _ForeColor = Color.FromArgb(255, 0, 0, 0);
        public Color ForeColor { get { return (_ForeColor); } }
        #endregion

        #region Methods
        /// <summary>
        /// Set the colars for the user control.
        /// </summary>
        /// <param name="SetToSafetyColor">True to set safety colars, false to set standard colar.</param>
        public void SetColor(bool SetToSafetyColor)
        {
            // Both branches reassign every value, so switching schemes back and forth leaves
            // nothing over from the other scheme.
            if (SetToSafetyColor)
            {
                SetSafetyColor();
            }
            else
            {
                SetStandardColor();
            }
        }

        /// <summary>
        /// Set the standard colore for this user control.
        /// </summary>
        private void SetStandardColor()
        {
            _Name = "StandardColor";
            _GradientColorBegin = Color.FromArgb(255, 65, 105, 225);
            _GradientenColorEnd = Color.FromArgb(255, 192, 192, 192);
            _TextColor = Color.FromArgb(255, 255, 255, 255);
            _BackColor = Color.FromArgb(255, 255, 255, 255);
            _ForeColor = Color.FromArgb(255, 0, 0, 0);
        }

        /// <summary>
        /// Set the safety colore for this user control.
        /// </summary>
        private void SetSafetyColor()
        {
            // Compared with the standard scheme, this changes the name, gradient start, text and
            // back colour; gradient end and fore colour stay the same. All colours are fully
            // opaque with alpha 255.
            _Name = "SafetyColor";
            _GradientColorBegin = Color.FromArgb(255, 255, 255, 0);
            _GradientenColorEnd = Color.FromArgb(255, 192, 192, 192);
            _TextColor = Color.FromArgb(255, 0, 0, 0);
            _BackColor = Color.FromArgb(255, 255, 255, 225);
            _ForeColor = Color.FromArgb(255, 0, 0, 0);
        }
        #endregion
    }
}
