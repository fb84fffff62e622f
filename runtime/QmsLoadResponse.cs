namespace dortezo.runtime {
    using System.Xml;

    /// <summary>
    /// Abstract class implements the interface. Defines the generic 
    /// implementation of the convert factory. All other classes override this with
    /// special implementaions.
    /// </summary>
    internal abstract class QmsLoadResponse : QmsResponse {

        #region abstract methods

        /// <summary>
        /// Receives the SOAP body and the first child of the QMS root.
        /// </summary>
        public abstract void ConvertLoadResponse(XmlNode soapResponse, XmlNode qmsResponse);

        #endregion

        #region public functions

        public override void ConvertResponse(XmlDocument soapResponse, ref XmlDocument qmsResponse) {
            // The template has to be loaded before DocumentElement is checked below, or the check
            // would always fail.
            this.Convert(soapResponse, ref qmsResponse);
            if (soapResponse.DocumentElement != null && qmsResponse.DocumentElement != null) {
                // The subclass is only called when both documents have a root; otherwise the
                // response stays as the bare template.
                this.ConvertLoadResponse(soapResponse.DocumentElement.FirstChild, qmsResponse.DocumentElement.FirstChild);
            }
        }
        #endregion

    }
}
