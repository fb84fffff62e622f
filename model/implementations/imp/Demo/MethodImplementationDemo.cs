/*
 * Models one business-area method in demo mode: it ties an IMethodDefinition to its argument and
 * return-type implementations and builds canned responses instead of running real logic. An
 * instance is built empty, from a definition, or from a MethodImplementation XML element.
 * Serialize writes the same element and child names that the XML constructor and
 * ParseArgumentImplementations read back. Execute and ExecuteXml both need
 * referenceMethodDefinition with a return type definition. For object, set or composition returns
 * they also need a returnType whose matching reference is a Demo class. Execute caches each
 * response by business area name and method name through DemoData.
 */
using System;
using System.Collections.Generic;
using dortezo.model.interfaces.imp;
using System.Xml;
using dortezo.runtime;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;

namespace dortezo.model.implementations.imp.Demo {
    public class MethodImplementationDemo : ObjectImplementation, IMethodImplementation {

        /// <summary>
        /// Keyed by each argument implementation's Id. The constructors replace the null start
        /// value with an empty dictionary, and AddArgumentImplementation also creates one if
        /// Arguments was later set to null.
        /// </summary>
        private Dictionary<String, IArgumentImplementation> arguments = null;
        private String methodName;
        /// <summary>
        /// Exposed as BusinessArea. The definition and XML constructors both set it, while
        /// _ParentBusinessArea is set only by the XML constructor and the ParentBusinessArea
        /// setter.
        /// </summary>
        private IBusinessAreaImplementation ownerBusinessArea;
        private String referenceBusinessObjectDefinition;
        private String referenceBusinessObjectSetDefinition;
        private String referenceCompositionDefinition;
        /// <summary>
        /// The resolved definition and its Id are kept apart. Serialize writes the Id, while
        /// Execute, ExecuteXml and the return-type XML constructor read the object.
        /// </summary>
        private IMethodDefinition referenceMethodDefinition;
        private String referenceMethodDefinitionId;
        private IReturnTypeImplementation returnType = null;
        private IBusinessAreaImplementation _ParentBusinessArea;

        /// <summary>
        /// Starts with an empty argument set and no definition. ReferenceMethodDefinition and
        /// ReturnType must be assigned before Execute or ExecuteXml is called.
        /// </summary>
        public MethodImplementationDemo() {

            this.Arguments = new Dictionary<string, IArgumentImplementation>();
            this.BusinessImplementationType = BusinessImplementationType.Demo;

        }

        public MethodImplementationDemo(String referencedMethodImplementationId) {

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.Arguments = new Dictionary<string, IArgumentImplementation>();

        }

        /// <summary>
        /// Mirrors a definition: Name and Id are copied from it, so the implementation's Id equals
        /// ReferenceMethodDefinitionId, and one ArgumentImplementationDemo is added per definition
        /// argument.
        /// </summary>
        public MethodImplementationDemo(IMethodDefinition definition, IBusinessAreaImplementation businessArea) {
            this.ownerBusinessArea = businessArea;
            this.Name = definition.Name;
            this.Id = definition.Id;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.ReferenceMethodDefinitionId = definition.Id;
            this.referenceMethodDefinition = definition;
            this.Arguments = new Dictionary<string, IArgumentImplementation>();

            // Each argument goes through AddArgumentImplementation, so two implementations with
            // the same Id make Dictionary.Add throw ArgumentException.
            if ( definition.HasArguments() ) {
                foreach ( KeyValuePair<String, IArgumentDefinition> pair in definition.Arguments ) {
                    this.AddArgumentImplementation(pair.Value);
                }
            }

            if ( definition.ReturnType != null ) {
                // Checks ReturnType but passes ReturnTypeDefinition; the business object, set or
                // composition implementation is resolved in the area, as loading from XML does.
                IReturnTypeImplementation returnTypeImplementation = this.SetReturnTypeImplementation(definition.ReturnTypeDefinition);
                IReturnTypeDefinition returnTypeDefinition = definition.ReturnTypeDefinition;
                // The ?. operator passes a null id when the definition lacks that kind of
                // reference, so all three lookups run whether or not they apply.
                returnTypeImplementation.ReferenceBusinessObjectImplementation = businessArea.GetBusinessObjectImplementation(returnTypeDefinition.ReferenceBusinessObjectDefinition?.Id);
                returnTypeImplementation.ReferenceBusinessObjectSetImplementation = businessArea.GetBusinessObjectSetImplementation(returnTypeDefinition.ReferenceBusinessObjectSetDefinition?.Id);
                returnTypeImplementation.ReferenceCompositionImplementation = businessArea.GetCompositionImplementation(returnTypeDefinition.ReferenceCompositionDefinition?.Id);
            }

        }

