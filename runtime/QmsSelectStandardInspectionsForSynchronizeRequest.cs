/*
 * Builds a Load_ForSyncStandardInspections SOAP element that carries only the business context;
 * the company is the one value read from the QMS request.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsSelectStandardInspectionsForSynchronizeRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null)
            {
                // The first child must exist, even though only its company element is used.
                if (qmsRequest.FirstChild != null)
                {
                    XmlNode parentNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_ForSyncStandardInspections", QmsTemplates.InforNameSpace);
                    
                    soapRequestBodyNode.AppendChild(parentNode);

                    XmlNamespaceManager nsMgrQms = new XmlNamespaceManager(parentNode.OwnerDocument.NameTable);
                    nsMgrQms.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                    // The qms prefix resolves only because of the AddNamespace call above; an
                    // unknown prefix makes the XPath query throw.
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
