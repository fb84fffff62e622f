/*
 * Builds a Load_PurchaseOrderSuppliers SOAP element. The company is set in contextInfo before the
 * business context is added, and then the PurchaseOrder field is copied.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectPurchaseOrderSupplierRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // A request without a first child adds nothing to the SOAP body.
                if (qmsRequest.FirstChild != null)
                {
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_PurchaseOrderSuppliers", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // Looks only at the direct children of the request's first child and returns
                    // the first company match, or null.
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // The field has the same name on both sides of the mapping.
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "PurchaseOrder", "PurchaseOrder", nsMgrQms);
                }
            }
        }
    }
}
