using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// Converts the sales order customer reply, adding the partner name from tccom100 as BPName.
    /// </summary>
    class QmsLoadSalesOrderCustomersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // The ERP order number becomes SalesOrder and the customer code becomes
                    // SoldToBusinessPartner.
                    Dictionary<string, string> dictburTODicb = new Dictionary<string, string>();
                    dictburTODicb.Add("orno", "SalesOrder");
                    dictburTODicb.Add("cuno", "SoldToBusinessPartner");

                    string[] burTODicbStructName = { "BPName", "tccom100" };

                    Dictionary<string, string> burTODicbStructureDictionary = new Dictionary<string, string>();
                    burTODicbStructureDictionary.Add("nama", "Name");

                    // The structure is passed in the table-collection position, with the last two
                    // arguments null.
                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           dictburTODicb, "SelectSalesOrderCustomerResponse",
                                                           "tdsls400", burTODicbStructName,
                        burTODicbStructureDictionary, null, null);
                }
            }
        }
    }
}
