/*
 * Builds a Load_InventoryStorageInspections SOAP element. The company goes into contextInfo and
 * the business context is added, and then the Item and Sequence fields are copied under the same
 * names.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectStorageInspectionInventoryRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                if (qmsRequest.FirstChild != null)
                {
                    // Made from the body's owner document, since AppendChild rejects nodes from
                    // another XmlDocument.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_InventoryStorageInspections", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // Returns the first company element among the first child's direct children,
                    // or null when there is none.
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    // Follows the company assignment, so it receives this request's company.
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "Item", "Item", nsMgrQms);
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "Sequence", "Sequence", nsMgrQms);
                }
            }
        }
    }
}
