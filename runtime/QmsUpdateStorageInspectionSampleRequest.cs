/*
 * Converts a QMS storage-inspection sample update into an Update_InspectionSamples SOAP call.
 * First it marks each qmptc110 row in the request document with an IsStorageInspection element set
 * to true. The flag then travels through the conversion as an ordinary mapped field.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsUpdateStorageInspectionSampleRequest : QmsUpdateRequest
    {
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("iorn", "InspectionOrder");
                fields.Add("saml", "Sample");
                fields.Add("item", "Item");
                fields.Add("cwar", "Warehouse");
                fields.Add("loca", "Location");
                fields.Add("clot", "Lot");
                fields.Add("date", "InventoryDate");
                fields.Add("tqua", "TestQuantity");
                fields.Add("squa", "SampleQuantity");
                fields.Add("smdt", "SampleTime");
                // This entry maps to itself because its value does not come from the caller's
                // data; it is injected into the rows below.
                fields.Add("IsStorageInspection", "IsStorageInspection");

                XmlNamespaceManager manager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", manager);
                if (company != null) contextInfo.Properties["Company"] = company.InnerText;

                // The leading // searches the whole owner document, not only the part under
                // qmsRequest. The added elements change the request document the caller passed in.
                XmlNodeList qmptc110Nodes = qmsRequest.SelectNodes("//qms:qmptc110", manager); 

                foreach (XmlNode qmptc110Node in qmptc110Nodes)
                {
                    // The flag takes the row's own namespace. The qms:IsStorageInspection lookup
                    // during conversion finds it only when the row is in QmsNameSpace.
                    XmlNode element = qmptc110Node.OwnerDocument.CreateNode(XmlNodeType.Element, "IsStorageInspection", qmptc110Node.NamespaceURI);
                    qmptc110Node.AppendChild(element);

                    XmlNode text = qmptc110Node.OwnerDocument.CreateTextNode("true");

                    element.AppendChild(text);
                }



                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, fields, "Update_InspectionSamples", "InspectionSample", contextInfo);
            }
        }
    }
}
