/*
 * Builds demo implementations of business object fields, from a definition or from a
 * FieldImplementation XML node whose ReferenceFieldDefinition id is looked up on the owning
 * business object's definition. A definition that is not found is tolerated while loading: the
 * lookup is null-conditional, the name is logged only when resolved, and Name and Id keep what
 * base(node) read. Serialize writes the reference id back. ToSoapNode emits a sample value of the
 * field's primitive type for a given record number.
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
    /// Demo field: links a business object field to its definition and writes a sample value for
    /// its primitive type.
    /// </summary>
    public class FieldImplementationDemo : ObjectImplementation, IFieldImplementation
    {
        /// <summary>
        /// Null when the definition was not found while loading; ToSoapNode needs it set.
        /// </summary>
        private IFieldDefinition referenceFieldDefinition;
        /// <summary>
        /// The id as read or set. Serialize writes this even when no definition object was
        /// resolved.
        /// </summary>
        private string referenceFieldDefinitionId;
        private IBusinessObjectSetImplementation businessObjectSet;

        /// <summary>
        /// Name, Id and the reference id all take the definition's values, so field and definition
        /// share one Id.
        /// </summary>
        public FieldImplementationDemo(IFieldDefinition definition)
            : base()
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceFieldDefinitionId = definition.Id;
            ReferenceFieldDefinition = definition;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
        }

        /// <summary>
        /// Reads a FieldImplementation element; the definition is resolved through the business
        /// object before Name and Id fall back to it, when it is found.
        /// </summary>
        public FieldImplementationDemo(XmlNode node, IBusinessObjectImplementation businessObject, IBusinessAreaImplementation businessArea, Logging logging)
            : base(node)
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;

            // Optional attribute; without it the reference id stays null.
            XmlAttribute attribute = node.Attributes["ReferenceFieldDefinition"];
            if (attribute != null)
            {
                ReferenceFieldDefinitionId = attribute.InnerText;
            }

            if (businessObject != null)
            {
                // The ?. keeps loading going when the business object has no resolved definition;
                // the field's definition is then null.
                ReferenceFieldDefinition = businessObject.ReferenceBusinessObjectDefinition?.GetFieldDefinition(ReferenceFieldDefinitionId);
                // The name is logged only when the definition resolved, but the id is logged
                // either way, so unresolved ids still show up in the log.
                if (logging != null && ReferenceFieldDefinition != null) logging.AppendToLogFile("\t\t\t\tFieldImplementation:" + ReferenceFieldDefinition.Name);
                if (logging != null) logging.AppendToLogFile("\t\t\t\t\tReferenceFieldDefinitionId:" + ReferenceFieldDefinitionId);
            }

            // Falls back to the definition's Name and Id only when it resolved. Otherwise they
            // keep what base(node) read, possibly empty.
            if (String.IsNullOrEmpty(Name) && ReferenceFieldDefinition != null)
            {
                Name = ReferenceFieldDefinition.Name;
            }
            if (String.IsNullOrEmpty(Id) && ReferenceFieldDefinition != null)
            {
                Id = ReferenceFieldDefinition.Id;
            }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            // Attaches the new node before base.Serialize writes the shared attributes; the
            // reference id is appended last.
            XmlNode newNode = parentNode.OwnerDocument.CreateElement("FieldImplementation");
            parentNode.AppendChild(newNode);

            base.Serialize(newNode);

            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceFieldDefinition");
            attribute.InnerText = ReferenceFieldDefinitionId;
            newNode.Attributes.Append(attribute);

            return newNode;
        }

        public string ReferenceFieldDefinitionId
        {
            get { return referenceFieldDefinitionId; }
            set { referenceFieldDefinitionId = value; }
        }

        public IFieldDefinition ReferenceFieldDefinition
        {
            get { return referenceFieldDefinition; }
            set { referenceFieldDefinition = value; }
        }

        public IBusinessObjectSetImplementation BusinessObjectSet
        {
            get { return businessObjectSet; }
            set { businessObjectSet = value; }
        }

        /// <summary>
        /// Writes the field under its Name with the demo value of its primitive type for record
        /// number.
        /// </summary>
        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string inforNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
        {
            // Only the primitive type, Name, extraInfo and number shape the value;
            // ReferenceFieldDefinition must be resolved.
            return XmlUtilities.CreatePrimitiveTypeData(document, ReferenceFieldDefinition.PrimitiveType, Name, inforNamespace, extraInfo, number);
        }
    }
}
