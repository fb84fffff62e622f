/*
 * Converts a QMS inspection-sample-link update request into an Update_InspectionSampleLinks SOAP
 * call. The call's Delta holds an InspectionSampleLinks business object built by the shared
 * converter.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsUpdateInspectionSampleLinkRequest : QmsUpdateRequest
    {
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // Keys are the QMS element names read from the request row, and values are the
                // SOAP element names written; for example, iorn becomes InspectionOrder.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("iorn", "InspectionOrder");
                fields.Add("smpc", "SampleCode");
                fields.Add("orgn", "Origin");
                fields.Add("stat", "Status");

                XmlNamespaceManager manager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", manager);
                // Company goes into contextInfo before the conversion, which writes ContextInfo
                // from these properties.
                if (company != null) contextInfo.Properties["Company"] = company.InnerText;
                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, fields, "Update_InspectionSampleLinks", "InspectionSampleLinks", contextInfo);
            }
        }
    }
}
