/*
 * Holds the demo implementation of a composition: element implementations keyed by Id, plus a link
 * to the composition definition. It can be built from a definition (one element per definition
 * element) or read from a CompositionImplementation XML node, and Serialize writes the same shape
 * back with an optional ElementImplementations wrapper. ToSoapNode renders every element into a
 * SOAP element named after the composition or the caller's extraInfo, and closes it with fixed
 * demo processing information. The XML constructor resolves the definition, falls back to its Name
 * and Id, records the parent area and then parses the elements.
 */
using System;
using System.Collections.Generic;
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
    public class CompositionImplementationDemo : ObjectImplementation, ICompositionImplementation
    {
        /// <summary>
        /// Keyed by each element implementation's Id. Dictionary.Add throws on a duplicate key, so
        /// every Id must be unique within the composition.
        /// </summary>
        private Dictionary<string, IElementImplementation> elements = null;

        private ICompositionDefinition referenceCompositionDefinition;
        private string referenceCompositionDefinitionId;

        public CompositionImplementationDemo()
            : base()
        {
            elements = new Dictionary<string, IElementImplementation>();
            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        public CompositionImplementationDemo(string referencedCompositionDefinitionId)
            : base()
        {
            elements = new Dictionary<string, IElementImplementation>();
            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        /// <summary>
        /// Copies Name and Id from the definition, so the implementation shares the definition's
        /// Id. It then adds one demo element per element definition, in enumeration order.
        /// </summary>
        public CompositionImplementationDemo(ICompositionDefinition definition)
            : base()
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceCompositionDefinitionId = definition.Id;
            ReferenceCompositionDefinition = definition;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            elements = new Dictionary<string, IElementImplementation>();

            if (definition.HasElementDefinitions())
            {
                foreach (KeyValuePair<string, IElementDefinition> val in definition.Elements)
                {
                    AddElementImplementation(val.Value);
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the business object reader: reference id from the
        /// attribute, definition lookup through the area, Name/Id fallback, parent area, then
        /// elements. The fallback and the logging read the definition without a null check, so it
        /// must resolve when Name or Id is empty or when logging is on.
        /// </summary>
        public CompositionImplementationDemo(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging)
            : base(node)
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;

            XmlAttribute attribute = node.Attributes["ReferenceCompositionDefinition"];
            if (attribute != null)
            {
                this.ReferenceCompositionDefinitionId = attribute.InnerText;
            }

            if (businessArea != null)
            {
                ReferenceCompositionDefinition = businessArea.ReferenceBusinessAreaDefinition.GetCompositionDefinition(ReferenceCompositionDefinitionId);
                if (logging != null) logging.AppendToLogFile("\t\tCompositionImplementation:" + ReferenceCompositionDefinition.Name);
                if (logging != null) logging.AppendToLogFile("\t\t\tReferenceCompositionDefinitionId:" + ReferenceCompositionDefinitionId);
            }

            if (Name == null || Name.Equals(""))
            {
                Name = ReferenceCompositionDefinition.Name;
            }
            if (Id == null || Id.Equals(""))
            {
                Id = ReferenceCompositionDefinition.Id;
            }

            // Assigned before the elements are parsed, so the parent area is already set when each
            // element is constructed with this composition as its owner.
            _ParentBusinessArea = businessArea;
            this.ParseElementImplementations(node, businessArea, logging);
        }

        /// <summary>
        /// The ElementImplementations wrapper is written only when at least one element exists.
        /// Reading a node without it leaves the element dictionary unset by the parser, so an empty
        /// composition reads back with no elements.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode newNode = parentNode.OwnerDocument.CreateElement("CompositionImplementation");
            parentNode.AppendChild(newNode);

            base.Serialize(newNode);

            XmlAttribute referenceBusinessObjectDefinitionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
            referenceBusinessObjectDefinitionAttribute.InnerText = ReferenceCompositionDefinitionId;
            newNode.Attributes.Append(referenceBusinessObjectDefinitionAttribute);

            if (this.HasElements())
            {
                XmlNode tempNode1 = parentNode.OwnerDocument.CreateElement("ElementImplementations");
                newNode.AppendChild(tempNode1);

                foreach (KeyValuePair<string, IElementImplementation> val in elements)
                {
                    val.Value.Serialize(tempNode1);
                }
            }
            return newNode;
        }

        public Dictionary<string, IElementImplementation> Elements
        {
            get { return elements; }
            set { elements = value; }
        }

        /// <summary>
        /// Returns false both for a null dictionary, which the Elements setter allows, and for an
        /// empty one.
        /// </summary>
        public bool HasElements()
        {
            if (elements != null && elements.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recreates the dictionary if it was set to null, then stores a new demo element under
        /// that element's own Id. Throws on a duplicate Id.
        /// </summary>
        public IElementImplementation AddElementImplementation(IElementDefinition definition)
        {
            if (elements == null)
            {
                elements = new Dictionary<string, IElementImplementation>();
            }

            IElementImplementation elementImplementation = null;

            elementImplementation = new ElementImplementationDemo(definition);

            elements.Add(elementImplementation.Id, elementImplementation);
            return elementImplementation;
        }

        private IBusinessAreaImplementation _ParentBusinessArea;
        public IBusinessAreaImplementation ParentBusinessArea { get { return _ParentBusinessArea; } set { _ParentBusinessArea = value; } }

        public string ReferenceCompositionDefinitionId
        {
            get { return referenceCompositionDefinitionId; }
            set { referenceCompositionDefinitionId = value; }
        }

        public ICompositionDefinition ReferenceCompositionDefinition
        {
            get { return referenceCompositionDefinition; }
            set { referenceCompositionDefinition = value; }
        }

        public void RenameElementImplementation(String id, String newName)
        {
            throw new NotImplementedException();
        }

        public void RemoveElementAreaImplementation(String id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Elements are rendered with number 0 and no extraInfo. Unlike a business object record,
        /// the composition itself carries no TypeOfChange or BusinessObjectId node.
        /// </summary>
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

            foreach (KeyValuePair<string, IElementImplementation> item in this.elements)
            {
                // Looks each element up again by its ReferenceElementDefinitionId. The dictionary
                // must therefore hold an entry under that key, or the indexer throws
                // KeyNotFoundException.
                ElementImplementationDemo ei = (ElementImplementationDemo)Elements[item.Value.ReferenceElementDefinitionId];
                newNode.AppendChild(ei.ToSoapNode(document, null, inforNamespace, businessArea, null, 0, createOriginal));
            }


            // ProcessingInformation
            XmlNode tempNode3 = document.CreateNode(XmlNodeType.Element, "ProcessingInformation", inforNamespace);
            newNode.AppendChild(tempNode3);

            // Info
            XmlNode tempNode4 = document.CreateNode(XmlNodeType.Element, "Info", inforNamespace);
            tempNode3.AppendChild(tempNode4);

            // Code
            XmlNode tempNode5 = document.CreateNode(XmlNodeType.Element, "Code", inforNamespace);
            tempNode4.AppendChild(tempNode5);

            // Type
            tempNode5.InnerText = "C1";
            XmlNode tempNode6 = document.CreateNode(XmlNodeType.Element, "Type", inforNamespace);
            tempNode4.AppendChild(tempNode6);

            // Description
            tempNode6.InnerText = "T1";
            XmlNode tempNode7 = document.CreateNode(XmlNodeType.Element, "Description", inforNamespace);
            tempNode4.AppendChild(tempNode7);
            tempNode7.InnerText = "Description A";

            return newNode;
        }

        /// <summary>
        /// Replaces elements only when an ElementImplementations child exists. Each child node
        /// becomes a demo element built with this composition as owner and keyed by its Id, so
        /// repeated Ids in the XML throw.
        /// </summary>
        public void ParseElementImplementations(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging) 
        {
            XmlNode fieldImplementationsNode;
            IElementImplementation ei = null;
            fieldImplementationsNode = node.SelectSingleNode("ElementImplementations");
            if (fieldImplementationsNode != null)
            {
                elements = new Dictionary<string, IElementImplementation>();

                foreach (XmlNode childNode in fieldImplementationsNode.ChildNodes)
                {
                    ei = new ElementImplementationDemo(childNode, this, businessArea, logging);
                    elements.Add(ei.Id, ei);
                }
            }
        }
    }
}
