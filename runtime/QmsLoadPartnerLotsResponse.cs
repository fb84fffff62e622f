/*
 * Converts a GetPartnerLotCodeResponse SOAP body into the QMS response, mapping two whltc100
 * columns to the buy-from partner and partner lot code fields. The trailing nulls skip nested
 * data.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadPartnerLotsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {

                    // Column code to QMS field name; a duplicate key would make Add throw.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("bfbp", "BuyFromBusinessPartner");
                    fieldDictionary.Add("ltbp", "BusinessPartnerLotCode");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "GetPartnerLotCodeResponse", "whltc100", null,
                                                                                        null, null, null);
                }
            }
        }
    }
}
