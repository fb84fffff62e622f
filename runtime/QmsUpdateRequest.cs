/*
 * Base for update requests that runs a shared conversion, then passes the first inner node of each
 * document to a subclass.
 */
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// QMS update request base class.
    /// </summary>
    internal abstract class QmsUpdateRequest : QmsRequest
    {
        public abstract void ConvertUpdateRequest(XmlNode qmsRequest, XmlNode soapRequest, ContextInfo contextInfo);

        /// <summary>
        /// Convert runs first because it may replace soapRequest by ref; if either document is
        /// empty, the subclass step is skipped.
        /// </summary>
        public override void ConvertRequest(XmlDocument qmsRequest, ref XmlDocument soapRequest, ContextInfo contextInfo)
        {
            Convert(qmsRequest, ref soapRequest);
            if (qmsRequest.DocumentElement != null && soapRequest.DocumentElement != null)
            {
                ConvertUpdateRequest(qmsRequest.DocumentElement.FirstChild, soapRequest.DocumentElement.FirstChild, contextInfo);
            }
        }
    }
}