        /// <summary>
        /// Any Name or Id already set by base(node) is kept; the definition's values fill them only
        /// when they are null or empty.
        /// </summary>
        public MethodImplementationDemo(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging) : base(node) {

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.ownerBusinessArea = businessArea;
            // Without a ReferenceMethodDefinition attribute the Id stays null, and the lookup
            // below is made with null.
            XmlAttribute attribute = node.Attributes["ReferenceMethodDefinition"];
            this.Arguments = new Dictionary<string, IArgumentImplementation>();
            
            if ( attribute != null ) {
                this.ReferenceMethodDefinitionId = attribute.InnerText;

            }

            // With a null business area the definition is never resolved. That skips argument
            // parsing and the Name and Id fallback below, and ReturnTypeImplementationDemo then
            // cannot resolve its own definition either.
            if ( businessArea != null ) {

            	this.ReferenceMethodDefinition = businessArea.
					ReferenceBusinessAreaDefinition.GetMethodDefinition(this.ReferenceMethodDefinitionId);

                // Logging is optional; a null logger only silences these messages.
                if ( this.ReferenceMethodDefinition != null ) {
                    if ( logging != null ) {
						logging.AppendToLogFile("\t\tMethodImplementation:"
							+ this.ReferenceMethodDefinition.Name);
                    }

                    if ( logging != null ) {
						logging.AppendToLogFile("\t\t\tReferenceMethodDefinitionId:"
							+ this.ReferenceMethodDefinitionId);
                    }

                } else {
                    if ( logging != null ) {
						logging.AppendToLogFile("\t\t No Method implementation Found");
                    }
                }
            }

            attribute = node.Attributes["MethodName"];

            if ( attribute != null ) {
                this.MethodName = attribute.InnerText;

            }

            if ( this.ReferenceMethodDefinition != null ) {
                if ( this.Name == null || this.Name.Equals("") ) {
                    this.Name = this.ReferenceMethodDefinition.Name;
                }
                
                if ( this.Id == null || this.Id.Equals("") ) {
                    this.Id = this.ReferenceMethodDefinition.Id;
                }

                // Arguments are parsed only once the definition is resolved. A found
                // ArgumentImplementations element replaces the empty dictionary created above.
                this.ParseArgumentImplementations(node, businessArea, logging);

            }
            this._ParentBusinessArea = businessArea;
            // Parsed whether or not the definition was found. The return implementation reads
            // ReferenceMethodDefinition through the method passed as this, so that property has to
            // be set before this point.
            XmlNode returnImplementationNode = node.SelectSingleNode("ReturnImplementation");

            if ( returnImplementationNode != null ) {
                IReturnTypeImplementation returnTypeImplementation = new ReturnTypeImplementationDemo(returnImplementationNode, this,
					businessArea, logging);

                this.ReturnType = returnTypeImplementation;
            }
        }

        public String MethodName {
            get {
                return this.methodName;
            }
            set {
                this.methodName = value;
            }
        }

        public IBusinessAreaImplementation BusinessArea {
            get {
                return this.ownerBusinessArea;
            }
            set {
                this.ownerBusinessArea = value;
            }
        }

        /// <summary>
        /// Writes a ReferenceMethodDefinition attribute, an ArgumentImplementations child only when
        /// HasArguments is true, and the ReturnImplementation element that ReturnType.Serialize
        /// adds. These are the names the XML constructor looks for.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode) {
            XmlNode serializeNode = parentNode.OwnerDocument.CreateElement("MethodImplementation");
            // The node is attached to the parent before base.Serialize fills it, and the method
            // returns this new child, not the parent.
            parentNode.AppendChild(serializeNode);
            base.Serialize(serializeNode);
                     
            //All class attributes are serialized at this point.

            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceMethodDefinition");
            attribute.InnerText = this.ReferenceMethodDefinitionId;
            serializeNode.Attributes.Append(attribute);

            if ( this.HasArguments() ) {
                //Only needed if this node contains node.
                XmlNode argumentsNode = parentNode.OwnerDocument.CreateElement("ArgumentImplementations");
                serializeNode.AppendChild(argumentsNode);
                foreach ( KeyValuePair<String, IArgumentImplementation> pair in this.Arguments ) {
                    pair.Value.Serialize(argumentsNode);
                }
            }

            if ( this.ReturnType != null ) {
                this.ReturnType.Serialize(serializeNode);
            }//End to node creation.

            return serializeNode;
        }

        public String ReferenceBusinessObjectDefinition {
            get {
                return this.referenceBusinessObjectDefinition;
            }
            set {
                this.referenceBusinessObjectDefinition = value;
            }
        }

        public String ReferenceBusinessObjectSetDefinition {
            get {
                return this.referenceBusinessObjectSetDefinition;
            }
            set {
                this.referenceBusinessObjectSetDefinition = value;
            }
        }

