/*
 * Builds a Load_StandardInspectionOrders SOAP element from a QMS request. The company goes into
 * contextInfo before the business context is added, and then the inspection order and status
 * ranges are copied as four fields. A request lacking a first child produces no SOAP element.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectInspectionByOriginRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                if (qmsRequest.FirstChild != null)
                {
                    // Created via the body's own document, because AppendChild rejects nodes from
                    // a different XmlDocument.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_StandardInspectionOrders", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // SelectSingleNode returns only the first matching company element among the
                    // direct children of the request's first child.
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // The order bounds use singular QMS names and plural SOAP names, while the
                    // status bounds keep the same name on both sides.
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
