/*
 * Base for update responses that runs a shared conversion, then passes the first inner node of
 * each document to a subclass.
 */
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// QMS update response base class.
    /// </summary>
    public abstract class QmsUpdateResponse : QmsResponse
    {
        public abstract void ConvertUpdateResponse(XmlNode soapResonse, XmlNode qmsResponse);

        /// <summary>
        /// Convert goes first because qmsResponse may be replaced by ref; if either document is
        /// empty, ConvertUpdateResponse is skipped.
        /// </summary>
        public override void ConvertResponse(XmlDocument soapResponse, ref XmlDocument qmsResponse)
        {
            Convert(soapResponse, ref qmsResponse);
            if (soapResponse.DocumentElement != null && qmsResponse.DocumentElement != null)
            {
                ConvertUpdateResponse(soapResponse.DocumentElement.FirstChild, qmsResponse.DocumentElement.FirstChild);
            }
        }
    }
}