        public String ReferenceCompositionDefinition {
            get {
                return this.referenceCompositionDefinition;
            }
            set {
                this.referenceCompositionDefinition = value;
            }
        }

        /// <summary>
        /// Set directly by the XML constructor or through SetReturnTypeImplementation. For
        /// non-primitive returns, Execute and ExecuteXml take the reference implementations from
        /// it.
        /// </summary>
        public IReturnTypeImplementation ReturnType {
            get {
                return this.returnType;
            }
            set {
                this.returnType = value;
            }
        }

        public Dictionary<String, IArgumentImplementation> Arguments {
            get {
                return this.arguments;
            }
            set {
                this.arguments = value;
            }
        }

        /// <summary>
        /// False for both a null and an empty dictionary, so callers need not null-check Arguments
        /// first.
        /// </summary>
        public Boolean HasArguments() {
            return this.arguments != null && this.arguments.Count > 0;
        }

		/// <summary>
		/// Creates the dictionary on demand, then keys the new implementation by its own Id. Adding
		/// one whose Id is already present throws ArgumentException.
		/// </summary>
		public IArgumentImplementation AddArgumentImplementation(IArgumentDefinition definition) {
            if ( this.arguments == null ) {
                this.arguments = new Dictionary<string, IArgumentImplementation>();
            }

            IArgumentImplementation implementation = null;
			implementation = new ArgumentImplementationDemo(definition);

            this.Arguments.Add(implementation.Id, implementation);

            return implementation;
        }

        public void RenameArgumentImplementation(String id, String newName) {
            throw new NotImplementedException();
        }

        public void RemoveArgumentImplementation(String id) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces any existing return type. The new instance has no business object, set or
        /// composition references, so callers such as the definition constructor fill those in
        /// afterwards.
        /// </summary>
        public IReturnTypeImplementation SetReturnTypeImplementation(IReturnTypeDefinition definition) {
            IReturnTypeImplementation returnTypeImplementation = null;
            returnTypeImplementation = new ReturnTypeImplementationDemo(definition);

            this.returnType = returnTypeImplementation;

            return returnTypeImplementation;
        }

        public String ReferenceMethodDefinitionId {
            get {
                return this.referenceMethodDefinitionId;
            }
            set {
                this.referenceMethodDefinitionId = value;
            }
        }

        public IMethodDefinition ReferenceMethodDefinition {
            get {
                return this.referenceMethodDefinition;
            }
            set {
                this.referenceMethodDefinition = value;
            }
        }

        public IBusinessAreaImplementation ParentBusinessArea {
            get {
                return this._ParentBusinessArea;
            }
            set {
                this._ParentBusinessArea = value;
            }
        }
        
        /// <summary>
        /// Builds a XmlDocument that represents the operation.  for demo it
        /// will create a soap message for return use only.
        /// </summary>
        /// <param name="request">
        /// Xml Version of Request
        /// </param>
        /// <param name="response">
        /// The xml doc object that will contain the response document.
        /// </param>
        /// <param name="businessArea">
        /// Current Business Area
        /// </param>
        /// <param name="contextInfo">
        /// Clients context information
        /// </param>
        public void Execute(XmlDocument request, XmlDocument response, IBusinessAreaImplementation businessArea,
			ContextInfo contextInfo, Logging logging) {

            // When DemoData reports a saved file for this area and method name, that document is
            // copied into response and nothing below runs. Changes to the definition therefore do
            // not show while the file exists.
            DemoData data = new DemoData(businessArea.Name, this.Name);
			
			//Check if the demo file already exists. If so then return that document and not
			//create a new one.
            if ( data.DemoFileExists() ) {
                response.LoadXml(data.GetDemoFile().OuterXml);
                return;
            }

            // The request is read as an envelope whose first child holds the operation element,
            // and that element's namespace and node type are reused for the reply. Response must
            // already have a root element with a first child to act as the body.
            String dorverenNamespace = request.DocumentElement.FirstChild.FirstChild.NamespaceURI;
            String responseNodeName;
			XmlNode bodyNode = response.DocumentElement.FirstChild;
            // For a method named GetOrder the reply element is GetOrderResponse, appended under
            // the body node.
            responseNodeName = this.Name + "Response";
            XmlNode newNode = response.CreateNode(request.DocumentElement.FirstChild.FirstChild
				.NodeType, responseNodeName, dorverenNamespace);

            bodyNode.AppendChild(newNode);

            // Only the first matching case is used, tested in this order: a primitive type other
            // than None, then a business object, a set, and a composition. With none of them the
            // reply element stays empty. A primitive reply uses number 0, so Int gives 0, Bool
            // gives false and String gives GetOrderResponse_0.
            if ( !this.referenceMethodDefinition.
				ReturnTypeDefinition.
				PrimitiveType.Equals(PrimitiveTypes.None) ) {

					newNode.AppendChild(XmlUtilities.CreatePrimitiveTypeData(response, this
						.referenceMethodDefinition.ReturnTypeDefinition.PrimitiveType
						, responseNodeName, dorverenNamespace, "6", 0));

            } else if ( this.referenceMethodDefinition.
				ReturnTypeDefinition.ReferenceBusinessObjectDefinition != null ) {

                // The reference must be a BusinessObjectImplementationDemo, otherwise the cast
                // throws InvalidCastException; the set and composition branches below have the
                // same requirement for their Demo types.
                newNode.AppendChild(((BusinessObjectImplementationDemo)this.returnType.
					ReferenceBusinessObjectImplementation).ToSoapNode(response, null,
					dorverenNamespace, businessArea, null, 0, false));

            } else if ( this.referenceMethodDefinition.
				ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition != null ) {

                newNode.AppendChild(((BusinessObjectSetImplementationDemo)this.returnType.
					ReferenceBusinessObjectSetImplementation).
					ToSoapNode(response, null, dorverenNamespace, businessArea, null, 0, false));

            } else if ( this.referenceMethodDefinition.
				ReturnTypeDefinition.ReferenceCompositionDefinition != null ) {

                newNode.AppendChild(((CompositionImplementationDemo)this.returnType.
					ReferenceCompositionImplementation).
					ToSoapNode(response, null, dorverenNamespace, businessArea, null, 0, false));
            }

            // Saved only after a fresh build, so the next call for the same area and method
            // returns this document from the cache check above.
            data.CreateDemoFile(response);

        }//End Execute.

