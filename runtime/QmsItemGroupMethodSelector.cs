/*
 * Builds the SOAP request that loads item groups within a range and converts the reply into
 * tcmcs023 rows. The request creates Load_ItemGroups, stores the company in ContextInfo, adds
 * business context and copies the two range bounds. The response maps the group code and its
 * description.
 */
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace dortezo.runtime
{


    /// <summary>
    /// QMS select item grp request class.
    /// </summary>
    internal class QmsSelectItemGroupRequest : QmsLoadRequest
    {
        /// <summary>
        /// Does nothing when either node is null or the QMS request has no first child.
        /// </summary>
        public override void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequestBodyNode, ContextInfo contextInfo)
        {
            if (soapRequestBodyNode != null && qmsRequest != null && qmsRequest.FirstChild != null)
            {

                XmlNode method = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Load_ItemGroups", QmsTemplates.InforNameSpace);
                soapRequestBodyNode.AppendChild(method);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(method.OwnerDocument.NameTable);
                nsManager.AddNamespace("qms", QmsTemplates.QmsNameSpace);


                // If no company element is present, whatever Company value contextInfo already
                // holds is kept.
                XmlNode company = qmsRequest.FirstChild.SelectSingleNode("qms:company", nsManager);

                if (company != null)
                {
                    contextInfo.Properties["Company"] = company.InnerText;
                }

                XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, method);

                // Unlike most selectors, the two names differ here (FromItemGrp and
                // FromItemGroup), so each side keeps its own spelling.
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "FromItemGrp", "FromItemGroup", nsManager);
                XmlUtilities.CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsRequest.FirstChild, method, "ToItemGrp", "ToItemGroup", nsManager);

            }
        }
    }

    /// <summary>
    /// QMS select item grp response class.
    /// </summary>
    internal class QmsLoadItemGroupsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null && soapResponseBodyNode.FirstChild != null)
            {

                // bfbp pairs with ItemGroup and ltbp with Description, and only these two fields
                // are named.
                var itemmsgMapping = new Dictionary<string, string> { { "bfbp", "ItemGroup" }, 
                                                                      { "ltbp", "Description" }                                                                   
                                                                    };
                                                    
                XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode, itemmsgMapping, "SelectItemGroupResponse", "tcmcs023");
            }
        }
    }
}
