/*
 * Galdera argument implementations are built from an argument definition, a bare definition id, or
 * an XML node. The XML constructor finds the referenced argument definition through the owning
 * method implementation. At run time FromSoapNode turns one SOAP value node into a Galdera request
 * node. Primitive arguments become PCM nodes filled with converted text. Business object, set and
 * composition arguments are looked up in the business area by definition id and do their own
 * conversion. Serialize writes the reference id and both domain attributes after the base Id, tag
 * name and comment.
 */
using System;
using System.Xml;
using dortezo.model.implementations.def;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Galdera
{
    /// <summary>
    /// Maps one method argument between its SOAP value and the Galdera request format, either as PCM
    /// text for primitives or by handing off to the referenced business object, set or composition
    /// implementation.
    /// </summary>
    public class ArgumentImplementationGaldera : ObjectImplementation, IArgumentImplementation
    {
        private string galderaDomain;
        /// <summary>
        /// Passed to XmlUtilitiesGaldera.ConvertToPCMText when a primitive value is converted under
        /// any tag other than cutBuffer.
        /// </summary>
        private string baseDomain;
        /// <summary>
        /// The definition object and its id are held separately. The id comes from XML or a
        /// constructor. The object is set only when a definition is passed in or the method
        /// implementation can resolve the id, so the id can be set while the object is null.
        /// </summary>
        private IArgumentDefinition referenceArgumentDefinition;
        private string referenceArgumentDefinitionId;
        private IBusinessObjectImplementation referenceBusinessObjectImplementation;
        private IBusinessObjectSetImplementation referenceBusinessObjectSetImplementation;
        private ICompositionImplementation referenceCompositionImplementation;

        /// <summary>
        /// The reference definition stays unset, and FromSoapNode dereferences it, so it must be
        /// assigned before any conversion.
        /// </summary>
        public ArgumentImplementationGaldera()
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
        }

        /// <summary>
        /// The argument is stored as the reference definition id; the definition object itself
        /// stays null.
        /// </summary>
        public ArgumentImplementationGaldera(String referencedArgumentImplementationId)
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
            ReferenceArgumentDefinitionId = referencedArgumentImplementationId;
        }

        /// <summary>
        /// Name and Id are copied from the definition, so this implementation's Id equals both the
        /// definition's Id and the reference id.
        /// </summary>
        public ArgumentImplementationGaldera(IArgumentDefinition definition)
        {
            Name = definition.Name;
            Id = definition.Id;
            BusinessImplementationType = BusinessImplementationType.Galdera;
            ReferenceArgumentDefinitionId = definition.Id;
            referenceArgumentDefinition = definition;
        }

        /// <summary>
        /// base(node) has already set Id and GalderaTagName. The reference id must be read from the
        /// attribute first, because the method lookup below searches by it.
        /// </summary>
        public ArgumentImplementationGaldera(XmlNode node, IMethodImplementation methodImplementation,
            IBusinessAreaImplementation businessArea, Logging logging) : base(node)
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
            XmlAttribute attribute = node.Attributes["ReferenceArgumentDefinition"];
            if (attribute != null)
            {
                ReferenceArgumentDefinitionId = attribute.InnerText;
            }
            if (methodImplementation != null)
            {
                // A miss is only logged, not raised, so construction goes on with a null
                // definition.
                ReferenceArgumentDefinition =
                    methodImplementation.ReferenceMethodDefinition.GetArgumentDefinition(ReferenceArgumentDefinitionId);
                if (logging != null && ReferenceArgumentDefinition != null)
                {
                    logging.AppendToLogFile("\t\t\t\tArgumentImplementation:" + ReferenceArgumentDefinition.Name);
                }
                if (logging != null)
                {
                    logging.AppendToLogFile("\t\t\t\t\tReferenceArgumentDefinitionId:" + ReferenceArgumentDefinitionId);
                }
                if (logging != null && ReferenceArgumentDefinition == null)
                {
                    logging.AppendToLogFile("\tReferenceArgumentDefinition with id:" + ReferenceArgumentDefinitionId +
                                            " could not be found");
                }
            }

            // Falls back to the definition's Name; without a method or a found definition the
            // Name stays empty.
            if ((Name == null || Name.Equals("")) && ReferenceArgumentDefinition != null)
            {
                Name = ReferenceArgumentDefinition.Name;
            }

            // base(node) already read this attribute; when it is absent, the base value, an empty
            // string, is kept.
            attribute = node.Attributes["GalderaTagName"];
            if (attribute != null)
            {
                GalderaTagName = attribute.InnerText;
            }

            // The base constructor took Id from the Id attribute or else from the
            // ReferenceArgumentDefinition attribute, so this branch runs only when that text was
            // empty.
            if (Id == null || Id.Equals(""))
            {
                Id = ReferenceArgumentDefinition.Id;
            }

            // BaseDomain and GalderaDomain stay null when their attributes are absent.
            attribute = node.Attributes["BaseDomain"];
            if (attribute != null)
            {
                BaseDomain = attribute.InnerText;
            }

            attribute = node.Attributes["GalderaDomain"];
            if (attribute != null)
            {
                GalderaDomain = attribute.InnerText;
            }
        }

        public string BaseDomain
        {
            get { return baseDomain; }
            set { baseDomain = value; }
        }

        public string GalderaDomain
        {
            get { return galderaDomain; }
            set { galderaDomain = value; }
        }

        public string ReferenceArgumentDefinitionId
        {
            get { return referenceArgumentDefinitionId; }
            set { referenceArgumentDefinitionId = value; }
        }

        public IArgumentDefinition ReferenceArgumentDefinition
        {
            get { return referenceArgumentDefinition; }
            set { referenceArgumentDefinition = value; }
        }

        public IBusinessObjectImplementation ReferenceBusinessObjectImplementation
        {
            get { return referenceBusinessObjectImplementation; }
            set { referenceBusinessObjectImplementation = value; }
        }

        public IBusinessObjectSetImplementation ReferenceBusinessObjectSetImplementation
        {
            get { return referenceBusinessObjectSetImplementation; }
            set { referenceBusinessObjectSetImplementation = value; }
        }

        public ICompositionImplementation ReferenceCompositionImplementation
        {
            get { return referenceCompositionImplementation; }
            set { referenceCompositionImplementation = value; }
        }

        /// <summary>
        /// BaseDomain and GalderaDomain are always written, even when they are null.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            // The element is appended first so base.Serialize can add Id, GalderaTagName and
            // Comment to it. The ReferenceArgumentDefinition attribute written below is what the
            // XML constructor reads back.
            XmlNode node = parentNode.OwnerDocument.CreateElement("ArgumentImplementation");
            parentNode.AppendChild(node);
            base.Serialize(node);
            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceArgumentDefinition");
            attribute.InnerText = ReferenceArgumentDefinitionId;
            node.Attributes.Append(attribute);
            XmlAttribute baseDomainAttribute = parentNode.OwnerDocument.CreateAttribute("BaseDomain");
            baseDomainAttribute.InnerText = BaseDomain;
            node.Attributes.Append(baseDomainAttribute);
            XmlAttribute galderaDomainAttribute = parentNode.OwnerDocument.CreateAttribute("GalderaDomain");
            galderaDomainAttribute.InnerText = GalderaDomain;
            node.Attributes.Append(galderaDomainAttribute);
            return node;
        }

        /// <summary>
        /// The first matching case picks the conversion: a primitive type other than None, then a
        /// business object, set or composition definition. If none matches, the result is null. A
        /// null value node throws SoapEngineException naming the argument.
        /// </summary>
        public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
        {
            XmlNode retNode = null;
            if (valueNode != null)
            {
                // referenceArgumentDefinition must already be set, either through the XML
                // constructor's lookup or the definition constructor.
                if (!referenceArgumentDefinition.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    // Specific for GALDERA - create a PCMText node	
                    retNode = XmlUtilitiesGaldera.CreatePCMNode(document, GalderaTagName);
                    // For the cutBuffer tag the first child's markup is copied unchanged, so the
                    // value node must have a first child.
                    if (GalderaTagName == "cutBuffer") //allow XML in the cutBuffer
                    {
                        retNode.InnerXml = valueNode.FirstChild.InnerXml;
                    }
                    else
                    {
                        // Any other primitive is converted to PCM text using BaseDomain and the
                        // argument's primitive type.
                        retNode.InnerXml = XmlUtilitiesGaldera.ConvertToPCMText(BaseDomain, valueNode,
                            referenceArgumentDefinition.PrimitiveType);
                    }
                }
                else if (referenceArgumentDefinition.ReferenceBusinessObjectDefinition != null)
                {
                    // The cast assumes the business area holds Galdera implementations; any other
                    // implementation type throws InvalidCastException.
                    BusinessObjectImplementationGaldera referenceBO =
                        (BusinessObjectImplementationGaldera) businessArea.GetBusinessObjectImplementation(
                            referenceArgumentDefinition.ReferenceBusinessObjectDefinitionId);
                    // When the business area has no matching implementation, retNode stays null
                    // and no error is raised.
                    if (referenceBO != null)
                    {
                        retNode = referenceBO.FromSoapNode(document, valueNode, businessArea, false, false);
                    }
                }
                else if (referenceArgumentDefinition.ReferenceBusinessObjectSetDefinition != null)
                {
                    BusinessObjectSetImplementationGaldera referenceBOS =
                        (BusinessObjectSetImplementationGaldera) businessArea.GetBusinessObjectSetImplementation(
                            referenceArgumentDefinition.ReferenceBusinessObjectSetDefinitionId);
                    if (referenceBOS != null)
                    {
                        retNode = referenceBOS.FromSoapNode(document, valueNode, businessArea);
                    }
                }
                else if (referenceArgumentDefinition.ReferenceCompositionDefinition != null)
                {
                    // As in the business object and set branches, a missing composition
                    // implementation leaves the result null.
                    CompositionImplementationGaldera referenceComposition =
                        (CompositionImplementationGaldera) businessArea.GetCompositionImplementation(
                            referenceArgumentDefinition.ReferenceCompositionDefinitionId);
                    if (referenceComposition != null)
                    {
                        retNode = referenceComposition.FromSoapNode(document, valueNode, businessArea);
                    }
                }
            }
            else
            {
                throw new SoapEngineException("Argument not found in PCM Request: " + Name);
            }
            return retNode;
        }
    }
}
