using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts free inspection orders; the ERP codes on the left are renamed to the QMS element
    /// names on the right.
    /// </summary>
    class QmsLoadFreeInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {

                    // Each key must be unique because Dictionary.Add throws on duplicates, such as
                    // a second "item".
                    Dictionary<string, string> dictburTODicb = new Dictionary<string, string>();
                    dictburTODicb.Add("orgn", "Origin");
                    dictburTODicb.Add("orno", "OriginOrder");
                    dictburTODicb.Add("pono", "Position");
                    dictburTODicb.Add("sern", "ApprovalNumber");
                    dictburTODicb.Add("seqn", "Sequence");
                    dictburTODicb.Add("opno", "Operation");
                    dictburTODicb.Add("item", "Item");
                    dictburTODicb.Add("cwar", "Warehouse");
                    dictburTODicb.Add("loca", "Location");
                    dictburTODicb.Add("cuss", "SampleUnit");
                    dictburTODicb.Add("sams", "SampleSize");
                    dictburTODicb.Add("clot", "Lot");
                    dictburTODicb.Add("iorn", "InspectionOrder");

                    // Nulls mean this reply has no nested table collection or structure to
                    // convert.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        dictburTODicb, "SelectFreeInspectionOrdersResponse",
                                                           "qmptc100", null, null,
                        null, null);
                }
            }
        }
    }
}
