/*
 * Builds the SOAP request that loads storage inspections for synchronizing and converts the reply
 * into cxqms901 rows with nested inspection statuses. The request creates
 * Load_ForSyncStorageInspections, stores the company in ContextInfo and adds business context, but
 * copies no filter values. The response passes a row mapping plus a nested name pair and mapping
 * to XmlUtilities.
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
    internal class QmsSelectStorageInspectionsForSynchronizeRequest : QmsLoadRequest
    {
        /// <summary>
        /// Returns without adding anything when a node is null or the QMS request has no first
        /// child.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_ForSyncStorageInspections", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                // This is the last step: the request carries the business context and no
                // parameters of its own.
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

            }
        }
    }

    /// <summary>
    /// QMS load response class.
    /// </summary>
    internal class QmsLoadForSyncStorageInspectionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {

                // The same four fields as the sample link response, which also fills cxqms901
                // rows.
                var inspectionOrderMapping = new Dictionary<string, string> {{"iorn", "InspectionOrder"}, 
                                                                             {"orgn", "Origin"}, 
                                                                             {"smpc","SampleCode"}, 
                                                                             {"stat","Status"}
                                                                            };
                var statusInspections = new Dictionary<string, string> { { "rsta", "InspectionStatus" } };
                // Two names, StatusInspections and qmptc220, are passed together with
                // statusInspections, whose single rsta pair maps to InspectionStatus.
                string[] childNodes = new string[] { "StatusInspections", "qmptc220" };
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, inspectionOrderMapping, "SelectStorageInspectionsForSynchronizeResponse", "cxqms901", childNodes, statusInspections);
                    
            }
        }
    }
}
