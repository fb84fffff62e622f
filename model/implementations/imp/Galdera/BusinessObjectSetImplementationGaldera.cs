/*
 * Maps a set of business objects between a SOAP list element and a Galdera set element, passing
 * each member to one BusinessObjectImplementationGaldera. The settings constructor reads MainTable
 * and the set definition id, resolves the set definition through the business area, then finds the
 * member implementation by that definition's object definition id. Both conversions depend on that
 * link. ToSoapNode numbers the Galdera children so records without ids get positional
 * BusinessObjectIds, and FromSoapNode writes each non-comment SOAP child as a rec element under
 * the set's Galdera tag.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Galdera
{
    public class BusinessObjectSetImplementationGaldera : ObjectImplementation, IBusinessObjectSetImplementation
    {
        /// <summary>
        /// Read from the MainTable attribute and written back by Serialize; the conversions here do
        /// not read it.
        /// </summary>
        private String mainTable;
        /// <summary>
        /// Every member of the set is converted through this implementation. Both conversions cast
        /// it to BusinessObjectImplementationGaldera, so any other implementation type throws
        /// InvalidCastException.
        /// </summary>
        private IBusinessObjectImplementation referenceBusinessObjectImplementation;
        private String referenceBusinessObjectImplementationId;
        private IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition;
        private String referenceBusinessObjectSetDefinitionId;
        IBusinessAreaImplementation _ParentBusinessArea;

        public BusinessObjectSetImplementationGaldera()
            : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
        }

        /// <summary>
        /// The argument is stored as the set definition id. The definition and the member
        /// implementation stay null here.
        /// </summary>
        public BusinessObjectSetImplementationGaldera(String referencedBusinessObjectSetImplementationId)
            : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
            this.ReferenceBusinessObjectSetDefinitionId = referencedBusinessObjectSetImplementationId;
        }

        /// <summary>
        /// Copies name and id from the definition. The member implementation stays null until it is
        /// assigned through ReferenceBusinessObjectImplementation.
        /// </summary>
        public BusinessObjectSetImplementationGaldera(IBusinessObjectSetDefinition definition)
            : base()
        {
            this.Name = definition.Name;
            this.Id = definition.Id;
            this.ReferenceBusinessObjectSetDefinitionId = definition.Id;
            this.ReferenceBusinessObjectSetDefinition = definition;
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
        }

        /// <summary>
        /// Loads from settings XML. A set definition that is not found is logged and leaves the
        /// set without a definition, a name and a business object implementation.
        /// </summary>
        public BusinessObjectSetImplementationGaldera(XmlNode node, IBusinessAreaImplementation businessArea, 
            Logging logging) : base(node)
        {
            this.BusinessImplementationType = BusinessImplementationType.Galdera;

            XmlAttribute xmlAttribute = node.Attributes["MainTable"];
            if (xmlAttribute != null)
            {
                this.MainTable = xmlAttribute.InnerText;
            }

            xmlAttribute = node.Attributes["ReferenceBusinessObjectSetDefinition"];
            if (xmlAttribute != null)
            {
                this.referenceBusinessObjectSetDefinitionId = xmlAttribute.InnerText;
            }

            if (businessArea != null)
            {
                // Gather reference Business Object Set Definition from Parent Business Area by definition id
                this.ReferenceBusinessObjectSetDefinition = businessArea.ReferenceBusinessAreaDefinition?.GetBusinessObjectSetDefinition(this.ReferenceBusinessObjectSetDefinitionId);

                if (logging != null && this.ReferenceBusinessObjectSetDefinition != null)
                {
                    logging.AppendToLogFile("\t\tBusinessObjectSetImplementation:" +
                        this.ReferenceBusinessObjectSetDefinition.Name);
                }
                if (logging != null)
                {
                    logging.AppendToLogFile("\t\t\tReferenceBusinessObjectSetDefinitionId:" +
                        this.ReferenceBusinessObjectSetDefinitionId);
                }

                if (logging != null && this.ReferenceBusinessObjectSetDefinition == null)
                {
                    logging.AppendToLogFile("\tReferenceBusinessObjectSetDefinition with id:" + 
                        this.ReferenceBusinessObjectSetDefinitionId + " could not be found");
                }


                // Gather reference Business Object Implementation from Parent Business Area by definition id
                this.referenceBusinessObjectImplementation = businessArea.GetBusinessObjectImplementation(
                    this.referenceBusinessObjectSetDefinition?.ReferenceBusinessObjectDefinitionId);

                if (logging != null && this.referenceBusinessObjectImplementation != null)
                {
                    logging.AppendToLogFile("\t\t\treferenceBusinessObjectImplementation:" +
                        this.referenceBusinessObjectImplementation.Name);
                }

                if ( logging != null && this.referenceBusinessObjectImplementation == null )
                {
                    logging.AppendToLogFile("\tReferenceBusinessObjectImplementation with id:" +
                        this.referenceBusinessObjectImplementationId + " could not be found");
                }
            }
            // An empty or missing Name or Id falls back to the set definition, but only when the
            // lookup above succeeded.
            if ((this.Name == null || this.Name.Equals("")) && this.ReferenceBusinessObjectSetDefinition != null)
            {
                this.Name = this.ReferenceBusinessObjectSetDefinition.Name;
            }
            if ((this.Id == null || this.Id.Equals("")) && this.ReferenceBusinessObjectSetDefinition != null)
            {
                this.Id = this.ReferenceBusinessObjectSetDefinition.Id;
            }

            this._ParentBusinessArea = businessArea;
        }

        public String MainTable
        {
            get { return mainTable; }
            set { mainTable = value; }
        }

        /// <summary>
        /// Writes three attributes. The settings constructor reads back MainTable and
        /// ReferenceBusinessObjectSetDefinition but not ReferenceBusinessObjectImplementation. The
        /// member implementation is resolved again from the set definition instead.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode objectImplementationNode;

            objectImplementationNode = parentNode.OwnerDocument.CreateElement("BusinessObjectSetImplementation");
            parentNode.AppendChild(objectImplementationNode);

            base.Serialize(objectImplementationNode);

            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("MainTable");
            attribute.InnerText = this.MainTable;
            objectImplementationNode.Attributes.Append(attribute);

            attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
            attribute.InnerText = this.ReferenceBusinessObjectSetDefinitionId;
            objectImplementationNode.Attributes.Append(attribute);

            attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectImplementation");
            attribute.InnerText = this.ReferenceBusinessObjectImplementationId;
            objectImplementationNode.Attributes.Append(attribute);

            return objectImplementationNode;
        }

        public String ReferenceBusinessObjectSetDefinitionId
        {
            get { return this.referenceBusinessObjectSetDefinitionId; }
            set { this.referenceBusinessObjectSetDefinitionId = value; }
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

        public String ReferenceBusinessObjectImplementationId
        {
            get { return this.referenceBusinessObjectImplementationId; }
            set { this.referenceBusinessObjectImplementationId = value; }
        }

        public IBusinessAreaImplementation ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }

        /// <summary>
        /// Emits one SOAP element per child of the Galdera set node, each numbered from 1 in document
        /// order. That number becomes the BusinessObjectId when a record has no id attribute. An
        /// empty or missing set gives an empty element.
        /// </summary>
        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, String inforNamespace, IBusinessAreaImplementation businessArea, 
            String extraInfo, int number, bool createOriginal)
        {
            XmlNode returnNode;

            // extraInfo carries the name of the field that refers to this set, so the SOAP list
            // takes that field's name.
            if ( String.IsNullOrEmpty(extraInfo) )
            {
                returnNode = document.CreateNode(XmlNodeType.Element, this.Name, inforNamespace);
            }
            else
            {
                returnNode = document.CreateNode(XmlNodeType.Element, extraInfo, inforNamespace);
            }

            // A missing or childless set node returns the empty element without needing a member
            // implementation. Only a non-empty set throws when the implementation is absent.
            if (valueNode != null && valueNode.FirstChild != null)
            {
                if (this.referenceBusinessObjectImplementation == null)
                    throw new SoapEngineException("BusinessObject implementation not found for set: " + this.Name);
                XmlNodeList businessObjectNodes = valueNode.ChildNodes;
                // Numbering starts at 1 and follows document order. For example, the third child
                // gets n = 3, which becomes its BusinessObjectId when it has no id attribute.
                int n = 1;
                foreach(XmlNode businessObjectNode in businessObjectNodes)
                {
                    // extraInfo is passed as null, so each member element is named by the member
                    // implementation's Name.
                    returnNode.AppendChild(((BusinessObjectImplementationGaldera)this.referenceBusinessObjectImplementation).ToSoapNode(document, 
                        businessObjectNode, inforNamespace, businessArea, null, n, createOriginal));
                    n++;
                }
            }
            return returnNode;
        }

        public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
        {
            // The returned element is named GalderaTagName. A null value node throws instead of
            // returning it empty.
            XmlNode returnNode = document.CreateNode(XmlNodeType.Element, this.GalderaTagName, "");
            
            if (valueNode != null)
            {
                foreach(XmlNode objectNode in valueNode)
                {
                    // Comment nodes are skipped. Every other child is converted with hasParentSet
                    // true, which makes each member a rec element, and with autoDelta false.
                    if (!objectNode.NodeType.Equals(XmlNodeType.Comment))
                        returnNode.AppendChild(((BusinessObjectImplementationGaldera)this.ReferenceBusinessObjectImplementation).FromSoapNode(document, objectNode, businessArea, true, false));
                }
            }
            else
            {
                throw new SoapEngineException("BusinessObjectSet not found in SOAP Request: " + this.Name);
            }

            return returnNode;
        }
    }
}
