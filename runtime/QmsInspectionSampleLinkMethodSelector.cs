/*
 * Builds the SOAP request that loads inspection sample links and converts the reply into QMS rows.
 * The request creates Load_InspectionSampleLinks, records the company in ContextInfo and adds
 * business context. It then copies four From/To ranges: inspection order, origin, sample and
 * status. The response hands XmlUtilities a main mapping for cxqms901 rows plus a second name pair
 * and mapping for item inspections.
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
    internal class QmsSelectInspectionSampleLinkRequest : QmsLoadRequest
    {
        /// <summary>
        /// A null node or a QMS request without a first child leaves the SOAP body untouched.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                // Appended to the body first, so the context and range elements below are built
                // inside it.
                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_InspectionSampleLinks", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

                // Eight copies in From/To pairs, each using the same element name on both sides;
                // their call order sets the order in which they are appended under method.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromInspectionOrder", "FromInspectionOrder", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToInspectionOrder", "ToInspectionOrder", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromOrigin", "FromOrigin", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToOrigin", "ToOrigin", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromSample", "FromSample", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToSample", "ToSample", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromStatus", "FromStatus", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToStatus", "ToStatus", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS load response class.
    /// </summary>
    internal class QmsLoadInspectionSampleLinksResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // Four row-level fields; the item field travels through the separate mapping below
                // instead.
                var inspectionOrderMapping = new Dictionary<string, string> { { "iorn", "InspectionOrder" }, 
                                                                              { "smpc","SampleCode"},
                                                                              { "orgn","Origin"},
                                                                              {"stat","Status"}
                                                                            };
                // Exactly two names are given, ItemInspections and qmptc100, and they go with
                // iteminspectionMapping; the overload below takes the array and that mapping
                // together.
                string[] childNodes = new string[2] { "ItemInspections", "qmptc100" };
                var iteminspectionMapping = new Dictionary<string, string>{ { "item", "Item" } };
                // This is the same converter the simpler selectors use, but through the overload
                // that also takes the nested names and their mapping.
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, inspectionOrderMapping, "SelectInspectionSampleLinkResponse", "cxqms901", childNodes, iteminspectionMapping);
            }
        }
    }
}
