/*
 * Turns a QMS complete-inspection-orders load request into a Complete_InspectionOrders SOAP
 * element under the SOAP body. The element carries a ContextInfo block built from contextInfo,
 * plus the from/to inspection-order range read from the request's qms:Fields element.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsCompleteInspectionOrdersRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                XmlNode node = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Complete_InspectionOrders", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(node);

                XmlNamespaceManager manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
                manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", manager);
                // Company has to be stored before the next call, because that call writes
                // ContextInfo from contextInfo.Properties. The entry also stays on the shared
                // contextInfo object after this method returns.
                if (company != null) contextInfo.Properties["Company"] = company.InnerText;                
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, node);

                XmlNode fieldsNode = qmsRequest.FirstChild.SelectSingleNode("qms:Fields", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "iorn.f", "FromInspectionOrder", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "iorn.t", "ToInspectionOrder", manager);
            }
        }
    }
}
