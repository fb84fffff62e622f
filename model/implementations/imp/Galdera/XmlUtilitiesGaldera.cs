/*
 * Converts single field values between the XML Schema text used in SOAP messages and the PCM text
 * form, choosing a rule by base domain name: YESNO, ISODATE, DATE, bool, TEXT or LONG.
 * FromSoapNode turns an incoming SOAP value into a PCM element through ConvertToPCMText.
 * ToSoapNode and ToSoapText go the other way through ConvertFromPCMText and fill empty values with
 * the schema default from CreateDefaultScmSchemaText. Toward SOAP, unlisted domains pass through
 * unchanged; toward PCM, they are HTML-encoded.
 */
using System;
using System.Xml;
using dortezo.model.interfaces.imp;
namespace dortezo.model.implementations.imp.Galdera
{
    public class XmlUtilitiesGaldera
    {
        public static XmlNode FromSoapNode(XmlDocument document, string basedomain, string name, XmlNode valueNode, interfaces.PrimitiveTypes primitiveType)
        {
            // The element has no namespace. A null incoming value throws SoapEngineException
            // naming the field, and an empty value yields an empty element.
            XmlNode node = document.CreateNode(XmlNodeType.Element, name, "");
            if (valueNode != null)
            {
                // set to empty
                if (!String.IsNullOrEmpty(valueNode.InnerXml))
                {
                    // The result is assigned as InnerXml, so the converted text is parsed as
                    // markup. The HtmlEncode fallback in ConvertToPCMText lets plain text survive
                    // this: a&b becomes a&amp;b and parses back to the text a&b.
                    node.InnerXml = XmlUtilitiesGaldera.ConvertToPCMText(basedomain, valueNode, primitiveType);
                }
                else
                {
                    node.InnerText = "";
                }
            }
            else
            {
                throw new runtime.SoapEngineException("Field not found in Soap Request: " + name);
            }
            return node;
        }

        public static XmlNode ToSoapNode(XmlDocument document, string basedomain, string name, string dorverenNamespace, XmlNode valueNode, interfaces.PrimitiveTypes primitiveType)
        {
            XmlNode node = document.CreateNode(XmlNodeType.Element, name, dorverenNamespace);
            // Unlike ToSoapText, this method does not throw on a null valueNode; it uses the same
            // schema default as for an empty value, such as "0" for LONG.
            if (valueNode != null && !String.IsNullOrEmpty(valueNode.InnerText))
            {
                node.InnerText = XmlUtilitiesGaldera.ConvertFromPCMText(basedomain, valueNode, primitiveType);
            }
            else
            {
                // use default
                node.InnerText = XmlUtilitiesGaldera.CreateDefaultScmSchemaText(basedomain);
            }
            return node;
        }

        public static XmlNode ToSoapText(XmlDocument document, string basedomain, string name, string dorverenNamespace, XmlNode valueNode, interfaces.PrimitiveTypes primitiveType)
        {
            // Returns a bare text node for the caller to place, and throws SoapEngineException
            // when the PCM response lacks the field.
            if (valueNode != null)
            {
                if (String.IsNullOrEmpty(valueNode.InnerText))
                {
                    // use default
                    return document.CreateTextNode(XmlUtilitiesGaldera.CreateDefaultScmSchemaText(basedomain));
                }
                else
                {
                    return document.CreateTextNode(XmlUtilitiesGaldera.ConvertFromPCMText(basedomain, valueNode, primitiveType));
                }
            }
            else
            {
                throw new runtime.SoapEngineException("Field not found in PCM Response: " + name);
            }
        }

        public static XmlNode CreatePCMNode(XmlDocument document, string name)
        {
            return document.CreateNode(XmlNodeType.Element, name, "");
        }

        public static XmlNode CreatePCMTextNode(XmlDocument document, string name, string value)
        {
            XmlNode node = document.CreateNode(XmlNodeType.Element, name, "");
            // InnerText escapes markup characters, so value is stored as literal text.
            node.InnerText = value;
            return node;
        }

