using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts storage inspection orders, with a results table read from qmptc220 and an item
    /// structure for each order.
    /// </summary>
    class QmsLoadStorageInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Header map; keep the keys unique because Dictionary.Add throws on a
                    // duplicate.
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

                    // The pair gives the QMS collection name first, then the ERP table it comes
                    // from.
                    string[] tableCollectionTableName = { "Results", "qmptc220" };

                    string[] burTODicbStructName = { "Items", "tcibd001" };

                    // The row map uses QuantityOrdered for oqua, unlike OrderQuantity in the
                    // standard inspection reply.
                    Dictionary<string, string> underburTODicbTableDictionary = new Dictionary<string, string>();
                    underburTODicbTableDictionary.Add("oqua", "QuantityOrdered");
                    underburTODicbTableDictionary.Add("raqa", "RecommendedQuantityAccepted");
                    underburTODicbTableDictionary.Add("rrqa", "RecommendedQuantityRejected");
                    underburTODicbTableDictionary.Add("rdqa", "RecQuantityDestroyed");
                    underburTODicbTableDictionary.Add("aaqa", "ActualQuantityAccepted");
                    underburTODicbTableDictionary.Add("arqa", "ActualQuantityRejected");
                    underburTODicbTableDictionary.Add("cdis", "ReasonForRejection");
                    underburTODicbTableDictionary.Add("rsta", "InspectionStatus");
                    underburTODicbTableDictionary.Add("cdat", "CompletionDate");
                    underburTODicbTableDictionary.Add("pdat", "ProcessingDate");

                    // The structure map turns reli inside tcibd001 into Item.
                    Dictionary<string, string> burTODicbStructureDictionary = new Dictionary<string, string>();
                    burTODicbStructureDictionary.Add("reli", "Item");

                    // The table pair and map are passed before the structure pair and map;
                    // swapping them would mismatch the fields.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                            dictburTODicb, "SelectStorageInspectionResponse",
                                                            "qmptc100", tableCollectionTableName, underburTODicbTableDictionary,
                        burTODicbStructName, burTODicbStructureDictionary);
                }
            }
        }
    }
}
