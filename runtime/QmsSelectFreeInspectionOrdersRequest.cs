/*
 * Builds a Load_FreeInspectionOrders SOAP element that carries only the business context. Apart
 * from the company, nothing from the QMS request is copied.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectFreeInspectionOrdersRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // The first child must exist, even though only its company element is read.
                if (qmsRequest.FirstChild != null)
                {
                    // Made from the body's owner document so that AppendChild accepts it.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_FreeInspectionOrders", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // The qms prefix resolves through nsMgrQms; without the AddNamespace call
                    // above, the XPath query would throw.
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);
                }
            }
        }
    }
}
