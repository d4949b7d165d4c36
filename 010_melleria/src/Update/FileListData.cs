/*
 * Holds a named set of FileEntryData objects keyed by file name, with one release date for the
 * whole set. It maps the set to an XML element whose tag is the set's name, with a DateOfRelease
 * attribute and one File child per entry. Entries come from disk through Add or from XML through
 * ReadXml, and both skip names already present. UpdateData owns one such list per configuration
 * file. The list's own CompareTo records a verdict on name and date only, and its Compare methods
 * let it act as a case-insensitive name comparer and a TimeStamp comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


namespace melleria.Update
{
    public class FileListData: IComparer<string>, IComparer, IComparable<FileListData>
    {

        // /////////////////////////////////////////////////////////////////////////////////
        #region member

        private string                                  _Name       = "";
        /// <summary>
        /// Release date of the whole list; null only after the parameterless constructor.
        /// </summary>
        private TimeStamp                               _DateOfRelease = null;

        /// <summary>
        /// Owner of the list, typed object; UpdateData passes itself.
        /// </summary>
        private object                                  _Parent     = null;
        /// <summary>
        /// Keyed by FileEntryData.Name with the default case-sensitive comparison, so "A.dll" and
        /// "a.dll" are separate keys even though Compare(string, string) treats them as equal.
        /// </summary>
        private Dictionary<string, FileEntryData>       _Files      = new Dictionary<string, FileEntryData>();
        private XmlHelper                               _XmlHelper  = new XmlHelper();
        private eAgeComparison                          _AgeComparison = eAgeComparison.SameAge;

        private FileListData                            _Other      = null;

        #endregion
        // /////////////////////////////////////////////////////////////////////////////////
        #region Properties

        public string                                   Name            { get { return _Name;           } }

        public TimeStamp                                DateOfRelease   { get { return _DateOfRelease;  } }
        /// <summary>
        /// A list whose ReadXml stopped before reading the attribute still reports true, because
        /// the 1/1/1 placeholder is a valid TimeStamp.
        /// </summary>
        public bool                                     IsDateCorrect   {   get {   
                                                                                    if ( _DateOfRelease == null )
                                                                                        return false;
                                                                                    return _DateOfRelease.IsCorrectInitialized;
                                                                                }   }

        public string                                   Date            { get { return _DateOfRelease.Value; 
                                                                            }
                                                                          set { 
                                                                                // Null or empty text keeps the current date. Other
                                                                                // text is parsed and may produce a TimeStamp that is
                                                                                // not correctly initialized.
                                                                                if ( String.IsNullOrEmpty(value) )  
                                                                                    return;

                                                                                _DateOfRelease = new TimeStamp(value); 
                                                                            }
                                                                        }
        public void                                     SetDateOfRelease ( TimeStamp NewDateOfRelease )
        {   if ( NewDateOfRelease == null )  
                                                                                return;

            _DateOfRelease = NewDateOfRelease; 
        }




        public object                                   Parent          { get { return _Parent;         }   set { _Parent = value;  } }
        /// <summary>
        /// Hands out the live dictionary, so callers such as UpdateData.Remove change the list
        /// directly.
        /// </summary>
        public Dictionary<string,FileEntryData>         Files           { get { return _Files;          } }

        public bool                                     IsEmpty         { get { return _Files.Count == 0;      } }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Methods public

        public bool             Exist   ( string FileName )     {   return _Files.ContainsKey(FileName);    }
        
        /// <summary>
        /// Returns null and adds nothing for a null FileInfo, a file that does not exist on disk,
        /// or a name already in the list. A new entry is keyed by the bare file name and dated
        /// today.
        /// </summary>
        public FileEntryData    Add     ( System.IO.FileInfo NewFile )
        {
            if ( NewFile == null )      return null;
            if ( !NewFile.Exists )      return null;
            if ( Exist(NewFile.Name) )  return null;

            FileEntryData Data = new FileEntryData ( this, NewFile );

            _Files.Add( Data.Name, Data );

            return Data;
        }

        /// <summary>
        /// Same checks as Add(FileInfo), plus storing Path on the entry. The duplicate test uses
        /// only the bare name, so the same name from two folders cannot both be added.
        /// </summary>
        public FileEntryData    Add     ( System.IO.FileInfo NewFile, string Path )
        {
            if ( NewFile == null )      return null;
            if ( !NewFile.Exists )      return null;
            if ( Exist(NewFile.Name) )  return null;

            FileEntryData Data = new FileEntryData ( this, NewFile );
            Data.Path = Path;

            _Files.Add( Data.Name, Data );

            return Data;
        }

        public void             Remove ( string Name )          
        {
            if ( _Files.ContainsKey ( Name ) )
                _Files.Remove(Name);
        }

        /// <summary>
        /// A null entry, or one whose name is not in the list, is ignored. Removal goes by name, so
        /// a different object with the same name removes the stored entry.
        /// </summary>
        public void             Remove ( FileEntryData Entry )          
        {   if ( Entry == null ) return;
            if ( _Files.ContainsKey ( Entry.Name ) )
                _Files.Remove(Entry.Name);
        }


        #endregion
        // ///////////////////////////////////////////////////////////////
        #region constructor/destructor

        public FileListData  ()
        {}

        /// <summary>
        /// Starts empty and dated today.
        /// </summary>
        public FileListData  ( string Name, object Parent )
        {
            _Name   = Name;
            _Parent = Parent;

            _DateOfRelease = new TimeStamp ();
        }

        /// <summary>
        /// Name must be set before ReadXml, because the XML element has to carry that name. The
        /// read result is not kept, so callers see a failed read only as an empty Files and a
        /// placeholder date.
        /// </summary>
        public FileListData  ( string Name, object Parent, XmlNode Source )
        {
            _Name   = Name;
            _Parent = Parent;

            ReadXml ( Source );
        }



        #endregion
        // ///////////////////////////////////////////////////////////////
        #region XML

        public  bool    ReadXml     ( XmlNode PNode )
        {
            // Reset first, so any false return leaves the 1/1/1 date. Entries already in Files are
            // not cleared, so a second call merges into them.
            _DateOfRelease = new TimeStamp ( 1, 1, 1 );

            if ( PNode == null )                        return false;
            if ( String.IsNullOrEmpty(_Name) )          return false;
            // The element's tag must equal this list's name; a list named Main reads only a Main
            // element.
            if ( !PNode.Name.Equals ( _Name ) )         return false;

            XmlAttribute xmlAttr = _XmlHelper.GetAttribute ( PNode, "DateOfRelease" ); 
            if ( xmlAttr == null                    )   return false;
            _DateOfRelease = new TimeStamp ( xmlAttr.Value );
            // Unlike entries, the list rejects a date attribute that does not parse, and returns
            // false before any child is read.
            if ( !_DateOfRelease.IsCorrectInitialized)  return false;

            // Every child node is tried. Nodes FileEntryData cannot read (other tags, missing
            // attributes, empty names) are dropped, and for repeated names the first one wins.
            foreach ( XmlNode xmlFile in PNode.ChildNodes )
            {
                FileEntryData Data = new FileEntryData(this, xmlFile);
                if ( Data.IsXmlReadingCorrect)
                {
                    if ( !_Files.ContainsKey(Data.FileName))
                        _Files.Add ( Data.FileName, Data);
                }        
            }
            // True even when no usable File child was found.
            return true;
        }


        /// <summary>
        /// The element is named after the list, and children follow the dictionary's enumeration
        /// order. A list without a name produces null.
        /// </summary>
        public  XmlNode    WriteXml    ( XmlDocument XmlDoc )
        {
            if ( XmlDoc == null        )    return null;
            if ( String.IsNullOrEmpty(_Name) )  return null;

            XmlNode   xmlNode   = _XmlHelper.MakeNode(XmlDoc, _Name);
            xmlNode.Attributes.Append (_XmlHelper.MakeAttribute( XmlDoc, "DateOfRelease", _DateOfRelease.Value ) );

            foreach ( FileEntryData VFile in _Files.Values )
                xmlNode.AppendChild ( VFile.WriteXml ( XmlDoc ) );

            return xmlNode;
        }

        #endregion
        // ///////////////////////////////////////////////////////////////
        #region Compare

        // IComparer Interface
        public int Compare(object First, object Second)
        {
            // Nulls sort before any value, and two nulls are equal.
            if ( First == null && Second == null )  return 0;
            if ( First == null )                    return -1;
            if ( Second == null )                   return 1;

            // Only the first argument's type picks the branch. A string or TimeStamp first, with a
            // second argument of another type, returns 1; any other first type returns 0.
            if ( First  is string )
                if ( Second is string )
                    return Compare ( First as string, Second as string );
                else
                    return 1;
 
            if ( First  is TimeStamp )
                if ( Second is TimeStamp )
                    return CompareTime ( First as TimeStamp, Second as TimeStamp );
                else
                    return 1;
            
            return 0;
        }

        public int Compare(string FirstName, string SecondName)
        {
            // Both names are upper-cased with the current culture before a culture-aware compare,
            // so "abc" against "ABD" becomes "ABC" against "ABD" and is negative. Null names throw
            // here; the object overload screens nulls first.
            return FirstName.ToUpper().CompareTo( SecondName.ToUpper() );
        }

        public int CompareTime(TimeStamp FirstTime, TimeStamp SecondTime)
        {
            // A null first time sorts before anything. A null second time with a non-null first
            // gives 1 through TimeStamp.CompareTo.
            if ( FirstTime == null && SecondTime == null )  
                                                            return 0;
            if ( FirstTime == null )                        return -1;
            return FirstTime.CompareTo(SecondTime);
        }

        // IComparable Interface

        public  eAgeComparison      AgeState    {   get {   return _AgeComparison; }    }
        public  FileListData        Other       {   get {   return _Other; }            }

        /// <summary>
        /// Compares list name and list date only, never the entries. A different name counts as
        /// IsYounger, as does a later date; the enum is returned cast to int.
        /// </summary>
        public  int     CompareTo(FileListData other)
        {
            _Other = other;
            
            if ( other == null)
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( !_Name.Equals(other.Name) )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime > other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsYounger;
            else if ( _DateOfRelease.DateTime < other.DateOfRelease.DateTime )
                _AgeComparison = eAgeComparison.IsOlder;
            else
                _AgeComparison = eAgeComparison.SameAge;

            return (int)_AgeComparison;
        }
        #endregion

    }
}
