/*
 * Turns the argument array into CmdLineEntry objects and reduces them to a CmdLineParserResult.
 * ParseCmdLine clears earlier entries, adds each argument through Add, joins the arguments into
 * CmdLine and finishes with MakeResult. Arguments written as /Name=Value become entries keyed by
 * Name; any other argument is keyed by its full text.
 */
using System;
using System.Collections.Generic;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Arguments are keyed by name without regard to case. Only the COMPORT, UNITID and SETTINGS
    /// parameters feed the result.
    /// </summary>
    public class CmdLineParser
    {
        private string _CmdLine = "";
        private Dictionary<string, CmdLineEntry> _CmdEntries = new Dictionary<string, CmdLineEntry>(StringComparer.OrdinalIgnoreCase);
        private CmdLineParserResult _CmdLineParserResult = new CmdLineParserResult("", "", "");

        // liefert den Komlpetten Commandozeilen-String
        public string CmdLine { get { return _CmdLine; } }
        // liefert die Dictionary
        public Dictionary<string, CmdLineEntry> CmdEntries { get { return _CmdEntries; } }
        // lifert das entsprehcende Item (wenn eins exsitiert)
        public CmdLineEntry this[string Key]
        {
            // A missing key reads as null. The setter only replaces an existing entry and never
            // adds one.
            get { if (_CmdEntries.ContainsKey(Key)) { return _CmdEntries[Key]; } else { return null; } }
            set { if (_CmdEntries.ContainsKey(Key)) { _CmdEntries[Key] = value; } }
        }
        // liefert die Anzhal der Command
        public int Count { get { return _CmdEntries.Count; } }
        // liefert das Ergebnis vom Parsern in einer typisierten Result-Klasse
        public CmdLineParserResult ParserResult { get { return _CmdLineParserResult; } }
        // adden
        public bool Add(string CmdString, eCmdLineEntry NewType)
        {
            // Null or empty strings and names already present are rejected with false, so for a
            // repeated parameter the first occurrence wins.
            if (string.IsNullOrEmpty(CmdString))
            { return false; }
            CmdLineEntry NewEntry = new CmdLineEntry(CmdString, NewType);

            if (this.Exist(NewEntry.Name))
            { return false; }

            _CmdEntries.Add(NewEntry.Name, NewEntry);
            return true;
        }
        // Clear
        public void Clear()
        {
            _CmdEntries.Clear();
        }
        // Eintrag( anhand des Names) Exsistsiert
        public bool Exist(string Key)
        {
            return _CmdEntries.ContainsKey(Key);
        }

        private bool MakeResult()
        {
            // A missing parameter contributes an empty string. The return value is true when at
            // least one of the three is non-empty, e.g. only /UnitId=5 is enough.
            string portName = "";
            string settings = "";
            string unitId = "";

            if (Exist("COMPORT"))
            {
                portName = this["COMPORT"].Value;
            }
            if(Exist("UNITID"))
            {
                unitId = this["UNITID"].Value;
            }
            if (Exist("SETTINGS"))
            {
                settings = this["SETTINGS"].Value;
            }

            _CmdLineParserResult = new CmdLineParserResult(portName, settings, unitId);
            
            return _CmdLineParserResult.HasData;
        }

        public bool ParseCmdLine(string[] args)
        {
            // Only the entries are cleared; _CmdLine is overwritten below only when args is not
            // null.
            Clear();

            if(args != null)
            {
                // The first argument is stored under the key Program. A single argument is only
                // copied into CmdLine and adds no entries, so the result then has no data.
                if (args.Length > 1)
                {
                    Add(args[0], eCmdLineEntry.cProgram);
                    _CmdLine = args[0]; 

                    for(int i=1; i<args.Length; i++)
                    {
                        // Example: {"tool.exe", "/ComPort=COM3", "/UnitId=5"} adds the entries
                        // Program, ComPort and UnitId. It yields PortName COM3, UnitId 5, empty
                        // settings and true.
                        Add(args[i], eCmdLineEntry.cUnknown);
                        _CmdLine = _CmdLine + " " + args[i];
                    }
                }
                else
                {
                    _CmdLine = args[0];
                }
            }
            return MakeResult();
        }


    }// end class CmdLineParser

}
