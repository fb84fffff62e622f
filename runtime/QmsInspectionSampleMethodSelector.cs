/*
 * Builds the SOAP request that loads inspection samples for one inspection order and converts the
 * reply into qmptc110 rows. The request creates Load_InspectionSamples, stores the company in
 * ContextInfo, adds business context and copies a single InspectionOrder value. The response maps
 * only the order and sample fields.
 */
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace dortezo.runtime
{

    /// <summary>
    /// QMS load request class.
    /// </summary>
    internal class QmsSelectInspectionSamplesRequest : QmsLoadRequest
    {
        /// <summary>
        /// Returns without any change when a node is null or the QMS request has no first child.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_InspectionSamples", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                // Runs after Company is stored, so contextInfo already holds this request's
                // company when it is passed in.
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

                // Unlike the sample link request, a single value filters the load, with no From/To
                // range.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "InspectionOrder", "InspectionOrder", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS load response class.
    /// </summary>
    internal class QmsLoadInspectionSamplesResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // Only the order and sample numbers are named; adding a field to the QMS rows
                // means adding its pair here.
                var inspectionOrderMapping = new Dictionary<string, string> {{"iorn", "InspectionOrder"}, 
                                                                             {"saml","Sample"}                                                                           
                                                                            };
                
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, inspectionOrderMapping, "SelectInspectionSamplesResponse", "qmptc110");
            }
        }
    }
}
