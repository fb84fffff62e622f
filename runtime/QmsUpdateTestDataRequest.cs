/*
 * Converts a QMS test-data update request into an Update_TestDataRecords SOAP call. The Delta
 * building is left to the shared converter, with TestDataRecord as the business object name.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsUpdateTestDataRequest : QmsUpdateRequest
    {
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // Each key is looked up as qms:key in the request row and written as the SOAP
                // element named by the value; for example, tsdt becomes TestTime.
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

                XmlNamespaceManager manager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", manager);
                // Company is stored before the conversion because ContextInfo is written from
                // these properties.
                if (company != null) contextInfo.Properties["Company"] = company.InnerText;
                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, fields, "Update_TestDataRecords", "TestDataRecord", contextInfo);
            }
        }
    }
}
