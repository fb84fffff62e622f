/*
 * Converts a SelectReasonForRejectionResponse SOAP body into the QMS response, mapping the cdis
 * and dsca columns of tcmcs005 to Reason and Description, with no nested data.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadRejectionReasonsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // No child in the SOAP body means no output.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Each column code is a key, so adding one twice throws ArgumentException.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("cdis", "Reason");
                    fieldDictionary.Add("dsca", "Description");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           fieldDictionary, "SelectReasonForRejectionResponse",
                                                           "tcmcs005", null,
                                                           null, null, null);
                }
            }
        }
    }
}
