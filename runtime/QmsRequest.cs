/*
 * Base for request converters; Convert overwrites the target document with the base SOAP template,
 * so it must run before a subclass fills the body.
 */
namespace dortezo.runtime {
    using System.Xml;

    public abstract class QmsRequest {

        #region public functions

        public abstract void ConvertRequest(XmlDocument qmsRequest, ref XmlDocument soapRequest, ContextInfo contextInfo);

        public void Convert(XmlDocument qmsRequest, ref XmlDocument soapRequest) {
            soapRequest.LoadXml(QmsTemplates.BaseSoapRequestMessage);
        }

        #endregion
    }
}
