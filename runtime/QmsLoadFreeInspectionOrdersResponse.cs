/*
 * Converts a SelectFreeInspectionOrdersResponse SOAP body into the QMS response using one flat
 * field map for qmptc100. The four trailing nulls mean no table collection or structure data is
 * converted.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadFreeInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // Both nodes must be present and the SOAP body must have a child, or the method
                // returns without writing anything.
                if (soapResponseBodyNode.FirstChild != null)
                {

                    // Thirteen column codes mapped to QMS field names; Dictionary.Add throws
                    // ArgumentException if a code is added twice, for example a second "item"
                    // entry.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("orgn", "Origin");
                    fieldDictionary.Add("orno", "OriginOrder");
                    fieldDictionary.Add("pono", "Position");
                    fieldDictionary.Add("sern", "ApprovalNumber");
                    fieldDictionary.Add("seqn", "Sequence");
                    fieldDictionary.Add("opno", "Operation");
                    fieldDictionary.Add("item", "Item");
                    fieldDictionary.Add("cwar", "Warehouse");
                    fieldDictionary.Add("loca", "Location");
                    fieldDictionary.Add("cuss", "SampleUnit");
                    fieldDictionary.Add("sams", "SampleSize");
                    fieldDictionary.Add("clot", "Lot");
                    fieldDictionary.Add("iorn", "InspectionOrder");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "SelectFreeInspectionOrdersResponse",
                                                           "qmptc100", null, null,
                        null, null);
                }
            }
        }
    }
}
