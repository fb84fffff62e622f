/*
 * Converts a SelectTestResultOptionResponse SOAP body into the QMS response, mapping four qmptc014
 * columns to option set, option, option type and description fields, with no nested data.
 */
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    class QmsLoadTestResultOptionsResponse : QmsLoadResponse
    {
        public override void ConvertLoadResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode)
        {
            if (soapResponseBodyNode != null && qmsResponseNode != null)
            {
                // An empty SOAP body means nothing is written.
                if (soapResponseBodyNode.FirstChild != null)
                {
                    // Generic column codes are renamed here; for example, item becomes OptionSet
                    // and reli becomes Option.
                    Dictionary<string, string> fieldDictionary = new Dictionary<string, string>();
                    fieldDictionary.Add("item", "OptionSet");
                    fieldDictionary.Add("reli", "Option");
                    fieldDictionary.Add("cntr", "OptionType");
                    fieldDictionary.Add("dsca", "Description");

                    XmlUtilities.ConvertSoapResponseToQmsResponse(soapResponseBodyNode, qmsResponseNode,
                                                           fieldDictionary, "SelectTestResultOptionResponse", "qmptc014", null, null, null, null);
                }
            }
        }
    }

}
