/*
 * Converts a SelectRicLinkItemResponse SOAP body into the QMS response, mapping the reli and ric
 * columns of cxqms900 to RelatedItem and Ric, with no nested table or structure data.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadItemRicLinksResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // A null node or an empty SOAP body leaves the QMS response unchanged rather than
                // throwing.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("reli", "RelatedItem");
                    fieldDictionary.Add("ric", "Ric");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           fieldDictionary, "SelectRicLinkItemResponse",
                                                           "cxqms900", null,
                                                           null, null, null);
                }
            }
        }
    }
}
