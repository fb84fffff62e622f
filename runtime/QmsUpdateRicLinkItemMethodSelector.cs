/*
 * Converts item Ric link updates between QMS XML and a SOAP call. The request records the company
 * in ContextInfo and passes the QMS rows, a two-field mapping and the names Update_ItemRicLinks
 * and ItemRicLinks to XmlUtilities. The response passes the same two pairs with the
 * UpdateRicLinkItemResponse and cxqms900 names to XmlUtilities.
 */
using System.Xml;
using dortezo.Properties;

namespace dortezo.runtime
{
    using System.Collections.Generic;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    /// <summary>
    /// QMS update request class.
    /// </summary>
    internal class QmsUpdateRicLinkItemRequest : QmsUpdateRequest
    {
        /// <summary>
        /// Does nothing when either node is null or the QMS request has no first child.
        /// </summary>
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // ric and reli are the only fields named, and the response mapping repeats both
                // pairs.
                var ricLinkItemMapping = new Dictionary<string, string> {
                                { "ric", "Ric" } ,                                              
                                { "reli", "RelatedItem" } };

                XmlNamespaceManager nsManager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                
                // Stored before the conversion call, which receives contextInfo; without a company
                // element the earlier value stays.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, ricLinkItemMapping, "Update_ItemRicLinks", "ItemRicLinks", contextInfo);


            }
        }
    }

    /// <summary>
    /// QMS update response class.
    /// </summary>
    internal class QmsUpdateItemRicLinksResponse : QmsUpdateResponse
    {
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                var ricLinkItemMapping = new Dictionary<string, string> {  { "ric", "Ric" } ,                                              
                                                                           { "reli", "RelatedItem" } };
                                                    
                // There is no flag check here, so one response name is always used.
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, ricLinkItemMapping, "UpdateRicLinkItemResponse", "cxqms900");
            }
        }
    }
}
