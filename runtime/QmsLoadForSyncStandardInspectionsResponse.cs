/*
 * Maps a SelectStandardInspectionsForSynchronizeResponse SOAP body into the QMS response node. It
 * hands XmlUtilities a field map for cxqms901, plus a StatusInspections/qmptc120 name pair with
 * its own column map. No structure data is passed.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadForSyncStandardInspectionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // An empty SOAP body leaves qmsResponseNode untouched rather than producing an
                // empty result.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Keys are the short column codes and values are the QMS field names; Add
                    // throws on a repeated key, so each code may appear once.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("iorn", "InspectionOrder");
                    fieldDictionary.Add("orgn", "Origin");
                    fieldDictionary.Add("smpc", "SampleCode");
                    fieldDictionary.Add("stat", "Status");

                    string[] tableCollectionTableName = { "StatusInspections", "qmptc120" };

                    Dictionary<string, string> tableCollectionDictionary = new Dictionary<string, string>();
                    tableCollectionDictionary.Add("rsta", "InspectionStatus");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                        fieldDictionary, "SelectStandardInspectionsForSynchronizeResponse",
                                                            "cxqms901", tableCollectionTableName,
                        tableCollectionDictionary, null, null);
                }
            }
        }
    }
}
