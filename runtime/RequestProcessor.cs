/*
 * Serves calls to business-area endpoints, where the last path segment names the area. A ?WSDL
 * query returns the area's stored WSDL, and other requests are SOAP calls sent as an envelope, as
 * raw XML (Gateway_ areas) or as JSON for the body (_json areas). Each call is normalised to one
 * SOAP document and dispatched by method name to an implementation chosen from its context info.
 * ProcessSoapRequest answers with a reply or a Server fault in the caller's format. ProcessRequest
 * copies settings from application state into instance fields that later steps read, so it runs
 * first on the same instance.
 */
using System;
using System.IO;
using System.Xml;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using dortezo.model;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using Newtonsoft.Json;

namespace dortezo.runtime
{
    public class RequestProcessor
    {
        private IBusinessAreaDefinition currentBusinessAreaDefinition;
        private Boolean logging;
        private Boolean detailedErrorLogging;
        private Model solutionModel;
        private String modelFile = null;
        private String wsdlFolder = null;
        private String defaultPCMHostName = null;
        private String defaultPCMPort = null;
        private String defaultPCMCompany = null;
        private String defaultBusinessImplementation = null;
        /// <summary>
        /// Stays false unless DefaultAutoDelta in application state parses as a boolean; both
        /// places that build a ContextInfo from the defaults pass it in.
        /// </summary>
        private bool autoDelta;

        /// <summary>
        /// Kept so GetBusinessImplementationType can read the default implementation from
        /// application state.
        /// </summary>
        private HttpContext currentHttpContext;

        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// A setting missing from application state leaves the field at its value from a previous
        /// request on a reused instance, or else at its initial value. Processor builds a new
        /// instance for each request, so there the initial values apply.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            bool isGateway = false;
            bool isJson = false;
            currentHttpContext = context;
            solutionModel = (Model)context.Application["SolutionModel"];
            if (context.Application["ModelFile"] != null)
            {
                modelFile = (String)context.Application["ModelFile"];
            }
            else
            {
                modelFile = "Model.xml";
            }
            // Model.xml gives Model, the repository subfolder that startup creates.
            wsdlFolder = modelFile.Substring(0, modelFile.LastIndexOf('.'));
            if (context.Application["Logging"] != null)
            {
                logging = Boolean.Parse((String)context.Application["Logging"]);
            }
            if (context.Application["DetailedErrorLogging"] != null)
            {
                detailedErrorLogging = Boolean.Parse((String)context.Application["DetailedErrorLogging"]);
            }
            if (context.Application["DefaultPCMHostName"] != null)
            {
                defaultPCMHostName = (String)context.Application["DefaultPCMHostName"];
            }
            if (context.Application["DefaultPCMCompany"] != null)
            {
                defaultPCMCompany = (String)context.Application["DefaultPCMCompany"];
            }
            if (context.Application["DefaultPCMPort"] != null)
            {
                defaultPCMPort = (String)context.Application["DefaultPCMPort"];
            }
            if (context.Application["DefaultAutoDelta"] != null)
            {
                Boolean.TryParse((String)context.Application["DefaultAutoDelta"], out autoDelta);
            }
            if (context.Application["DefaultBusinessImplementation"] != null)
            {
                defaultBusinessImplementation = (String)context.Application["DefaultBusinessImplementation"];
            }
            if (context.Application["CharacterCutoffValue"] != null){
                // int.Parse throws for a non-numeric CharacterCutoffValue; a parsed value of -1 or
                // below leaves cutting off disabled.
                characterCutoffTreshold = int.Parse((String) context.Application["CharacterCutoffValue"]);
            }

            string businessAreaName = context.Request.Path;

            // Takes the text between the last slash and the last dot, so
            // /services/Orders_json.ashx gives Orders_json, which the JSON check below turns into
            // Orders with isJson set.
            businessAreaName = businessAreaName.Substring(businessAreaName.LastIndexOf("/") + 1, businessAreaName.LastIndexOf(".") - businessAreaName.LastIndexOf("/") - 1);
            businessAreaName = businessAreaName.Replace(".ashx", "");

