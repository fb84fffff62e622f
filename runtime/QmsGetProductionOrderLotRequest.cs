/*
 * Builds a Load_ProductionOrderLots SOAP element from a QMS request. The company is copied into
 * contextInfo ahead of the business context, and then the single production order field is added.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsGetProductionOrderLotRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)

        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // Only the first child of the QMS request is read; when there is no child, nothing
                // is appended to the SOAP body.
                if (qmsRequest.FirstChild != null)
                {
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_ProductionOrderLots", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    // Runs after the company assignment, so the context it receives holds this
                    // request's company when one was given.
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    // create fields
                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "pdno", "ProductionOrder", nsMgrQms);
                }
            }
        }
    }
}
