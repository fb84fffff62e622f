/*
 * Converts storage inspection reject reason updates between QMS XML and a SOAP call. The request
 * records the company in ContextInfo and passes a three-field mapping with the names
 * Update_StorageInspectionRejectReasons and StorageInspectionRejectReasons to XmlUtilities. The
 * response passes the same three pairs with the UpdateReasonForStorageRejectionResponse and
 * qmptc220 names to XmlUtilities.
 */
using System.Xml;
using dortezo.Properties;

namespace dortezo.runtime
{
    using System.Collections.Generic;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    /// <summary>
    /// QMS update request class.
    /// </summary>
    internal class QmsUpdateReasonForStorageRejectionRequest : QmsUpdateRequest
    {
        /// <summary>
        /// No work is done when either node is null or the QMS request has no first child.
        /// </summary>
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // Item, sequence and reason only. The response mapping below repeats these three
                // pairs and must change with them for a field to travel both ways.
                var reasonForRejectMapping = new Dictionary<string, string> {
                                { "item", "Item" } ,
                                { "seqn", "Sequence" },  
                                { "cdis", "ReasonForRejection" } 
                                };

                XmlNamespaceManager nsManager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);

                // An absent company element leaves the existing Company value in contextInfo.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, reasonForRejectMapping, "Update_StorageInspectionRejectReasons", "StorageInspectionRejectReasons", contextInfo);
            }
        }
    }

    /// <summary>
    /// QMS update response class.
    /// </summary>

    internal class QmsUpdateStorageInspectionRejectReasonsResponse : QmsUpdateResponse
    {
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                var reasonForRejectMapping = new Dictionary<string, string> {
                                { "item", "Item" },
                                { "seqn", "Sequence" },
                                { "cdis", "ReasonForRejection" }
                                };


                // Unlike the standard reject reasons, which use qmptc120, this response passes
                // qmptc220 as the row name.
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, reasonForRejectMapping, "UpdateReasonForStorageRejectionResponse", "qmptc220");

            }
        }
    }
}
