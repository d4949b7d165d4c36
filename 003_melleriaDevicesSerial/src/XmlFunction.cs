using System.Xml;

namespace melleria.Devices.Serial
{
    /// <summary>
    /// Xml helper functions of the serial configuration classes.
    /// </summary>
    public class XmlFunction
    {
        /// <summary>
        /// Creates an attribute with name and value in the document of the node.
        /// </summary>
        public XmlAttribute ErzeugeAttribute(XmlNode Node, string Name, string Value)
        {
            XmlDocument doc = Node as XmlDocument ?? Node.OwnerDocument;
            XmlAttribute newatt = doc.CreateAttribute(Name);
            newatt.InnerText = Value;
            return newatt;
        }

        /// <summary>
        /// A missing attribute gives an empty string, never null.
        /// </summary>
        public string GetAttributeValue(XmlNode Root, string AttributName)
        {
            XmlAttribute attrib = Root.Attributes[AttributName];
            return attrib == null ? string.Empty : attrib.Value;
        }

        /// <summary>
        /// First direct child with the name, or null.
        /// </summary>
        public XmlNode GetNode(XmlNode Root, string ChildName)
        {
            foreach (XmlNode Node in Root.ChildNodes)
            {
                if (Node.Name == ChildName)
                {
                    return Node;
                }
            }
            return null;
        }

        /// <summary>
        /// First direct child whose attribute has the value, or null.
        /// </summary>
        public XmlNode GetNode(XmlNode Root, string AttributName, string Value)
        {
            foreach (XmlNode Node in Root.ChildNodes)
            {
                if (Node.Attributes != null && GetAttributeValue(Node, AttributName) == Value)
                {
                    return Node;
                }
            }
            return null;
        }
    }
}
