/*
 * Turns a QMS partner-lot request into a Load_PartnerLots SOAP element under the request body. The
 * company is read from the request's first child and copied into contextInfo before the business
 * context is added. The item and lot code fields are appended after that.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsGetPartnerLotCodeRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)

        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                if (qmsRequest.FirstChild != null)
                {
                    // Created through the body's own document, because AppendChild rejects a node
                    // from another XmlDocument.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_PartnerLots", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        // Only overwritten when a company element exists; otherwise any earlier
                        // Company value stays in the context.
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // create fields
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "item", "Item", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "clot", "LotCode", nsMgrQms);
                }
            }
        }
    }
}
