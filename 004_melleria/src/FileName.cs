/*
 * Abstract base that leaves the current name, the list of available names and the default name for
 * each concrete subclass to supply.
 */
namespace melleria
{
    public abstract class FileName : IFileName
    {
        #region Constructor

        protected FileName() : base()
        {
        }

        #endregion Constructor

        #region Abstract Methodes

        public abstract string Name
        {
            get;
            set;
        }

        public abstract string[] NamesList
        {
            get;
        }

        public abstract string DefaultName
        {
            get;
        }

        #endregion Abstract Methodes
    }
}
