/*
 * Holds the state shared by implementation objects: Id, Name, tag name, comment and the two type
 * enums. The XML constructor reads them from a node. Serialize writes attributes and a Comment
 * child onto an element the caller has already created. Derived classes call the XML constructor
 * through base(node), then call Serialize on their own element after appending it. The string and
 * SOAP conversion members here throw NotImplementedException.
 */
using System;
using System.Xml;
using dortezo.model.implementations.def;
using dortezo.model.interfaces;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp
{
	/// <summary>
	/// Base for ERP implementations: an Id, an optional GalderaTagName and an optional Comment, read
	/// from and written to XML.
	/// </summary>
	public class ObjectImplementation : IObjectImplementation
    {
        private string _Comment;
		private DefinitionType _DefinitionType;
		private string _Id;
	    private string _Name;
	    private string galderaTagName;
	    private BusinessImplementationType implementationType;

	    public ObjectImplementation(XmlNode node)
        {
            XmlAttribute attribute = node.Attributes["Id"];
            // Builds the fallback attribute name from the element name; for example,
            // ArgumentImplementation gives ReferenceArgumentDefinition. That string always starts
            // with Reference, so the Length test always passes. A node with neither attribute
            // makes the indexer return null and the InnerText read throw.
            String referenceDefinitionTagName =
                String.Format("Reference{0}", node.LocalName.Replace("Implementation", "Definition"));
            if (attribute != null)
            {
                Id = attribute.InnerText;
            }
            else if (referenceDefinitionTagName.Length > 0)
            {
                Id = node.Attributes[referenceDefinitionTagName].InnerText;
            }

            attribute = node.Attributes["GalderaTagName"];
            // A missing tag name becomes an empty string, not null, and Serialize then leaves the
            // attribute out.
            GalderaTagName = attribute != null ? attribute.InnerText : "";
            // Only a direct child element named Comment is read.
            XmlNode childNode = node.SelectSingleNode("Comment");
            if (childNode != null)
                Comment = childNode.InnerText;

        }

        /// <summary>
        /// Each new instance gets a fresh GUID string as its Id; Name, tag name and comment stay
        /// null.
        /// </summary>
        protected ObjectImplementation()
        {
            Id = Guid.NewGuid().ToString();
        }

	    public string GalderaTagName
	    {
	        get { return galderaTagName; }
	        set { galderaTagName = value; }
	    }

	    public DefinitionType DefinitionType
        {
            get { return _DefinitionType; }
            set { _DefinitionType = value; }
        }

	    public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

	    public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }

	    public BusinessImplementationType BusinessImplementationType
	    {
	        get { return implementationType; }
	        set { implementationType = value; }
	    }

	    /// <summary>
	    /// Adds to parentNode itself rather than creating a child element, and returns that same
	    /// node. Id is always written; the tag name and comment are written only when non-empty.
	    /// </summary>
	    public XmlNode Serialize(XmlNode parentNode)
        {
            XmlAttribute idAttribute = parentNode.OwnerDocument.CreateAttribute("Id");
            idAttribute.InnerText = Id;
            parentNode.Attributes.Append(idAttribute);

            if (!String.IsNullOrEmpty(GalderaTagName))
            {
                XmlAttribute tagNameAttribute = parentNode.OwnerDocument.CreateAttribute("GalderaTagName");
                tagNameAttribute.InnerText = GalderaTagName;
                parentNode.Attributes.Append(tagNameAttribute);
            }

            if (Comment != null && !Comment.Equals(""))
            {
                XmlNode node = parentNode.OwnerDocument.CreateElement("Comment");
                node.InnerText = Comment;
                parentNode.AppendChild(node);
            }
            return parentNode;
        }

        public String ToXmlString()
        {
            throw new NotImplementedException();
        }

        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, String dorverenNamespace, IBusinessAreaImplementation businessArea, String extraInfo, Int32 number, Boolean createOriginal)
        {
            throw new NotImplementedException();
        }

        public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
        {
            throw new NotImplementedException();
        }
    }
}
