/*
 * Collection of ExternalTool objects keyed by their Name, which for ExternalTool is the program
 * file name; keys compare case-sensitively under the dictionary's default comparer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace melleria.ExternalTools
{
   public class ExternalTools
   {
      #region Member

      Dictionary<string, ExternalTool> _Tools = new Dictionary<string, ExternalTool>();

      #endregion
      #region Properties

      public string Name
      {
         get { return "ExternalTools"; }
      }

      /// <summary>
      /// An unknown name returns a new empty tool that is not stored; the setter only replaces an
      /// existing entry and never adds one.
      /// </summary>
      public ExternalTool this[string ProgramName]
      {
         get
         {
            if (_Tools.ContainsKey(ProgramName))
               return _Tools[ProgramName];
            else
               return new ExternalTool();
         }
         set
         {
            if (_Tools.ContainsKey(ProgramName))
               _Tools[ProgramName] = value;
         }
      }

      public Dictionary<string, ExternalTool> Tools
      {
         get { return _Tools; }
      }

      public int Count
      {
         get { return _Tools.Count; }
      }

      #endregion
      #region Methodes

      /// <summary>
      /// Ignores null, an empty Name and a name already present, so the first tool added under a
      /// name wins.
      /// </summary>
      public void Add(ExternalTool NewEntry)
      {
         if (NewEntry != null)
         {
            string Name = NewEntry.Name;
            if (Name.Length > 0)
            {
               if (Exist(Name) == false)
               {
                  _Tools.Add(Name, NewEntry);
               }
            }
         }
      }

      public void Clear()
      {
         _Tools.Clear();
      }

      public bool Exist(string ProgramName)
      {
         if(string.IsNullOrEmpty(ProgramName))
            return false;
         return _Tools.ContainsKey(ProgramName);
      }

      public bool Remove(string ProgramName)
      {
         if (ProgramName.Length > 0)
            return _Tools.Remove(ProgramName);
         return false;
      }

      /// <summary>
      /// Uses |= so every tool is checked and raises its events even after a match; a null unit
      /// returns false without touching any tool.
      /// </summary>
      public bool CheckUnitList(string Unit)
      {
         bool Check = false;

         if (Unit != null)
         {
            Unit = Unit.ToUpper();

            foreach (ExternalTool Tool in _Tools.Values)
            {
               Check |= Tool.CheckUnitList(Unit);
            }
         }

         return Check;
      }

      #endregion
   }
}
