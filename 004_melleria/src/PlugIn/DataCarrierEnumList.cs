using System;
using System.Collections.Generic;

namespace melleria.PlugIn
{
    /// <summary>
    /// DataCarrierEnumList<T> is a implementation the IDataCarrierEnumList<T>.
    /// <para>It handles a list of chlid nodes, each of the nodes is a TreeNode<T> too.</para>
    /// </summary>
    public class DataCarrierEnumList<T> : IDataCarrierEnumList<T>
    {
        /**********************************
        * Virtual Add Prperty 
        */

        /// <summary>
        /// DataCarrierEnumList.Name
        /// Name is the name of the node object. The Name is readonly and the set/get is only for internal reactions !!!
        /// </summary>
        private string mName;
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.Parent
        /// Parent is the parent node obiekt for a TreeNode.
        /// </summary>
        private IDataCarrierEnumList<T> mParent;
        public IDataCarrierEnumList<T> Parent
        {
            get
            {
                return mParent;
            }
            set
            {
                // Setting Parent also keeps IsRoot in step: null makes the node a root again, and
                // any other value clears it.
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
        /// DataCarrierEnumList.IsRoot
        /// IsRoot indicated this is a parentless node.
        /// </summary>
        private bool mIsRoot;
        public bool IsRoot
        {
            get
            {
                return mIsRoot;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.Index
        /// Index is the index of this node object. The Index is readonly and the set/get is only for internal reactions !!!
        /// </summary>
        private int _Index;
        /// <summary>
        /// Index is only stored. Nothing here assigns it when a node joins Children, so the caller
        /// keeps it consistent.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.Value
        /// Value can be accessed with this property. 
        /// </summary>
        private T mValue;
        public T Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.DefaultValue
        /// DefaultValue is read only and can not be changed.
        /// </summary>
        private T mDefaultValue;
        public T DefaultValue
        {
            get
            {
                return mDefaultValue;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.Range
        /// This is optional Information, 
        /// </summary>
        private T[] mRange;
        /// <summary>
        /// Range stays null unless it is set, so readers must allow for null.
        /// </summary>
        public T[] Range
        {
            get
            {
                return mRange;
            }
            set
            {
                mRange = value;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.HasChildren
        /// HasChildren returns true, if this node has one or more children.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                if (Children.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.Children
        /// This manages a list children nods.
        /// </summary>
        private List<IDataCarrierEnumList<T>> mChildren;
        /// <summary>
        /// The list is handed out directly. Adding a child to it does not set the child's Parent or
        /// Index, so callers must set both.
        /// </summary>
        public List<IDataCarrierEnumList<T>> Children
        {
            get
            {
                return mChildren;
            }
        }

        /// <summary>
        /// DataCarrierEnumList.FirstChild
        /// This return the first child if any or null.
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
        /// DataCarrierEnumList.LastChild
        /// This returns the last child if any or null.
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
        /// DataCarrierEnumList.Execute
        /// This feature is often used at visual composition .NET freature ui-controls.
        /// eg. if the state of a ui control is transferred into a internal data value
        /// </summary>
        private Func<T, Boolean> mExecute;
        /// <summary>
        /// Execute starts null and is never invoked in this class, so a caller must check for null
        /// before invoking it.
        /// </summary>
        public Func<T, Boolean> Execute
        {
            get
            {
                return mExecute;
            }
            set
            {
                mExecute = value;
            }
        }

        /**********************************
        * Konstruktors
        */


        /// <DataCarrierEnumList>
        /// Default konstruktors for a DataCarrier node
        /// </DataCarrierEnumList>
        public DataCarrierEnumList()
        {
            T ValueInit = default(T);
            T DefaultValueInit = default(T);

            // Without a name the node takes its runtime type name, which for this generic type is
            // "DataCarrierEnumList`1".
            InitData(this.GetType().Name, ValueInit, DefaultValueInit);
        }

        /// <DataCarrierEnumList>
        /// Default konstruktors for a DataCarrier node
        /// </DataCarrierEnumList>
        /// <param name="Name">Name of this node instance</param>
        public DataCarrierEnumList(string Name)
        {
            T ValueInit = default(T);
            T DefaultValueInit = default(T);

            InitData(Name, ValueInit, DefaultValueInit);
        }

        /// <DataCarrierEnumList>
        /// Default konstruktors for a DataCarrier node
        /// </DataCarrierEnumList>
        /// <param name="Name">Name of this node instance</param>
        /// <param name="DefaultValue">DefaultValue for this node instance</param>
        public DataCarrierEnumList(string Name, T Value, T DefaultValue)
        {
            InitData(Name, Value, DefaultValue);
        }

        /// <summary>
        /// All constructors use this. A new node is always a parentless root with index 0, no
        /// range, no Execute and an empty child list.
        /// </summary>
        private void InitData(string Name, T Value, T DefaultValue)
        {
            mName = Name;
            mParent = null;
            mIsRoot = true; // Auto default Wert
            _Index  = 0;    // Auto default Wert
            mValue = Value;
            mDefaultValue = DefaultValue;
            mRange = null;
            mChildren = new List<IDataCarrierEnumList<T>>();
            mExecute = null;
        }

        /// <DataCarrierEnumList>
        /// This method set the default value and for each ChildNode. Is the ChildNode a parent node for more children,
        /// this method will be called to set the value to the default value too.
        /// </DataCarrierEnumList>
        public void SetDefault()
        {
            // Resets this node, then recurses into every child, so the whole subtree returns to
            // defaults. Children must form a tree: a node reachable from itself makes the
            // recursion run until the stack overflows. For a reference type T, Value then refers
            // to the same object as DefaultValue.
            mValue = mDefaultValue;
            if (mChildren.Count > 0)
            {
                for (int i = 0; i < mChildren.Count; i++)
                {
                    mChildren[i].SetDefault();
                }
            }
        }

    }
}
