/*
 * Builds the SOAP request that loads test data records for one inspection order and converts the
 * reply into qmptc115 rows. The request creates Load_TestDataRecords, stores the company in
 * ContextInfo, adds business context and copies the InspectionOrder value. The response maps the
 * order, sample, position and serial number fields.
 */
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace dortezo.runtime
{

    /// <summary>
    /// QMS load request class.
    /// </summary>
    internal class QmsSelectInspectionTestDataRequest : QmsLoadRequest
    {
        /// <summary>
        /// A null node or a QMS request without a first child leaves the SOAP body as it was.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // Attached before anything else, so the context and parameter calls write into a
                // node that is already in the body.
                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_TestDataRecords", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                // Called after the company is stored, so contextInfo already holds it.
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "InspectionOrder", "InspectionOrder", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS load response class.
    /// </summary>
    internal class QmsLoadTestDataRecordsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // Four pairs; only these fields are named to the converter for each qmptc115 row.
                var testResultReportMapping = new Dictionary<string, string> { { "iorn", "InspectionOrder" }, 
                                                                                { "saml", "Sample" },  
                                                                                { "pono","Position"},
                                                                                { "srno","SerialNumber"}
                                                                             };
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, testResultReportMapping, "SelectInspectionTestDataResponse", "qmptc115");
            }
        }
    }
}
