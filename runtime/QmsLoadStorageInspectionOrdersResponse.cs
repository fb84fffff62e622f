/*
 * Converts a SelectStorageInspectionResponse SOAP body into the QMS response. It uses a flat field
 * map for qmptc100, a Results/qmptc220 table collection with ten result columns, and an
 * Items/tcibd001 structure mapping reli to Item. It differs from the standard inspection converter
 * in the collection's table code and in oqua becoming QuantityOrdered rather than OrderQuantity.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadStorageInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // Returns without writing when either node is null or the SOAP body is empty.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Thirteen header columns; every code must be unique or Add throws
                    // ArgumentException.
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

                    // A name and then a table code; this uses qmptc220 where the standard
                    // inspection converter uses qmptc120.
                    string[] tableCollectionTableName = { "Results", "qmptc220" };

                    string[] structureTableName = { "Items", "tcibd001" };

                    // A separate dictionary from the header map, so keys only need to be unique
                    // within the result columns.
                    Dictionary<string, string> tableCollectionDictionary = new Dictionary<string, string>();
                    tableCollectionDictionary.Add("oqua", "QuantityOrdered");
                    tableCollectionDictionary.Add("raqa", "RecommendedQuantityAccepted");
                    tableCollectionDictionary.Add("rrqa", "RecommendedQuantityRejected");
                    tableCollectionDictionary.Add("rdqa", "RecQuantityDestroyed");
                    tableCollectionDictionary.Add("aaqa", "ActualQuantityAccepted");
                    tableCollectionDictionary.Add("arqa", "ActualQuantityRejected");
                    tableCollectionDictionary.Add("cdis", "ReasonForRejection");
                    tableCollectionDictionary.Add("rsta", "InspectionStatus");
                    tableCollectionDictionary.Add("cdat", "CompletionDate");
                    tableCollectionDictionary.Add("pdat", "ProcessingDate");

                    Dictionary<string, string> structureDictionary = new Dictionary<string, string>();
                    structureDictionary.Add("reli", "Item");

                    // The arguments after the main table code are the collection name and map,
                    // then the structure name and map.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                            fieldDictionary, "SelectStorageInspectionResponse",
                                                            "qmptc100", tableCollectionTableName, tableCollectionDictionary,
                        structureTableName, structureDictionary);
                }
            }
        }
    }
}
