/*
 * Converts a GetProductionOrderLotResponse SOAP body into the QMS response, mapping only the clot
 * column of tisfc001 to LotCode.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadProductionOrderLotsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // With no child in the SOAP body nothing is written, so the QMS response keeps
                // whatever it already holds.
                if (soapResponseBodyNode.FirstChild != null)
                {

                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("clot", "LotCode");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "GetProductionOrderLotResponse",
                        "tisfc001", null,
                        null, null, null);
                }
            }
        }
    }
}
