/*
 * Represents a demo set of business objects by linking a set definition to the single business
 * object implementation that every record of the set is built from. The XML constructor resolves
 * the set definition through the business area, then finds the business object implementation
 * named by that definition. ToSoapNode repeats that implementation to produce a configurable
 * number of records. FromSoapNode hands the parsing of a response back to the same implementation
 * inside a rec wrapper, and Serialize writes only the reference ids.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Resolvers;

using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Demo
{
    public class BusinessObjectSetImplementationDemo : ObjectImplementation, IBusinessObjectSetImplementation
    {
        private IBusinessObjectImplementation referenceBusinessObjectImplementation;
        private string referenceBusinessObjectImplementationId;

        private IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition;
        private string referenceBusinessObjectSetDefinitionId;

        public BusinessObjectSetImplementationDemo()
            : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        public BusinessObjectSetImplementationDemo(string referencedBusinessObjectSetImplementationId)
            : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        /// <summary>
        /// Name and Id come from the definition. The linked business object implementation is not
        /// set here and stays null until assigned through ReferenceBusinessObjectImplementation.
        /// </summary>
        public BusinessObjectSetImplementationDemo(IBusinessObjectSetDefinition definition)
            : base()
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceBusinessObjectSetDefinitionId = definition.Id;
            ReferenceBusinessObjectSetDefinition = definition;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        public BusinessObjectSetImplementationDemo(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging)
            : base(node)
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;

            XmlAttribute attribute = node.Attributes["ReferenceBusinessObjectSetDefinition"];
            if (attribute != null)
            {
                this.referenceBusinessObjectSetDefinitionId = attribute.InnerText;
            }

            // When an area is given, the set definition must resolve, because its Name and
            // ReferenceBusinessObjectDefinitionId are read. The business object implementation is
            // then looked up in the same area by that id, and its Id is read whenever logging is
            // on.
            if (businessArea != null)
            {
                ReferenceBusinessObjectSetDefinition = businessArea.ReferenceBusinessAreaDefinition.GetBusinessObjectSetDefinition(ReferenceBusinessObjectSetDefinitionId);
                if (logging != null) logging.AppendToLogFile("\t\tBusinessObjectSetImplementation:" + ReferenceBusinessObjectSetDefinition.Name);
                if (logging != null) logging.AppendToLogFile("\t\t\tReferenceBusinessObjectSetDefinitionId:" + ReferenceBusinessObjectSetDefinitionId);

                referenceBusinessObjectImplementation = businessArea.GetBusinessObjectImplementation(referenceBusinessObjectSetDefinition.ReferenceBusinessObjectDefinitionId);
                if (logging != null) logging.AppendToLogFile("\t\t\treferenceBusinessObjectImplementation:" + referenceBusinessObjectImplementation.Id);
            }

            // This fallback reads the definition without a null check, so a node lacking Name or
            // Id needs a resolved definition.
            if (Name == null || Name.Equals(""))
            {
                Name = ReferenceBusinessObjectSetDefinition.Name;
            }
            if (Id == null || Id.Equals(""))
            {
                Id = ReferenceBusinessObjectSetDefinition.Id;
            }

            _ParentBusinessArea = businessArea;
        }

        /// <summary>
        /// Writes both reference ids as attributes next to the base data; the linked definition and
        /// implementation objects themselves are not written.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode newNode = parentNode.OwnerDocument.CreateElement("BusinessObjectSetImplementation");
            parentNode.AppendChild(newNode);

            base.Serialize(newNode);

            XmlAttribute xa = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
            xa.InnerText = ReferenceBusinessObjectSetDefinitionId;
            newNode.Attributes.Append(xa);

            xa = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectImplementation");
            xa.InnerText = ReferenceBusinessObjectImplementationId;
            newNode.Attributes.Append(xa);

            return newNode;
        }

        public string ReferenceBusinessObjectSetDefinitionId
        {
            get { return referenceBusinessObjectSetDefinitionId; }
            set { referenceBusinessObjectSetDefinitionId = value; }
        }

        public IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition
        {
            get { return referenceBusinessObjectSetDefinition; }
            set { referenceBusinessObjectSetDefinition = value; }
        }

        public IBusinessObjectImplementation ReferenceBusinessObjectImplementation
        {
            get { return referenceBusinessObjectImplementation; }
            set { referenceBusinessObjectImplementation = value; }
        }

        public string ReferenceBusinessObjectImplementationId
        {
            get { return referenceBusinessObjectImplementationId; }
            set { referenceBusinessObjectImplementationId = value; }
        }


        private IBusinessAreaImplementation _ParentBusinessArea;
        public IBusinessAreaImplementation ParentBusinessArea { get { return _ParentBusinessArea; } set { _ParentBusinessArea = value; } }

        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string inforNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
        {
            XmlNode newNode;
            if (String.IsNullOrEmpty(extraInfo))
            {
                newNode = document.CreateNode(XmlNodeType.Element, Name, inforNamespace);
            }
            else
            {
                newNode = document.CreateNode(XmlNodeType.Element, extraInfo, inforNamespace);
            }

            // The record count defaults to 10 and can be overridden by the application-level
            // DemoObjectSetSize value. That value must be a string holding an integer, or
            // int.Parse throws. HttpContext.Current must be available, so this runs only inside a
            // web request.
            int maxZZZ = 10;
            if (HttpContext.Current.Application["DemoObjectSetSize"] != null)
            {
                maxZZZ = int.Parse((string)HttpContext.Current.Application["DemoObjectSetSize"]);
            }

            // Each record is the same business object implementation rendered again with
            // BusinessObjectId b + 1. With DemoObjectSetSize "3" the element gets three children
            // numbered 1, 2 and 3; a size of 0 or less leaves it empty. The incoming number is not
            // passed on.
            for (int b = 0; b < maxZZZ; b++)
            {
                newNode.AppendChild(((BusinessObjectImplementationDemo)referenceBusinessObjectImplementation).ToSoapNode(document, null, inforNamespace, businessArea, null, b + 1, createOriginal));
            }

            return newNode;
        }

        /// <summary>
        /// Wraps the business object's parse result in a rec element with no namespace.
        /// ReferenceBusinessObjectImplementation must be set before this is called.
        /// </summary>
        public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
        {
            XmlNode newNode = document.CreateNode(XmlNodeType.Element, "rec", "");

            // Soap response without new BusinessObjectId node
            newNode.AppendChild(ReferenceBusinessObjectImplementation.FromSoapNode(document, valueNode, businessArea));
            return newNode;
        }
    }
}
