namespace dortezo.runtime {
    using System;
    using System.Xml;

    /// <summary>
    /// This class acts as the glue between the QMS request and the SOAP request for the
    /// legacy Dorveren applications. The SOAP request should always be the same syntax for
    /// modern or legacy applications.
    /// </summary>
    public class QmsBridge {
        
        #region public functions

        /// <summary>
        /// Converts a QMS request to a SOAP request.
        /// </summary>
        /// <param name="qmsRequest">Xml QMS request.</param>
        /// <param name="contextInfo">The context details.</param>
        /// <returns>Xml SOAP request.</returns>
        public XmlDocument ConvertQmsRequestToSoapRequest(XmlDocument qmsRequest, ContextInfo contextInfo) {
            if (qmsRequest.DocumentElement != null) {
                // The local name of the first element in the body selects the converter, so the
                // element names must match existing Qms...Request classes.
                string methodName = qmsRequest.DocumentElement.FirstChild.FirstChild.LocalName;
                QmsRequest converter = this.GetRequest(methodName);
                XmlDocument result = new XmlDocument();
                // The converter fills the empty document; a converter that loads nothing leaves it
                // without a root.
                converter.ConvertRequest(qmsRequest, ref result, contextInfo);
                return result;
            }
            else {
                // A request with no root element gives null instead of throwing.
                return null;
            }
        }
        
        /// <summary>
        /// Converts a SOAP response to a QMS response.
        /// </summary>
        /// <param name="soapResponse">Xml SOAP response.</param>
        /// <returns>Xml QMS response.</returns>
        public XmlDocument ConvertSoapResponseToQmsResponse(XmlDocument soapResponse) {
            if (soapResponse.DocumentElement != null) {
                string methodName = soapResponse.DocumentElement.FirstChild.FirstChild.LocalName;
                XmlDocument responseQms = new XmlDocument();                
                // A SOAP Fault is recognized by name, in any case, and is mapped onto the base QMS
                // response instead of through a converter.
                if (methodName.ToUpper() == "FAULT") 
                {
                    responseQms.LoadXml(QmsTemplates.BaseQmsResponseMessage);
                    
                    XmlUtilities.ConvertSoapErrorToQmsError(soapResponse, ref responseQms);
                }
                else 
                {
                    // Underscores are removed before lookup, so Load_ItemsResponse resolves to the
                    // class QmsLoadItemsResponse.
                    QmsResponse converter = this.GetResponse(methodName.Replace("_", ""));
                    converter.ConvertResponse(soapResponse, ref responseQms);
                }
                return responseQms;
            }
            else {
                return null;
            }
        }
        
        #endregion

        #region factory functions

        /// <summary>
        /// Returns the specific request object based on name.
        /// </summary>
        /// <param name="method">The method name.</param>
        /// <returns>The specific request object.</returns>
        public QmsRequest GetRequest(string method) {
            // throwOnError is true, so an unknown method name throws TypeLoadException instead of
            // returning null. The name is also built from request input, so only types in this
            // namespace that follow the pattern can be reached.
            Type type = Type.GetType("dortezo.runtime.Qms" + method + "Request", true);
            object instance = Activator.CreateInstance(type);
            // A type that exists but does not derive from QmsRequest comes back as null, and the
            // caller then throws when it uses it.
            return instance as QmsRequest;
        }

        /// <summary>
        /// Returns the specific response object based on name.
        /// </summary>
        /// <param name="method">The method name.</param>
        /// <returns>The specific response object.</returns>
        public QmsResponse GetResponse(string method) {
            // Unlike requests, no suffix is added; the method name already ends in Response.
            Type type = Type.GetType("dortezo.runtime.Qms" + method, true);
            object instance = Activator.CreateInstance(type);
            return instance as QmsResponse;
        }
        
        #endregion
    }
}
