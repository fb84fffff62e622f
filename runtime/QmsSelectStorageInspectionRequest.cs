/*
 * Builds a Load_StorageInspectionOrders SOAP element with the same field mapping as the
 * inspection-by-origin request. The company goes into contextInfo, the business context is added,
 * and then the inspection order and status ranges are copied. Only the element name differs
 * between the two.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectStorageInspectionRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // A request without a first child produces no SOAP element.
                if (qmsRequest.FirstChild != null)
                {
                    // Created through the body's own document, because AppendChild throws for a
                    // node owned by another XmlDocument.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_StorageInspectionOrders", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        // Set before the business context call, and only when a company element
                        // exists.
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // Singular QMS names map to plural SOAP names for the order bounds; the status
                    // bounds keep their names.
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "FromInspectionOrder", "FromInspectionOrders", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "ToInspectionOrder", "ToInspectionOrders", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "FromInspectionStatus", "FromInspectionStatus", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "ToInspectionStatus", "ToInspectionStatus", nsMgrQms);
                }
            }
        }
    }
}
