/*
 * Static helpers for SOAP-style XML and Base64 text. CreateErrorSoapResponse rewrites a document
 * in place so that the first child of its root holds only a Fault, two checks inspect a parsed
 * document, and the Base64 methods convert strings through ASCII or UTF-8 bytes, once or twice.
 */
using System;
using System.Web.Services;
using System.Xml;
using System.Text;

public class SoapUtilities
{
	/// <summary>
	/// Builds Fault with faultcode, faultstring and detail/ProcessingInfo/Info, and uses
	/// shortMessage as both the faultstring and the Info text.
	/// </summary>
	public static void CreateErrorSoapResponse(XmlDocument document, string soapFaultCode, string shortMessage)
	{
		// RemoveAll drops the attributes as well as the children of that first child.
		document.DocumentElement.FirstChild.RemoveAll();

		XmlNode soapFault = document.CreateNode(XmlNodeType.Element, document.DocumentElement.Prefix, "Fault", document.DocumentElement.NamespaceURI);

		// The Fault takes the root's prefix and namespace, but its child elements are created with
		// no namespace.
		XmlNode soapErrorFaultCode = document.CreateNode(XmlNodeType.Element, "faultcode", "");
		soapFault.AppendChild(soapErrorFaultCode);
		// With prefix "soap" and code "Server" the text is "soap:Server".
		XmlNode soapErrorFaultCodeText = document.CreateTextNode(document.DocumentElement.Prefix + ":" + soapFaultCode);
		soapErrorFaultCode.AppendChild(soapErrorFaultCodeText);

		XmlNode soapErrorFaultString = document.CreateNode(XmlNodeType.Element, "faultstring", "");
		soapFault.AppendChild(soapErrorFaultString);
		XmlNode soapErrorFaultStringText = document.CreateTextNode(shortMessage);
		soapErrorFaultString.AppendChild(soapErrorFaultStringText);

		XmlNode soapFaultDetail = document.CreateNode(XmlNodeType.Element, "detail", "");
		soapFault.AppendChild(soapFaultDetail);
		XmlNode soapFaultPI = document.CreateNode(XmlNodeType.Element, "ProcessingInfo", "");
		soapFaultDetail.AppendChild(soapFaultPI);
		XmlNode soapFaultPIInfo = document.CreateNode(XmlNodeType.Element, "Info", "");
		soapFaultPI.AppendChild(soapFaultPIInfo);
		XmlNode soapFaultPIInfoText = document.CreateTextNode(shortMessage);
		soapFaultPIInfo.AppendChild(soapFaultPIInfoText);

		document.DocumentElement.FirstChild.AppendChild(soapFault);
	}

	public static bool HasBase64Payload(XmlDocument document)
	{
		// True when the last child's inner XML does not begin with markup, such as plain text, and
		// also when it is empty.
		return document.DocumentElement != null && !document.DocumentElement.LastChild.InnerXml.StartsWith("<");
	}

	public static bool IsQmsRequest(XmlDocument document)
	{
		return document.InnerXml.Contains("QnSeWcpGaldeRa");
	}

	/// <summary>
	/// Example: "hi" becomes "aGk=" and then "YUdrPQ=="; DoubleDecodeStringFromBase64 undoes the
	/// two steps in reverse.
	/// </summary>
	public static string DoubleEncodeStringToBase64(string input)
	{
		return EncodeStringToBase64(EncodeStringToBase64(input));
	}

	public static string DoubleDecodeStringFromBase64(string input)
	{
		return DecodeStringFromBase64(DecodeStringFromBase64(input));
	}

	/// <summary>
	/// ASCII turns each non-ASCII character into '?', so only the UTF-8 pair round-trips such text.
	/// </summary>
	public static string EncodeStringToBase64(string input)
	{
		return Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(input));
	}

	public static string EncodeUtf8StringToBase64(string input)
	{
		return Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(input));
	}

	public static string DecodeStringFromBase64(string input)
	{
		// Throws FormatException when input is not valid Base64.
		return ASCIIEncoding.ASCII.GetString(Convert.FromBase64String(input));
	}

	public static string DecodeUtf8StringFromBase64(string input)
	{
		return UTF8Encoding.UTF8.GetString(Convert.FromBase64String(input));
	}
}
