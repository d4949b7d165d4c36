using melleria.protocol.Lecom;

namespace melleria.MM640_Config
{
    /// <summary>
    /// The file name of an Os32 unit is its unit id: Name, NamesList and DefaultName are the
    /// Id, IdList and DefaultId of the UnitId it was given.
    /// </summary>
    public class Os32FileName : FileName
    {
        private UnitId _UnitId;

        public Os32FileName(ref UnitId Source)
        {
            _UnitId = Source;
        }

        public override string Name
        {
            get { return _UnitId.Id; }
            set { _UnitId.Id = value; }
        }

        public override string[] NamesList
        {
            get { return _UnitId.IdList; }
        }

        public override string DefaultName
        {
            get { return _UnitId.DefaultId; }
        }
    }
}
