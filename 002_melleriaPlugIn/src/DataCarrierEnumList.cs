using System;
using System.Collections.Generic;

namespace melleria.PlugIn
{
    /// <summary>
    /// This class is designed to represent data, items, and information in the form of an enumeration by child membership.
    /// </summary>
    /// <typeparam name="T">Type of element.</typeparam>
    public class DataCarrierEnumList<T> : IDataCarrierEnumList<T>
    {
        #region Attributes
        /// <summary>
        /// Name of this element.
        /// </summary>
        private string mName;

        /// <summary>
        /// Parent element.
        /// </summary>
        private IDataCarrierEnumList<T> mParent;

        /// <summary>
        /// True, this item has no Parent, otherwise False.
        /// </summary>
        private bool mIsRoot;
        #endregion
        #region Data
        /// <summary>
        /// Index of the element in the enumeration.
        /// </summary>
        private int _Index;

        /// <summary>
        /// Value of this item.
        /// </summary>
        private T mValue;

        /// <summary>
        /// Default value of this item.
        /// </summary>
        private T mDefaultValue;

        /// <summary>
        /// This parameter defines the value range for setting values (min / max values).
        /// </summary>
        private T[] mRange;
        #endregion

        /// <summary>
        /// Child element.
        /// </summary>
        private List<IDataCarrierEnumList<T>> mChildren;

        /// <summary>
        /// Executable action (via a function pointer), e.g. execution of a method or starting a GUI.
        /// </summary>
        private Func<T, bool> mExecute;

        #region Parameter

        #region Attributes

        /// <summary>
        /// Name of this element.
        /// </summary>
        public string Name { get { return mName; } set { mName = value; } }

        /// <summary>
        /// Parent element.
        /// </summary>
        public IDataCarrierEnumList<T> Parent
        {
            get { return mParent; }
            set
            {
                // Keeps IsRoot in step with Parent, so a null parent makes the item a root. The
                // parent's Children list and this Index are not updated here.
                mParent = value;
                if (mParent == null)
                {
                    mIsRoot = true;
                }
                else
                {
                    mIsRoot = false;
                }
            }
        }

        /// <summary>
        /// True, this item has no Parent, otherwise False.
        /// </summary>
        public bool IsRoot
        {
            get { return mIsRoot; }
        }

        #endregion

        #region Data

        /// <summary>
        /// Index of the element in the enumeration.
        /// </summary>
        public int Index { get { return _Index; } set { _Index = value; } }

        /// <summary>
        /// Value of this item.
        /// </summary>
        public T Value { get { return mValue; } set { mValue = value; } }

        /// <summary>
        /// Default value of this item.
        /// </summary>
        public T DefaultValue { get { return mDefaultValue; } }

        /// <summary>
        /// This parameter defines the value range for setting values (min / max values).
        /// </summary>
        public T[] Range { get { return mRange; } set { mRange = value; } }

        #endregion

        /// <summary>
        /// True, this item has children, otherwise False.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // Children is created in InitData and has no setter, so it is never null here.
                if (Children.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Child element.
        /// </summary>
        public List<IDataCarrierEnumList<T>> Children
        {
            // Returns the live list, so adding or removing items changes this element's children
            // directly.
            get { return mChildren; }
        }

        /// <summary>
        /// Returns the first child element. Null if there is no child element.
        /// </summary>
        public IDataCarrierEnumList<T> FirstChild
        {
            get
            {
                if (mChildren.Count == 0)
                {
                    return null;
                }
                return mChildren[0];
            }
        }

        /// <summary>
        /// Returns the last child element. Null if there is no child element.
        /// </summary>
        public IDataCarrierEnumList<T> LastChild
        {
            get
            {
                if (mChildren.Count == 0)
                {
                    return null;
                }
                return mChildren[mChildren.Count - 1];
                
            }
        }

        /// <summary>
        /// Executable action (via a function pointer), e.g. execution of a method or starting a GUI.
        /// </summary>
        public Func<T, bool> Execute { get { return mExecute; } set { mExecute = value; } }

        #endregion

        #region  Constructors

        /// <summary>
        /// This class is designed to represent data, items, and information in the form of an enumeration by child membership.
        /// </summary>
        public DataCarrierEnumList()
        {
            // The default name is the runtime type name, for example "DataCarrierEnumList`1" for
            // DataCarrierEnumList<int>.
            InitData(GetType().Name, default(T), default(T));
        }

        /// <summary>
        /// This class is designed to represent data, items, and information in the form of an enumeration by child membership.
        /// </summary>
        /// <param name="Name">Name of this element.</param>
        public DataCarrierEnumList(string Name)
        {
            InitData(Name, default(T), default(T));
        }

        /// <summary>
        /// This class is designed to represent data, items, and information in the form of an enumeration by child membership.
        /// </summary>
        /// <param name="Name">Name of this element.</param>
        /// <param name="Value">The value of this element.</param>
        /// <param name="DefaultValue">The default value of this element.</param>
        public DataCarrierEnumList(string Name, T Value, T DefaultValue)
        {
            InitData(Name, Value, DefaultValue);
        }

        private void InitData(string Name, T Value, T DefaultValue)
        {
            mName = Name;
            // Every new item starts as a root with index 0, no range, no action and an empty child
            // list.
            mParent = null;
            mIsRoot = true;
            _Index = 0;
            mValue = Value;
            // DefaultValue is fixed here, since the property has no setter.
            mDefaultValue = DefaultValue;
            // Range stays null until it is set; nothing in this class checks Value against it.
            mRange = null;
            mChildren = new List<IDataCarrierEnumList<T>>();
            mExecute = null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set all values to the default values recursively.
        /// </summary>        
        public void SetDefault()
        {
            // The element resets itself before its children, depth first. Children of another
            // IDataCarrierEnumList type follow their own SetDefault.
            mValue = mDefaultValue;

            if (mChildren.Count > 0)
            {
                for (int i = 0; i < mChildren.Count; i++)
                {
                    mChildren[i].SetDefault();
                }
            }
        }
        #endregion
    }
}
