/*
 * Converts a SelectInspectionByOriginResponse SOAP body into the QMS response and fills every
 * optional argument of the call. It passes a flat field map for qmptc100, a Results/qmptc120 table
 * collection with its own column map, and an Items/tcibd001 structure whose map renames reli to
 * Item. The call's argument order pairs each name array with the map that follows it.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadStandardInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // Nothing is written unless both nodes exist and the SOAP body has a child.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Thirteen header columns; Add throws on a repeated code, so each key must be
                    // unique.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("orgn", "Origin");
                    fieldDictionary.Add("orno", "OriginOrder");
                    fieldDictionary.Add("pono", "Position");
                    fieldDictionary.Add("opno", "Operation");
                    fieldDictionary.Add("sern", "ApprovalNumber");
                    fieldDictionary.Add("seqn", "Sequence");
                    fieldDictionary.Add("item", "Item");
                    fieldDictionary.Add("clot", "Lot");
                    fieldDictionary.Add("cwar", "Warehouse");
                    fieldDictionary.Add("loca", "Location");
                    fieldDictionary.Add("date", "Date");
                    fieldDictionary.Add("cuss", "SampleUnit");
                    fieldDictionary.Add("iorn", "InspectionOrder");

                    // Each array holds a name and then a table code, matching the layout used by
                    // the other converters.
                    string[] tableCollectionTableName = { "Results", "qmptc120" };
                    string[] structureTableName = { "Items", "tcibd001" };

                    Dictionary<string, string> structureDictionary = new Dictionary<string, string>();
                    structureDictionary.Add("reli", "Item");

                    // Ten result columns from the table collection, kept apart from the header
                    // map; the same code may therefore appear in both without Add throwing.
                    Dictionary<string, string> tableCollectionDictionary = new Dictionary<string, string>();
                    tableCollectionDictionary.Add("oqua", "OrderQuantity");
                    tableCollectionDictionary.Add("raqa", "RecommendedQuantityAccepted");
                    tableCollectionDictionary.Add("rrqa", "RecommendedQuantityRejected");
                    tableCollectionDictionary.Add("rdqa", "RecQuantityDestroyed");
                    tableCollectionDictionary.Add("aaqa", "ActualQuantityAccepted");
                    tableCollectionDictionary.Add("arqa", "ActualQuantityRejected");
                    tableCollectionDictionary.Add("cdis", "ReasonForRejection");
                    tableCollectionDictionary.Add("rsta", "InspectionStatus");
                    tableCollectionDictionary.Add("cdat", "CompletionDate");
                    tableCollectionDictionary.Add("pdat", "ProcessingDate");

                    // The order here is the table collection name and map, then the structure name
                    // and map.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "SelectInspectionByOriginResponse",
                        "qmptc100", tableCollectionTableName, tableCollectionDictionary,
                        structureTableName, structureDictionary);
                }
            }
        }
    }
}
