/*
 * Wraps one CF_SerialSettings for a serial device and lists the COM ports present on the machine.
 * GetPortNames sorts the names from SerialPort.GetPortNames with ComComparer, so numbered COM
 * ports come out in numeric order; HasComPorts only tells whether any port exists. ReadXml and
 * UpdateXml pass the XML node work through to the settings object, and ReadXml stores the node
 * that UpdateXml needs later.
 */
using System;
using System.Collections.Generic;
using System.Xml;    
using System.IO.Ports;

namespace melleria.MMConfigfile
{
    public class SerialDevice
    {
        #region COM Auflistung

        ///<summary>Sortierung der ComPort-Anzeige für INI Datei</summary>
        internal class ComComparer : IComparer<String>
        {
            /// <summary>
            /// Sorts empty or null names first, then names not of the form COM plus a positive
            /// number, compared as plain strings, then classic COM names by their number. For
            /// example, COM10 and COM2 give keys 10 and 2, so COM2 comes first, whereas a plain
            /// string compare would put COM10 first.
            /// </summary>
            public int Compare(String x, String y)
            {
                if (String.IsNullOrEmpty(x) && String.IsNullOrEmpty(y))
                    return 0;
                if (String.IsNullOrEmpty(x))
                    return -1;
                if (String.IsNullOrEmpty(y))
                    return 1;

                // A key of 0 or below means the name is not a classic one, so COM0 sorts with the
                // plain names.
                int sortKeyX = IsClassicComName(x);
                int sortKeyY = IsClassicComName(y);
                if (sortKeyX > 0 && sortKeyY > 0)
                    return sortKeyX.CompareTo(sortKeyY);

                if (sortKeyX > 0)
                    return 1;
                if (sortKeyY > 0)
                    return -1;

                return x.CompareTo(y);
            }

            /// <summary>
            /// Returns the number after a case-insensitive COM prefix, or -1 when the prefix is
            /// missing, nothing follows it, or the rest does not parse as an int; for example, com7
            /// gives 7 and COMA gives -1.
            /// </summary>
            private int IsClassicComName(String ComName)
            {
                int sortKey = -1;
                String comNameUp = ComName.ToUpper();
                if (!comNameUp.StartsWith("COM"))
                    return sortKey;

                if (comNameUp.Length < 4)  // "COM" +1,..
                {
                    return sortKey;
                }

                // A failed TryParse leaves 0 in sortKey, so -1 is returned explicitly to keep such
                // names out of the numeric group.
                if (!int.TryParse(comNameUp.Substring(3), out sortKey))
                    return -1;

                return sortKey;
            }
        }

        

        public string[] GetPortNames()
        {
            string[] Strings = null;
            try
            {
                Strings = SerialPort.GetPortNames();
                // No ports gives null rather than an empty array, so callers must check for null.
                if (Strings.Length == 0)
                    return null;

                // Sortierung der ComPort-Anzeige 
                ComComparer Comparer = new ComComparer();

                // 0) Aufbau der Liste
                SortedList<string, string> SortList = new SortedList<string, string>(Comparer);
                foreach (string String in Strings)
                {
                    // Names the comparer finds equal, such as COM3 and com3 (both give key 3), are
                    // duplicate keys; Add then throws and the catch below turns the whole result
                    // into null.
                    SortList.Add(String, String);
                }
                Strings = new string[SortList.Count];
                int i = 0;
                // Values come out in comparer order, so the array is rebuilt already sorted.
                foreach (string key in SortList.Values)
                {
                    Strings[i] = key;
                    i++;
                }

                // 99) mit der obigen Lösung bucht ein kompliziertes Garbage-Collectoring
                SortList.Clear();

                return Strings;
            }
            catch (Exception ex)
            {
                // Any failure while listing or sorting yields null, the same result as having no
                // ports.
                string Text = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Diese Methode ermittelt ob überhaupt com-ports vorhanden
        /// sind oder durch de-installation von FAB-Bus nicht mehr vorhanden sind.
        /// </summary>
        /// <returns></returns>
        public bool HasComPorts()
        {
            Boolean Ret = false;
            try
            {
                string[] Strings = SerialPort.GetPortNames();
                // True only when at least one port name came back; an exception leaves the result
                // false.
                if (Strings.Length > 0)
                    Ret = true;
            }
            catch (Exception ex)
            {
                string Text = ex.Message;
            }
            return Ret;
        }

        #endregion

        #region Konstruktoren
        public SerialDevice()
        {
        }
        #endregion

        #region Set Default
        public void SetDefault()
        {
            this._SerialSettings.SetDefault();
        }
        #endregion

        #region ReadXML
        private XmlNode _PNode = null; // interne Variable

        public XmlNode PNode
        {
            get { return _PNode; }
        }

        /// <summary>
        /// Liest die Ini-Datei ein
        /// </summary>
        /// <param name="PNode"></param>
        public void ReadXml(XmlNode PNode)
        {
            this._PNode = PNode;
            // Only SerialSettings children are handed on; if there are several, all are read into
            // the same settings object in order.
            foreach (XmlNode aNode in PNode.ChildNodes)
            {
                switch (aNode.Name)
                {
                    case "SerialSettings":
                        this._SerialSettings.ReadXml(aNode);
                        break;

                }
            }
        }
        #endregion

        #region Update
        public bool UpdateXml()
        {
            // Eintrag letztes Aufrufparameter
            if (this._PNode != null)
            {
                // Returns false before ReadXml has run, since the node is still null.
                if (this._SerialSettings.UpdateXml())
                {
                    this._PNode.ReplaceChild(this._SerialSettings.PNode, this._SerialSettings.PNode);
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Aliass
        public CF_SerialSettings SerialSettings 
        {
            get {return _SerialSettings;} 
        }
        public CF_SerialSetting ActuelSetting
        {
            get { return this.SerialSettings.ActuelSetting; }
        }
        public CF_SerialSetting DefaultSetting
        {
            get { return this.SerialSettings.DefaultSetting; }
        }        
        #endregion Aliass



        private CF_SerialSettings _SerialSettings = new CF_SerialSettings();

    }
}
