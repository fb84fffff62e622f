/*
 * Builds the SOAP request that loads items that are not linked, within an item range, and converts
 * the reply into tcibd001 rows. The request creates Load_NotLinkedItems, stores the company in
 * ContextInfo, adds business context and copies FromItem and ToItem. The response maps the related
 * item and its description.
 */
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace dortezo.runtime
{


    /// <summary>
    /// QMS select not linked item request class.
    /// </summary>
    internal class QmsSelectNotLinkedItemRequest : QmsLoadRequest
    {
        /// <summary>
        /// A null node or a QMS request with no first child means no method element is added to the
        /// SOAP body.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_NotLinkedItems", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                // The company is stored first, so contextInfo carries it into this call.
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

                // Both bounds use the same name on each side, and the pair forms the item range of
                // the load.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromItem", "FromItem", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToItem", "ToItem", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS select not linked item response class.
    /// </summary>
    internal class QmsLoadNotLinkedItemsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {

                // reli pairs with RelatedItem and dsca with Description; other SOAP fields are not
                // named here.
                var itemmsgMapping = new Dictionary<string, string> { { "reli", "RelatedItem" }, 
                                                                      { "dsca", "Description" }                                                                   
                                                                    };
                                                    
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, itemmsgMapping, "SelectNotLinkedItemResponse", "tcibd001");
            }
        }
    }
}