            // Contains, not EndsWith: _json anywhere in the name marks a JSON call, and Replace
            // removes every occurrence.
            if (businessAreaName.Contains("_json")){
                isJson = true;
                businessAreaName = businessAreaName.Replace("_json", "");
            }


            // Only the first query-string value is checked. With Model.xml, Orders.ashx?WSDL
            // serves Repository\Model\Orders.wsdl, and when that file is missing nothing is
            // written.
            if (context.Request.QueryString.Count > 0 && context.Request.QueryString[0].Equals("WSDL"))
            {
                // Load the wsdl from file for downloading
                FileInfo sourceWSDL = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\Repository\\" + wsdlFolder + "\\" + businessAreaName + ".wsdl");
                if (sourceWSDL.Exists)
                {
                    context.Response.ContentType = "text/xml";
                    context.Response.WriteFile(sourceWSDL.FullName);
                    return;
                }
            }
            else
            {
                // Get the business area definition from the model and check; a handler that is
                // reused must not keep the area of its previous request.
                currentBusinessAreaDefinition = null;
                try
                {
                    // The Gateway_ prefix is removed before the lookup. isGateway is later passed
                    // in the isRawRequest position, so these areas read a raw XML body instead of
                    // a SOAP envelope.
                    if (businessAreaName.StartsWith("Gateway"))
                    {
                        businessAreaName = businessAreaName.Replace("Gateway_","");
                        isGateway = true;
                    }
                    // The dictionary indexer throws KeyNotFoundException for an unknown area name,
                    // and the catch below turns that into a SOAP fault.
                    currentBusinessAreaDefinition = solutionModel.Definition.RuntimeBusinessAreaDefinitions[businessAreaName];
                }
                catch (System.Collections.Generic.KeyNotFoundException e)
                {
                    XmlDocument document = new XmlDocument();
                    // Documents parsed from request data get a null XmlResolver, so external
                    // entities and DTDs they reference are not fetched.
                    document.XmlResolver = null;
                    try
                    {
                        document.Load(context.Request.InputStream);
                        XmlDocument soapDoc = new XmlDocument();
                        soapDoc.XmlResolver = null;
                        soapDoc.LoadXml(document.OuterXml);
                        // Reuses the caller's envelope with the first child of its root emptied,
                        // so the fault goes back under the request's own namespace declarations.
                        if (soapDoc.DocumentElement != null) soapDoc.DocumentElement.FirstChild.RemoveAll();
                        SoapUtilities.CreateErrorSoapResponse(soapDoc, "Server", "BusinessArea Not found:" + businessAreaName);
                        context.Response.ClearHeaders();
                        context.Response.ContentType = "text/xml";
                        context.Response.Write(soapDoc.InnerXml);
                        // CompleteRequest skips the remaining pipeline events for this request
                        // once the fault is written.
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                    catch (Exception ex)
                    {
                        // A body that is not a SOAP envelope still gets the fault, in a new one.
                        XmlDocument faultDoc = new XmlDocument();
                        faultDoc.LoadXml(GetSoapStart() + GetSoapEnd());
                        SoapUtilities.CreateErrorSoapResponse(faultDoc, "Server", "BusinessArea Not found:" + businessAreaName);
                        context.Response.ContentType = "text/xml";
                        context.Response.Write(faultDoc.InnerXml);
                    }
                }

                // After a failed lookup the definition is still null, so nothing beyond the fault
                // is written.
                if (currentBusinessAreaDefinition != null)
                {
                    ProcessSoapRequest(context.Request, context.Response, currentBusinessAreaDefinition, businessAreaName, isGateway, isJson);
                }
            }
        }

        /// <summary>
        /// The raw document's first child names the business object, so a root Order becomes an
        /// Update_Order call that wraps the whole document in a new SOAP body.
        /// </summary>
        private XmlDocument ConstructSoapRequestFromRawRequest(XmlDocument requestDoc)
        {
            XmlDocument soapDoc = new XmlDocument();
            soapDoc.XmlResolver = null;

            String soapRequest = GetSoapRequest("Update", requestDoc.FirstChild.Name, requestDoc.OuterXml);
            soapDoc.LoadXml(soapRequest);
            return soapDoc;
        }

