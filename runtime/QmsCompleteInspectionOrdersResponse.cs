/*
 * Load-response converter for complete-inspection-orders, acting only when both the SOAP body node
 * and the QMS response node are non-null.
 */
using System.Xml;

namespace dortezo.runtime
{
    class QmsCompleteInspectionOrdersResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                XmlNode node = soapResponseBodyNode.FirstChild;
            }
        }
    }
}
