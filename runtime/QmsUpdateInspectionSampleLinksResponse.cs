/*
 * Converts the SOAP reply of the inspection-sample-link update into a QMS
 * UpdateInspectionSampleLinkResponse. It writes one cxqms901 row per returned business object,
 * with no nested rows.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsUpdateInspectionSampleLinksResponse : QmsUpdateResponse
    {
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // These are the same pairs as the request, read in reverse: the value names the
                // SOAP element read, and the key names the QMS element written.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("iorn", "InspectionOrder");
                fields.Add("smpc", "SampleCode");
                fields.Add("orgn", "Origin");
                fields.Add("stat", "Status");

                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, fields, "UpdateInspectionSampleLinkResponse", "cxqms901", null, null, null, null);
            }
        }
    }
}
