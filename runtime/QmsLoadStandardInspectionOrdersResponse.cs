using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts standard inspection orders, including a nested results table and an item structure
    /// for each order.
    /// </summary>
    class QmsLoadStandardInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Header field map for the main record; each ERP code may appear only once.
                    Dictionary<string, string> dictburTODicb = new Dictionary<string, string>();
                    dictburTODicb.Add("orgn", "Origin");
                    dictburTODicb.Add("orno", "OriginOrder");
                    dictburTODicb.Add("pono", "Position");
                    dictburTODicb.Add("opno", "Operation");
                    dictburTODicb.Add("sern", "ApprovalNumber");
                    dictburTODicb.Add("seqn", "Sequence");
                    dictburTODicb.Add("item", "Item");
                    dictburTODicb.Add("clot", "Lot");
                    dictburTODicb.Add("cwar", "Warehouse");
                    dictburTODicb.Add("loca", "Location");
                    dictburTODicb.Add("date", "Date");
                    dictburTODicb.Add("cuss", "SampleUnit");
                    dictburTODicb.Add("iorn", "InspectionOrder");

                    // The pair gives the QMS collection name followed by the ERP table whose rows
                    // fill it.
                    string[] tableCollectionTableName = { "Results", "qmptc120" };
                    // The pair gives the QMS structure name followed by the ERP table that feeds
                    // it.
                    string[] burTODicbStructName = { "Items", "tcibd001" };

                    Dictionary<string, string> burTODicbStructureDictionary = new Dictionary<string, string>();
                    burTODicbStructureDictionary.Add("reli", "Item");

                    // Field map for each row of the results table, applied inside the Results
                    // collection.
                    Dictionary<string, string> underburTODicbTableDictionary = new Dictionary<string, string>();
                    // Here the order quantity is named OrderQuantity, while the storage inspection
                    // reply names the same code QuantityOrdered.
                    underburTODicbTableDictionary.Add("oqua", "OrderQuantity");
                    underburTODicbTableDictionary.Add("raqa", "RecommendedQuantityAccepted");
                    underburTODicbTableDictionary.Add("rrqa", "RecommendedQuantityRejected");
                    underburTODicbTableDictionary.Add("rdqa", "RecQuantityDestroyed");
                    underburTODicbTableDictionary.Add("aaqa", "ActualQuantityAccepted");
                    underburTODicbTableDictionary.Add("arqa", "ActualQuantityRejected");
                    underburTODicbTableDictionary.Add("cdis", "ReasonForRejection");
                    underburTODicbTableDictionary.Add("rsta", "InspectionStatus");
                    underburTODicbTableDictionary.Add("cdat", "CompletionDate");
                    underburTODicbTableDictionary.Add("pdat", "ProcessingDate");

                    // Argument order matters: table name, then table map, then structure name,
                    // then structure map.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        dictburTODicb, "SelectInspectionByOriginResponse",
                        "qmptc100", tableCollectionTableName, underburTODicbTableDictionary,
                        burTODicbStructName, burTODicbStructureDictionary);
                }
            }
        }
    }
}
