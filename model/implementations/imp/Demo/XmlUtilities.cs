/*
 * Produces placeholder XML values for demo responses and wraps ContextInfo construction from a
 * node.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Demo {
    class XmlUtilities {

        public static XmlNode CreatePrimitiveTypeData(XmlDocument document, PrimitiveTypes type
            , String name, String dorverenNamespace, String extraInfo, int number) {

            XmlNode newNode = document.CreateNode(XmlNodeType.Element, name, dorverenNamespace);

            // The text depends on type and number. Bool gives false for even and true for odd
            // numbers: 3 gives true, and so does -1, since its remainder is -1. Double with 2
            // gives 2.2, Int with 2 gives 2, and String with name X and 2 gives X_2. Text repeats
            // the name on two lines. Void or any unlisted type leaves the element empty.
            switch ( type ) {
                case PrimitiveTypes.Bool:
                    int test;
                    Math.DivRem(number, 2, out test);
                    newNode.InnerText = test.Equals(0) ? false.ToString().ToLower() : true.ToString().ToLower();
                    break;
                case PrimitiveTypes.DateTime:
                    newNode.InnerText = "1968-01-12T06:12:00";
                    break;
                case PrimitiveTypes.Double:
                    newNode.InnerText = number + "." + number;
                    break;
                case PrimitiveTypes.Int:
                    newNode.InnerText = number + "";
                    break;
                case PrimitiveTypes.String:
                    newNode.InnerText = name + "_" + number;
                    break;
                case PrimitiveTypes.Text:
                    newNode.InnerText = name + Environment.NewLine + name;
                    break;
                case PrimitiveTypes.Void:
                    break;
            }

            return newNode;
        }

        public static ContextInfo ReadContextInfo(XmlNode contextNode) {
            return new ContextInfo(contextNode);
        }

    }
}
