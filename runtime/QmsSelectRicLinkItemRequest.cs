/*
 * Builds a Load_ItemRicLinks SOAP element from a QMS request. The company is set in contextInfo,
 * the business context is added, and then the item and RIC range bounds follow as four fields.
 * Nothing happens when either node is null or the request has no first child.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectRicLinkItemRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)

        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                if (qmsRequest.FirstChild != null)
                {
                    // Uses the same owner document as the body, since AppendChild throws for a
                    // node from another XmlDocument.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_ItemRicLinks", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // Only the first company element among the first child's direct children is
                    // used.
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    // Placed before the field calls and after the company is set.
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // create fields
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "FromItem", "FromItem", nsMgrQms);
                    // Each bound keeps the same name in QMS and SOAP.
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "ToItem", "ToItem", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "FromRic", "FromRic", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "ToRic", "ToRic", nsMgrQms);
                }
            }
        }
    }
}
