/*
 * Converts a SelectStorageInspectionInventoryResponse SOAP body into the QMS response. It uses a
 * field map for qmptc230 plus an ItemData/tcibd001 name pair whose own map renames stun to
 * RelatedItem.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadInventoryStorageInspectionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // Nothing is written when the SOAP body has no child.
                if (soapResponseBodyNode.FirstChild != null)

                {
                    // Each column code is a key, so adding one twice makes Add throw.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("cwar", "Warehouse");
                    fieldDictionary.Add("loca", "Location");
                    fieldDictionary.Add("clot", "Lot");
                    fieldDictionary.Add("date", "Date");

                    // A name followed by a table code, the same two-entry layout the other
                    // converters use.
                    string[] structureTableName = { "ItemData", "tcibd001" };

                    Dictionary<string, string> structureDictionary = new Dictionary<string, string>();
                    structureDictionary.Add("stun", "RelatedItem");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "SelectStorageInspectionInventoryResponse",
                        "qmptc230", structureTableName,
                        structureDictionary, null, null);
                }
            }
        }
    }
}
