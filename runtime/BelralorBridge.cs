using System.Xml;

namespace dortezo.runtime {
    /// <summary>
    /// BelralorBridge is an interceptor for our webservices to quickly convert Unicode to Galdera text
    /// in the incoming SOAP request.
    /// </summary>
    public static class BelralorBridge
    {

        /// <summary>
        /// Small bridge between our SOAP webservice to quickly convert Unicode to GalderaText
        /// in the incoming SOAP request.
        /// </summary>
        /// <param name="orginalRequest">The SOAP request that has been received.</param>
        public static void ConvertRequest(XmlDocument orginalRequest)
        {
            // Get the encoded data from the request to read from.
            string soapData =
                orginalRequest.DocumentElement.FirstChild.FirstChild.LastChild.InnerText;

            // The payload sits as base64 text in the last child of the first operation element of
            // the body, and has to be decoded before it can be parsed as XML.
            string decoded = SoapUtilities.DecodeUtf8StringFromBase64(soapData);

            XmlDocument soapDoc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the decoded payload are not
            // fetched.
            soapDoc.XmlResolver = null;
            soapDoc.LoadXml(decoded);

            // Only the long and features description texts are converted; all other text in the
            // payload passes through unchanged.
            ConvertTextNodesToPCMTextNodes(soapDoc, "//description[@type='long']/text");
            ConvertTextNodesToPCMTextNodes(soapDoc, "//description[@type='features']/text");

            // Set the converted data back in the original request
            orginalRequest.DocumentElement.FirstChild.FirstChild.LastChild.InnerXml = 
                soapDoc.InnerXml;

        }

        /// <summary>
        /// Converts the text of all nodes matching the xpath using the Unicode to Galdera conversion tables.
        /// </summary>
        /// <param name="doc">The document holding the nodes.</param>
        /// <param name="xpath">The xpath selecting the nodes to convert.</param>
        private static void ConvertTextNodesToPCMTextNodes(XmlDocument doc, string xpath)
        {
            // SelectNodes gives an empty list when nothing matches, so the null check just guards
            // the loop.
            XmlNodeList nodeList = doc.SelectNodes(xpath);
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    // The result is set as InnerXml, not InnerText, so the converted text is
                    // parsed as markup. Text containing < or & has to come back escaped from
                    // ToGalderaText, or this throws.
                    node.InnerXml = ConversionGaldera.ToGalderaText(node.InnerText);
                }
            }
        }
    }
}