        public static string ConvertFromPCMText(String basedomain, XmlNode valueNode, interfaces.PrimitiveTypes primitiveType)
        {
            // Domain names are compared case-sensitively, and "bool" is the only lower-case one.
            // Booleans come out as lower-case true or false because bool.ToString gives True or
            // False.
            if (basedomain != null)
            {
                if (basedomain == "YESNO")
                {
                    bool boolValue = ConversionGaldera.FromYesNoToBoolean(valueNode.InnerText);
                    return boolValue.ToString().ToLower();
                }
                if (basedomain == "ISODATE")
                {
                    return ConversionGaldera.GalderaDateTimeToXMLSchemaDateTime(valueNode.InnerText);
                }
                if (basedomain == "DATE")
                {
                    return ConversionGaldera.GalderaDateToXMLSchemaDate(valueNode.InnerText);
                }
                if (basedomain == "bool")
                {
                    bool boolValue = ConversionGaldera.ToBoolean(valueNode.InnerText);
                    return boolValue.ToString().ToLower();
                }
                if (basedomain == "TEXT")
                {
                    return ConversionGaldera.FromGalderaText(valueNode);
                }
                if (basedomain == "LONG")
                {
                    // LONG is converted only for Bool primitives, and its text is lower-cased
                    // first. Any other LONG value, and every unlisted domain such as DOUBLE,
                    // returns InnerText unchanged.
                    if (primitiveType.Equals(interfaces.PrimitiveTypes.Bool))
                    {
                        bool boolValue = ConversionGaldera.ToBoolean(valueNode.InnerText.ToLower());
                        return boolValue.ToString().ToLower();
                    }
                }
            }
            return valueNode.InnerText;
        }

        public static string CreateDefaultScmSchemaText(String basedomain)
        {
            // A null basedomain falls to the default case and yields an empty string. ISODATE and
            // DATE share the same dateTime-shaped default.
            switch (basedomain)
            {
                case "YESNO":
                    return "true";
                case "ISODATE":
                    return "1960-01-01T00:00:00";
                case "DATE":
                    return "1960-01-01T00:00:00";
                case "bool":
                    return "true";
                case "TEXT":
                    return "";
                case "LONG":
                    return "0";
                case "DOUBLE":
                    return "0";
                default:
                    return "";
            }
        }

        /// <summary>
        /// YESNO, bool and Bool-typed LONG take the schema booleans "true", "false", "1" and "0",
        /// in any case; other input throws FormatException.
        /// </summary>
        public static string ConvertToPCMText(String basedomain, XmlNode valueNode, interfaces.PrimitiveTypes primitiveType)
        {
            if (basedomain != null)
            {
                if (basedomain == "YESNO")
                {
                    // Lower-casing first lets XmlConvert.ToBoolean, which accepts only lower-case
                    // true and false, take input such as TRUE.
                    return ConversionGaldera.FromBooleanToYesNo(XmlConvert.ToBoolean(valueNode.InnerText.ToLower()));
                }
                if (basedomain == "ISODATE")
                {
                    return ConversionGaldera.XMLSchemaDateTimeToGalderaDateTime(valueNode.InnerText);
                }
                if (basedomain == "DATE")
                {
                    return ConversionGaldera.XMLSchemaDateToGalderaDate(valueNode.InnerText);
                }
                if (basedomain == "bool")
                {
                    return ConversionGaldera.FromBoolean(XmlConvert.ToBoolean(valueNode.InnerText.ToLower()));
                }
                if (basedomain == "TEXT")
                {
                    return ConversionGaldera.ToGalderaText(valueNode.InnerText);
                }
                if (basedomain == "LONG")
                {
                    if (primitiveType.Equals(interfaces.PrimitiveTypes.Bool))
                    {
                        return ConversionGaldera.FromBoolean(XmlConvert.ToBoolean(valueNode.InnerText.ToLower()));
                    }
                }
            }
            // Reached for a null or unlisted domain and for LONG values that are not Bool-typed.
            // HTML encoding escapes markup before FromSoapNode assigns the result as InnerXml.
            return System.Web.HttpUtility.HtmlEncode(valueNode.InnerText);
        }

        public static string CreateDefaultPCMText(String basedomain)
        {
            // PCM-side counterparts of CreateDefaultScmSchemaText. Dates here are compact digit
            // strings without separators, and YESNO and bool use numeric codes instead of words.
            switch (basedomain)
            {
                case "YESNO":
                    return "2";
                case "ISODATE":
                    return "19600101T000000";
                case "DATE":
                    return "19000101";
                case "bool":
                    return "0";
                case "TEXT":
                    return "";
                case "LONG":
                    return "0";
                case "DOUBLE":
                    return "0";
                default:
                    return "";
            }
        }
    }
}
