/*
 * Declares the members shared by every implementation interface: name, id, comment and kind, XML
 * serialization, and conversion to and from SOAP nodes.
 */
using System;
using System.Xml;

namespace dortezo.model.interfaces.imp
{
    public interface IObjectImplementation
    {
        String Name { get; set; }
        String Id { get; set; }
        String Comment { get; set; }
        BusinessImplementationType BusinessImplementationType { get; set; }

        /// <summary>
        /// Serialize takes the parent node and returns the resulting XmlNode.
        /// </summary>
        XmlNode Serialize(XmlNode parentNode);
        String ToXmlString();

        XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, String dorverenNamespace, IBusinessAreaImplementation businessArea, String extraInfo, Int32 number, Boolean createOriginal);
        XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea);
    }
}
