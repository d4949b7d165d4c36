using System;
using System.Collections.Generic;

namespace melleria.PlugIn
{
    /// <summary>
    /// A reduced form of IDataCarrierEnumList with no default value, range, index or child
    /// navigation. Its Execute returns an int instead of a bool.
    /// </summary>
    public interface IDataCarrierList<T>
    {
        /// <summary>
        /// Name of the element.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Parent element.
        /// </summary>
        IDataCarrierList<T> Parent { set; get; }

        /// <summary>
        /// Value of this item.
        /// </summary>
        T Value { set; get; }

        /// <summary>
        /// True, this item has no Parent, otherwise False.
        /// </summary>
        bool IsRoot { get; }
        
        /// <summary>
        /// True, this item has children, otherwise False.
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Child element.
        /// </summary>
        List<IDataCarrierList<T>> Children { get; }

        /// <summary>
        /// Executable action (via a function pointer), e.g. execution of a method or starting a GUI.
        /// </summary>
        Func<T, int> Execute { get; set; }
    }
}
