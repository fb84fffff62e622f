/*
 * Shared XML skeletons and namespace URIs used by the converters.
 */
namespace dortezo.runtime
{
    public struct QmsTemplates
    {
        /// <summary>
        /// An empty SOAP envelope with a Body, into which request converters append their method
        /// element.
        /// </summary>
        public static string BaseSoapRequestMessage =
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                      "<soap:Body>" +
                      "</soap:Body>" +
            "</soap:Envelope>"
        ;

        public static string BaseQmsResponseMessage =
            "<SOAP:Envelope xmlns:SOAP=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<SOAP:Body>" +
                "</SOAP:Body>" +
            "</SOAP:Envelope>"
        ;

        /// <summary>
        /// InforNameSpace qualifies SOAP method and Delta elements and is bound to the infor
        /// prefix. QmsNameSpace is bound to the qms prefix for reading and writing QMS elements.
        /// </summary>
        public static string InforNameSpace = "http://com.infor.portals.soap/";
        public static string QmsNameSpace = "http://schemas.cordys.com/QnSeWcpGaldeRa";


    }
}
