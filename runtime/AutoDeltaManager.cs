/*
 * Keeps a private copy of a SOAP request and turns it into a delta by removing business objects
 * whose TypeOfChange is InSync. GetDeltaSoapRequest walks to the children of the element three
 * levels under the root and passes each set or business object to two strip methods that recurse
 * into each other; removal edits the stored copy in place.
 */
using System;
using System.Xml;

namespace dortezo.runtime
{
    class AutoDeltaManager
    {
        private readonly XmlDocument _originalSoapRequest;

        public AutoDeltaManager(XmlDocument request)
        {
            _originalSoapRequest = new XmlDocument();
            // Reparsing the OuterXml gives a separate document, so stripping never alters the
            // caller's request.
            _originalSoapRequest.LoadXml(request.OuterXml);
        }

        public XmlDocument GetDeltaSoapRequest()
        {
            XmlDocument result = new XmlDocument();
            result.LoadXml(_originalSoapRequest.OuterXml);
            // All four levels must exist; if any is missing, the stored copy is returned as it is.
            if (_originalSoapRequest.DocumentElement != null && _originalSoapRequest.DocumentElement.FirstChild != null && _originalSoapRequest.DocumentElement.FirstChild.FirstChild != null && _originalSoapRequest.DocumentElement.FirstChild.FirstChild.FirstChild != null)
            {
                XmlNode body = _originalSoapRequest.DocumentElement.FirstChild;
                XmlNode firstNode = body.FirstChild.FirstChild;
                foreach (XmlNode node in firstNode.ChildNodes)
                {
                    // The set test runs first, so a node that passes both tests is handled as a
                    // set.
                    if (IsBusinessObjectSet(node))
                    {
                        StripUnchangedBusinessObjectsFromBusinessObjectSet(node);
                    }
                    else if (IsBusinessObject(node))
                    {
                        StripUnchangedBusinessObjectsFromBusinessObject(node);
                    }
                }
            }
            // The stored copy, now stripped; a second call starts from this stripped state.
            return _originalSoapRequest;
        }

        private void StripUnchangedBusinessObjectsFromBusinessObject(XmlNode node)
        {
            // Walking from the last child down keeps the indices still to be visited valid after
            // RemoveChild shifts later siblings.
            for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
            {
                if (IsBusinessObjectSet(node.ChildNodes[i]))
                {
                    StripUnchangedBusinessObjectsFromBusinessObjectSet(node.ChildNodes[i]);
                }
                else if (IsBusinessObject(node.ChildNodes[i]))
                {
                    // An InSync object is dropped together with everything nested in it; a changed
                    // one stays and is searched for unchanged children.
                    if (IsUnChanged(node.ChildNodes[i]))
                    {
                        node.RemoveChild(node.ChildNodes[i]);
                    }
                    else
                    {
                        StripUnchangedBusinessObjectsFromBusinessObject(node.ChildNodes[i]);
                    }
                }
            }
        }

        private void StripUnchangedBusinessObjectsFromBusinessObjectSet(XmlNode node)
        {
            for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
            {
                if (IsBusinessObjectSet(node.ChildNodes[i]))
                {
                    StripUnchangedBusinessObjectsFromBusinessObjectSet(node.ChildNodes[i]);
                }
                else if (IsBusinessObject(node.ChildNodes[i]))
                {
                    if (IsUnChanged(node.ChildNodes[i]))
                    {
                        node.RemoveChild(node.ChildNodes[i]);
                    }
                    else
                    {
                        StripUnchangedBusinessObjectsFromBusinessObject(node.ChildNodes[i]);
                    }
                }
            }
        }

        private static bool IsBusinessObjectSet(XmlNode node)
        {
            // A set is recognised only by its first child having a BusinessObjectId child element;
            // unprefixed XPath names match only elements with no namespace.
            return node.FirstChild != null && node.FirstChild.SelectSingleNode("BusinessObjectId") != null;
        }

        /// <summary>
        /// A node with no TypeOfChange child counts as changed and is kept; only the exact text
        /// InSync counts as unchanged.
        /// </summary>
        private static bool IsUnChanged(XmlNode node)
        {
            // SelectSingleNode on an element gives an element, whose text is its InnerText.
            return node.SelectSingleNode("TypeOfChange") != null && node.SelectSingleNode("TypeOfChange").InnerText == "InSync";
        }

        private static bool IsBusinessObject(XmlNode node)
        {
            // An element named Original is never treated as a business object, even when it has a
            // BusinessObjectId child.
            return node.SelectSingleNode("BusinessObjectId") != null && node.Name != "Original";
        }

        private XmlDocument GetMergedSoapResponse(XmlDocument response)
        {
            return response;
        }

        private static bool IsFieldChanged(XmlNode field, XmlNode originalBusinessObject)
        {
            return !field.Value.Equals(GetField(originalBusinessObject, field.Name));
        }

        private static XmlNode GetOriginalBusinessObjectField(XmlNode businessObjectNode)
        {
            return businessObjectNode.SelectSingleNode("Original");
        }

        private static XmlNode GetField(XmlNode originalBusinessObject, string name)
        {
                return originalBusinessObject.SelectSingleNode(name);
        }

        private static int GetBusinessObjectId(XmlNode businessObject)
        {
            int result;
            Int32.TryParse(businessObject.SelectSingleNode("BusinessObjectId").Value, out result);
            return result;
        }
    }

    
}
