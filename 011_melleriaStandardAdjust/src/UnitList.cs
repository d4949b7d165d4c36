/*
 * Loads a list of unit names from the comma-separated Names attribute of an XML node and answers
 * exact-match membership queries against it. Until ReadXml stores a non-empty value, Exist returns
 * false and NamesArray returns one null entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace melleria.StandardAdjust
{
    public class UnitList
    {
        private string _Name = "UnitList"; 
        List<string> _UnitList = new List<string>();
        string _Names = "";

        public UnitList()
        {            
        }
        public bool Exist(string Source)
        {
            // Exist matches case-sensitively through List.Contains, and an empty Source is never a
            // member.
            if ( _UnitList.Count == 0) return false;
            if ( Source.Length == 0) return false;
            return (_UnitList.Contains(Source));
        }
        public string Name
        {
            get { return (_Name); }
        }
        public string Names
        {
            get { return (_Names); }
        }
        public string[] NamesArray
        {
            get 
            {
                if (_UnitList.Count > 0)
                {
                    return (_UnitList.ToArray());
                }
                else
                {
                    // With no names loaded, the result is a one-element array holding null, not an
                    // empty array.
                    return (new string[1]);
                }
            }
        }
        public void ReadXml(XmlNode PNode)
        {
            foreach (XmlAttribute aAttribute in PNode.Attributes ) 
            {
                switch (aAttribute.Name)
                {
                    case "Names":
                        _Names = aAttribute.Value;
                        // An empty attribute still overwrites Names but leaves the previous list
                        // in place.
                        if(_Names.Length > 0)
                        {
                            string[] aSep = { "," };
                            // Entries are not trimmed and empty ones are kept, so "a,,b" gives
                            // "a", "", "b".
                            string[] a_Names = _Names.Split(aSep,StringSplitOptions.None); 
                            _UnitList.Clear();
                            for (int i = a_Names.GetLowerBound(0); i <= a_Names.GetUpperBound(0); i++)
                            {
                                _UnitList.Add(a_Names[i]);
                            }
                        }
                        break;
                    default:    break;
                }
            }
        }
    }
}
