using System;
using System.Xml;
using System.Collections.Generic;

namespace melleria.MMConfigfile
{
    /// <summary>
    /// UnitListBase is the plain list produced by UnitList.Clone and cannot read XML itself.
    /// </summary>
    public class UnitListBase
    { 
        private string _Name = "UnitListBase";
        private List<string> _UnitList = new List<string>();
        private string _Names = "";

        public UnitListBase()
        {
            // nur zum Erzeugen den Defaultobjektes (Datenelemente werden mit Default-Werten aus der Deklaration initialisiert)
        }
        public UnitListBase(string Names)
        {
            _Names = Names;
            AddNames();
        }

        // liefert den Namen de Tools
        public string Name
        {
            get { return _Name; }
        }
        // liefert die Kenner der zugelässigen MM640-Unit-Varianten
        public string Names
        {
            get { return _Names; }
        }
        // liefert die Kenner der zugelässigen MM640-Unit-Varianten als String-Array
        public string[] NamesArray
        {
            // An empty list gives a one-element array whose element is null, not an empty array,
            // so callers always get at least one entry.
            get { if (_UnitList.Count > 0) { return _UnitList.ToArray(); } else { return new string[1]; } }
        }

        #region Methoden ------------------------------------------------------------------
        private void AddNames()
        {
            if (_Names.Length > 0)
            {
                string[] Trennzeichen = { "," };
                // StringSplitOptions.None keeps empty and space-padded entries, so "A, B," gives
                // "A", " B" and "", and " B" will not match "B".
                string[] Ergebnis = _Names.Split(Trennzeichen, StringSplitOptions.None);
                _UnitList.Clear();
                for (int i = Ergebnis.GetLowerBound(0); i <= Ergebnis.GetUpperBound(0); i++)
                {
                    _UnitList.Add(Ergebnis[i]);
                }
            }
        }

        // Prüft ob in der Liste ein Element ist, daß dem angesprochenen STring entspricht.
        public bool Contains(string Source)
        {
            if (_UnitList.Count == 0)
            {
                return false;
            }
            // A null Source throws here when the list is not empty.
            if (Source.Length == 0)
            {
                return false;
            }
            return _UnitList.Contains(Source);
        }

        #endregion Methoden

    }//end: class UnitListBase

    /// <summary>
    /// The allowed unit identifiers come from the comma-separated Names attribute, and matching is
    /// exact and case-sensitive.
    /// </summary>
    public class UnitList : ICloneable
    {
        private string _Name = "UnitList";
        private List<string> _UnitList = new List<string>();
        private string _Names = "";

        public UnitList()
        {
            // nur zum Erzeugen den Defaultobjektes (Datenelemente werden mit Default-Werten aus der Deklaration initialisiert)
        }
        // liefert den Namen de Tools
        public string Name
        {
            get { return _Name; }
        }
        // liefert die Kenner der zugelässigen MM640-Unit-Varianten
        public string Names
        {
            get { return _Names; }
        }
        // liefert die Kenner der zugelässigen MM640-Unit-Varianten als String-Array
        public string[] NamesArray
        {
            get { if (_UnitList.Count > 0) { return _UnitList.ToArray(); } else { return new string[1]; } }
        }

        #region Methoden ------------------------------------------------------------------

        // Prüft ob in der Liste ein Element ist, daß dem angesprochenen STring entspricht.
        public bool Contains(string Source)
        {
            if(_UnitList.Count == 0)
            {
                return false;
            }
            if (Source.Length == 0)
            {
                return false;
            }
            return _UnitList.Contains(Source);
        }

        // List das XmlDokument
        public void ReadXml(XmlNode PNode)
        {
            foreach (XmlAttribute Attribut in PNode.Attributes)
            {
                switch (Attribut.Name)
                {
                    case "Names":
                        _Names = Attribut.Value;
                        // An empty Names attribute leaves the list from an earlier read untouched,
                        // while _Names itself becomes empty.
                        if (_Names.Length > 0)
                        {
                            string[] Trennzeichen = { "," };
                            string[] Ergebnis = _Names.Split(Trennzeichen, StringSplitOptions.None);
                            _UnitList.Clear();
                            for (int i = Ergebnis.GetLowerBound(0); i <= Ergebnis.GetUpperBound(0); i++)
                            {
                                _UnitList.Add(Ergebnis[i]);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The clone is a UnitListBase and not a UnitList, so callers must not cast the result back
        /// to UnitList.
        /// </summary>
        public Object Clone()
        {
            return new UnitListBase(_Names);
        }


        #endregion Methoden

    }//end: class UnitList

}
