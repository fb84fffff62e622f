/*
 * Converts one business object in both directions between a SOAP element and a Galdera record,
 * using a dictionary of field implementations keyed by field id. The settings constructor reads
 * the reference definition id, resolves the definition through the parent business area and then
 * builds the field implementations; Serialize writes the same element and attribute names back.
 * ToSoapNode and FromSoapNode walk the fields in dictionary order and check each field's reference
 * definition. Primitive fields go to FieldImplementationGaldera, while set and object references
 * are looked up in the business area and converted recursively. FromSoapOrgRecNode turns the
 * Original block of an incoming element into an origRec child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;

using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;

using dortezo.runtime;

namespace dortezo.model.implementations.imp.Galdera
{
    /// <summary>
    /// Maps one business object between the SOAP message form and the Galdera record form, using the
    /// field implementations held in fields, keyed by field id.
    /// </summary>
    public class BusinessObjectImplementationGaldera : ObjectImplementation, IBusinessObjectImplementation
    {
        /// <summary>
        /// Keyed by the Id each field implementation reports, so Dictionary.Add throws
        /// ArgumentException on a second field with the same id. Both conversion methods enumerate
        /// this dictionary, so its enumeration order is the order in which field children are
        /// emitted.
        /// </summary>
        private Dictionary<String, IFieldImplementation> fields = null;
        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        private String referenceBusinessObjectDefinitionId;
        /// <summary>
        /// Returned through ParentBusinessArea; the conversion methods below use their own
        /// businessArea argument instead of this field.
        /// </summary>
        IBusinessAreaImplementation _ParentBusinessArea;

        public BusinessObjectImplementationGaldera() : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
            this.fields = new Dictionary<String, IFieldImplementation>();
        }

        public BusinessObjectImplementationGaldera(String referencedBusinessObjectImplementationId) : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
            this.fields = new Dictionary<string, IFieldImplementation>();
        }

        /// <summary>
        /// Builds the field implementations from the definition through AddFieldImplementation, one
        /// per entry of definition.Fields. A definition without fields leaves the dictionary empty
        /// rather than null.
        /// </summary>
        public BusinessObjectImplementationGaldera(IBusinessObjectDefinition definition) : base()
        {
            this.Name = definition.Name;
            this.Id = definition.Id;
            this.ReferenceBusinessObjectDefinitionId = definition.Id;
            this.ReferenceBusinessObjectDefinition = definition;
            this.BusinessImplementationType = BusinessImplementationType.Galdera;
            this.fields = new Dictionary<String, IFieldImplementation>();

            if (definition.HasFields() == true)
            {
                foreach (KeyValuePair<String, IFieldDefinition> key_value_pair in definition.Fields)
                {
                    this.AddFieldImplementation(key_value_pair.Value);
                }
            }
        }


        /// <summary>
        /// Loads a mapping from settings XML. When businessArea is null or the definition is not
        /// found, the reference definition stays unset, and so do Name and the fields' definitions.
        /// </summary>
        public BusinessObjectImplementationGaldera(XmlNode node, IBusinessAreaImplementation businessArea, 
            Logging logging) : base(node)
        {
            // Created before anything else so the object has an empty dictionary even when the XML
            // has no FieldImplementations element, since ParseFieldImplementations only replaces
            // it when that element exists.
            this.fields = new Dictionary<String, IFieldImplementation>();

            XmlAttribute xmlAttribute = node.Attributes["ReferenceBusinessObjectDefinition"];
            if (xmlAttribute != null)
            {
                this.ReferenceBusinessObjectDefinitionId = xmlAttribute.InnerText;
            }

            this.BusinessImplementationType = BusinessImplementationType.Galdera;

            if (businessArea != null)
            {
                // Gather reference Business Object Definition from Parent Business Area by definition id
                this.ReferenceBusinessObjectDefinition = businessArea.ReferenceBusinessAreaDefinition?.GetBusinessObjectDefinition(this.ReferenceBusinessObjectDefinitionId);

                if (logging != null && this.ReferenceBusinessObjectDefinition != null)
                {
                    logging.AppendToLogFile("\t\tBusinessObjectImplementation:" +
                        this.ReferenceBusinessObjectDefinition.Name);
                }
                if (logging != null)
                {
                    logging.AppendToLogFile("\t\t\tReferenceBusinessObjectDefinitionId:" +
                        this.ReferenceBusinessObjectDefinitionId);
                }

                if (logging != null && this.ReferenceBusinessObjectDefinition == null)
                {
                    logging.AppendToLogFile("\tReferenceBusinessObjectDefinition with id:" +
                        this.ReferenceBusinessObjectDefinitionId + " could not be found");
                }
            }
            // An empty or missing Name or Id falls back to the reference definition, when the
            // definition lookup above has succeeded.
            if ((this.Name == null || this.Name.Equals("")) && this.ReferenceBusinessObjectDefinition != null)
            {
                this.Name = this.ReferenceBusinessObjectDefinition.Name;
            }
            if ((this.Id == null || this.Id.Equals("")) && this.ReferenceBusinessObjectDefinition != null)
            {
                this.Id = this.ReferenceBusinessObjectDefinition.Id;
            }

            // Stored before the fields are parsed, so each FieldImplementationGaldera built there
            // receives an object whose Name, Id, reference definition and parent are already in
            // place.
            this._ParentBusinessArea = businessArea;

            // Get FieldImplementations
            this.ParseFieldImplementations(node, businessArea, logging);
        }


        /// <summary>
        /// Appends a BusinessObjectImplementation element to parentNode, lets the base class write
        /// its part, then adds the ReferenceBusinessObjectDefinition attribute. A
        /// FieldImplementations child is nested only when HasFields is true. The settings
        /// constructor reads back these same names. Returns the new element.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode objectImplementationNode;

            objectImplementationNode = parentNode.OwnerDocument.CreateElement("BusinessObjectImplementation");
            parentNode.AppendChild(objectImplementationNode);
            base.Serialize(objectImplementationNode);

            XmlAttribute referenceBusinessObjectDefinition = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
            referenceBusinessObjectDefinition.InnerText = this.ReferenceBusinessObjectDefinitionId;
            objectImplementationNode.Attributes.Append(referenceBusinessObjectDefinition);

            if (this.HasFields() == true)
            {
                XmlNode implementedFields = parentNode.OwnerDocument.CreateElement("FieldImplementations");
                objectImplementationNode.AppendChild(implementedFields);
                foreach (KeyValuePair<String, IFieldImplementation> key_value_pair in this.fields)
                {
                    key_value_pair.Value.Serialize(implementedFields);
                }
            }

            return objectImplementationNode;
        }

        public Dictionary<String, IFieldImplementation> Fields
        {
            get { return this.fields; }
            set { this.fields = value; }
        }

        public String ReferenceBusinessObjectDefinitionId
        {
            get { return this.referenceBusinessObjectDefinitionId; }
            set { this.referenceBusinessObjectDefinitionId = value; }
        }

        public IBusinessObjectDefinition ReferenceBusinessObjectDefinition
        {
            get { return referenceBusinessObjectDefinition; }
            set { referenceBusinessObjectDefinition = value; }
        }


        public bool HasFields()
        {
            // False both for a null dictionary and for an empty one, so callers can skip the
            // FieldImplementations element in either case.
            return (fields != null && fields.Count > 0);
        }

        /// <summary>
        /// Creates the field implementation from the definition, copies the definition's name onto
        /// it and stores it under the id the new object reports. An id that is already present
        /// makes Add throw. A null dictionary is replaced by a new empty one first.
        /// </summary>
        public IFieldImplementation AddFieldImplementation(IFieldDefinition definition)
        {
            if (this.Fields == null)
            {
                this.Fields = new Dictionary<string, IFieldImplementation>();
            }

            IFieldImplementation fieldImpl = new FieldImplementationGaldera(definition);
            fieldImpl.Name = definition.Name;
            this.Fields.Add(fieldImpl.Id, fieldImpl);
            return fieldImpl;
        }

        /// <summary>
        /// Stores the given object itself under its Id without copying anything from a definition;
        /// a duplicate id throws from Add.
        /// </summary>
        public IFieldImplementation AddFieldImplementation(IFieldImplementation field)
        {
            if (this.Fields == null)
            {
                this.Fields = new Dictionary<string, IFieldImplementation>();
            }

            this.Fields.Add(field.Id, field);
            return field;
        }

        /// <summary>
        /// An unknown id is ignored, so renaming a missing field changes nothing and reports
        /// nothing.
        /// </summary>
        public void RenameFieldImplementation(String id, String newName)
        {
            if (this.Fields.ContainsKey(id))
            {
                IFieldImplementation fieldImpl;

                this.Fields.TryGetValue(id, out fieldImpl);

                fieldImpl.Name = newName;
            }
        }

        /// <summary>
        /// Removing an id that is not present is a no-op.
        /// </summary>
        public void RemoveFieldImplementation(String id)
        {
            if ( this.Fields.ContainsKey(id) == true )
            {
                this.Fields.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, so callers must check the result before using it.
        /// </summary>
        public IFieldImplementation GetFieldImplementation(String id)
        {
            if (this.Fields.ContainsKey(id))
            {
                IFieldImplementation fieldImpl;
                this.Fields.TryGetValue(id, out fieldImpl);

                return fieldImpl;
            }
            else
            {
                return null;
            }
        }

        public IBusinessAreaImplementation ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }

        /// <summary>
        /// Builds the SOAP element for one Galdera record. The element is named extraInfo when it is
        /// given, otherwise this.Name. That is how a nested object or set takes the name of the
        /// field that refers to it. The output order is TypeOfChange, BusinessObjectId, the fields,
        /// ProcessingInformation, then optionally Original.
        /// </summary>
        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, String inforNamespace, IBusinessAreaImplementation businessArea,
            String extraInfo, int number, bool createOriginal)
        {
            XmlNode returnNode;
            if (String.IsNullOrEmpty(extraInfo))
            {
                returnNode = document.CreateNode(XmlNodeType.Element, this.Name, inforNamespace);
            }
            else
            {
                returnNode = document.CreateNode(XmlNodeType.Element, extraInfo, inforNamespace);
            }

            // A value node whose first child is named rec is unwrapped, so a caller may pass
            // either the record or its wrapper; only that first rec is converted.
            if (valueNode != null && valueNode.FirstChild != null && valueNode.FirstChild.Name.Equals("rec")) valueNode = valueNode.FirstChild;

            // A null value node, or a wrapper without a rec, leads to the SoapEngineException at
            // the end instead of an empty element.
            if (valueNode != null)
            {
                // Append TypeOfChange
                XmlNode typeOfChange = document.CreateNode(XmlNodeType.Element, "TypeOfChange", inforNamespace);
                returnNode.AppendChild(typeOfChange);
                typeOfChange.InnerText = "InSync"; // default to InSync (no difference between prev. object)
                // The Galdera state attribute, when present, replaces the InSync default as-is.
                XmlAttribute state = valueNode.Attributes["state"];
                if (state != null)
                {
                    typeOfChange.InnerText = state.InnerText;
                }

                XmlNode businessObjectID = document.CreateNode(XmlNodeType.Element, "BusinessObjectId", inforNamespace);
                returnNode.AppendChild(businessObjectID);
                // number is the default id. For example, a set passing n = 3 for a record with no
                // id attribute gives BusinessObjectId "3". A record carrying id="57" gives "57".
                businessObjectID.InnerText = "" + number;  // default
                XmlAttribute id = valueNode.Attributes["id"];
                if (id != null)
                {
                    businessObjectID.InnerText = id.InnerText;
                }

                // Append other FieldImplementations
                foreach (KeyValuePair<String, IFieldImplementation> key_value_pair in this.fields)
                {
                    // A field whose primitive type is not None is a plain value. Otherwise a set
                    // reference is tried before an object reference, and a field matching neither
                    // is left out of the output. The plain field's Galdera child is found by its
                    // GalderaTagName and may be null when absent.
                    if ( key_value_pair.Value.ReferenceFieldDefinition.PrimitiveType.Equals(PrimitiveTypes.None) == false)
                    {
                        XmlNode currentFieldNode = valueNode.SelectSingleNode(((FieldImplementationGaldera)key_value_pair.Value).GalderaTagName);
                        returnNode.AppendChild(((FieldImplementationGaldera) key_value_pair.Value).ToSoapNode(document, currentFieldNode,
                            inforNamespace, null, extraInfo, number, createOriginal)
                        );
                    }
                    else if (key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinition != null)
                    {
                        // Looked up by the set definition's id and cast, so the area must hold a
                        // BusinessObjectSetImplementationGaldera for it. Passing the field's Name
                        // as extraInfo makes that name the nested element's name. businessArea
                        // must be non-null for this branch and the next.
                        BusinessObjectSetImplementationGaldera businessObjectSetImplementation =
                            (BusinessObjectSetImplementationGaldera) businessArea.GetBusinessObjectSetImplementation(
                                key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinition.Id
                            );
                        XmlNode currentSetNode = valueNode.SelectSingleNode(businessObjectSetImplementation.GalderaTagName);
                        returnNode.AppendChild(businessObjectSetImplementation.ToSoapNode(
                            document, currentSetNode, inforNamespace, businessArea, key_value_pair.Value.Name, number, createOriginal)
                        );
                    }
                    else if ( key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinition != null)
                    {
                        // The nested object receives the same number and createOriginal as this
                        // record, and is named after the referring field rather than its own Name.
                        BusinessObjectImplementationGaldera businessObjectImplementation =
                            (BusinessObjectImplementationGaldera) businessArea.GetBusinessObjectImplementation(
                                key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinition.Id
                            );
                        XmlNode currentObjectNode = valueNode.SelectSingleNode(businessObjectImplementation.GalderaTagName);
                        returnNode.AppendChild(businessObjectImplementation.ToSoapNode(
                            document, currentObjectNode, inforNamespace, businessArea, key_value_pair.Value.Name, number, createOriginal)
                        );
                    }
                }

                // Append ProcessingInformation
                XmlNode messages = valueNode.SelectSingleNode("messages");
                if (messages != null){
                    XmlNode processingInformation = document.CreateNode(XmlNodeType.Element, "ProcessingInformation", inforNamespace);
                    returnNode.AppendChild(processingInformation);

                    XmlNodeList messageList = messages.SelectNodes("message");
                    foreach (XmlNode message in messageList){
                        XmlNode info = document.CreateNode(XmlNodeType.Element, "Info", inforNamespace);
                        processingInformation.AppendChild(info);

                        XmlNode infoCode = document.CreateNode(XmlNodeType.Element, "Code", inforNamespace);
                        info.AppendChild(infoCode);
                        infoCode.InnerText = message.Attributes["code"] != null ? message.Attributes["code"].InnerText : "0";

                        XmlNode messageType = document.CreateNode(XmlNodeType.Element, "Type", inforNamespace);
                        info.AppendChild(messageType);
                        messageType.InnerText = message.Attributes["type"] != null ? message.Attributes["type"].InnerText : "";

                        XmlNode infoDescription = document.CreateNode(XmlNodeType.Element, "Description", inforNamespace);
                        info.AppendChild(infoDescription);
                        infoDescription.InnerText = message.InnerText;
                    }
                } else {
                    // Without a messages element a single successful Info is written: Code 0, Type
                    // Success and an empty Description. This way ProcessingInformation is present
                    // in every output record.
                    XmlNode processingInformation = document.CreateNode(XmlNodeType.Element, "ProcessingInformation", inforNamespace);
                    returnNode.AppendChild(processingInformation);
                    XmlNode info = document.CreateNode(XmlNodeType.Element, "Info", inforNamespace);
                    processingInformation.AppendChild(info);

                    XmlNode infoCode = document.CreateNode(XmlNodeType.Element, "Code", inforNamespace);
                    info.AppendChild(infoCode);
                    infoCode.InnerText = "0";

                    XmlNode messageType = document.CreateNode(XmlNodeType.Element, "Type", inforNamespace);
                    info.AppendChild(messageType);
                    messageType.InnerText = "Success";

                    XmlNode infoDescription = document.CreateNode(XmlNodeType.Element, "Description", inforNamespace);
                    info.AppendChild(infoDescription);
                    infoDescription.InnerText = "";
                }

                // Append Original Node, with or without messages
                if (createOriginal)
                {
                    XmlNode original = document.CreateNode(XmlNodeType.Element, "Original", inforNamespace);
                    returnNode.AppendChild(original);
                    XmlNode typeOfOrgChange = document.CreateNode(XmlNodeType.Element, "TypeOfChange", inforNamespace);
                    original.AppendChild(typeOfOrgChange);
                    typeOfOrgChange.InnerText = "InSync"; // default to InSync (no difference between prev. object in orginal_node)

                    XmlNode orgBusinessObjectID = document.CreateNode(XmlNodeType.Element, "BusinessObjectId", inforNamespace);
                    original.AppendChild(orgBusinessObjectID);
                    // Copies the id resolved above, including the numbered default, so Original
                    // and the record always carry the same id.
                    orgBusinessObjectID.InnerText = businessObjectID.InnerText;

                    foreach (KeyValuePair<String, IFieldImplementation> key_value_pair in this.fields)
                    {
                        if (key_value_pair.Value.ReferenceFieldDefinition.PrimitiveType.Equals(PrimitiveTypes.None) == false)
                        {
                            XmlNode currentFieldNode = valueNode.SelectSingleNode(((FieldImplementationGaldera)key_value_pair.Value).GalderaTagName);
                            // createOriginal is passed as false for the fields inside Original.
                            original.AppendChild(((FieldImplementationGaldera)key_value_pair.Value).ToSoapNode(document, currentFieldNode, 
                                inforNamespace, null, extraInfo, number, false)
                            );
                        }

                    }
                }

                return returnNode;
            }
            else
            {
                throw new SoapEngineException("BusinessObject not found in PCM Response: " + this.Name);
            }
        }

        /// <summary>
        /// Builds the Galdera record from a SOAP element. Inside a set it is named rec, otherwise
        /// GalderaTagName. Attributes default to state Change and id 0 when TypeOfChange or
        /// BusinessObjectId are absent.
        /// </summary>
        public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea, bool hasParentSet, bool autoDelta)
        {
            // Add namespace
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager((valueNode != null ? valueNode.OwnerDocument : document).NameTable);
            // The prefix is bound on the source document's name table so that the prefixed field
            // lookups below can resolve it. The target document is used when valueNode is null.
            xmlnsManager.AddNamespace("infor", "http://com.infor.portals.soap/");

            // Members of a set are written as rec, matching what ToSoapNode unwraps. Stand-alone
            // objects use GalderaTagName. The Galdera elements carry no namespace.
            XmlNode returnNode = hasParentSet ? document.CreateNode(XmlNodeType.Element, "rec", "") :
                document.CreateNode(XmlNodeType.Element, this.GalderaTagName, "");
            
            if (valueNode != null)
            {
                // Add state (new, change, delete)
                XmlAttribute state = document.CreateAttribute("state");
                returnNode.Attributes.Append(state);

                // Get bo Id
                XmlNode processingIdNode = valueNode.SelectSingleNode("*[local-name()='BusinessObjectId']");

                // Add ID
                XmlAttribute boId = document.CreateAttribute("id");
                returnNode.Attributes.Append(boId);
                boId.InnerText = "0";

                // Defaults when the request omits them: an element without TypeOfChange and
                // BusinessObjectId becomes state="Change" id="0".
                state.InnerText = "Change";
                if (processingIdNode != null && processingIdNode.LocalName.Equals("BusinessObjectId"))
                {
                    boId.InnerText = processingIdNode.InnerText;
                }
                XmlNode typeOfChangeNode = valueNode.SelectSingleNode("*[local-name()='TypeOfChange']");
                if (typeOfChangeNode != null && typeOfChangeNode.LocalName.Equals("TypeOfChange"))
                {
                    state.InnerText = typeOfChangeNode.InnerText;
                }

                // Only fields present in the request are written. A field is found first by its
                // prefixed name, then by any child with the same local name.
                foreach (KeyValuePair<String, IFieldImplementation> key_value_pair in this.fields)
                {
                    // Zoek eerst met namespac infor
                    XmlNode currentFieldNode = valueNode.SelectSingleNode("infor:" + key_value_pair.Value.Name, xmlnsManager);
                    // Als je hem nog niet gevonden hebt zoek dan in alle childNodes
                    if (currentFieldNode == null)
                    {
                        foreach(XmlNode childNode in valueNode.ChildNodes)
                            if (childNode.LocalName == key_value_pair.Value.Name)
                            {
                                currentFieldNode = childNode;
                                break;
                            }
                    }
                    // ProcessingInformation is output-only and is never copied back into the Galdera
                    // record.
                    if (currentFieldNode != null && !currentFieldNode.LocalName.Equals("ProcessingInformation"))
                    {
                        // Uses the same dispatch order as ToSoapNode. Here the set or object
                        // implementation is looked up by the id property, and a missing
                        // implementation skips the field instead of failing.
                        if (key_value_pair.Value.ReferenceFieldDefinition.PrimitiveType.Equals(PrimitiveTypes.None) == false)
                        {
                            returnNode.AppendChild(((FieldImplementationGaldera)key_value_pair.Value).FromSoapNode(document, currentFieldNode, businessArea));
                        }
                        else if (key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinition != null)
                        {
                            BusinessObjectSetImplementationGaldera businessObjectSetImplementation =
                                (BusinessObjectSetImplementationGaldera)businessArea.GetBusinessObjectSetImplementation(
                                    key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinitionId);
                            if (businessObjectSetImplementation != null) 
                            {
                                returnNode.AppendChild(businessObjectSetImplementation.FromSoapNode(document, currentFieldNode, businessArea));
                            }
                        }
                        else if (key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinition != null)
                        {
                            BusinessObjectImplementationGaldera businessObjectImplementation =
                                (BusinessObjectImplementationGaldera)businessArea.GetBusinessObjectImplementation(
                                    key_value_pair.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinitionId);
                            if (businessObjectImplementation != null)
                            {
                                // hasParentSet is false here, so a nested object is named by its
                                // own GalderaTagName rather than rec.
                                returnNode.AppendChild(businessObjectImplementation.FromSoapNode(document, currentFieldNode,
                                    businessArea, false, autoDelta));
                            }
                        }
                    } 
                }

                // Add Original
                XmlNode origNode = valueNode.SelectSingleNode("*[local-name()='Original']");
                if (origNode != null)
                {
                    returnNode.AppendChild(FromSoapOrgRecNode(document, origNode, businessArea));
                }
                return returnNode;
            }
            else
            {
                throw new SoapEngineException("BusinessObject not found in SOAP Request: " + this.Name);
            }
        }

        /// <summary>
        /// Reads the Original element by position: the first child gives state and the second gives
        /// id, the order ToSoapNode writes them in. Only primitive fields are copied into origRec.
        /// An out-of-range index on ChildNodes returns null, which the checks below rely on.
        /// </summary>
        public XmlNode FromSoapOrgRecNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
        {
            // Add namespace
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(valueNode.OwnerDocument.NameTable);
            xmlnsManager.AddNamespace("infor", "http://com.infor.portals.soap/");

            XmlNode returnNode = document.CreateNode(XmlNodeType.Element, "origRec", "");

             // Add state (new, change, delete)
                XmlAttribute state = document.CreateAttribute("state");
                returnNode.Attributes.Append(state);

                // Get bo Id
                XmlNode boIdNode = valueNode.ChildNodes[1];

                // Add ID
                XmlAttribute boId = document.CreateAttribute("id");
                returnNode.Attributes.Append(boId);
                if (boIdNode != null)
                {
                    boId.InnerText = boIdNode.InnerText;
                }

                XmlNode typeOfChangeNode = valueNode.ChildNodes[0];
                if (typeOfChangeNode != null )
                {
                    state.InnerText = typeOfChangeNode.InnerText;
                }

            // Position of the first field child, after TypeOfChange and BusinessObjectId.
            int i = 2;
            foreach(KeyValuePair<String, IFieldImplementation> key_value_pair in this.fields)
            {
                // Zoek eerst met namespac infor
                XmlNode currentFieldNode = valueNode.SelectSingleNode("infor:" + key_value_pair.Value.Name, xmlnsManager);
                // Als je hem nog niet gevonden hebt zoek dan op gelijke naam
                if (currentFieldNode == null)
                {
                    // Without a prefix, XPath matches only child elements in no namespace, so this
                    // finds fields written without one.
                    currentFieldNode = valueNode.SelectSingleNode(key_value_pair.Value.Name, xmlnsManager);
                }
                if (currentFieldNode != null && !currentFieldNode.LocalName.Equals("ProcessingInformation"))
                {
                    // If the node found is not named like the field's reference definition, i
                    // walks forward through the children by position. It stops when a name matches
                    // or i reaches Fields.Count, and the increment below keeps i moving with each
                    // field.
                    while (!currentFieldNode.LocalName.Equals(key_value_pair.Value.ReferenceFieldDefinition.Name) 
                           && i < this.Fields.Count)
                    {
                        i++; currentFieldNode = valueNode.ChildNodes[i];
                    }
                    if (key_value_pair.Value.ReferenceFieldDefinition.PrimitiveType.Equals(PrimitiveTypes.None) == false)
                    {
                        returnNode.AppendChild(((FieldImplementationGaldera)key_value_pair.Value).FromSoapNode(document, currentFieldNode, businessArea));
                    }
                }
                i++;
            }
            return returnNode;
        }

        /// <summary>
        /// Replaces fields with a new dictionary only when a FieldImplementations child exists, and
        /// otherwise keeps the current one. Each child node becomes a FieldImplementationGaldera
        /// that receives this object, the business area and the logger. A duplicate id throws from
        /// Add.
        /// </summary>
        public void ParseFieldImplementations(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging)
        {
            XmlNode fieldImplementationsNode;

            IFieldImplementation fieldImpl = null;

            fieldImplementationsNode = node.SelectSingleNode("FieldImplementations");

            if (fieldImplementationsNode != null)
            {
                this.fields = new Dictionary<string, IFieldImplementation>();

                foreach (XmlNode currentNode in fieldImplementationsNode.ChildNodes)
                {
                    fieldImpl = new FieldImplementationGaldera(currentNode, this, businessArea, logging);
                    this.fields.Add(fieldImpl.Id, fieldImpl);
                }
            }
        }
    }
}
