using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts standard inspections for synchronization, with a StatusInspections collection of
    /// inspection statuses for each order.
    /// </summary>
    class QmsLoadForSyncStandardInspectionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Header fields for each inspection; the keys must stay unique.
                    Dictionary<string, string> dictburTODicb = new Dictionary<string, string>();
                    dictburTODicb.Add("iorn", "InspectionOrder");
                    dictburTODicb.Add("orgn", "Origin");
                    dictburTODicb.Add("smpc", "SampleCode");
                    dictburTODicb.Add("stat", "Status");

                    // The pair gives the QMS collection name first, then the ERP table whose rows
                    // fill it.
                    string[] tableCollectionTableName = { "StatusInspections", "qmptc120" };

                    Dictionary<string, string> underburTODicbTableDictionary = new Dictionary<string, string>();
                    underburTODicbTableDictionary.Add("rsta", "InspectionStatus");

                    // The table collection and its map go in the third and fourth argument
                    // positions; the structure arguments are null.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        dictburTODicb, "SelectStandardInspectionsForSynchronizeResponse",
                                                            "cxqms901", tableCollectionTableName,
                        underburTODicbTableDictionary, null, null);
                }
            }
        }
    }
}
