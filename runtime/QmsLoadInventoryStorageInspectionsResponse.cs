using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts the storage inspection inventory reply into warehouse, location, lot and date
    /// entries with related item data.
    /// </summary>
    class QmsLoadInventoryStorageInspectionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)

                {
                    Dictionary<string, string> burTODicb = new Dictionary<string, string>();
                    burTODicb.Add("cwar", "Warehouse");
                    burTODicb.Add("loca", "Location");
                    burTODicb.Add("clot", "Lot");
                    burTODicb.Add("date", "Date");

                    // The pair gives the QMS structure name, then the ERP table that feeds it.
                    string[] burTODicbStructName = { "ItemData", "tcibd001" };

                    Dictionary<string, string> burTODicbStructureDictionary = new Dictionary<string, string>();
                    burTODicbStructureDictionary.Add("stun", "RelatedItem");

                    // The structure pair and map are passed in the table-collection argument
                    // positions, with nulls where the other responses pass the structure.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        burTODicb, "SelectStorageInspectionInventoryResponse",
                        "qmptc230", burTODicbStructName,
                        burTODicbStructureDictionary, null, null);
                }
            }
        }
    }
}
