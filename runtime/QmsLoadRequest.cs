namespace dortezo.runtime {
    using System.Xml;

    /// <summary>
    /// QmsLoadRequest base class. Implements these paramaters:
    /// Cursor, MaxRecords.
    /// </summary>
    internal abstract class QmsLoadRequest : QmsRequest {

        /// <summary>
        /// Abstract method for requiring an inherited class to implement.
        /// </summary>
        /// <param name="qmsRequest">The QMS request command node.</param>
        /// <param name="soapRequest">The SOAPRequest.</param>
        /// <param name="contextInfo">The context passed around with the web request.</param>
        /// <see cref="QmsRequest"/>
        /// <see cref="QmsBridge"/>
        public abstract void ConvertLoadRequest(XmlNode qmsRequest, XmlNode soapRequest, ContextInfo contextInfo);

        /// <summary>
        /// Fills the template, lets the subclass add its operation element, then adds MaxRecords to
        /// that operation.
        /// </summary>
        public override void ConvertRequest(XmlDocument qmsRequest, ref XmlDocument soapRequest, ContextInfo contextInfo) {
            // The template has to be loaded first, so that DocumentElement is not null in the
            // checks below.
            this.Convert(qmsRequest, ref soapRequest);
            // With no cursor numRows, MaxRecords is sent as 0.
            string rows = "0";

            // This reads DocumentElement before the null check below, so a request without a root
            // throws here.
            XmlNode node = XmlUtilities.GetChildNodeByName(qmsRequest.DocumentElement.FirstChild.FirstChild, "cursor");
            // The numRows text is passed through as it is, without checking that it is a number.
            if ((node!=null) &&(node.Attributes.Count > 0) && (node.Attributes["numRows"] != null) && (node.Attributes["numRows"].InnerText != "")) {
                rows = node.Attributes["numRows"].InnerText;
            } 
            // qmsRequest//....FirstChild contains the Command node upon which we are basically 
            // working.
            if (qmsRequest.DocumentElement != null && soapRequest.DocumentElement != null) {
                this.ConvertLoadRequest(qmsRequest.DocumentElement.FirstChild, soapRequest.DocumentElement.FirstChild, contextInfo);
            }
            // FirstChild.FirstChild is the operation element the subclass added; without it,
            // MaxRecords is skipped.
            if (soapRequest.DocumentElement.FirstChild.FirstChild != null) {
                XmlNode tempNode = XmlUtilities.CreateTextNode(soapRequest.DocumentElement.FirstChild.FirstChild, "MaxRecords", rows);
                soapRequest.DocumentElement.FirstChild.FirstChild.AppendChild(tempNode);
            }
        }
    }
}
