/*
 * Builds a Load_SalesOrderCustomers SOAP element. The company is set in contextInfo before the
 * business context is added, and then the SalesOrder field is copied.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectSalesOrderCustomerRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // Without a first child in the QMS request, nothing is appended to the SOAP body.
                if (qmsRequest.FirstChild != null)
                {
                    // Created by the body's own document so that AppendChild accepts it.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_SalesOrderCustomers", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    // A missing company keeps any earlier Company value in contextInfo.
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "SalesOrder", "SalesOrder", nsMgrQms);
                }
            }
        }   
    }
}
