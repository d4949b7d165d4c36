using System.Xml;

namespace melleria.Update
{
    /// <summary>
    /// Small helpers with which the update lists read and write their xml nodes.
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// Returns the first child of Parent named Name, or null when there is none.
        /// </summary>
        public XmlNode GetNode(XmlNode Parent, string Name)
        {
            if (Parent == null)
                return null;
            foreach (XmlNode Child in Parent.ChildNodes)
            {
                if (Child.Name == Name)
                    return Child;
            }
            return null;
        }

        /// <summary>
        /// Returns the attribute Name of Node, or null when there is none.
        /// </summary>
        public XmlAttribute GetAttribute(XmlNode Node, string Name)
        {
            if (Node == null || Node.Attributes == null)
                return null;
            return Node.Attributes[Name];
        }

        /// <summary>
        /// Creates an element named Name in XmlDoc.
        /// </summary>
        public XmlNode MakeNode(XmlDocument XmlDoc, string Name)
        {
            return XmlDoc.CreateElement(Name);
        }

        /// <summary>
        /// Creates an attribute Name with Value in XmlDoc.
        /// </summary>
        public XmlAttribute MakeAttribute(XmlDocument XmlDoc, string Name, string Value)
        {
            XmlAttribute Attr = XmlDoc.CreateAttribute(Name);
            Attr.Value = Value;
            return Attr;
        }
    }
}
