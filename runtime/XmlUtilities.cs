/*
 * Static helpers that translate between QMS tuple XML and SOAP business-object XML. Requests go
 * through ConvertQmsRequestToSoapRequest, which writes the method element, ContextInfo and a Delta
 * built by CreateBusinessObjectNodeAndAppendToParent. Responses go through
 * ConvertSoapResponseToQmsResponse, which builds tuple/old rows with
 * CreateQmsObjectNodeAndAppendToParent. Field dictionaries always hold the QMS element name as key
 * and the SOAP name as value. The field copiers need a namespace manager with the qms or infor
 * prefix already bound.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    public class XmlUtilities
    {
        /// <summary>
        /// Compares LocalName only, so prefix and namespace are ignored. It looks at direct
        /// children only and returns the first match, or null.
        /// </summary>
        public static XmlNode GetChildNodeByName(XmlNode node, string name)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.LocalName == name)
                {
                    return childNode;
                }
            }
            return null;
        }

        /// <summary>
        /// The new element inherits the parent's namespace URI, which keeps a whole subtree in the
        /// namespace of its root.
        /// </summary>
        public static XmlNode CreateNodeAndAppendToParent(XmlNode parentNode, String newNodeName)
        {
            XmlNode newNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, newNodeName, parentNode.NamespaceURI);
            parentNode.AppendChild(newNode);
            return newNode;
        }

        /// <summary>
        /// Unlike the helper above, this does not attach the element; the caller must append it.
        /// </summary>
        public static XmlNode CreateTextNode(XmlNode parentNode, String newNodeName, String value)
        {
            XmlNode newNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, newNodeName, parentNode.NamespaceURI);
            newNode.InnerText = value;
            return newNode;
        }

        /// <summary>
        /// Builds one QMS row named newNodeName under qmsParentNode. For each pair, the SOAP child
        /// infor:Value is copied into a QMS element named Key; for example, infor:InspectionOrder
        /// goes into iorn. Then, when an infor:ProcessingInformation child with a first child
        /// exists, InfoType and InfoDescription may be appended from its grandchildren.
        /// </summary>
        public static XmlNode CreateQmsObjectNodeAndAppendToParent(XmlNode businessObjectNode, XmlNode qmsParentNode, String newNodeName, Dictionary<String, String> fields)
        {
            // Only the infor prefix is bound, because only the SOAP side is queried here.
            XmlNamespaceManager manager = new XmlNamespaceManager(qmsParentNode.OwnerDocument.NameTable);
            manager.AddNamespace("infor", QmsTemplates.InforNameSpace);

            XmlNode qmsBusinessObjectNode = qmsParentNode.OwnerDocument.CreateNode(XmlNodeType.Element, newNodeName, qmsParentNode.NamespaceURI);
            qmsParentNode.AppendChild(qmsBusinessObjectNode);

            foreach (System.Collections.Generic.KeyValuePair<string, string> item in fields)
            {
                CreateQmsTextNodeFromSoapNodeAndAppendToParent(qmsBusinessObjectNode, businessObjectNode, item.Value, item.Key, manager);
            }

            XmlNode info = businessObjectNode.SelectSingleNode("infor:ProcessingInformation", manager);
            if (info != null && info.FirstChild != null)
            {
                // The same first grandchild serves both as the count tested here and as the
                // InfoType text. With "0" nothing is added; any other text, say "2", gives
                // InfoType "2" and InfoDescription from the last grandchild.
                string count = info.FirstChild.FirstChild.InnerText;
                if (count != "0")
                {
                    XmlNode infotypeNode = qmsParentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "InfoType", qmsParentNode.NamespaceURI);
                    XmlNode infodescriptionNode = qmsParentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "InfoDescription", qmsParentNode.NamespaceURI);
                    infotypeNode.InnerText = info.FirstChild.FirstChild.InnerText;
                    infodescriptionNode.InnerText = info.FirstChild.LastChild.InnerText;
                    qmsBusinessObjectNode.AppendChild(infotypeNode);
                    qmsBusinessObjectNode.AppendChild(infodescriptionNode);
                }
            }
                   return qmsBusinessObjectNode;
        }

        /// <summary>
        /// Builds one SOAP business object under parentNode, in parentNode's namespace. Its
        /// children are TypeOfChange with the given text, an empty BusinessObjectId, then one
        /// element per pair named Value holding the text of qms:Key from qmsNode. Callers append
        /// Original after these children.
        /// </summary>
        public static XmlNode CreateBusinessObjectNodeAndAppendToParent(XmlNode qmsNode, XmlNode parentNode, String newNodeName, String typeOfChange, Dictionary<String, String> fields)
        {
            // Built on qmsNode's name table because the qms prefix is used to query qmsNode.
            XmlNamespaceManager manager = new XmlNamespaceManager(qmsNode.OwnerDocument.NameTable);
            manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);

            XmlNode businessObjectNode =
                parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, newNodeName, parentNode.NamespaceURI);
            parentNode.AppendChild(businessObjectNode);


            XmlNode typeOfChangeNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "TypeOfChange",
                                                                           parentNode.NamespaceURI);
            XmlNode businessObjectIdNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "BusinessObjectId",
                                                                               parentNode.NamespaceURI);

            typeOfChangeNode.InnerText = typeOfChange;
            businessObjectNode.AppendChild(typeOfChangeNode);
            businessObjectNode.AppendChild(businessObjectIdNode);

            foreach (KeyValuePair<string, string> item in fields)
            {
                CreateSoapTextNodeFromQmsNodeAndAppendToParent(qmsNode, businessObjectNode, item.Key, item.Value, manager);
            }


            return businessObjectNode;
        }

        /// <summary>
        /// Writes a ContextInfo element holding one Property, with Name and Value children, per
        /// entry of contextInfo.Properties. With no entries, the empty ContextInfo is still
        /// appended.
        /// </summary>
        public static void CreateBusinessContextInfoAndAddToMethodParent(ContextInfo contextInfo, XmlNode parentNode)
        {
            XmlNode contextInfoNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "ContextInfo", parentNode.NamespaceURI);
            parentNode.AppendChild(contextInfoNode);

            foreach (KeyValuePair<string, string> item in contextInfo.Properties)
            {
                XmlNode POCIPropertyNode = CreateNodeAndAppendToParent(contextInfoNode, "Property");

                XmlNode nameNode = CreateNodeAndAppendToParent(POCIPropertyNode, "Name");
                nameNode.InnerText = item.Key;

                XmlNode valueNode = CreateNodeAndAppendToParent(POCIPropertyNode, "Value");
                valueNode.InnerText = item.Value;
            }

        }


        /// <summary>
        /// The target element is always appended, with empty text when infor:fromNodeName is
        /// missing, so each mapped field appears in the QMS row.
        /// </summary>
        public static void CreateQmsTextNodeFromSoapNodeAndAppendToParent(XmlNode qmsParentNode, XmlNode soapParentNode, string fromNodeName, string toNodeName, XmlNamespaceManager manager)
        {
            XmlNode node = qmsParentNode.OwnerDocument.CreateNode(XmlNodeType.Element, toNodeName, qmsParentNode.NamespaceURI);
            qmsParentNode.AppendChild(node);

            XmlNode fromNode = soapParentNode.SelectSingleNode("infor:" + fromNodeName, manager);
            if (fromNode != null)
            {
                node.AppendChild(qmsParentNode.OwnerDocument.CreateTextNode(fromNode.InnerText));
            }
            else
            {
                node.AppendChild(qmsParentNode.OwnerDocument.CreateTextNode(""));
            }
        }


        /// <summary>
        /// Mirror of the helper above for the request direction: it reads qms:fromNodeName and
        /// writes toNodeName in soapParentNode's namespace. The element is appended whatever the
        /// lookup returns, so a missing source still yields an empty element.
        /// </summary>
        public static void CreateSoapTextNodeFromQmsNodeAndAppendToParent(XmlNode qmsParentNode, XmlNode soapParentNode, string fromNodeName, string toNodeName, XmlNamespaceManager manager)
        {
            XmlNode node = soapParentNode.OwnerDocument.CreateNode(XmlNodeType.Element, toNodeName, soapParentNode.NamespaceURI);
            XmlNode fromNode = qmsParentNode.SelectSingleNode("qms:" + fromNodeName, manager);
            
            soapParentNode.AppendChild(node);

            if (fromNode != null)
            {
                node.AppendChild(soapParentNode.OwnerDocument.CreateTextNode(fromNode.InnerText));
            }
            else
            {
                node.AppendChild(soapParentNode.OwnerDocument.CreateTextNode(""));
            }




        }

        /// <summary>
        /// Takes each child of soapResponseBodyNode.FirstChild.FirstChild and turns it into a row
        /// named tablename under responseName/tuple/old, all in QmsNameSpace. bos1 and bos2 each
        /// hold the SOAP container name at index 0 and the QMS element name at index 1. Each child
        /// of that container becomes a nested row under the main row, filled from the matching
        /// field dictionary. Nested rows are produced only when the array is given and its
        /// dictionary has entries.
        /// </summary>
        public static void ConvertSoapResponseToQmsResponse(XmlNode soapResponseBodyNode, XmlNode qmsResponseNode, Dictionary<string, string> fields, String responseName,
            String tablename, String[] bos1 = null, Dictionary<string, string> bos1Fields = null, String[] bos2 = null, Dictionary<string, string> bos2Fields = null)
        {

            XmlNode responseNode = qmsResponseNode.OwnerDocument.CreateNode(XmlNodeType.Element, responseName, QmsTemplates.QmsNameSpace);
            qmsResponseNode.AppendChild(responseNode);

            // tuple and old inherit QmsNameSpace from responseNode.
            XmlNode tupleNode = CreateNodeAndAppendToParent(responseNode, "tuple");
            XmlNode oldNode = CreateNodeAndAppendToParent(tupleNode, "old");

            XmlNamespaceManager manager = new XmlNamespaceManager(responseNode.OwnerDocument.NameTable);
            manager.AddNamespace("infor", QmsTemplates.InforNameSpace);

            foreach (XmlNode businessObjectNode in soapResponseBodyNode.FirstChild.FirstChild.ChildNodes)
            {
                XmlNode node = CreateQmsObjectNodeAndAppendToParent(businessObjectNode, oldNode, tablename, fields);
                    if (bos1 != null && bos1Fields.Count > 0)
                {
                    XmlNode businessObject1ParentNode = businessObjectNode.SelectSingleNode("infor:" + bos1[0], manager);
                    foreach (XmlNode businessObject1Node in businessObject1ParentNode.ChildNodes)
                    {
                        XmlNode tableNode1 = qmsResponseNode.OwnerDocument.CreateNode(XmlNodeType.Element, bos1[1], QmsTemplates.QmsNameSpace);
                        node.AppendChild(tableNode1);
                        foreach (System.Collections.Generic.KeyValuePair<string, string> item in bos1Fields)
                        {
                            CreateQmsTextNodeFromSoapNodeAndAppendToParent(tableNode1, businessObject1Node, item.Value, item.Key, manager);
                        }
                    }
                }

                if (bos2 != null && bos2Fields.Count > 0)
                {
                    XmlNode businessObject2ParentNode = businessObjectNode.SelectSingleNode("infor:" + bos2[0], manager);
                    foreach (XmlNode businessObject2Node in businessObject2ParentNode.ChildNodes)
                    {
                        XmlNode tableNode2 = qmsResponseNode.OwnerDocument.CreateNode(XmlNodeType.Element, bos2[1], QmsTemplates.QmsNameSpace);
                        node.AppendChild(tableNode2);
                        foreach (System.Collections.Generic.KeyValuePair<string, string> item in bos2Fields)
                        {
                            CreateQmsTextNodeFromSoapNodeAndAppendToParent(tableNode2, businessObject2Node, item.Value, item.Key, manager);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds methodName in InforNameSpace under the SOAP body, then reads
        /// qmsRequest.FirstChild/tuple. Only new gives an Insert from the new row with an empty
        /// Original. Only old gives a Delete whose Original copies the same old row as InSync. Both
        /// give a Change from the new row with an InSync Original from the old row. With neither,
        /// Delta stays empty.
        /// </summary>
        public static void ConvertQmsRequestToSoapRequest(XmlNode soapRequestBodyNode, XmlNode qmsRequest, Dictionary<string, string> fields, string methodName, String businessObjectName, ContextInfo contextInfo)
        {
            XmlNode businessObjectUpdateNode = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, methodName, QmsTemplates.InforNameSpace);
            soapRequestBodyNode.AppendChild(businessObjectUpdateNode);

            // This runs before Delta is appended, so ContextInfo comes first among the method
            // element's children.
            XmlUtilities.CreateBusinessContextInfoAndAddToMethodParent(contextInfo, businessObjectUpdateNode);

            XmlNamespaceManager manager = new XmlNamespaceManager(businessObjectUpdateNode.OwnerDocument.NameTable);
            manager.AddNamespace("qms", QmsTemplates.QmsNameSpace);

            // The FirstChild of old and of new is the row element whose qms children supply the
            // field values.
            XmlNode tupleNode = qmsRequest.FirstChild.SelectSingleNode("qms:tuple", manager);
            XmlNode oldNode = tupleNode.SelectSingleNode("qms:old", manager);
            XmlNode newNode = tupleNode.SelectSingleNode("qms:new", manager);

            XmlNode deltaElement = soapRequestBodyNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Delta", QmsTemplates.InforNameSpace);
            businessObjectUpdateNode.AppendChild(deltaElement);

            if (oldNode == null && newNode != null)
            {
                XmlNode newNode2 = XmlUtilities.CreateBusinessObjectNodeAndAppendToParent(newNode.FirstChild, deltaElement, businessObjectName, "Insert", fields);
                XmlUtilities.CreateNodeAndAppendToParent(newNode2, "Original");
            }
            else if (oldNode != null && newNode == null)
            {
                XmlNode oldNode2 = XmlUtilities.CreateBusinessObjectNodeAndAppendToParent(oldNode.FirstChild, deltaElement, businessObjectName, "Delete", fields);
                XmlUtilities.CreateBusinessObjectNodeAndAppendToParent(oldNode.FirstChild, oldNode2, "Original", "InSync", fields);
            }
            else if (oldNode != null && newNode != null)
            {
                XmlNode updatedNode = XmlUtilities.CreateBusinessObjectNodeAndAppendToParent(newNode.FirstChild, deltaElement, businessObjectName, "Change", fields);
                XmlUtilities.CreateBusinessObjectNodeAndAppendToParent(oldNode.FirstChild, updatedNode, "Original", "InSync", fields);
            }
        }

        /// <summary>
        /// Copies the text of the first and last children of the SOAP body's first element into
        /// InfoType and InfoDescription. Both are appended to the first child of the QMS root,
        /// which is SOAP:Body when the document starts from BaseQmsResponseMessage. Nothing happens
        /// when either document lacks a root element, and qmsResponse is changed in place.
        /// </summary>
        public static void ConvertSoapErrorToQmsError(XmlDocument soapResponse, ref XmlDocument qmsResponse)
        {
            if (soapResponse.DocumentElement != null && qmsResponse.DocumentElement != null)
            {
                XmlNode infotypeNode = qmsResponse.DocumentElement.OwnerDocument.CreateNode(XmlNodeType.Element, "InfoType", qmsResponse.NamespaceURI);
                XmlNode infodescriptionNode = qmsResponse.DocumentElement.OwnerDocument.CreateNode(XmlNodeType.Element, "InfoDescription", qmsResponse.NamespaceURI);
                infotypeNode.InnerText = soapResponse.DocumentElement.FirstChild.FirstChild.FirstChild.InnerText;
                infodescriptionNode.InnerText = soapResponse.DocumentElement.FirstChild.FirstChild.LastChild.InnerText;
                qmsResponse.DocumentElement.FirstChild.AppendChild(infotypeNode);
                qmsResponse.DocumentElement.FirstChild.AppendChild(infodescriptionNode);
            }
        }
    }

}
