/*
 * Builds the SOAP request that loads inspection order lines and converts the reply back into QMS
 * rows. The request side creates a Load_InspectionOrderLines element under the SOAP body and
 * stores the company from the QMS request in the shared ContextInfo. It then lets XmlUtilities add
 * business context from that ContextInfo and copies the inspection order and the status range
 * across. The response side passes a field mapping to XmlUtilities together with the
 * SelectInspectionOrderLineResponse and qmptc101 names.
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
    internal class QmsSelectInspectionOrderLineRequest : QmsLoadRequest
    {
        /// <summary>
        /// Silently does nothing if either node is null or the QMS request has no child to read
        /// parameters from.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                // The method element belongs to the SOAP document and the Infor namespace. It is
                // attached before any children are added, so each later call writes into a node
                // that is already in the body.
                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_InspectionOrderLines", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                // Only the qms prefix is registered, and the same manager is handed to each
                // parameter copy below.
                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);
                
                // Stored before the business context call below, so that call receives a
                // contextInfo that already holds this request's company.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }
                                
                // Called before the parameter copies, so whatever it adds to method comes ahead of
                // them.
                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);
                
                // The source and target names are identical here. Together with the two status
                // lines, the request carries the order number and a From/To status range.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "InspectionOrder", "InspectionOrder", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromStatus", "FromStatus", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToStatus", "ToStatus", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS load response class.
    /// </summary>
    internal class QmsLoadInspectionOrderLinesResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {
                // Thirty-one entries, keyed by short field names in alphabetical order. The
                // collection initializer uses Add, so a repeated key would throw ArgumentException
                // each time this response is converted.
                var inspectionOrderMapping = new Dictionary<string, string> { { "acdt", "ActualCompletionDate" }, 
                                                                              { "algo", "Algorithm" },  
                                                                              { "asdt", "ActualStartDate" },  
                                                                              { "aspt", "Aspect" },
                                                                              { "cdch", "CharacteristicDrawing" },
                                                                              { "cdtt", "TestDrawing" },
                                                                              { "char", "Characteristic" },
                                                                              { "chun", "CharacteristicUnit" },
                                                                              { "cstd", "CharacteristicStandard" },
                                                                              { "ctyp", "CharacteristicType" },
                                                                              { "cvtu", "ConversionFactorTestUnit" },
                                                                              { "dstr", "Destructive" },
                                                                              { "emno", "Employee" },
                                                                              { "falg", "ForAlgorithm" },
                                                                              { "fcvl", "FixedCharacteristicValue" },
                                                                              { "inst", "Instrument" },
                                                                              { "iorn", "InspectionOrder" },
                                                                              { "llmt", "LowerLimit" },
                                                                              { "mthd", "Method" },
                                                                              { "norm", "Norm" },
                                                                              { "oset", "OptionSet" },
                                                                              { "osta", "OrderLineStatus" },
                                                                              { "pono", "Position" },
                                                                              { "rslt", "ResultType" },
                                                                              { "skll", "Skill" },
                                                                              { "tare", "TestArea" },
                                                                              { "test", "Test" },
                                                                              { "tstd", "TestStandard" },
                                                                              { "tuni", "TestUnit" },
                                                                              { "txta", "Text" },
                                                                              { "ulmt", "UpperLimit" }
                                                                              
                                                                            };
                
                // The conversion itself is delegated; this class supplies only the mapping, the
                // SelectInspectionOrderLineResponse name and the qmptc101 row name.
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, inspectionOrderMapping, "SelectInspectionOrderLineResponse", "qmptc101");
            }
        }
    }
}
