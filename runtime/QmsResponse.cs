namespace dortezo.runtime {
    using System.Xml;

    /// <summary>
    /// Abstract class implements the interface. Defines the generic 
    /// implementation of the convert factory. All other classes override this with
    /// special implementaions.
    /// </summary>
    public abstract class QmsResponse {

        #region abstract methods

        /// <summary>
        /// Implementations fill the passed document, which starts out empty.
        /// </summary>
        public abstract void ConvertResponse(XmlDocument soapResponse, ref XmlDocument qmsResponse);

        #endregion

        #region public functions

        /// <summary>
        /// Replaces the document contents with the base QMS template; the SOAP response is not used
        /// here.
        /// </summary>
        public void Convert(XmlDocument soapResponse, ref XmlDocument qmsResponse) {
            qmsResponse.LoadXml(QmsTemplates.BaseQmsResponseMessage);
        }
        
        #endregion
    }
}
