/*
 * Keeps named lists of configuration values: ConfigLists is a dictionary of ConfigList entries
 * keyed by each entry's Name, and each ConfigList holds an object array together with a
 * comma-joined string form of it. Both classes carry an IsReadOnly flag fixed at construction. It
 * blocks replacing the dictionary, replacing an existing entry through the indexer and replacing
 * an entry's Values, but Add is not blocked by it. Setting Values rebuilds the string form, and
 * setting ValuesString splits it back into strings, so the two stay in step whichever side was
 * written last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace melleria.Devices.Serial
{
    #region ConfigListsArt 1
    /// <summary>
    /// Verzeichniss der Objekte
    /// </summary>
    public class ConfigLists
    {

        private string _Name;
        public string Name
        {
            get { return (_Name); }
        }


        public bool IsReadOnly
        {
            get
            {
                return (_IsReadOnly);
            }
        }
        /// <summary>
        /// Starts true, but every constructor passes through Init, so the parameterless constructor
        /// ends with false.
        /// </summary>
        private bool _IsReadOnly = true;

        private Dictionary<string, ConfigList> _Liste = new Dictionary<string, ConfigList>();


        public ConfigLists()
        {
            Init(GetType().Name, false);
        }
        
        public ConfigLists(bool IsReadOnly)
        {
            Init(GetType().Name, IsReadOnly);
        }
        
        public ConfigLists(string Name, bool IsReadOnly)
        {
            Init(Name, IsReadOnly);
        }

        private void Init(string Name, bool IsReadOnly)
        {
            _Name = Name;
            _IsReadOnly = IsReadOnly;
        }

        /// <summary>
        /// The setter ignores null and does nothing at all when IsReadOnly is true; when it
        /// succeeds the given dictionary is stored by reference, so later changes made to it
        /// outside show up here.
        /// </summary>
        public Dictionary<string, ConfigList> Lists
        {
            get
            {
                return (_Liste);
            }
            set
            {
                if (!_IsReadOnly && value != null)
                {
                    _Liste = value;
                }
            }
        }

        /// <summary>
        /// Reading a missing key returns null instead of throwing; writing only replaces an entry
        /// whose key already exists, so new entries must go through Add.
        /// </summary>
        public ConfigList this[string key]
        {
            get 
            {
                if (Exist(key))
                {
                    return (_Liste[key]);
                }
                return (null);
            }
            set
            {
                if (!_IsReadOnly && Exist(key))
                {
                    _Liste[key] = value;
                }
            }
        }

        public int Count
        {
            get
            {
                return (_Liste.Count);
            }
        }

        /// <summary>
        /// Builds an entry that inherits this container's read-only flag but does not add it; pass
        /// the result to Add to store it.
        /// </summary>
        public ConfigList GetNewEntry(string Name, Object[] Values)
        {
            return (new ConfigList(_IsReadOnly, Name, Values));
        }
        
        /// <summary>
        /// Returns false for a null list or for a Name already present, so the first entry under a
        /// name wins; the key is the list's Name at the moment it is added.
        /// </summary>
        public bool Add(ConfigList List)
        {
            if (List == null)
            {
                return (false);
            }
            if (Exist(List.Name))
            {
                return (false);
            }
            _Liste.Add(List.Name, List);
            return (true);
        }

        protected void Clear()
        {
            _Liste.Clear();
        }

        public bool Exist(string key)
        {
            return (_Liste.ContainsKey(key));
        }
    }
    #endregion

    #region ConfigListeArt 2

    public class ConfigList
    {
        private string _Name;
        private bool _IsReadOnly;
        private Object[] _Values;


        public string Name
        {
            get { return (_Name); }
        }

        public bool IsReadOnly
        {
            get
            {
                return (_IsReadOnly);
            }
        }

        /// <summary>
        /// The setter has no IsReadOnly check: it stores the text and replaces Values with the
        /// split pieces, all as strings, even on a read-only entry.
        /// </summary>
        public string ValuesString
        {
            get
            {
                return (_ValuesString);
            }
            set
            {
                _ValuesString = value;
                UpdateObject();
            }
        }
        /// <summary>
        /// The string form kept by UpdateValues: for Values {"9600", "4800"} it becomes
        /// "9600,4800", and for null Values it is empty.
        /// </summary>
        string _ValuesString = string.Empty;

        public Object[] Values
        {
            get { return (_Values); }
            set
            {
                if (!_IsReadOnly && value != null )
                {
                    _Values = value;
                    UpdateValues();
                }
            }
        }

        public ConfigList()
        {
            InitData(false, GetType().Name, null);
        }

        public ConfigList(bool IsReadOnly, string Name, Object[] Values)
        {
            InitData(IsReadOnly, Name , Values);
        }

        /// <summary>
        /// Runs UpdateValues last so that ValuesString already matches the array given at
        /// construction.
        /// </summary>
        private void InitData(bool IsReadOnly, string Name, Object[] Values)
        {
            _IsReadOnly = IsReadOnly;
            _Name = Name;
            _Values = Values;
            UpdateValues();
        }

        /// <summary>
        /// Splits on every comma with empty pieces kept: "a,,b" gives three elements and an empty
        /// string gives one empty element; a null string leaves Values null.
        /// </summary>
        private void UpdateObject()
        {
            _Values = null;
            if (_ValuesString != null )
            {
                _Values = _ValuesString.Split(new string[] { ",", }, StringSplitOptions.None);
            }
        }

        /// <summary>
        /// Joins the elements' text with commas and no trailing comma, e.g. {"7Even1", "8None2"}
        /// gives "7Even1,8None2"; every element must be non-null because GetType is called on it.
        /// </summary>
        private void UpdateValues()
        {
            _ValuesString = string.Empty;
            if (_Values != null)
            {
                for (int i = 0; i < _Values.Length; i++)
                {
                    if (_Values[i].GetType().Name == "string")
                    { _ValuesString += (string)_Values[i]; }
                    else
                    { _ValuesString += _Values[i].ToString(); }
                    if (i < _Values.Length - 1)
                    { _ValuesString += ","; }
                }
            }
        }

    }
    #endregion
}
