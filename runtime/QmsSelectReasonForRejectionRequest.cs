/*
 * Builds a Load_RejectionReasons SOAP element, copying the company into contextInfo ahead of the
 * business context and then the Reason field from the QMS request.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectReasonForRejectionRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                if (qmsRequest.FirstChild != null)
                {
                    // Built from the body's owner document, which AppendChild requires.
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_RejectionReasons", QmsTemplates.InforNameSpace);

                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsMgrQms);
                    // A missing company leaves any Company value already in contextInfo in place.
                    if (companyNode != null)
                    {
                        contextInfo.Properties["Company"] = companyNode.InnerText;
                    }
                    // Called after the company assignment, so it receives the updated context.
                    XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, parentNode);

                    XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, parentNode,
                        "Reason", "Reason", nsMgrQms);
                }
            }
        }
    }
}
