using System;

namespace melleria.MM640_Config
{
    /// <summary>
    /// An argument of the form /Name=Value becomes a cParameter entry. Anything else is stored
    /// whole as both name and value.
    /// </summary>
    public class CmdLineEntry
    {
        private string _Name = "EntryName";
        private string _Value = "EntryValue";
        private eCmdLineEntry _Type = eCmdLineEntry.cUnknown;

        // Konstruktoren
        public CmdLineEntry() { }
        public CmdLineEntry(string CmdString, eCmdLineEntry NewType)
        {
            SetNewValues(CmdString, NewType);
        }
        // Eigenschaften
        // liefert den Namen des Entries
        public string Name { get { return _Name; } }
        // Wert des Entries
        public string Value { get { return _Value; } }
        // Typ des Elements
        public eCmdLineEntry Type { get { return _Type; } }

        // liefert eine CommandZeile des Organs
        public void SetNewValues(string CmdString, eCmdLineEntry NewType)
        {
            // CmdString == EXE = NewType.cProgramm;
            // CmdString = START => NewType.cUnknown; gefüllt beim Name und beim Value
            // CmdString = /UnitID => NewType.cUnknown ==> Das Entry Unitid wird vom Parsert auf Type = cParameter umgesetzt
            string sTest = CmdString.Trim();
            // The text is split at every '=' and only the first two parts are kept, so "/A=B=C"
            // gives the value "B".
            if (sTest.StartsWith("/") && sTest.Contains("="))
            {
                sTest = sTest.Substring(1); // das erste Zeichen raus sprengen
                string[] strArr = sTest.Split(new [] { '=' });
                _Name = strArr[0];
                _Value = strArr[1];
                _Type = eCmdLineEntry.cParameter;
                return;
            }
            else
            {
                if(NewType == eCmdLineEntry.cProgram)
                {
                    // The program entry is always named "Program", so its key is fixed, and its
                    // type stays cUnknown.
                    _Name = "Program";
                }
                else
                {
                    _Name = CmdString;
                    _Type = eCmdLineEntry.cUnknown;
                }
                _Value = CmdString;
            }
        }
    }// end: class CmdLineEntry

}