        /// <summary>
        /// Overload for callers whose body is a SOAP envelope or JSON; it never takes the raw path.
        /// </summary>
        public void ProcessSoapRequest(HttpRequest request, HttpResponse response, IBusinessAreaDefinition businessAreaDefinition, string businessAreaName, bool isJson)
        {
            ProcessSoapRequest(request, response, businessAreaDefinition, businessAreaName, false, isJson);
        }

        /// <summary>
        /// Builds responseSoapDoc as a copy of the request envelope with its body emptied, lets the
        /// method implementation fill it, and writes it in finally, so exceptions raised in the try
        /// block reach the client as Server faults. The header is removed first because every later
        /// step takes the envelope's first child to be the body and that child's first child to be
        /// the method element.
        /// </summary>
        public void ProcessSoapRequest(HttpRequest request, HttpResponse response, IBusinessAreaDefinition businessAreaDefinition, string businessAreaName, bool isRawRequest, bool isJson)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument responseSoapDoc = new XmlDocument();
            ContextInfo runtimeContextInfo = null;
            dortezo.runtime.Logging runtimeLogging = null;
            string businessObjectName = String.Empty;
            bool base64Encoded = false;
            bool isQmsRequest = false;

            try
            {
                if (isRawRequest)
                {
                    // If the request is raw, transform the xml to the default update request XML
                    TextReader tr = new StreamReader(request.InputStream);
                    String content = tr.ReadToEnd();
                    // Line breaks are dropped before parsing, so text content that spans lines is
                    // joined into one line.
                    content = content.Replace("\r\n", "");
                    XmlDocument requestDoc = new XmlDocument();
                    requestDoc.XmlResolver = null;
                    requestDoc.LoadXml(content);
                    doc = ConstructSoapRequestFromRawRequest(requestDoc);
                } else if (isJson){
                    TextReader tr = new StreamReader(request.InputStream);
                    String content = tr.ReadToEnd();
                    // The client sends only the body as JSON, such as {"GetOrder": {...}}.
                    // Wrapping it in the envelope JSON lets Json.NET build a full SOAP envelope
                    // with that object as soap:Body.
                    content = GetJsonStart() + content + GetJsonEnd();
                    doc = JsonConvert.DeserializeXmlNode(content);
                }
                else
                {
                    doc.XmlResolver = null;
                    doc.Load(request.InputStream);
                }
                // The SOAP XML message will be validated against the method schema by the method at execution.
                // Errors will be generated in the response soap.

                // First get the methodname
                if (doc.DocumentElement != null)
                {
                    //only remove this if it is there
                    if (doc.DocumentElement.FirstChild.LocalName.Equals("Header")){
                        doc.DocumentElement.RemoveChild(doc.DocumentElement.FirstChild);
                    }
                    base64Encoded = SoapUtilities.HasBase64Payload(doc);
                    if (base64Encoded)
                    {
                        // The body's text is the payload. It is decoded twice and its XML
                        // declaration removed, because a declaration is not allowed inside an
                        // element, before it replaces the body's content. base64Encoded also tells
                        // finally to encode the reply body the same way.
                        String endcodedContent = doc.DocumentElement.LastChild.InnerText.Trim();
                        doc.DocumentElement.LastChild.InnerText = "";

                        //remove line ends which are caused by the pretty print and the \r\n, with the
                        //indentation that follows them
                        doc.DocumentElement.LastChild.InnerXml = Regex.Replace(SoapUtilities.DoubleDecodeStringFromBase64(endcodedContent), "\r\n( {4})*", "").Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                        XmlDocument base64Doc = new XmlDocument();
                        base64Doc.XmlResolver = null;
                        base64Doc.LoadXml(doc.OuterXml);
                        doc = base64Doc;
                    }

                    // QMS requests are rewritten into the usual SOAP form here, and their reply is
                    // converted back in finally. The converter gets a context built from the
                    // defaults, company included, and runtimeContextInfo is set again below
                    // whenever the converted body has a method element.
                    isQmsRequest = SoapUtilities.IsQmsRequest(doc);
                    if (isQmsRequest)
                    {
                        QmsBridge bridge = new QmsBridge();
                        runtimeContextInfo = new ContextInfo(defaultPCMHostName, defaultPCMPort, defaultBusinessImplementation, defaultPCMCompany, autoDelta);
                        doc = bridge.ConvertQmsRequestToSoapRequest(doc, runtimeContextInfo);
                    }

                    // The name check ignores case, and only this one area has its request document
                    // converted in place.
                    if (businessAreaName.ToLower().Equals("ahrendquotation"))
                    {
                        BelralorBridge.ConvertRequest(doc);
                    }
                    // With a threshold set, every character of the serialized document above it is
                    // removed, markup included, and the result is parsed again; with 127, an é
                    // (233) is dropped.
                    if (characterCutoffTreshold > -1){
                        XmlDocument cutoffDoc = new XmlDocument();
                        cutoffDoc.XmlResolver = null;
                        cutoffDoc.LoadXml(CutoffCharacters(doc.OuterXml));
                        doc = cutoffDoc;
                    }

                    if (doc.DocumentElement.FirstChild != null && doc.DocumentElement.FirstChild.FirstChild != null)
                    {
                        // The method element's local name, such as GetOrder, is used both to find
                        // the method definition and to name the log folder.
                        businessObjectName = doc.DocumentElement.FirstChild.FirstChild.LocalName;
                        // A ContextInfo element as the method element's first child replaces the
                        // defaults; without one, the defaults are used with no company.
                        if (doc.DocumentElement.FirstChild.FirstChild.FirstChild != null
                            && doc.DocumentElement.FirstChild.FirstChild.FirstChild.LocalName.Equals("ContextInfo"))
                        {
                            runtimeContextInfo = ReadContextInfo(doc.DocumentElement.FirstChild.FirstChild.FirstChild);
                        }
                        else
                        {
                            runtimeContextInfo = new ContextInfo(defaultPCMHostName, defaultPCMPort, defaultBusinessImplementation, autoDelta);
                        }
                    }
                }

                // Either flag turns on full tracing, and HandleLogging at the end receives both
                // flags.
                if (logging || detailedErrorLogging)
                {
                    runtimeLogging = new Logging();
                    runtimeLogging.StartLogging( businessAreaName + @"\" + businessObjectName);
                    runtimeLogging.CreateTraceFile();
                    // Each trace line is a label plus Environment.TickCount in milliseconds, so
                    // differences between lines give step durations.
                    runtimeLogging.AppendToTraceFile("RECEIVEDSOAPREQUEST\t\t", Environment.TickCount);
                    runtimeLogging.AppendToTraceFile("STARTLOGSOAPREQUEST\t\t", Environment.TickCount);
                    runtimeLogging.CreateSoapInputFile(doc);
                    runtimeLogging.AppendToTraceFile("ENDLOGSOAPREQUEST\t\t", Environment.TickCount);
                }

                responseSoapDoc = new XmlDocument();
                responseSoapDoc.XmlResolver = null;

                if (logging || detailedErrorLogging)
                {
                    runtimeLogging.AppendToTraceFile("STARTREADSOAPREQUESTINENGINE\t", Environment.TickCount);
                }
                // The response starts as a copy of the request, so it keeps the envelope and its
                // namespace declarations. Emptying the root's first child below leaves an empty
                // body, such as <soap:Body/>, for the implementation to fill.
                responseSoapDoc.LoadXml(doc.OuterXml);
                if (logging || detailedErrorLogging)
                {
                    runtimeLogging.AppendToTraceFile("ENDREADSOAPREQUESTINENGINE\t", Environment.TickCount);
                }
                if (responseSoapDoc.DocumentElement != null) responseSoapDoc.DocumentElement.FirstChild.RemoveAll();
                IMethodDefinition methodDefinition = null;
                // An empty name leaves methodDefinition null, which ends in a fault further down.
                if (!String.IsNullOrEmpty(businessObjectName))
                {
                    methodDefinition = businessAreaDefinition.GetMethodDefinitionByName(businessObjectName);
                }

                IBusinessAreaImplementation businessAreaImplementation;
                IMethodImplementation methodImplementation = null;
                // NotSet, from a missing or unrecognised implementation name, gives the
                // BusinessImplementation unknown fault.
                BusinessImplementationType businessImplementationType = this.GetBusinessImplementationType(runtimeContextInfo);
                if (!businessImplementationType.Equals(BusinessImplementationType.NotSet))
                {
                    // The implementation is found by area name and type, then the method by the
                    // definition's Name rather than by the element name.
                    businessAreaImplementation =
                         solutionModel.Implementation.GetBusinessAreaByNameAndImplementation(businessAreaName,
                                                                                         businessImplementationType);
                    if (businessAreaImplementation != null && methodDefinition != null)
                    {
                        methodImplementation =
                            businessAreaImplementation.GetMethodImplementationByName(methodDefinition.Name);
                        if (methodImplementation != null)
                        {
                            methodImplementation.Execute(doc, responseSoapDoc, businessAreaImplementation,
                                                         runtimeContextInfo, runtimeLogging);
                        }
                        else
                        {
                            SoapUtilities.CreateErrorSoapResponse(responseSoapDoc,
                                                                  "Server",
                                                                  "Method implementation not found");
                        }
                    }
                    else
                    {
                        SoapUtilities.CreateErrorSoapResponse(responseSoapDoc, "Server",
                                                              "Business Area or Method definition not found");
                    }
                }
                else
                {
                    SoapUtilities.CreateErrorSoapResponse(responseSoapDoc, "Server",
                                                          "BusinessImplementation unknown");
                }

            }
            catch (PCMException ex)
            {
                SoapUtilities.CreateErrorSoapResponse(responseSoapDoc, "Server", ex.Message);
            }
            catch (SoapEngineException e)
            {
                SoapUtilities.CreateErrorSoapResponse(responseSoapDoc, "Server", e.Message);
            }
            catch (Exception e)
            {
                SoapUtilities.CreateErrorSoapResponse(responseSoapDoc, "Server", e.Message);
            }
            finally
            {
                // Logging is closed before the reply is encoded, so the output file holds the
                // reply as it was before any base64, QMS or JSON conversion.
                if (runtimeLogging != null)
                {
                    runtimeLogging.AppendToTraceFile("STARTLOGSOAPRESPONSE\t\t", Environment.TickCount);
                    runtimeLogging.CreateSoapOutputFile(responseSoapDoc);
                    runtimeLogging.AppendToTraceFile("ENDLOGSOAPRESPONSE\t\t", Environment.TickCount);
                    runtimeLogging.AppendToTraceFile("SENDSOAPREQUEST\t\t\t", Environment.TickCount);
                    runtimeLogging.CloseTraceFile();
                }
                response.ClearHeaders();
                response.ContentType = "text/xml";
                // Mirrors the request: the body's markup is prefixed with an XML declaration,
                // encoded twice, and put back as the body's content.
                if (base64Encoded && responseSoapDoc.DocumentElement != null)
                {
                    String xmlToBase64 = responseSoapDoc.DocumentElement.LastChild.InnerXml;
                    responseSoapDoc.DocumentElement.LastChild.InnerXml = "";
                    responseSoapDoc.DocumentElement.LastChild.InnerXml = SoapUtilities.DoubleEncodeStringToBase64("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xmlToBase64);
                }
                if (isQmsRequest)
                {
                    QmsBridge bridge = new QmsBridge();
                    responseSoapDoc = bridge.ConvertSoapResponseToQmsResponse(responseSoapDoc);
                }
                // A JSON caller gets only the body's first element, the method's reply, converted
                // by Json.NET without the envelope.
                if (isJson){
                    String soapResponse = JsonConvert.SerializeXmlNode(responseSoapDoc.DocumentElement.FirstChild.FirstChild);
                    response.Write(soapResponse);
                }
                else{
                    response.Write(responseSoapDoc.InnerXml);
                }

                // HandleLogging runs only after the reply has been written and CompleteRequest
                // called.
                HttpContext.Current.ApplicationInstance.CompleteRequest();

                if (runtimeLogging != null)
                {
                    runtimeLogging.HandleLogging(logging, detailedErrorLogging);
                }
            }
        }

        /// <summary>
        /// A BusinessImplementation property in the context info takes precedence over the
        /// application default. Names match exactly and case-sensitively, so demo, an unknown name
        /// or an empty value all give NotSet.
        /// </summary>
        private BusinessImplementationType GetBusinessImplementationType(ContextInfo contextInfo)
        {
            string implementationName;
            if (contextInfo.Properties.ContainsKey("BusinessImplementation")){
                implementationName = contextInfo.Properties["BusinessImplementation"];
            }
            else if (currentHttpContext.Application["DefaultBusinessImplementation"] != null)
            {
                implementationName = (String)currentHttpContext.Application["DefaultBusinessImplementation"];
            }
            else
            {
                return BusinessImplementationType.NotSet;
            }

            if (!string.IsNullOrEmpty(implementationName))
            {
                switch (implementationName)
                {
                    case "Demo":
                        return BusinessImplementationType.Demo;
                    case "Galdera":
                        return BusinessImplementationType.Galdera;
                    case "OpenWorld":
                        return BusinessImplementationType.OpenWorld;
                    case "SqlServer":
                        return BusinessImplementationType.SqlServer;
                    case "Custom":
                        return BusinessImplementationType.Custom;
                }
            }
            return BusinessImplementationType.NotSet;
        }

        /// <summary>
        /// Read the context info into an object
        /// </summary>
        public static ContextInfo ReadContextInfo(XmlNode contextNode)
        {
            return new ContextInfo(contextNode);
        }

        /// <summary>
        /// Builds the envelope text by concatenation, joining method and businessObject with an
        /// underscore, so Update and Order give &lt;Update_Order xmlns=...&gt;. xml is inserted as
        /// it is, so it must already be well-formed markup.
        /// </summary>
        private string GetSoapRequest(string method, string businessObject, string xml)
        {
            string soapRequest = "";
            soapRequest += GetSoapStart();
            soapRequest += "<";
            soapRequest += method;
            soapRequest += "_";
            soapRequest += businessObject;
            // Raw requests are always wrapped as an Update call in the service's namespace.
            soapRequest += " xmlns=\"http://portals.soap.example/\">";
            soapRequest += xml;
            soapRequest += "</";
            soapRequest += method;
            soapRequest += "_";
            soapRequest += businessObject;
            soapRequest += ">";
            soapRequest += GetSoapEnd();

            return soapRequest;
        }

        /// <summary>
        /// Holds the XML declaration and the open Envelope and Body tags. GetSoapEnd closes them,
        /// and the two together make the empty envelope used for a fault when the request body
        /// cannot be parsed.
        /// </summary>
        private string GetSoapStart()
        {
            string soapStart;
            soapStart =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            soapStart += "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"";
            soapStart += " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";
            soapStart += " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">";
            soapStart += "<soap:Body>";

            return soapStart;
        }

        private string GetSoapEnd()
        {
            return "</soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// The JSON counterpart of GetSoapStart, left open after the soap:Body property name so the
        /// client's JSON becomes its value. The two braces from GetJsonEnd close the envelope
        /// object and the outer object.
        /// </summary>
        private string GetJsonStart()
        {
            return "{ "+
                    "\"?xml\": { "+
                      "\"@version\": \"1.0\", "+
                      "\"@encoding\": \"utf-8\"" +
                     " }, " +
                    "\"soap:Envelope\": { " +
                       "\"@xmlns:soap\": \"http://schemas.xmlsoap.org/soap/envelope/\", "+
                       "\"@xmlns:xsi\": \"http://www.w3.org/2001/XMLSchema-instance\", "+
                       "\"@xmlns:xsd\": \"http://www.w3.org/2001/XMLSchema\",  "+
                      "\"soap:Body\":";
        }
        private string GetJsonEnd()
        {
            return "}}";
         }
        /// <summary>
        /// -1 disables cutting off; ProcessRequest sets it from CharacterCutoffValue in application
        /// state.
        /// </summary>
        private int characterCutoffTreshold = -1;
        /// <summary>
        /// Keeps each UTF-16 code unit whose value is at most the threshold. With 255, ASCII and
        /// Latin-1 characters stay, and both halves of a surrogate pair are removed.
        /// </summary>
        private string CutoffCharacters(String input){
            StringBuilder sb = new StringBuilder();
            foreach (char myChar in input ) {
                if (myChar <=characterCutoffTreshold){
                    sb.Append(myChar);                
                }
            }
            return sb.ToString();
        }
    }

}
