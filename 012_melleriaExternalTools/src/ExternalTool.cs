/*
 * Represents one external program described by an XML configuration file, ties it to a WinForms
 * menu item and starts it as an elevated process. Setting ConfigFile loads the file and copies the
 * attributes of the root's first "Tool" child into the string fields, with Path taken from the
 * file's own directory. Setting MenuItem then fills the item's text and tooltip from those fields
 * and hooks its Click, so ConfigFile has to be set first for the menu to show the loaded entry.
 * The host plugs in behaviour through three delegates: GetArgumentString builds the command line,
 * PreStart gates a start and PostRun runs PostStart. Enabled and Visible requests go to the
 * EnabledChanged and VisibleChanged subscribers with the menu item as sender, and the two
 * EventArgs classes at the end carry that single flag.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace melleria.ExternalTools
{
   public class ExternalTool : IExternalTool
   {
      #region Member

      /// <summary>
      /// Program file name relative to _Path; Name returns it, so it is also the key under which
      /// ExternalTools stores the tool.
      /// </summary>
      private string _Program = "";
      /// <summary>
      /// Folder that holds the program; ReadXml sets it to the configuration file's directory,
      /// overwriting anything set before.
      /// </summary>
      private string _Path = "";
      private string _ToolType = "";
      private string _MenuEntry = "";
      private string _ActivationRequirement = "";
      /// <summary>
      /// Searched case-insensitively by CheckUnitList; an empty list matches every unit.
      /// </summary>
      private string _UnitList = "";
      private string _PreCondition = "";
      private string _PostCondition = "";
      private string _Arguments = "";
      /// <summary>
      /// Filled from the CloseOs60 attribute; when true, StartTool launches the program and ends
      /// this application instead of waiting for the program to exit.
      /// </summary>
      private bool _CloseOs60 = false;
      private object _Plugin = null;

      /// <summary>
      /// Reused for every load; Load replaces its content, and the ErzeugeXml helpers create their
      /// nodes in this document.
      /// </summary>
      private XmlDocument _xmlDoc = new XmlDocument();

      #region Configuration - File - Info

      /// <summary>
      /// Null until ConfigFile is given a path that FileInfo accepts, and reset to null when
      /// loading throws.
      /// </summary>
      private FileInfo _ConfigFile = null;

      #endregion
      #region Menu

      /// <summary>
      /// Supplied from outside through MenuItem; every method that touches it checks for null
      /// first.
      /// </summary>
      private ToolStripMenuItem _MenuItem = null;

      #endregion
      #region Eventhandling

      /// <summary>
      /// Host callbacks; while null, the pre- and post-start checks default to true and the
      /// argument string to "".
      /// </summary>
      Func<string, ExternalTool, bool> _PreStart = null;
      Func<string, ExternalTool, bool> _PostStart = null;
      Func<string, string> _GetArgumentString = null;

      /// <summary>
      /// Backing delegates for the custom event accessors further down, which keep at most one
      /// handler each.
      /// </summary>
      private event ExternalToolEnabledChangedEventHandler _EnabledChanged = null;
      private event ExternalToolVisibleChangedEventHandler _VisibleChanged = null;

      #endregion

      #endregion

      #region Properties

      /// <summary>
      /// Same value as Program, so two tools with the same program file name collide in
      /// ExternalTools.
      /// </summary>
      public virtual string Name
      {
         get { return _Program; }
      }
      public virtual string Program
      {
         get { return _Program; }
         set { _Program = value; }
      }
      public virtual string Path
      {
         get { return _Path; }
         set { _Path = value; }
      }
      public virtual string ToolType
      {
         get { return _ToolType; }
         set { _ToolType = value; }
      }

      /// <summary>
      /// Also pushes the text into an attached item, so a rename shows without running InitMenu
      /// again.
      /// </summary>
      public virtual string MenuEntry
      {
         get { return _MenuEntry; }
         set
         {
            _MenuEntry = value;
            if (_MenuItem != null)
               _MenuItem.Text = _MenuEntry;
         }
      }
      public virtual string ActivationRequirement
      {
         get { return _ActivationRequirement; }
         set { _ActivationRequirement = value; }
      }

      public virtual string UnitList
      {
         get { return _UnitList; }
         set { _UnitList = value; }
      }
      public virtual string PreCondition
      {
         get { return _PreCondition; }
         set { _PreCondition = value; }
      }
      public virtual string PostCondition
      {
         get { return _PostCondition; }
         set { _PostCondition = value; }
      }

      public virtual string Arguments
      {
         get { return _Arguments; }
         set { _Arguments = value; }
      }
      /// <summary>
      /// Read-only here; only ReadXml and the copy constructor change the flag.
      /// </summary>
      public bool CloseOs60
      {
         get { return _CloseOs60; }
      }
      public virtual object Plugin
      {
         get { return _Plugin; }
         set { _Plugin = value; }
      }

      #endregion
      #region Constructors and Destructors

      public ExternalTool()
      {
      }
      /// <summary>
      /// Copies settings, callbacks and the flag, but not ActivationRequirement, UnitList, the
      /// configuration file or the menu item, so the copy has an empty UnitList and matches every
      /// unit in CheckUnitList. Source.MenuItem must not be null, because its Text becomes
      /// MenuEntry.
      /// </summary>
      public ExternalTool(IExternalTool Source)
      {
         if (Source != null)
         {
            _Program = Source.Program;
            _Path = Source.Path;
            _ToolType = Source.ToolType;
            _Arguments = Source.Arguments;
            _MenuEntry = Source.MenuItem.Text;
            _Plugin = Source.Plugin;
            _PreCondition = Source.PreCondition;
            _PostCondition = Source.PostCondition;
            // The delegates are shared references, so the copy calls the same host code as Source.
            _PreStart = Source.PreStart;
            _PostStart = Source.PostStart;
            _GetArgumentString = Source.GetArgumentString;
            _CloseOs60 = Source.CloseOs60;
         }
      }
      /// <summary>
      /// The finalizer only detaches the click handler: the menu item belongs to its owning form,
      /// which disposes it on the UI thread.
      /// </summary>
      ~ExternalTool()
      {
         if (_MenuItem != null)
         {
            _MenuItem.Click -= new EventHandler(MenuItem_Click);
         }
         _GetArgumentString = null;
         _PreStart = null;
         _PostStart = null;
      }

      #endregion
      #region Configuration - File - Info

      /// <summary>
      /// Returns "" while no file is set, never null.
      /// </summary>
      public virtual string ConfigFile
      {
         get
         {
            if (_ConfigFile != null)
               return _ConfigFile.FullName;
            return "";
         }
         set
         {
            // An empty value is ignored and keeps the previous file; a null value throws here,
            // outside the try.
            if (value.Length > 0)
            {
               try
               {
                  // FileInfo throws on an invalid path and ReadXml on unreadable or malformed XML;
                  // either way the catch drops the file and the fields keep what they held,
                  // because Clear runs only after a successful load. A path to a missing file is
                  // kept but nothing is read, so Program stays "" and ExternalTools.Add skips the
                  // tool.
                  _ConfigFile = new FileInfo(value);
                  if (_ConfigFile.Exists)
                  {
                     ReadXml();
                  }
               }
               catch (Exception ex)
               {
                  String Info = ex.Message;

                  _ConfigFile = null;
               }
            }
         }
      }

      #endregion
      #region Xml

      private void ReadXml()
      {
         // With no resolver, Load does not fetch external DTDs or entities referenced by the file.
         _xmlDoc.XmlResolver = null;
         _xmlDoc.Load(_ConfigFile.FullName);
         XmlNode Root = _xmlDoc.DocumentElement;
         // Only direct children of the root are searched; with no "Tool" child ToolNode is null
         // and every field stays as it was.
         XmlNode ToolNode = GetChildNode(Root, "Tool");
         ReadXml(ToolNode);
      }

      /// <summary>
      /// Clear runs first so values missing from this file do not survive from an earlier load, and
      /// _Path is set after it because Clear empties _Path too.
      /// </summary>
      private void ReadXml(XmlNode PNode)
      {
         if (PNode != null)
         {
            Clear();
            _Path = _ConfigFile.DirectoryName;
            // Attribute names are matched case-sensitively; any other attribute is ignored.
            foreach (XmlAttribute Attribute in PNode.Attributes)
            {
               switch (Attribute.Name)
               {
                  case "ActivationRequirement":
                     _ActivationRequirement = Attribute.Value;
                     break;
                  case "Arguments":
                     _Arguments = Attribute.Value;
                     break;
                  case "MenuEntry":
                     _MenuEntry = Attribute.Value;
                     break;
                  case "PostCondition":
                     _PostCondition = Attribute.Value;
                     break;
                  case "PreCondition":
                     _PreCondition = Attribute.Value;
                     break;
                  case "Program":
                     _Program = Attribute.Value;
                     break;
                  case "ToolType":
                     _ToolType = Attribute.Value;
                     break;
                  case "UnitList":
                     _UnitList = Attribute.Value;
                     break;
                  case "CloseOs60":
                     // Case-insensitive: "true" or "TRUE" gives true, while "yes", "1" or an empty
                     // value gives false.
                     if (Attribute.Value.ToUpper().Equals("TRUE"))
                        _CloseOs60 = true;
                     else
                        _CloseOs60 = false;
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Returns the first direct child whose Name equals ChildName exactly, or null; Root must not
      /// be null.
      /// </summary>
      private XmlNode GetChildNode(XmlNode Root, string ChildName)
      {
         foreach (XmlNode Child in Root.ChildNodes)
         {
            if (Child.Name == ChildName)
               return Child;
         }
         return null;
      }

      /// <summary>
      /// Returns the first attribute of Root named Name exactly, or null when there is none.
      /// </summary>
      private XmlAttribute GetAttributeNode(XmlNode Root, string Name)
      {
         foreach (XmlAttribute Attribute in Root.Attributes)
         {
            if (Attribute.Name == Name)
               return Attribute;
         }
         return null;
      }

      /// <summary>
      /// Builds an element in _xmlDoc carrying one attribute; the element is not inserted into the
      /// tree, so the caller has to append it.
      /// </summary>
      private XmlNode ErzeugeXmlNode(string NodeName, string AttributeName, string AttributeWert)
      {
         XmlNode Node = _xmlDoc.CreateElement(NodeName);
         Node.Attributes.Append(ErzeugeXmlAttribute(AttributeName, AttributeWert));
         return Node;
      }

      private XmlAttribute ErzeugeXmlAttribute(string Name, string Value)
      {
         XmlAttribute Attribute = _xmlDoc.CreateAttribute(Name);
         Attribute.InnerText = Value;
         return Attribute;
      }

      /// <summary>
      /// Resets only the string settings; _ToolType and _CloseOs60 keep their values. With a menu
      /// item attached it also reports hidden and disabled to the subscribers, without changing the
      /// item itself.
      /// </summary>
      private void Clear()
      {
         _ActivationRequirement = "";
         _Arguments = "";
         _MenuEntry = "";
         _Path = "";
         _PreCondition = "";
         _PostCondition = "";
         _Program = "";
         _UnitList = "";
         if (_MenuItem != null)
         {
            OnVisibleChanged(_MenuItem, new VisibleEventArgs(false));
            OnEnabledChanged(_MenuItem, new EnabledEventArgs(false));
         }
      }

      #endregion
      #region [public] {properties} MenuItem

      /// <summary>
      /// Each assignment runs InitMenu, which adds a further Click handler; assigning the same item
      /// twice makes one click run MenuItem_Click twice.
      /// </summary>
      public virtual ToolStripMenuItem MenuItem
      {
         get { return _MenuItem; }
         set
         {
            _MenuItem = value;
            InitMenu();
         }
      }

      #endregion
      #region Internal Methods

      /// <summary>
      /// Shows and enables the item regardless of the unit list. Tooltip example: ToolType "Viewer"
      /// and Program "view.exe" give "Open Viewer view.exe".
      /// </summary>
      private void InitMenu()
      {
         if (_MenuItem != null)
         {
            _MenuItem.Visible = true;
            _MenuItem.Enabled = true;
            _MenuItem.Text = _MenuEntry;
            _MenuItem.AutoToolTip = true;
            _MenuItem.ToolTipText = "Open " + _ToolType + " " + _Program;
            _MenuItem.CheckOnClick = false;
            _MenuItem.Click += new EventHandler(MenuItem_Click);
         }
      }

      /// <summary>
      /// The argument string comes from the host callback, and the result of Execute is not used.
      /// </summary>
      private void MenuItem_Click(object sender, EventArgs e)
      {
         String ArgumentString = OnGetArgumentString(_Arguments);
         Execute(ArgumentString);
      }
      #endregion
      #region External Tool Handling

      /// <summary>
      /// Substring test on upper-cased text: with UnitList "UNIT1,UNIT12", unit "unit1" matches,
      /// and so does "NIT". A null or empty unit gives false. Both events are raised every time,
      /// with the menu item, possibly null, as sender.
      /// </summary>
      public virtual bool CheckUnitList(string Unit)
      {
         bool Check = false;

         if (!string.IsNullOrEmpty(Unit))
         {
            Unit = Unit.ToUpper();
            if (string.IsNullOrEmpty(_UnitList))
               Check = true;
            else
               Check = _UnitList.ToUpper().Contains(Unit);
         }

         OnEnabledChanged(_MenuItem, new EnabledEventArgs(Check));
         OnVisibleChanged(_MenuItem, new VisibleEventArgs(Check));
         return Check;
      }

      /// <summary>
      /// The delegate receives a status text and this tool; returning false makes Execute return
      /// false.
      /// </summary>
      public virtual Func<string, ExternalTool, bool> PreStart
      {
         get { return _PreStart; }
         set { _PreStart = value; }
      }
      private bool OnPreStartCondition(string Info)
      {
         if (_PreStart != null)
            return _PreStart(Info, this);
         return true;
      }

      public virtual Func<string, ExternalTool, bool> PostStart
      {
         get { return _PostStart; }
         set { _PostStart = value; }
      }
      private bool OnPostStartCondition(string Info)
      {
         if (_PostStart != null)
            return _PostStart(Info, this);
         return true;
      }

      public virtual Func<string, string> GetArgumentString
      {
         get { return _GetArgumentString; }
         set { _GetArgumentString = value; }
      }
      /// <summary>
      /// Without a callback the result is "", so the configured Arguments reach the program only
      /// through the host's callback.
      /// </summary>
      private string OnGetArgumentString(string Arguments)
      {
         if (_GetArgumentString != null)
            return _GetArgumentString(Arguments);
         return "";
      }

      /// <summary>
      /// Joins Path and Program with a backslash: Path "C:\Tools\A" and Program "a.exe" check
      /// "C:\Tools\A\a.exe", and PreStart then receives "Start of a.exe ..". Returns true only when
      /// the file exists and PreStart does not refuse.
      /// </summary>
      private bool Execute(string ArgumentString)
      {
         String ToolFileName = _Path + "\\" + _Program;
         FileInfo fi = new FileInfo(ToolFileName);

         if (fi.Exists == false)
            return false;

         if (OnPreStartCondition("Start of " + _Program + " ..") == false)
            return false;

         return true;
      }

      /// <summary>
      /// Public entry point: the CloseOs60 flag picks between the waiting start and the start that
      /// exits the application.
      /// </summary>
      public virtual bool StartTool()
      {
         String ArgumentString = OnGetArgumentString(_Arguments);
         if (_CloseOs60)
            return StartToolWithAppExit(ArgumentString);
         return StartTool(ArgumentString);
      }

      /// <summary>
      /// Returns false when the file is missing. UseShellExecute with the "runas" verb asks Windows
      /// for elevation; exceptions from Start, such as a cancelled elevation prompt, reach the
      /// caller. WaitForExit blocks the calling thread until the program ends.
      /// </summary>
      private bool StartTool(string ArgumentString)
      {
         String ToolFileName = System.IO.Path.Combine(_Path, _Program);
         FileInfo fi = new FileInfo(ToolFileName);

         if (fi.Exists == false)
            return false;

         ProcessStartInfo ProgramStartInfos = new ProcessStartInfo();
         ProgramStartInfos.Arguments = ArgumentString;
         ProgramStartInfos.UseShellExecute = true;
         ProgramStartInfos.Verb = "runas";
         ProgramStartInfos.WindowStyle = ProcessWindowStyle.Normal;
         ProgramStartInfos.WorkingDirectory = _Path;
         ProgramStartInfos.FileName = ToolFileName;

         Process prcNew = new Process();
         prcNew.StartInfo = ProgramStartInfos;
         prcNew.Start();
         prcNew.WaitForExit();
         prcNew.Dispose();
         return true;
      }

      /// <summary>
      /// Same start settings, but a failing Start is caught: the process object is disposed, false
      /// is returned and the application keeps running.
      /// </summary>
      private bool StartToolWithAppExit(string ArgumentString)
      {
         String ToolFileName = System.IO.Path.Combine(_Path, _Program);
         FileInfo fi = new FileInfo(ToolFileName);

         if (fi.Exists == false)
            return false;

         ProcessStartInfo ProgramStartInfos = new ProcessStartInfo();
         ProgramStartInfos.Arguments = ArgumentString;
         ProgramStartInfos.UseShellExecute = true;
         ProgramStartInfos.Verb = "runas";
         ProgramStartInfos.WindowStyle = ProcessWindowStyle.Normal;
         ProgramStartInfos.WorkingDirectory = _Path;
         ProgramStartInfos.FileName = ToolFileName;

         Process prcNew = new Process();
         prcNew.StartInfo = ProgramStartInfos;
         try
         {
            prcNew.Start();
         }
         catch (Exception ex)
         {
            String Info = ex.Message;
            prcNew.Dispose();
            return false;
         }
         // The application exits only after the tool was started.
         Application.Exit();
         return true;
      }

      /// <summary>
      /// Runs the PostStart callback with Info; true when none is set.
      /// </summary>
      public virtual bool PostRun(String Info)
      {
         return OnPostStartCondition(Info);
      }
      #endregion
      #region Eventhandling

      #region EnableChanged-Event

      /// <summary>
      /// Sender is the menu item and can be null when none is attached.
      /// </summary>
      private void OnEnabledChanged(object sender, EnabledEventArgs e)
      {
         if (_EnabledChanged != null)
         {
            _EnabledChanged(sender, e);
         }
      }

      /// <summary>
      /// Add stores a handler only while none is stored, so later subscribers are ignored; removing
      /// a handler other than the stored one leaves it in place.
      /// </summary>
      public virtual event ExternalToolEnabledChangedEventHandler EnabledChanged
      {
         add
         {
            if (_EnabledChanged == null)
            {
               _EnabledChanged += value;
            }
         }
         remove
         {
            if (_EnabledChanged != null)
            {
               _EnabledChanged -= value;
            }
         }
      }

      /// <summary>
      /// The getter reads the attached item and is false without one; the setter only raises
      /// EnabledChanged, so the value read back changes only if a subscriber updates the item.
      /// </summary>
      public virtual bool Enabled
      {
         get
         {
            if (_MenuItem != null)
            {
               return _MenuItem.Enabled;
            }
            return false;
         }
         set
         {
            OnEnabledChanged(_MenuItem, new EnabledEventArgs(value));
         }
      }

      #endregion

      #region VisibleChanged-Event
      private void OnVisibleChanged(object sender, VisibleEventArgs e)
      {
         if (_VisibleChanged != null)
         {
            _VisibleChanged(sender, e);
         }
      }

      /// <summary>
      /// Same single-handler rule as EnabledChanged.
      /// </summary>
      public virtual event ExternalToolVisibleChangedEventHandler VisibleChanged
      {
         add
         {
            if (_VisibleChanged == null)
            {
               _VisibleChanged += value;
            }
         }
         remove
         {
            if (_VisibleChanged != null)
            {
               _VisibleChanged -= value;
            }
         }
      }

      /// <summary>
      /// As with Enabled, the setter only notifies subscribers and the getter reflects the item.
      /// </summary>
      public virtual bool Visible
      {
         get
         {
            if (_MenuItem != null)
            {
               return _MenuItem.Visible;
            }
            return false;
         }
         set
         {
            OnVisibleChanged(_MenuItem, new VisibleEventArgs(value));
         }
      }
      #endregion
      #endregion
   }

   #region Eventhandler

   /// <summary>
   /// Immutable carrier of the requested visibility for VisibleChanged.
   /// </summary>
   public class VisibleEventArgs : EventArgs
   {
      #region Member

      private bool _Visible = false;
      #endregion

      public VisibleEventArgs(bool Visible)
      {
         _Visible = Visible;
      }

      #region Properties

      public bool Visible
      {
         get { return _Visible; }
      }

      #endregion
   }

   /// <summary>
   /// Immutable carrier of the requested state for EnabledChanged.
   /// </summary>
   public class EnabledEventArgs : EventArgs
   {
      #region Member

      private bool _Enabled = false;
      #endregion

      public EnabledEventArgs(bool Enabled)
      {
         _Enabled = Enabled;
      }

      #region Properties

      public bool Enabled
      {
         get { return _Enabled; }
      }

      #endregion
   }

   #endregion
}
