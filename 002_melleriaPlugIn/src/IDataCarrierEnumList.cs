using System;
using System.Collections.Generic;

namespace melleria.PlugIn
{
    /// <summary>
    /// This class is designed to represent data, items, and information in the form of an enumeration by child membership.
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public interface IDataCarrierEnumList<T>
    {
        /// <summary>
        /// Name of the element.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Parent element.
        /// </summary>
        IDataCarrierEnumList<T> Parent { set; get; }

        /// <summary>
        /// Value of this item.
        /// </summary>
        T Value { set; get; }

        /// <summary>
        /// Default value of this item.
        /// </summary>
        T DefaultValue { get; }      

        /// <summary>
        /// This parameter defines the value range for setting values (min / max values).
        /// </summary>
        T[] Range { set; get; }

        /// <summary>
        /// True, this item has no Parent, otherwise False.
        /// </summary>
        bool IsRoot { get; }

        /// <summary>
        /// Index of the element in the enumeration.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// True, this item has children, otherwise False.
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Child element.
        /// </summary>
        List<IDataCarrierEnumList<T>> Children { get; }

        /// <summary>
        /// Returns the first child element. Null if there is no child element.
        /// </summary>
        IDataCarrierEnumList<T> FirstChild { get; }

        /// <summary>
        /// Returns the last child element. Null if there is no child element.
        /// </summary>
        IDataCarrierEnumList<T> LastChild { get; }

        /// <summary>
        /// Executable action (via a function pointer), e.g. execution of a method or starting a GUI.
        /// </summary>
        Func<T, bool> Execute { get; set; }

        /// <summary>
        /// Set all values to the default values recursively.
        /// </summary>
        void SetDefault();
    }
}
