/*
 * Turns a QMS process-inspection-orders load request into a Process_InspectionOrders SOAP element
 * under the body. The element holds a ContextInfo block and one text element per range bound read
 * from the request's qms:Fields element.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsProcessInspectionOrdersRequest : QmsLoadRequest
    {
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // The element is in InforNameSpace, and the ContextInfo and parameter elements
                // created below inherit that namespace from it.
                XmlNode node = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Process_InspectionOrders", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(node);

                XmlNamespaceManager manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
                manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", manager);
                // Company is set before the ContextInfo block is written so that it is included in
                // it.
                if (company != null) contextInfo.Properties["Company"] = company.InnerText;
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, node);

                // Each mapped element is written even when its source is absent, with empty text.
                // The SOAP call therefore has all seven parameters in this order: Origin, then the
                // order, item and sequence ranges.
                XmlNode fieldsNode = qmsRequest.FirstChild.SelectSingleNode("qms:Fields", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "orgn", "Origin", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "orno.f", "FromOrder", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "orno.t", "ToOrder", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "item.f", "FromItem", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "item.t", "ToItem", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "seqn.f", "FromSequence", manager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(fieldsNode, node, "seqn.t", "ToSequence", manager);
            }
        }
    }
}