        public void ExecuteXml(String method, List<String> args, XmlDocument response,
			IBusinessAreaImplementation businessArea, ContextInfo contextInfo, Logging logging) {

                 // Builds an uncached reply using the same branch order as Execute, but with an
                 // empty namespace. A bare Response element is appended directly to response, so
                 // response must have no root yet, because an XmlDocument accepts only one. A
                 // primitive reply here is also named Response, so String gives Response_0.
                 String dorverenNamespace = "";
            String responseNodeName;
            responseNodeName = "Response";
            XmlNode newNode = response.CreateElement(responseNodeName);
            response.AppendChild(newNode);

            if ( !this.referenceMethodDefinition.
				ReturnTypeDefinition.
				PrimitiveType.Equals(PrimitiveTypes.None) ) {

					newNode.AppendChild(XmlUtilities.CreatePrimitiveTypeData(response, this.
						referenceMethodDefinition.ReturnTypeDefinition.PrimitiveType,
						responseNodeName, dorverenNamespace, "6", 0));

            } else if ( this.referenceMethodDefinition.ReturnTypeDefinition.
				ReferenceBusinessObjectDefinition != null ) {

					newNode.AppendChild(((BusinessObjectImplementationDemo)this.returnType.
						ReferenceBusinessObjectImplementation).ToSoapNode(response, null,
						dorverenNamespace, businessArea, null, 0, false));
            } else if ( this.referenceMethodDefinition.ReturnTypeDefinition.
				ReferenceBusinessObjectSetDefinition != null ) {

					newNode.AppendChild(((BusinessObjectSetImplementationDemo)this.returnType.
						ReferenceBusinessObjectSetImplementation).ToSoapNode(response, null,
						dorverenNamespace, businessArea, null, 0, false));
            } else if ( this.referenceMethodDefinition.ReturnTypeDefinition.
				ReferenceCompositionDefinition != null ) {

					newNode.AppendChild(((CompositionImplementationDemo)this.returnType.
						ReferenceCompositionImplementation).ToSoapNode(response, null,
						dorverenNamespace, businessArea, null, 0, false));
            }

        }//End ExecuteXml.

        public void ParseArgumentImplementations(XmlNode node, IBusinessAreaImplementation businessArea,
			Logging logging) {

            // Only the first ArgumentImplementations child is read. When it exists, each of its
            // children becomes an ArgumentImplementationDemo keyed by Id, replacing whatever
            // Arguments held, and a repeated Id throws ArgumentException. Without that element
            // Arguments is left unchanged.
            XmlNode argumentsNode = node.SelectSingleNode("ArgumentImplementations");

            if ( argumentsNode != null ) {
                this.Arguments = new Dictionary<string, IArgumentImplementation>();
                foreach ( XmlNode childNode in argumentsNode.ChildNodes ) {
                    IArgumentImplementation argumentImplementation = new ArgumentImplementationDemo(childNode,
						this, businessArea, logging);

                    this.Arguments.Add(argumentImplementation.Id, argumentImplementation);
                }
            }
        }
    }
}
