/*
 * Fills the SOAP body for a test result option selection. QmsBridge reaches it for a command
 * element named SelectTestResultOption, and QmsLoadRequest.ConvertRequest runs it between loading
 * the SOAP template and appending MaxRecords.
 */
using System.Xml;
namespace dortezo.runtime { 

    /// <summary>
    /// QmsSelectTestResultOptionRequest implements the QmsLoadRequest.
    /// Load_TestResultOptions has the following paramaters:
    /// BusinessContextInfo, OptionSet, FromOption, ToOption, FromOptionType, ToOptionType.
    /// </summary>
    internal class QmsSelectTestResultOptionRequest : QmsLoadRequest {

        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo) {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null) {
                // The method element is created in the namespace constant from QmsTemplates and
                // attached to the body before any parameter is added.
                XmlNode temp = soapRequestBodyNode.OwnerDocument.CreateNode(
                    XmlNodeType.Element, "Load_TestResultOptions", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(temp);
                
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(temp.OwnerDocument.NameTable);
                nsmgr.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                
                // Only a company under the command's first child counts; its text replaces the
                // Company context property before the context is passed to the BusinessContextInfo
                // helper.
                XmlNode companyNode = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsmgr);
                if (companyNode != null) {
                    contextInfo.Properties["Company"] = companyNode.InnerText;
                }
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, temp);

                // Parameters are appended in this call order, OptionSet first and ToOptionType
                // last; each call takes the qms name and the SOAP name separately, here identical.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "OptionSet", "OptionSet", nsmgr);
                
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "FromOption", "FromOption", nsmgr);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "ToOption", "ToOption", nsmgr);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "FromOptionType", "FromOptionType", nsmgr);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(
                    qmsRequest.FirstChild, temp, "ToOptionType", "ToOptionType", nsmgr);
            }
        }
    }
}
