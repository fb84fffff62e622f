/*
 * Converts the SOAP reply of a test-data update into a QMS UpdateTestDataResponse, with one
 * qmptc115 row per returned business object. Each row holds the eleven mapped fields. It also gets
 * InfoType and InfoDescription when its processing information reports a value other than "0".
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsUpdateTestDataRecordsResponse : QmsUpdateResponse
    {
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // Keys are the QMS names written and values the SOAP names read; for example,
                // MeasurementValue ends up in resl.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("iorn", "InspectionOrder");
                fields.Add("saml", "Sample");
                fields.Add("pono", "Position");
                fields.Add("srno", "SerialNumber");
                fields.Add("tsdt", "TestTime");
                fields.Add("resl", "MeasurementValue");
                fields.Add("oset", "OptionSet");
                fields.Add("mopt", "Option");
                fields.Add("tare", "TestArea");
                fields.Add("emno", "Employee");
                fields.Add("inst", "Instrument");

                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, fields, "UpdateTestDataResponse", "qmptc115", null, null, null, null);
            }
        }
    }
}
