/*
 * Converts a SelectSalesOrderCustomerResponse SOAP body into the QMS response. The tdsls400 order
 * and sold-to columns use the field map, and a BPName/tccom100 pair with its own map carries nama
 * as Name.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadSalesOrderCustomersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // An empty SOAP body produces no output.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("orno", "SalesOrder");
                    fieldDictionary.Add("cuno", "SoldToBusinessPartner");

                    // Same name and table pair as the purchase order supplier converter, paired
                    // with the map built next.
                    string[] structureTableName = { "BPName", "tccom100" };

                    Dictionary<string, string> structureDictionary = new Dictionary<string, string>();
                    structureDictionary.Add("nama", "Name");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           fieldDictionary, "SelectSalesOrderCustomerResponse",
                                                           "tdsls400", structureTableName,
                        structureDictionary, null, null);
                }
            }
        }
    }
}
