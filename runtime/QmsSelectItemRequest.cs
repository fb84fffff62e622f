/*
 * Fills the SOAP body for an item selection. QmsBridge creates it by reflection for a command
 * element named SelectItem. QmsLoadRequest.ConvertRequest loads the template, calls
 * ConvertLoadRequest with the command and body nodes, then appends MaxRecords.
 */
namespace dortezo.runtime {
    using System.Xml;

    /// <summary>
    /// QmsSelectItemRequest implements the QmsLoadRequest.
    /// Load_Items has the following paramaters:
    /// BusinessContextInfo, FromItem, ToItem, FromContainer, ToContainer.
    /// </summary>
    internal class QmsSelectItemRequest : QmsLoadRequest {

        /// <summary>
        /// Builds Load_Items in the Dorveren namespace from the command's first child, in the order
        /// BusinessContextInfo, FromItem, ToItem, FromContainer, ToContainer.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo) {
            // Without any child under the command node, the body is left as the template built it.
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null) {
                XmlNode temp = soapRequestBodyNode.OwnerDocument.CreateNode(
                    XmlNodeType.Element, "Load_Items", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(temp);
                
                // The qms prefix must be bound here for the qms:company lookup to resolve.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(temp.OwnerDocument.NameTable);
                nsmgr.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                
                XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsmgr);
                // The company is stored in the context before the next call, which builds
                // BusinessContextInfo from that context; without a company node any earlier value
                // stays.
                if (companyNode != null) {
                    contextInfo.Properties["Company"] = companyNode.InnerText;
                }
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, temp);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "FromItem", "FromItem", nsmgr);
                
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "ToItem", "ToItem", nsmgr);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "FromContainer", "FromContainer", nsmgr);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "ToContainer", "ToContainer", nsmgr);
            }
        }
    }
}
