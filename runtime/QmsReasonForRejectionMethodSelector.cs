/*
 * Converts standard inspection reject reason updates between QMS XML and a SOAP call. The request
 * records the company in ContextInfo. It then hands the QMS rows, a seven-field mapping and the
 * names Update_StandardInspectionRejectReasons and StandardInspectionRejectReason to XmlUtilities
 * to build the body. The response passes an identical mapping with the
 * UpdateReasonForRejectionResponse and qmptc120 names to XmlUtilities.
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
    internal class QmsUpdateReasonForRejectionRequest : QmsUpdateRequest
    {
        /// <summary>
        /// Leaves the SOAP body unchanged when either node is null or the QMS request has no first
        /// child.
        /// </summary>
        public override void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {
                // Seven pairs, identical to the response mapping; a field added to only one of the
                // two dictionaries would be converted in one direction only.
                var reasonForRejectMapping = new Dictionary<string, string> {
                                { "orgn", "Origin" }                                              
                                ,{ "orno", "OriginOrder" }                                              
                                ,{ "pono", "Position" }                                              
                                ,{ "opno", "Operation" }                                              
                                ,{ "seqn", "Sequence" }                                              
                                ,{ "sern", "ApprovalNumber" }                                              
                                ,{ "cdis", "ReasonForRejection" }                                              
                                };

                // Built on the QMS document's own name table, which the company lookup below
                // queries.
                XmlNamespaceManager nsManager = new XmlNamespaceManager(qmsRequest.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                
                // Read before the conversion call, which receives contextInfo with this company
                // already set; if the element is absent, any earlier Company value is kept.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                // Unlike the load selectors, no method element is created in this class; the
                // method and row element names are passed to the helper instead.
                XmlUtilities.ConvertQmsRequestToSoapRequest(soapRequestBodyNode, qmsRequest, reasonForRejectMapping, "Update_StandardInspectionRejectReasons", "StandardInspectionRejectReason", contextInfo);
            }
        }
    }

    /// <summary>
    /// QMS update response class.
    /// </summary>

    internal class QmsUpdateStandardInspectionRejectReasonsResponse : QmsUpdateResponse
    {
        /// <summary>
        /// Does nothing unless both nodes exist and the SOAP body has a first child.
        /// </summary>
        public override void ConvertUpdateResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                var reasonForRejectMapping = new Dictionary<string, string> {
                                { "orgn", "Origin" }                                              
                                ,{ "orno", "OriginOrder" }                                              
                                ,{ "pono", "Position" }                                              
                                ,{ "opno", "Operation" }                                              
                                ,{ "seqn", "Sequence" }                                              
                                ,{ "sern", "ApprovalNumber" }                                              
                                ,{ "cdis", "ReasonForRejection" }                                                                                                    
                                };


                // Unlike the inspection sample response, there is no flag check, so the one
                // response name is always used.
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, reasonForRejectMapping, "UpdateReasonForRejectionResponse", "qmptc120");
                
            }
        }
    }
}
