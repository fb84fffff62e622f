/*
 * Describes one element of a composition: either a primitive value or a reference to a business
 * object, a business object set or another composition. The XML constructor decides the kind from
 * which attribute is present and stores the referenced definition's Id as a string. The matching
 * object properties are assigned from outside. Serialize writes the kind back as a single
 * attribute, but it takes the Id from those resolved objects, not from the stored strings. An
 * element loaded from XML therefore needs its reference object set before it can be serialized
 * again.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using System.Diagnostics.CodeAnalysis;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "referenceBusinessObjectDefinitionId")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "referenceBusinessObjectSetDefinitionId")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "referenceCompositionDefinitionId")]
    public class ElementDefinition : ObjectDefinition, IElementDefinition
    {
        /// <summary>
        /// Outside the XML constructor, this can only be set or read through the explicit
        /// IElementDefinition.ElementType property; otherwise it keeps the enum's default value.
        /// </summary>
        private ElementType elementType;
        private PrimitiveTypes primitiveType;

        /// <summary>
        /// Each reference kind has a pair of fields: the Id string read from XML and the resolved
        /// object used by Serialize. The two members of a pair are never synchronized here.
        /// </summary>
        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        private string referenceBusinessObjectDefinitionId;

        private IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition;
        private string referenceBusinessObjectSetDefinitionId;

        private ICompositionDefinition referenceCompositionDefinition;
        private string referenceCompositionDefinitionId;

        public ElementDefinition()
        {
            // Only Id is set here; DefinitionType and elementType keep their default values.
            this.Id = System.Guid.NewGuid().ToString();
        }

        public ElementDefinition(XmlNode node, Logging logging)
        : base(node)
        {
            if (logging != null)
            {
                logging.AppendToLogFile("\t\t\tElementDefinition:" + Name);
            }
            DefinitionType = DefinitionType.Element;
            // Get Primitive Type
            XmlAttribute xmlAttribute = node.Attributes["PrimitiveType"];
            // When a PrimitiveType attribute is present it decides the kind, and the reference
            // attributes are never read.
            if (xmlAttribute != null)
            {
                elementType = ElementType.PrimitiveType;
                // The text is compared case-sensitively with the enum names, so "Bool" matches and
                // "bool" does not. Text that matches no name leaves elementType as PrimitiveType,
                // with PrimitiveType at its default value.
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.Bool.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.Bool;
                    // Each return only skips the remaining comparisons, because nothing runs after
                    // the if/else.
                    return;
                }
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.DateTime.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.DateTime;
                    return;
                }
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.Double.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.Double;
                    return;
                }
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.String.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.String;
                    return;
                }
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.Text.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.Text;
                    return;
                }
                if (xmlAttribute.InnerText.Equals(PrimitiveTypes.Int.ToString()))
                {
                    PrimitiveType = PrimitiveTypes.Int;
                    return;
                }
            }
            else
            {
                // The reference attributes are tried in a fixed order: business object, then set,
                // then composition. The first one found wins if several are present.
                xmlAttribute = node.Attributes["ReferenceBusinessObjectDefinition"];
                if (xmlAttribute != null)
                {
                    referenceBusinessObjectDefinitionId = xmlAttribute.InnerText;
                    elementType = ElementType.BusinessObject;
                    return;
                }
                xmlAttribute = node.Attributes["ReferenceBusinessObjectSetDefinition"];
                if (xmlAttribute != null)
                {
                    this.referenceBusinessObjectSetDefinitionId = xmlAttribute.InnerText;
                    elementType = ElementType.BusinessObjectSet;
                    return;
                }
                xmlAttribute = node.Attributes["ReferenceCompositionDefinition"];
                if (xmlAttribute != null)
                {
                    referenceCompositionDefinitionId = xmlAttribute.InnerText;
                    // If none of the three attributes exists, no Id is stored and elementType
                    // keeps its default value.
                    elementType = ElementType.Composition;
                }
            }
        }

        public PrimitiveTypes PrimitiveType
        {
            get { return primitiveType; }
            set { primitiveType = value; }
        }

        public string ReferenceBusinessObjectDefinitionId
        {
            get { return referenceBusinessObjectDefinitionId; }
            set { referenceBusinessObjectDefinitionId = value; }
        }

        public string ReferenceBusinessObjectSetDefinitionId
        {
            get { return referenceBusinessObjectSetDefinitionId; }
            set { referenceBusinessObjectSetDefinitionId = value; }
        }

        public string ReferenceCompositionDefinitionId
        {
            get { return referenceCompositionDefinitionId; }
            set { referenceCompositionDefinitionId = value; }
        }

        public IBusinessObjectDefinition ReferenceBusinessObjectDefinition
        {
            get { return referenceBusinessObjectDefinition; }
            set { referenceBusinessObjectDefinition = value; }
        }

        public IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition
        {
            get { return referenceBusinessObjectSetDefinition; }
            set { referenceBusinessObjectSetDefinition = value; }
        }

        public ICompositionDefinition ReferenceCompositionDefinition
        {
            get { return referenceCompositionDefinition; }
            set { referenceCompositionDefinition = value; }
        }

        /// <summary>
        /// Because this is an explicit implementation, callers need an IElementDefinition reference
        /// to see or change the element kind.
        /// </summary>
        ElementType IElementDefinition.ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode elementDefinitionNode = parentNode.OwnerDocument.CreateElement("ElementDefinition");
            parentNode.AppendChild(elementDefinitionNode);

            base.Serialize(elementDefinitionNode);

            // Exactly one kind attribute is written, chosen by elementType. If elementType matches
            // none of the four values, the element carries only what base.Serialize writes.
            if (elementType.Equals(ElementType.PrimitiveType))
            {
                XmlAttribute primitiveType = parentNode.OwnerDocument.CreateAttribute("PrimitiveType");
                primitiveType.InnerText = PrimitiveType.ToString();
                elementDefinitionNode.Attributes.Append(primitiveType);
            }
            else if (elementType.Equals(ElementType.BusinessObject))
            {
                XmlAttribute relatedBusinessObject = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
                // The Id comes from the resolved object, not from
                // referenceBusinessObjectDefinitionId. If that object was never assigned, this
                // throws NullReferenceException.
                relatedBusinessObject.InnerText = this.referenceBusinessObjectDefinition.Id;
                elementDefinitionNode.Attributes.Append(relatedBusinessObject);
            }
            else if (elementType.Equals(ElementType.BusinessObjectSet))
            {
                XmlAttribute relatedBusinessObjectSet = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
                // As above, this needs referenceBusinessObjectSetDefinition to be assigned, and a
                // stored Id string alone is not enough.
                relatedBusinessObjectSet.InnerText = this.referenceBusinessObjectSetDefinition.Id;
                elementDefinitionNode.Attributes.Append(relatedBusinessObjectSet);
            }
            else if (elementType.Equals(ElementType.Composition))
            {
                XmlAttribute relatedCompositions = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
                // This likewise reads the Id from the resolved composition object, so that object
                // must be set before serializing.
                relatedCompositions.InnerText = this.referenceCompositionDefinition.Id;
                elementDefinitionNode.Attributes.Append(relatedCompositions);
            }

            return elementDefinitionNode;
        }
    }
}
