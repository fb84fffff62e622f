/*
 * Builds demo implementations of composition elements, either straight from a definition or from
 * an ElementImplementation XML node whose ReferenceElementDefinition id is looked up in the owning
 * composition's definition. Serialize writes the node back with that id. ToSoapNode produces
 * sample SOAP data. For an element typed as a business object, set or composition, it fetches that
 * demo implementation from the business area by the referenced definition id and delegates to it,
 * passing the element's Name in the extraInfo position. Any other element gets a primitive value
 * from XmlUtilities.
 */
using System;
using System.Xml;
using dortezo.runtime;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;

namespace dortezo.model.implementations.imp.Demo
{
    /// <summary>
    /// Demo element of a composition: writes a sample value for a primitive element, and hands a
    /// business object, set or composition element to that implementation.
    /// </summary>
    public class ElementImplementationDemo : ObjectImplementation, IElementImplementation
    {
        /// <summary>
        /// The resolved definition. ToSoapNode and the Name/Id fallback of the XML constructor both
        /// read it, so it must be set before either runs.
        /// </summary>
        private IElementDefinition referenceElementDefinition;
        /// <summary>
        /// The id as written in the model XML. Serialize writes this string, not the resolved
        /// definition, so the saved attribute keeps whatever id was read.
        /// </summary>
        private string referenceElementDefinitionId;

        /// <summary>
        /// Name, Id and the reference id all come from the definition, so the element and its
        /// definition share one Id.
        /// </summary>
        public ElementImplementationDemo(IElementDefinition definition)
            : base()
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceElementDefinitionId = definition.Id;
            ReferenceElementDefinition = definition;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        /// <summary>
        /// Reads an ElementImplementation element; the definition is resolved through the
        /// composition before Name and Id fall back to it.
        /// </summary>
        public ElementImplementationDemo(XmlNode node, ICompositionImplementation composition, IBusinessAreaImplementation businessArea, Logging logging)
            : base(node)
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;

            // The attribute is optional; when it is absent the reference id stays null.
            XmlAttribute attribute = node.Attributes["ReferenceElementDefinition"];
            if (attribute != null)
            {
                ReferenceElementDefinitionId = attribute.InnerText;
            }

            // Without a composition, nothing is resolved or logged here.
            if (composition != null)
            {
                ReferenceElementDefinition = composition.ReferenceCompositionDefinition.GetElementDefinition(ReferenceElementDefinitionId);
                if (logging != null) logging.AppendToLogFile("\t\t\t\tElementImplementation:" + ReferenceElementDefinition.Name);
                if (logging != null) logging.AppendToLogFile("\t\t\t\t\tReferenceElementDefinitionId:" + ReferenceElementDefinitionId);
            }

            // Name and Id read by base(node) win. Only when they are empty do they fall back to
            // the definition's, which must be resolved by now.
            if (String.IsNullOrEmpty(Name))
            {
                Name = ReferenceElementDefinition.Name;
            }
            if (String.IsNullOrEmpty(Id))
            {
                Id = ReferenceElementDefinition.Id;
            }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            // The element is created in parentNode's document and attached first. base.Serialize
            // then writes the common attributes onto it, and the reference attribute is added
            // after them.
            XmlNode newNode = parentNode.OwnerDocument.CreateElement("ElementImplementation");
            parentNode.AppendChild(newNode);

            base.Serialize(newNode);

            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceElementDefinition");
            attribute.InnerText = ReferenceElementDefinitionId;
            newNode.Attributes.Append(attribute);

            return newNode;
        }

        public string ReferenceElementDefinitionId
        {
            get { return referenceElementDefinitionId; }
            set { referenceElementDefinitionId = value; }
        }

        public IElementDefinition ReferenceElementDefinition
        {
            get { return referenceElementDefinition; }
            set { referenceElementDefinition = value; }
        }

        /// <summary>
        /// Writes the element under its Name: the demo value of a primitive, or the demo record of
        /// the referenced business object, set or composition of businessArea.
        /// </summary>
        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string inforNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
        {
            // The element type picks the path. For object, set or composition, the casts require
            // the business area to hold Demo implementations under the referenced id. The nested
            // call receives null for valueNode.
            switch (ReferenceElementDefinition.ElementType)
            {
                case ElementType.BusinessObject:
                    return ((BusinessObjectImplementationDemo)businessArea.GetBusinessObjectImplementation(ReferenceElementDefinition.ReferenceBusinessObjectDefinitionId)).ToSoapNode(document, null, inforNamespace, businessArea, Name, number, createOriginal);
                case ElementType.BusinessObjectSet:
                    return ((BusinessObjectSetImplementationDemo)businessArea.GetBusinessObjectSetImplementation(ReferenceElementDefinition.ReferenceBusinessObjectSetDefinitionId)).ToSoapNode(document, null, inforNamespace, businessArea, Name, number, createOriginal);
                case ElementType.Composition:
                    return ((CompositionImplementationDemo)businessArea.GetCompositionImplementation(ReferenceElementDefinition.ReferenceCompositionDefinitionId)).ToSoapNode(document, null, inforNamespace, businessArea, Name, number, createOriginal);
            }
            // Every other element type gets a generated value of its primitive type for record
            // number, with extraInfo passed through.
            return XmlUtilities.CreatePrimitiveTypeData(document, ReferenceElementDefinition.PrimitiveType, Name, inforNamespace, extraInfo, number);
        }
    }
}
