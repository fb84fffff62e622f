/*
 * Links a method's return type definition to the business object, set or composition
 * implementations of a business area in demo mode. When built from a definition, the caller fills
 * the references afterwards. When built from a ReturnImplementation element, the definition is
 * looked up through the owning method and the three references are resolved from that definition's
 * ids. Serialize writes the ReferenceReturnDefinition attribute that the XML constructor reads,
 * plus the Id of each reference that is set.
 */
using System;
using dortezo.model.interfaces.imp;
using System.Xml;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Demo {
    public class ReturnTypeImplementationDemo : ObjectImplementation, IReturnTypeImplementation {

        /// <summary>
        /// Each reference stays null until it is assigned or resolved, and Serialize writes an
        /// attribute only for the ones that are set.
        /// </summary>
        private IBusinessObjectImplementation referenceBusinessObjectImplementation;
        private IBusinessObjectSetImplementation referenceBusinessObjectSetImplementation;
        private ICompositionImplementation referenceCompositionImplementation;

        private IReturnTypeDefinition referenceReturnTypeDefinition;
        private String referenceReturnTypeDefinitionId;

        public ReturnTypeImplementationDemo() {

            this.BusinessImplementationType = BusinessImplementationType.Demo;

        }

        /// <summary>
        /// Stores the argument as the definition Id only; the definition object stays null until
        /// ReferenceReturnTypeDefinition is set.
        /// </summary>
        public ReturnTypeImplementationDemo(String referencedReturnTypeImplementationId) {

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.ReferenceReturnTypeDefinitionId = referencedReturnTypeImplementationId;

        }

        /// <summary>
        /// Copies Name and Id from the definition, so Id also equals
        /// ReferenceReturnTypeDefinitionId. No references are resolved here.
        /// </summary>
        public ReturnTypeImplementationDemo(IReturnTypeDefinition definition) {
            this.Name = definition.Name;
            this.Id = definition.Id;
            this.BusinessImplementationType = BusinessImplementationType.Demo;

            this.ReferenceReturnTypeDefinitionId = definition.Id;
            this.referenceReturnTypeDefinition = definition;

        }

        public ReturnTypeImplementationDemo(XmlNode node, IMethodImplementation method,
			IBusinessAreaImplementation businessArea, Logging logging) : base(node) {

				this.BusinessImplementationType = BusinessImplementationType.Demo;
				// A missing ReferenceReturnDefinition attribute leaves the Id null, and the lookup
				// below is then made with null.
				XmlAttribute attribute = node.Attributes["ReferenceReturnDefinition"];

				if ( attribute != null ) {
					this.ReferenceReturnTypeDefinitionId = attribute.InnerText;
				}

				// The method's definition must already be resolved, which MethodImplementationDemo
				// does before building this object. When either the method or its definition is
				// null, the definition stays null and everything below is skipped. A message is
				// logged only when a definition is found.
				if ( method != null && method.ReferenceMethodDefinition != null ) {

					this.ReferenceReturnTypeDefinition = method.ReferenceMethodDefinition.
						GetReturnTypeDefinition(this.ReferenceReturnTypeDefinitionId);

					if ( logging != null && this.ReferenceReturnTypeDefinition != null ) {
						logging.AppendToLogFile(
							"\t\t\t\tReturnImplementation:"
							+ this.ReferenceReturnTypeDefinition.Id);
					}
				}

				// Name and Id from base(node) are kept when non-empty; the definition only fills
				// in blanks.
				if ( this.ReferenceReturnTypeDefinition != null ) {
					if ( this.Name == null || this.Name.Equals("") ) {
						this.Name = this.ReferenceReturnTypeDefinition.Name;
 				   }

					if ( this.Id == null || this.Id.Equals("") ) {
						this.Id = this.ReferenceReturnTypeDefinition.Id;
					}

					// The references come from the definition's ids, not from the
					// ReferenceCompositionImplementation and similar attributes that Serialize
					// writes. businessArea must be non-null whenever a definition was found.
					this.ReferenceCompositionImplementation = businessArea.
						GetCompositionImplementation(this.ReferenceReturnTypeDefinition.ReferenceCompositionDefinitionId);

					this.ReferenceBusinessObjectImplementation = businessArea.
						GetBusinessObjectImplementation(this.ReferenceReturnTypeDefinition.ReferenceBusinessObjectDefinitionId);

					this.ReferenceBusinessObjectSetImplementation = businessArea.
						GetBusinessObjectSetImplementation(this.ReferenceReturnTypeDefinition.ReferenceBusinessObjectSetDefinitionId);
       
				}

		}//End Demo Constructor

        public String ReferenceReturnTypeDefinitionId {
            get {
                return this.referenceReturnTypeDefinitionId;
            }
            set {
                this.referenceReturnTypeDefinitionId = value;
            }
        }

        public IReturnTypeDefinition ReferenceReturnTypeDefinition {
            get {
                return this.referenceReturnTypeDefinition;
            }
            set {
                this.referenceReturnTypeDefinition = value;
            }
        }

        public IBusinessObjectImplementation ReferenceBusinessObjectImplementation {
            get {
                return this.referenceBusinessObjectImplementation;
            }
            set {
                this.referenceBusinessObjectImplementation = value;
            }
        }

        public IBusinessObjectSetImplementation ReferenceBusinessObjectSetImplementation {
            get {
                return this.referenceBusinessObjectSetImplementation;
            }
            set {
                this.referenceBusinessObjectSetImplementation = value;
            }
        }

        public ICompositionImplementation ReferenceCompositionImplementation {
            get {
                return this.referenceCompositionImplementation;
            }
            set {
                this.referenceCompositionImplementation = value;
            }
        }

        /// <summary>
        /// The node is appended to the parent before base.Serialize fills it. The three reference
        /// attributes are optional and each holds an implementation Id.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode) {
            XmlNode serializeNode = parentNode.OwnerDocument.CreateElement("ReturnImplementation");
            parentNode.AppendChild(serializeNode);
            base.Serialize(serializeNode);
                     
            //All class attributes are serialized at this point.
            XmlAttribute referenceReturnTypeDefinitionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceReturnDefinition");
            referenceReturnTypeDefinitionAttribute.InnerText = this.ReferenceReturnTypeDefinitionId;
            serializeNode.Attributes.Append(referenceReturnTypeDefinitionAttribute);

            if ( this.referenceCompositionImplementation != null ) {
                XmlAttribute referenceCompositionImplementationAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionImplementation");
                referenceCompositionImplementationAttribute.InnerText = this.ReferenceCompositionImplementation.Id;
                serializeNode.Attributes.Append(referenceCompositionImplementationAttribute);
            }

            if ( this.ReferenceBusinessObjectImplementation != null ) {
                XmlAttribute referenceBusinessObjectImplementationAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectImplementation");
                referenceBusinessObjectImplementationAttribute.InnerText = this.ReferenceBusinessObjectImplementation.Id;
                serializeNode.Attributes.Append(referenceBusinessObjectImplementationAttribute);
            }

            if ( this.ReferenceBusinessObjectSetImplementation != null ) {
                XmlAttribute referenceBusinessObjectSetImplementationAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetImplementation");
                referenceBusinessObjectSetImplementationAttribute.InnerText = this.ReferenceBusinessObjectSetImplementation.Id;
                serializeNode.Attributes.Append(referenceBusinessObjectSetImplementationAttribute);
            }

            //End to node creation.

            return serializeNode;
        }
    }
}
