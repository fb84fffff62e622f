/*
 * Translates inspection sample updates between the QMS XML format and a SOAP call, in both
 * directions. The request side records the company in the shared ContextInfo. It then adds an
 * IsStorageInspection element set to false under every qmptc110 row, and hands the rows and a
 * field mapping to XmlUtilities to build an Update_InspectionSamples body. The response side looks
 * for an IsStorageInspection flag in the SOAP reply, picks which response element name to convert
 * from, and passes the qmptc110 row name to XmlUtilities.
 */
using System.Xml;
using dortezo.Properties;

namespace dortezo.runtime
{
    using System.Collections.Generic;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    /// <summary>
    /// QMS create request class.
    /// </summary>
    internal class QmsUpdateInspectionSampleRequest : QmsUpdateRequest
    {
        /// <summary>
        /// Does nothing unless both nodes exist and the QMS request has a first child, so a missing
        /// body leaves the SOAP request unchanged.
        /// </summary>
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // The IsStorageInspection entry maps to itself and matches the element added in
                // the loop below, so the flag passes through under the same name.
                var createInspectionSampleReqMapping = new Dictionary<string, string> {
                                { "iorn", "InspectionOrder" }
                                , { "saml", "Sample" }
                                , { "item", "Item" }
                                , { "cwar", "Warehouse" }
                                , { "loca", "Location" }
                                , { "clot", "Lot" }
                                , { "date", "InventoryDate" }
                                , { "tqua", "TestQuantity" }
                                , { "squa", "SampleQuantity" }
                                , { "smdt", "SampleTime" }
                                , { "IsStorageInspection", "IsStorageInspection" }
                                };

                XmlNamespaceManager nsManager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                // Only a company element directly under the first child is read; when it is
                // absent, any Company value already in contextInfo stays.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }
               
                // The leading // makes the search start at the document root, so rows anywhere in
                // the owner document get the flag, not just those under qmsRequest. The incoming
                // document is changed in place.
                XmlNodeList qmptc110Nodes = qmsRequest.SelectNodes("//qms:qmptc110", nsManager);
                foreach(XmlNode qmptc110 in qmptc110Nodes)
                {
                    // Created in the row's own namespace so it sits beside the row's other fields;
                    // this request always sends false.
                    var child = qmptc110.OwnerDocument.CreateNode(XmlNodeType.Element, "IsStorageInspection", qmptc110.NamespaceURI);
                    qmptc110.AppendChild(child);
                    child.AppendChild(qmptc110.OwnerDocument.CreateTextNode("false"));
                    
                }

                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, createInspectionSampleReqMapping, "Update_InspectionSamples", "InspectionSample", contextInfo);
            }
        }
    }

    /// <summary>
    /// QMS create response class.
    /// </summary>
    internal class QmsUpdateInspectionSamplesResponse : QmsUpdateResponse
    {
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                var createInspectionSampleResMapping = new Dictionary<string, string> {
                                { "iorn", "InspectionOrder" }
                                , { "saml", "Sample" }
                                , { "item", "Item" }
                                , { "cwar", "Warehouse" }
                                , { "loca", "Location" }
                                , { "clot", "Lot" }
                                , { "date", "InventoryDate" }
                                , { "tqua", "TestQuantity" }
                                , { "squa", "SampleQuantity" }
                                , { "smdt", "SampleTime" }
                                };
                var nsManager = new XmlNamespaceManager(soapResponseBodyNode.OwnerDocument.NameTable);
                nsManager.AddNamespace("dorveren", QmsTemplates.InforNameSpace);
                // This search also starts at the document root, and only the first match counts.
                var isStorageInspectionNode = soapResponseBodyNode.FirstChild.SelectSingleNode("//dorveren:IsStorageInspection", nsManager);
                // The comparison is exact and case-sensitive: only the text true selects the
                // storage response name, while a missing node, False or any other value falls to
                // the plain one. Both branches use the same mapping and qmptc110 rows.
                if(isStorageInspectionNode != null && isStorageInspectionNode.InnerText == "true")
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, createInspectionSampleResMapping, "UpdateStorageInspectionSampleResponse", "qmptc110");
                else
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, createInspectionSampleResMapping, "UpdateInspectionSampleResponse", "qmptc110");
            }
        }
    }
}
