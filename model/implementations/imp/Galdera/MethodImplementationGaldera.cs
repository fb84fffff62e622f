/*
 * Represents one Galdera method implementation. It is built from a method definition, or from an
 * XML node whose ReferenceMethodDefinition attribute is looked up in the business area's
 * definition, and Serialize writes those same attributes and child elements back. Execute turns an
 * incoming SOAP request into a PCM request document: a header from the context info, a function
 * element from the business area's library and MethodName, and the arguments matched by position.
 * It sends that document through pcmCsClient and copies the reply's result into the SOAP response.
 * Host, port, timeout and AutoDelta come from the context properties, with defaults taken from
 * ASP.NET application state.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.imp;
using dortezo.runtime;
using dortezo.model.interfaces.def;

#endregion

namespace dortezo.model.implementations.imp.Galdera
{

    /// <summary>
    ///     Method Impelmentation for GaldeRa
    /// </summary>
    public class MethodImplementationGaldera : ObjectImplementation, IMethodImplementation
    {
        #region Member

        /// <summary>
        /// Keyed by each argument implementation's Id, so two arguments with the same Id make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, IArgumentImplementation> arguments;
        private string methodName;
        private IBusinessAreaImplementation ownerBusinessArea;
        private string referenceBusinessObjectDefinition;
        private string referenceBusinessObjectSetDefinition;
        private string referenceCompositionDefinition;
        private IReturnTypeImplementation returnType;
        private IMethodDefinition referenceMethodDefinition;
        private string referenceMethodDefinitionId;
        /// <summary>
        /// Kept apart from ownerBusinessArea: BusinessArea exposes the owner, ParentBusinessArea
        /// exposes this field, and nothing here copies one into the other.
        /// </summary>
        private IBusinessAreaImplementation parentBusinessArea;

        #endregion Member

        #region Constructor

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public MethodImplementationGaldera() 
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
            // Starting with an empty dictionary makes HasArguments return false until an argument
            // is added.
            Arguments = new Dictionary<string, IArgumentImplementation>();
        }

        public MethodImplementationGaldera(string referencedMethodImplementationId)
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
            Arguments = new Dictionary<string, IArgumentImplementation>();
            // Only the id is stored here; ReferenceMethodDefinition stays null, so Execute and
            // HandleReturn need it to be set before they run.
            ReferenceMethodDefinitionId = referencedMethodImplementationId;
        }

        /// <summary>
        /// Constructor based on a method definition
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="businessArea"></param>
        public MethodImplementationGaldera(IMethodDefinition definition, IBusinessAreaImplementation businessArea)
        {
            BusinessImplementationType = BusinessImplementationType.Galdera;
            // Name and Id are copied from the definition, so this implementation shares the
            // definition's Id, and Serialize writes that Id out as ReferenceMethodDefinition.
            ownerBusinessArea = businessArea;

            Name = definition.Name;
            Id = definition.Id;
            
            ReferenceMethodDefinitionId = definition.Id;
            referenceMethodDefinition = definition;

            Arguments = new Dictionary<string, IArgumentImplementation>();

            // One Galdera argument implementation is created for each definition argument, in the
            // order the definition's dictionary enumerates them, and AddArguments later relies on
            // that order.
            if (definition.HasArguments())
            {
                foreach (var argument in definition.Arguments)
                {
                    AddArgumentImplementation(argument.Value);
                }
            }

            if (definition.ReturnType != null)
            {
                // The null check is made on ReturnType, but the value passed on is
                // ReturnTypeDefinition.
                SetReturnTypeImplementation(definition.ReturnTypeDefinition);
            }
        }

        /// <summary>
        /// Constructor based on an xml node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="businessArea"></param>
        /// <param name="logging"></param>
        public MethodImplementationGaldera(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging) : base(node)
        {
            ownerBusinessArea = businessArea;
            var xmlAttributeCollection = node.Attributes;
            Arguments = new Dictionary<string, IArgumentImplementation>();

            // The attribute is optional; without it the id stays null, the lookup finds nothing,
            // and the constructor throws below.
            var attribute = xmlAttributeCollection["ReferenceMethodDefinition"];
            if (attribute != null)
                ReferenceMethodDefinitionId = attribute.InnerText;

            if (businessArea != null)
            {
                // The null-conditional makes a business area with no definition give a null
                // result, which also ends in the exception below.
                ReferenceMethodDefinition = businessArea.ReferenceBusinessAreaDefinition?.GetMethodDefinition(ReferenceMethodDefinitionId);
                if (logging != null && ReferenceMethodDefinition != null)
                    logging.AppendToLogFile("\t\tMethodImplementation:" + ReferenceMethodDefinition.Name);
                if (logging != null)
                    logging.AppendToLogFile("\t\t\tReferenceMethodDefinitionId:" + ReferenceMethodDefinitionId);
                if (logging != null && ReferenceMethodDefinition == null)
                    logging.AppendToLogFile("\tReferenceMethodDefinition with id:" + ReferenceMethodDefinitionId + " could not be found");
            }

            // Both a null businessArea and a failed lookup reach the else branch, so an instance
            // built from XML always has a resolved definition.
            if (ReferenceMethodDefinition != null)
            {
                attribute = xmlAttributeCollection["MethodName"];
                if (attribute != null) MethodName = attribute.InnerText;

                // Name and Id read from the node by the base constructor win, and the definition's
                // values are used only when they are null or empty.
                if (Name == null || Name.Equals(""))
                    Name = ReferenceMethodDefinition.Name;
                if (Id == null || Id.Equals(""))
                    Id = ReferenceMethodDefinition.Id;

                // Arguments are rebuilt from the node's ArgumentImplementations element, replacing
                // the empty dictionary created above.
                ParseArgumentImplementations(node, businessArea, logging);

                var returnTypeImplementationNode = node.SelectSingleNode("ReturnImplementation");
                if (returnTypeImplementationNode != null)
                {
                    // The return type implementation gets this method as its owner together with
                    // the same business area and logging.
                    var returnTypeImplementation = new ReturnTypeImplementationGaldera(returnTypeImplementationNode, this, businessArea, logging);
                    ReturnType = returnTypeImplementation;
                }
            }
            else
            {
                throw new SoapEngineException("MethodDefinition not found: " + ReferenceMethodDefinitionId);
            }
        }
            
        #endregion Constructor

        #region Member
        
        public string MethodName
        {
            get
            {
                return methodName;
            }

            set
            {
                methodName = value;
            }
        }

        public IBusinessAreaImplementation BusinessArea
        {
            get
            {
                return ownerBusinessArea;
            }

            set
            {
                ownerBusinessArea = value;
            }
        }
        
        /// <summary>
        ///     Serializes the ArgumentImplementation
        /// </summary>
        /// <param name="parentNode">Node where the new node should be added</param>
        /// <returns></returns>
        public XmlNode Serialize(XmlNode parentNode)
        {
            // The new element is attached to the parent first, so base.Serialize and the children
            // below write into a node that is already in the document.
            var serializedMethodImplementation = parentNode.OwnerDocument.CreateElement("MethodImplementation");
            parentNode.AppendChild(serializedMethodImplementation);
            base.Serialize(serializedMethodImplementation);

            // The attribute names written here are the ones the XML constructor reads back, so the
            // two must stay in step for a round trip.
            var methodDefinitionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceMethodDefinition");
            methodDefinitionAttribute.InnerText = ReferenceMethodDefinitionId;
            serializedMethodImplementation.Attributes.Append(methodDefinitionAttribute);
            
            var methodNameAttribute = parentNode.OwnerDocument.CreateAttribute("MethodName");
            methodNameAttribute.InnerText = MethodName;
            serializedMethodImplementation.Attributes.Append(methodNameAttribute);

            //Serialize ArgumentImplementations
            if (HasArguments())
            {
                var serializedArguments = parentNode.OwnerDocument.CreateElement("ArgumentImplementations");
                serializedMethodImplementation.AppendChild(serializedArguments);

                foreach (var ai in Arguments)
                {
                    ai.Value.Serialize(serializedArguments);
                }
            }

            //Serialize ReturnTypeImplementation
            if (ReturnType != null)
            {
                ReturnType.Serialize(serializedMethodImplementation);
            }

            return serializedMethodImplementation;
        }

        public string ReferenceBusinessObjectDefinition
        {
            get
            {
                return referenceBusinessObjectDefinition;
            }

            set
            {
                referenceBusinessObjectDefinition = value;
            }
        }

        public string ReferenceBusinessObjectSetDefinition
        {
            get
            {
                return referenceBusinessObjectSetDefinition;
            }

            set
            {
                referenceBusinessObjectSetDefinition = value;
            }
        }

        public string ReferenceCompositionDefinition
        {
            get
            {
                return referenceCompositionDefinition;
            }

            set
            {
                referenceCompositionDefinition = value;
            }
        }

        /// <summary>
        /// ReturnTypeImplementation
        /// </summary>
        public IReturnTypeImplementation ReturnType
        {
            get
            {
                return returnType;
            }

            set
            {
                returnType = value;
            }
        }

        /// <summary>
        ///     Argument Implementations of the MethodImplementation
        /// </summary>
        public Dictionary<string, IArgumentImplementation> Arguments
        {
            get
            {
                return arguments;
            }

            set
            {
                arguments = value;
            }
        }

        /// <summary>
        /// Is any Argument Implementation available
        /// </summary>
        /// <returns></returns>
        public bool HasArguments()
        {
            // Returns false both for a null dictionary and for an empty one.
            return arguments != null && arguments.Count > 0;
        }

        /// <summary>
        /// Create an ArgumentImplementation based on the defitintion
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        public IArgumentImplementation AddArgumentImplementation(IArgumentDefinition definition)
        {
            // Re-creates the dictionary if it was set to null through the Arguments property, so
            // the Add below cannot hit null.
            if (arguments == null)
            {
                arguments = new Dictionary<string, IArgumentImplementation>();
            }

            IArgumentImplementation argumentImplementation = new ArgumentImplementationGaldera(definition);
            // Uses the Id the new argument implementation gives itself as the key; adding a second
            // argument whose Id is the same throws ArgumentException.
            Arguments.Add(argumentImplementation.Id, argumentImplementation); 
            
            return argumentImplementation;
        }

        public void RenameArgumentImplementation(string id, string newName)
        {
            throw new NotImplementedException();
        }

        public void RemoveArgumentImplementation(string id)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Replaces any existing return type, so calling this twice keeps only the last one.
        /// </summary>
        public IReturnTypeImplementation SetReturnTypeImplementation(IReturnTypeDefinition definition)
        {
            IReturnTypeImplementation returnTypeImplementation = new ReturnTypeImplementationGaldera(definition);
            returnType = returnTypeImplementation;
            return returnTypeImplementation;
        }

        /// <summary>
        /// Id of the Method Definition
        /// </summary>
        public string ReferenceMethodDefinitionId
        {
            get { return referenceMethodDefinitionId; }
            set { referenceMethodDefinitionId = value; }
        }

        /// <summary>
        /// Referenced Method Definition
        /// </summary>
        public IMethodDefinition ReferenceMethodDefinition
        {
            get { return referenceMethodDefinition; }
            set { referenceMethodDefinition = value; }
        }


        public IBusinessAreaImplementation ParentBusinessArea
        {
            get
            {
                return parentBusinessArea;
            }

            set
            {
                parentBusinessArea = value;
            }
        }

        /// <summary>
        ///     Executes a MethodImplementation by using SOAP
        /// </summary>
        /// <param name="request">Request XmlDocument send by the user</param>
        /// <param name="response">Response XmlDocument send back to the user</param>
        /// <param name="businessArea">BusinessAreaImplementation</param>
        /// <param name="contextInfo">ContextInfo Object</param>
        /// <param name="logging">Logging Object</param>
        public void Execute(XmlDocument request, XmlDocument response, IBusinessAreaImplementation businessArea,
            ContextInfo contextInfo, Logging logging)
        {
            // The request is read as envelope, then body, then the method element, so a request
            // without a root element gets no response at all.
            if (request.DocumentElement == null) return;
            // The namespace of the method element inside the body is reused for every element
            // written into the response.
            var inforNameSpace = request.DocumentElement.FirstChild.FirstChild.NamespaceURI;

            XmlDocument PcmRequestDocument;
            XmlDocument pcmResponseDocument;
            XmlNode baanfunction;
            var autoDelta = false;

            //Create Response Document
            if (response.DocumentElement == null) return;
            var soapResoponseSoapBody = response.DocumentElement.FirstChild;

            var newNameElementName = Name + "Response";
            // The result element takes the method's Name plus "Response" and the request method
            // element's node type; for a method named GetPrice it is GetPriceResponse.
            var soapResponseResultNode = response.CreateNode(request.DocumentElement.FirstChild.FirstChild.NodeType, newNameElementName, inforNameSpace);
            soapResoponseSoapBody.AppendChild(soapResponseResultNode);

            // Fills HostName and Port from application defaults where it can, and lists whatever
            // it still cannot supply; an empty list is needed before any PCM work starts.
            var contextInformation = SetPcmContextInfo(contextInfo);
            if (contextInformation.Count.Equals(0))
            {
                //Create PCM Request Document

                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST\t\t", Environment.TickCount);

                // HttpContext.Current must be present, so this only runs inside an ASP.NET
                // request.
                if (HttpContext.Current.Application["DefaultAutoDelta"] != null)
                {
                    // A value that does not parse makes bool.TryParse set autoDelta to false, not
                    // keep its earlier value.
                    bool.TryParse((String)HttpContext.Current.Application["DefaultAutoDelta"], out autoDelta);
                }
                if (contextInfo.Properties.ContainsKey("AutoDelta"))
                {
                    // A context AutoDelta property overrides the application default, and an
                    // unparsable value also turns AutoDelta off.
                    bool.TryParse(contextInfo.Properties["AutoDelta"], out autoDelta);
                }


                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_XMLDocument\t", Environment.TickCount);

                PcmRequestDocument = new XmlDocument();

                //PCM Node
                var pcmRoot = PcmRequestDocument.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "pcm"));

                //Header Node
                var pcmHeader = pcmRoot.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "header"));
                pcmRoot.AppendChild(pcmHeader);

                //ContextInfo
                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_ContextInfo\t", Environment.TickCount);
                // Header elements must be in place before the requests element is appended, so
                // that they come first in the document.
                HandleContextInfo(contextInfo, PcmRequestDocument, pcmHeader);


                //Request
                var pcmRequest = pcmRoot.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "requests"));
                var pcmFunction = pcmRequest.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "baanfunction"));

                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_Function\t", Environment.TickCount);

                if (pcmFunction != null)
                {
                    // The business area must be a BusinessAreaImplementationGaldera, or the cast
                    // throws InvalidCastException.
                    pcmFunction.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "library", ((BusinessAreaImplementationGaldera)businessArea).Library));
                    // The function name is the library with a dot inserted after its fifth
                    // character, then a dot and MethodName: library "abcdefgh" and method "Read"
                    // give "abcde.fgh.Read". A library shorter than five characters makes Insert
                    // throw ArgumentOutOfRangeException.
                    pcmFunction.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "function", ((BusinessAreaImplementationGaldera)businessArea).Library.Insert(5, ".") + "." + methodName));
                    
                    if (logging != null)
                        logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_Arguments\t", Environment.TickCount);

                    // This is the SOAP body; AddArguments walks down two levels from it to reach
                    // the method element's children.
                    var soapRequestBodyNode = request.DocumentElement.FirstChild;
                    var pcmArgumentsNode = pcmFunction.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "arguments"));
                    AddArguments(PcmRequestDocument, businessArea, soapRequestBodyNode, pcmArgumentsNode, autoDelta);
                }
                else
                {
                    SoapUtilities.CreateErrorSoapResponse(response, "Server", "SOAPRequest:Method Node is not available");
                }

                //Send PCM Request and save response
                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_PcmClient\t", Environment.TickCount);
                // HostName and Port are present at this point because SetPcmContextInfo either
                // filled them or stopped the call; a non-numeric port makes int.Parse throw
                // FormatException.
                var pcmClient = new pcmCsClient(contextInfo.Properties["HostName"], int.Parse(contextInfo.Properties["Port"]));
                // Timeout precedence runs from lowest to highest: the application default, then
                // TimeOut, then Timeout, then timeout, because each later check overwrites the one
                // before.
                if (HttpContext.Current.Application["DefaultPCMTimeOut"] != null)
                {
                    var requestTimeoutstring = (String)HttpContext.Current.Application["DefaultPCMTimeOut"];
                    var defaultRequestTimeout = 0;
                    // An unparsable application default is ignored and the client keeps its own
                    // timeout; the context values below use Int32.Parse, which throws on bad
                    // input.
                    if (Int32.TryParse(requestTimeoutstring, out defaultRequestTimeout))
                    {
                        pcmClient.RequestTimeoutSeconds = defaultRequestTimeout;
                    }
                }
                if (contextInfo.Properties.ContainsKey("TimeOut"))
                {
                    pcmClient.RequestTimeoutSeconds = Int32.Parse(contextInfo.Properties["TimeOut"]);
                }
                if (contextInfo.Properties.ContainsKey("Timeout"))
                {
                    pcmClient.RequestTimeoutSeconds = Int32.Parse(contextInfo.Properties["Timeout"]);
                }
                if (contextInfo.Properties.ContainsKey("timeout"))
                {
                    pcmClient.RequestTimeoutSeconds = Int32.Parse(contextInfo.Properties["timeout"]);
                }

                if (logging != null)
                    logging.AppendToTraceFile("STARTCREATINGPCMREQUEST_CreateResponseXmlDocument\t", Environment.TickCount);

                pcmResponseDocument = new XmlDocument();

                if (logging != null)
                    logging.AppendToTraceFile("ENDCREATINGPCMREQUEST\t", Environment.TickCount);

                if (logging != null)
                {
                    logging.AppendToTraceFile("STARTLOGPCMREQUEST\t\t", Environment.TickCount);
                    // The complete PCM request is written to the log before it is sent, so it can
                    // be inspected even when the call fails.
                    logging.CreatePrivateInputFile(PcmRequestDocument);
                    logging.AppendToTraceFile("ENDLOGPCMREQUEST\t\t", Environment.TickCount);
                }
                
                if (logging != null)
                    logging.AppendToTraceFile("SENDPCMREQUEST\t\t\t", Environment.TickCount);
                // The request goes out as a string, and the reply comes back as a string that is
                // parsed afterwards.
                var pcmResult = pcmClient.Execute(PcmRequestDocument.OuterXml);

                if (logging != null)
                    logging.AppendToTraceFile("STARTREADPCMRESPONSE\t\t", Environment.TickCount);
                
                if (logging != null)
                    logging.AppendToTraceFile("ENDREADPCMRESPONSE\t\t", Environment.TickCount);

                if (logging != null)
                {
                    logging.AppendToTraceFile("STARTLOGPCMRESPONSE\t\t", Environment.TickCount);
                    logging.CreatePrivateOutputFile(pcmResult);
                    logging.AppendToTraceFile("ENDLOGPCMRESPONSE\t\t", Environment.TickCount);
                    logging.AppendToTraceFile("STARTPROCESSINGPCMRESPONSE\t", Environment.TickCount);
                }
                
                // A reply that is not well-formed XML makes LoadXml throw XmlException.
                pcmResponseDocument.LoadXml(pcmResult);
                var returnNodeSOAPBody = response.DocumentElement.FirstChild;
                // The "//" path searches the whole reply document for the function element, not
                // just the top level.
                baanfunction = pcmResponseDocument.SelectSingleNode("//baanfunction");

                if (baanfunction == null)
                {
                    SoapUtilities.CreateErrorSoapResponse(response, "Server", "PCMResponse:Function Node is not available");
                }

                // Faults are checked in a fixed order: a fatal error, then an exception error,
                // then function messages, and the first one found ends the call.
                var pcmResponseFatalError = pcmResponseDocument.SelectSingleNode("//fatalerror");
                var pcmResponseExceptionErorr = pcmResponseDocument.SelectSingleNode("//exceptionError");
                var baanfunctionArgumentNode = baanfunction != null ? baanfunction.SelectSingleNode("arguments") : null;
                XmlNode baanfunctionMessages = null;
                if (baanfunctionArgumentNode != null)
                {
                    baanfunctionMessages = baanfunctionArgumentNode.SelectSingleNode("messages");
                }

                if (pcmResponseFatalError != null)
                {
                    SoapUtilities.CreateErrorSoapResponse(response, "Server", pcmResponseFatalError.InnerXml);
                    return;
                }

                if (pcmResponseExceptionErorr != null)
                {
                    SoapUtilities.CreateErrorSoapResponse(response, "Server", pcmResponseExceptionErorr.InnerXml);
                    return;
                }

                if (baanfunctionMessages != null)
                {
                    // Only the first child of the messages element is reported, and it is reported
                    // as a Client fault, not a Server one.
                    SoapUtilities.CreateErrorSoapResponse(response, "Client", baanfunctionMessages.FirstChild.InnerXml);
                    return;
                }

                // The result node is already in this body, so appending it again moves it to the
                // end of the body's children.
                returnNodeSOAPBody.AppendChild(soapResponseResultNode);


            }
            else
            {
                // For example, when no host name can be found the message says that not enough
                // information was found, followed by a line "HostName is missing".
                var missingParameters = "Not enough information found in the Context Info" + Environment.NewLine;
                foreach (var parameter in contextInformation)
                {
                    missingParameters += parameter + " is missing" + Environment.NewLine;
                }

                SoapUtilities.CreateErrorSoapResponse(response, "Client", missingParameters);
                return;
            }

            


            // Handle Response from GaldeRa, transfer it to SOAP Response
            XmlNode returnNode;

            if (baanfunction != null)
            {
                // The reply's result is expected at function, then arguments, then result, and
                // each missing level gets its own Server fault.
                returnNode = baanfunction.SelectSingleNode("arguments");
                if (returnNode == null)
                {
                    SoapUtilities.CreateErrorSoapResponse(response, "Server", "PCMResponse: Arguments Node is not available");
                    return;
                }
            }
            else
            {
                SoapUtilities.CreateErrorSoapResponse(response, "Server", "PCMResponse: Response Node is not available");
                return;
            }
            var returnNodeResult = returnNode.SelectSingleNode("result");
            if (returnNodeResult == null)
            {
                SoapUtilities.CreateErrorSoapResponse(response, "Server", "PCMResponse: Result Node is not available");
                return;
            }

            // A method with no return type leaves the response holding only the empty result
            // element.
            if (referenceMethodDefinition.ReturnTypeDefinition != null)
            {
                HandleReturn(response, inforNameSpace, soapResponseResultNode, businessArea, returnNodeResult, autoDelta);
            }

            if (logging != null)
                logging.AppendToTraceFile("ENDPROCESSINGPCMRESPONSE\t", Environment.TickCount);

        }

        /// <summary>
        /// Add The Context Information to the Pcm Request
        /// </summary>
        /// <param name="contextInfo">Context Information provieded by Request</param>
        /// <param name="PcmRequestDocument">PCM Request</param>
        /// <param name="pcmHeader">PCM Header</param>
        private static void HandleContextInfo(ContextInfo contextInfo, XmlDocument PcmRequestDocument, XmlNode pcmHeader)
        {
            // Each property is checked under its capitalized key and its lowercase key, and each
            // key that is present adds its own header element.
            if (contextInfo.Properties.ContainsKey("Company"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "baancompany", contextInfo.Properties["Company"]));
            }
            if (contextInfo.Properties.ContainsKey("company")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "baancompany", contextInfo.Properties["company"]));
            }
            if (contextInfo.Properties.ContainsKey("Customer"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "customer", contextInfo.Properties["Customer"]));
            }
            if (contextInfo.Properties.ContainsKey("customer")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "customer", contextInfo.Properties["customer"]));
            }
            if (contextInfo.Properties.ContainsKey("Employee"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "employee", contextInfo.Properties["Employee"]));
            }
            if (contextInfo.Properties.ContainsKey("employee")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "employee", contextInfo.Properties["employee"]));
            }
            if (contextInfo.Properties.ContainsKey("Supplier"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "supplier", contextInfo.Properties["Supplier"]));
            }
            if (contextInfo.Properties.ContainsKey("supplier")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "supplier", contextInfo.Properties["supplier"]));
            }
            if (contextInfo.Properties.ContainsKey("ExternalUserId"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "externaluserid", contextInfo.Properties["ExternalUserId"]));
            }
            if (contextInfo.Properties.ContainsKey("externaluserid")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "externaluserid", contextInfo.Properties["externaluserid"]));
            }
            // The timeout is sent in the header as well as being set on the client in Execute.
            if (contextInfo.Properties.ContainsKey("TimeOut"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "timeout", contextInfo.Properties["TimeOut"]));
            }
            if (contextInfo.Properties.ContainsKey("timeout")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "timeout", contextInfo.Properties["timeout"]));
            }
            if (contextInfo.Properties.ContainsKey("Language"))
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "language", contextInfo.Properties["Language"]));
            }
            if (contextInfo.Properties.ContainsKey("language")) //lowercase for soapUI
            {
                pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "language", contextInfo.Properties["language"]));
            }
            // The user value is the only one wrapped in a contextinfo element instead of sitting
            // directly under the header.
            if (contextInfo.Properties.ContainsKey("InforLnUser"))
            {
                var pcmContextInfo = pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "contextinfo"));
                pcmContextInfo.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "inforlnuser", contextInfo.Properties["InforLnUser"]));
                pcmHeader.AppendChild(pcmContextInfo);
            }
            if (contextInfo.Properties.ContainsKey("inforlnuser")) //lowercase for soapUI
            {
                var pcmContextInfo = pcmHeader.AppendChild(XmlUtilitiesGaldera.CreatePCMNode(PcmRequestDocument, "contextinfo"));
                pcmContextInfo.AppendChild(XmlUtilitiesGaldera.CreatePCMTextNode(PcmRequestDocument, "inforlnuser", contextInfo.Properties["inforlnuser"]));
                pcmHeader.AppendChild(pcmContextInfo);
            }
        }

        /// <summary>
        ///     Handles the return of the PCM Call, insert the result into the SOAP Response Document
        /// </summary>
        /// <param name="response">SOAP Document</param>
        /// <param name="inforNameSpace">NameSpace used in the SOAP Document</param>
        /// <param name="soapResponseNode">Parent Node to put the result to</param>
        /// <param name="businessArea">BusinessArea which Method has been called</param>
        /// <param name="returnResultNode">PCM Response "result" Node</param>
        /// <param name="autoDelta">New way of handling Deltas</param>
        private void HandleReturn(XmlDocument response, string inforNameSpace, XmlNode soapResponseNode, IBusinessAreaImplementation businessArea, XmlNode returnResultNode, Boolean autoDelta)
        {
            // The checks run in a fixed order, primitive first, then business object, business
            // object set and composition, and the first match returns.
            if (referenceMethodDefinition.ReturnTypeDefinition.PrimitiveType != PrimitiveTypes.None)//is PrimitiveType
            {
                //<xsd:element name="methodNameResponse">
                var responseNode = response.CreateNode(XmlNodeType.Element, Name + "Response", inforNameSpace);
                soapResponseNode.AppendChild(responseNode);

                // Both branches make the same call, so the text conversion runs whatever the base
                // domain is.
                responseNode.AppendChild(((ReturnTypeImplementationGaldera)returnType).BaseDomain == BaseDomain.Text
                    ? XmlUtilitiesGaldera.ToSoapText(response, ((ReturnTypeImplementationGaldera)returnType).BaseDomain, returnType.Name, inforNameSpace, returnResultNode, referenceMethodDefinition.ReturnTypeDefinition.PrimitiveType)
                    : XmlUtilitiesGaldera.ToSoapText(response, ((ReturnTypeImplementationGaldera)returnType).BaseDomain, returnType.Name, inforNameSpace, returnResultNode, referenceMethodDefinition.ReturnTypeDefinition.PrimitiveType));
                return;
            }

            if (referenceMethodDefinition.ReturnTypeDefinition.ReferenceBusinessObjectDefinition != null)//is BusinessObject
            {
                // Conversion starts from the result node's first child; the referenced
                // implementation must be the Galdera type, or the cast throws
                // InvalidCastException.
                soapResponseNode.AppendChild(((BusinessObjectImplementationGaldera)returnType.ReferenceBusinessObjectImplementation).ToSoapNode(response, returnResultNode.FirstChild, inforNameSpace, businessArea, null, 0, autoDelta));
                return;
            }

            if (referenceMethodDefinition.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition != null)//is BusinessObjectSet
            {
                soapResponseNode.AppendChild(((BusinessObjectSetImplementationGaldera)returnType.ReferenceBusinessObjectSetImplementation).ToSoapNode(response, returnResultNode.FirstChild, inforNameSpace, businessArea, null, 0, autoDelta));
                return;
            }

            if (referenceMethodDefinition.ReturnTypeDefinition.ReferenceCompositionDefinition != null)//is Composition
            {
                // Compositions always pass false for AutoDelta, whatever value came in.
                soapResponseNode.AppendChild(((CompositionImplementationGaldera)returnType.ReferenceCompositionImplementation).ToSoapNode(response, returnResultNode.FirstChild, inforNameSpace, businessArea, null, 0, false));
                return;
            }

            // Reached when the definition declares a return type but none of its four kinds is
            // set.
            SoapUtilities.CreateErrorSoapResponse(response, "Server", "No Return Type defined");
        }

        /// <summary>
        ///     Add all Arguments to the Pcm Request
        /// </summary>
        /// <param name="bodyNode">Request SOAP Node to be able read values from</param>
        /// <param name="pcmRequestDocument">PCM Request Document to add Arguments</param>
        /// <param name="argumentsNode">Request Document Node</param>
        /// <param name="businessArea">Business Area</param>
        /// <param name="autoDelta">AutoDelta?</param>
        private void AddArguments(XmlDocument pcmRequestDocument, IBusinessAreaImplementation businessArea, XmlNode bodyNode, XmlNode argumentsNode, Boolean autoDelta)
        {
            // A method element with no children adds no PCM arguments at all.
            if (bodyNode.FirstChild != null && bodyNode.FirstChild.FirstChild != null)
            {
                //Reference to the current Soap Request
                var soapRequestArgumentNode = bodyNode.FirstChild.FirstChild;

                // Arguments are matched by position, not by name: the n-th SOAP child fills the
                // n-th entry in the Arguments enumeration. Extra SOAP children are ignored, and
                // missing ones leave the remaining arguments out.
                foreach (var a in Arguments)
                {
                    if (soapRequestArgumentNode != null)
                    {
                        // Only one ContextInfo element is skipped per step, and only when it is
                        // the current node.
                        if (soapRequestArgumentNode.Name.Contains("ContextInfo"))
                        {
                            soapRequestArgumentNode = soapRequestArgumentNode.NextSibling;
                        }
                        if (soapRequestArgumentNode != null)
                        {
                            //fill PCM Argument
                            argumentsNode.AppendChild(a.Value.FromSoapNode(pcmRequestDocument, soapRequestArgumentNode, businessArea));

                            soapRequestArgumentNode = soapRequestArgumentNode.NextSibling;
                        }
                    }
                }
            }
        }

        public void ExecuteXml(string method, List<string> args, XmlDocument response, IBusinessAreaImplementation businessArea, ContextInfo contextInfo, Logging logging)
        {
        }
        
        #endregion Member


        #region Help Methods

        /// <summary>
        /// Parse child node xml and create ArgumentImplementations
        /// </summary>
        /// <param name="node"></param>
        /// <param name="businessArea"></param>
        /// <param name="logging"></param>
        public void ParseArgumentImplementations(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging)
        {
            // The dictionary is replaced only when the ArgumentImplementations element exists;
            // otherwise the existing arguments stay as they are.
            var argumentImplementationsNode = node.SelectSingleNode("ArgumentImplementations");
            if (argumentImplementationsNode != null)
            {
                Arguments = new Dictionary<string, IArgumentImplementation>();
                foreach (XmlNode argumentImplementationNode in argumentImplementationsNode.ChildNodes)
                {
                    // Each child node becomes an argument implementation owned by this method, and
                    // duplicate Ids make Add throw ArgumentException.
                    IArgumentImplementation argumentImplementation = new ArgumentImplementationGaldera(argumentImplementationNode, this, businessArea, logging);
                    Arguments.Add(argumentImplementation.Id, argumentImplementation);
                }
            }
        }


        /// <summary>
        ///     Checks if all Parameters used by the PCM Call are available in the Context Info Object
        /// </summary>
        /// <param name="contextInfo">ContextInfo Object</param>
        /// <returns>Returns a list of all mandatory PCMParameters which are not available</returns>
        private static List<string> SetPcmContextInfo(ContextInfo contextInfo)
        {
            // This method changes contextInfo.Properties by writing in the defaults; it does more
            // than report what is missing.
            var missingPcmContextInfoList = new List<String>();

            // A key that is missing and a key whose value is empty are treated the same, and both
            // fall back to DefaultPCMHostName from application state.
            if (!contextInfo.Properties.ContainsKey("HostName") || string.IsNullOrEmpty(contextInfo.Properties["HostName"]))
            {
                if (HttpContext.Current.Application["DefaultPCMHostName"] != null && !string.IsNullOrEmpty((String)HttpContext.Current.Application["DefaultPCMHostName"]))
                {
                    contextInfo.Properties["HostName"] = (String)HttpContext.Current.Application["DefaultPCMHostName"];
                }
                else
                {
                    missingPcmContextInfoList.Add("HostName");
                }
            }

            // Port follows the same rule, with DefaultPCMPort as its fallback.
            if (!contextInfo.Properties.ContainsKey("Port") || string.IsNullOrEmpty(contextInfo.Properties["Port"]))
            {
                if (HttpContext.Current.Application["DefaultPCMPort"] != null && !string.IsNullOrEmpty((String)HttpContext.Current.Application["DefaultPCMPort"]))
                {
                    contextInfo.Properties["Port"] = (String)HttpContext.Current.Application["DefaultPCMPort"];
                }
                else
                {
                    missingPcmContextInfoList.Add("Port");
                }
            }

            // Holds zero, one or two entries, "HostName" and/or "Port", in that order.
            return missingPcmContextInfoList;
        }
        #endregion Help Methods
    }
}
