/*
 * Converts a SelectPurchaseOrderSupplierResponse SOAP body into the QMS response. The tdpur400
 * order and supplier columns go through the field map, and a BPName/tccom100 pair with its own map
 * carries nama as Name.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadPurchaseOrderSuppliersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // Returns without output on an empty SOAP body.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("orno", "PurchaseOrder");
                    fieldDictionary.Add("suno", "BuyFromBP");

                    // A name followed by a table code; its column map is built separately below,
                    // and both are passed together.
                    string[] structureTableName = { "BPName", "tccom100" };

                    Dictionary<string, string> structureDictionary = new Dictionary<string, string>();
                    structureDictionary.Add("nama", "Name");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           fieldDictionary, "SelectPurchaseOrderSupplierResponse",
                                                           "tdpur400", structureTableName,
                        structureDictionary, null, null);
                }
            }
        }
    }
}
