/*
 * Holds the demo implementation of a business object: field implementations keyed by Id, plus a
 * link to the business object definition it implements. It can be built empty, from a definition
 * (one field per definition field) or from an XML node, and Serialize writes the same shape back
 * as a BusinessObjectImplementation element with an optional FieldImplementations child.
 * ToSoapNode turns the object into a SOAP record filled with fixed demo content, recursing into
 * referenced sets and objects that it looks up in the business area. The XML constructor resolves
 * the definition first, then fills Name and Id, then sets the parent area, and only then parses
 * the fields.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Resolvers;

using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Demo
{
    public class BusinessObjectImplementationDemo : ObjectImplementation, IBusinessObjectImplementation
    {
        /// <summary>
        /// Keyed by each field implementation's Id. Dictionary.Add throws on a duplicate key, so
        /// every Id must be unique within this object.
        /// </summary>
        private Dictionary<string, IFieldImplementation> fields = null;

        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        private string referenceBusinessObjectDefinitionId;

        public BusinessObjectImplementationDemo() : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;
            fields = new Dictionary<string, IFieldImplementation>();
        }

        public BusinessObjectImplementationDemo(string referencedBusinessObjectImplementationId)
            : base()
        {
            this.BusinessImplementationType = BusinessImplementationType.Demo;
            fields = new Dictionary<string, IFieldImplementation>();
        }

        /// <summary>
        /// Copies Name and Id straight from the definition, so the implementation shares the
        /// definition's Id. It then adds one demo field per definition field, in the definition
        /// dictionary's enumeration order.
        /// </summary>
        public BusinessObjectImplementationDemo(IBusinessObjectDefinition definition)
            : base()
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceBusinessObjectDefinitionId = definition.Id;
            ReferenceBusinessObjectDefinition = definition;

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            fields = new Dictionary<string, IFieldImplementation>();

            if (definition.HasFields())
            {
                foreach (KeyValuePair<string, IFieldDefinition> val in definition.Fields)
                {
                    AddFieldImplementation(val.Value);
                }
            }
        }

        /// <summary>
        /// Reads setup from XML. The reference definition is resolved only when a business area is
        /// given; when it is not, or the definition is not found, Name stays unset.
        /// </summary>
        public BusinessObjectImplementationDemo(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging)
            : base(node)
        {
            // Created up front so the object has an empty dictionary even when the node has no
            // FieldImplementations child; ParseFieldImplementations replaces it when that child
            // exists.
            fields = new Dictionary<string, IFieldImplementation>();

            XmlAttribute attribute = node.Attributes["ReferenceBusinessObjectDefinition"];
            if (attribute != null)
            {
                this.ReferenceBusinessObjectDefinitionId = attribute.InnerText;
            }

            this.BusinessImplementationType = BusinessImplementationType.Demo;

            // The lookup goes through the area's ReferenceBusinessAreaDefinition, so that must be
            // set whenever an area is passed in.
            if (businessArea != null)
            {
                ReferenceBusinessObjectDefinition = businessArea.ReferenceBusinessAreaDefinition.GetBusinessObjectDefinition(ReferenceBusinessObjectDefinitionId);
                if (logging != null && ReferenceBusinessObjectDefinition != null) logging.AppendToLogFile("\t\tBusinessObjectImplementation:" + ReferenceBusinessObjectDefinition.Name);
                if (logging != null) logging.AppendToLogFile("\t\t\tReferenceBusinessObjectDefinitionId:" + ReferenceBusinessObjectDefinitionId);
            }

            // Name and Id from the node take precedence; the definition fills them only when they
            // are null or empty and the definition was found.
            if ((Name == null || Name.Equals("")) && ReferenceBusinessObjectDefinition != null)
            {
                Name = ReferenceBusinessObjectDefinition.Name;
            }
            if ((Id == null || Id.Equals("")) && ReferenceBusinessObjectDefinition != null)
            {
                Id = ReferenceBusinessObjectDefinition.Id;
            }

            // Assigned before the fields are parsed, so the parent area is already set when each
            // field is constructed with this object as its owner.
            _ParentBusinessArea = businessArea;
            this.ParseFieldImplementations(node, businessArea, logging);
        }

        /// <summary>
        /// Appends the new element to the parent before filling it, then hands it to the base
        /// class. The FieldImplementations wrapper is written only when at least one field exists;
        /// reading a node without it leaves Fields empty, so an empty object survives a write and
        /// re-read.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode newNode = parentNode.OwnerDocument.CreateElement("BusinessObjectImplementation");
            parentNode.AppendChild(newNode);

            base.Serialize(newNode);

            XmlAttribute referenceBusinessObjectDefinitionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
            referenceBusinessObjectDefinitionAttribute.InnerText = ReferenceBusinessObjectDefinitionId;
            newNode.Attributes.Append(referenceBusinessObjectDefinitionAttribute);

            if (this.HasFields())
            {
                XmlNode tempNode1 = parentNode.OwnerDocument.CreateElement("FieldImplementations");
                newNode.AppendChild(tempNode1);

                foreach (KeyValuePair<string, IFieldImplementation> val in fields)
                {
                    val.Value.Serialize(tempNode1);
                }
            }
            return newNode;
        }

        public Dictionary<string, IFieldImplementation> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public string ReferenceBusinessObjectDefinitionId
        {
            get { return referenceBusinessObjectDefinitionId; }
            set { referenceBusinessObjectDefinitionId = value; }
        }

        public IBusinessObjectDefinition ReferenceBusinessObjectDefinition
        {
            get { return referenceBusinessObjectDefinition; }
            set { referenceBusinessObjectDefinition = value; }
        }

        /// <summary>
        /// Returns false both for a null dictionary, which the Fields setter allows, and for an
        /// empty one.
        /// </summary>
        public bool HasFields()
        {
            if (fields != null && fields.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a demo field from the definition and stores it under the field implementation's
        /// own Id, not the definition's key. The Name is then overwritten with the definition's
        /// Name. Throws if a field with the same Id already exists.
        /// </summary>
        public IFieldImplementation AddFieldImplementation(IFieldDefinition definition)
        {
            if (Fields == null)
            {
                Fields = new Dictionary<string, IFieldImplementation>();
            }

            IFieldImplementation fieldImplementation = null;

            fieldImplementation = new FieldImplementationDemo(definition);

            fieldImplementation.Name = definition.Name;
            Fields.Add(fieldImplementation.Id, fieldImplementation);

            return fieldImplementation;
        }

        /// <summary>
        /// Stores the given field unchanged under its Id. The same duplicate-key rule applies.
        /// </summary>
        public IFieldImplementation AddFieldImplementation(IFieldImplementation field)
        {
            if (Fields == null)
            {
                Fields = new Dictionary<string, IFieldImplementation>();
            }

            Fields.Add(field.Id, field);

            return field;
        }

        /// <summary>
        /// Does nothing when no field is stored under id.
        /// </summary>
        public void RenameFieldImplementation(string id, string newName)
        {
            if (Fields.ContainsKey(id))
            {
                IFieldImplementation fieldImplementation;
                Fields.TryGetValue(id, out fieldImplementation);
                fieldImplementation.Name = newName;
            }
        }

        /// <summary>
        /// Does nothing when no field is stored under id.
        /// </summary>
        public void RemoveFieldImplementation(string id)
        {
            if (Fields.ContainsKey(id))
            {
                Fields.Remove(id);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no field is stored under id.
        /// </summary>
        public IFieldImplementation GetFieldImplementation(string id)
        {
            if (Fields.ContainsKey(id))
            {
                IFieldImplementation fieldImplementation;
                Fields.TryGetValue(id, out fieldImplementation);
                return fieldImplementation;
            }

            return null;
        }

        private IBusinessAreaImplementation _ParentBusinessArea;
        public IBusinessAreaImplementation ParentBusinessArea { get { return _ParentBusinessArea; } set { _ParentBusinessArea = value; } }

        /// <summary>
        /// Builds one SOAP record in inforNamespace, named by extraInfo when it is given and by
        /// Name otherwise. The record contains TypeOfChange fixed to InSync, BusinessObjectId set
        /// to number, one child per field, and a fixed ProcessingInformation block.
        /// </summary>
        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string inforNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
        {
            XmlNode newNode;
            if (String.IsNullOrEmpty(extraInfo))
            {
                newNode = document.CreateNode(XmlNodeType.Element, Name, inforNamespace);
            }
            else
            {
                newNode = document.CreateNode(XmlNodeType.Element, extraInfo, inforNamespace);
            }

            XmlNode tempNode1 = document.CreateNode(XmlNodeType.Element, "TypeOfChange", inforNamespace);
            newNode.AppendChild(tempNode1);
            tempNode1.InnerText = "InSync";

            // BusinessObjectId
            XmlNode tempNode2 = document.CreateNode(XmlNodeType.Element, "BusinessObjectId", inforNamespace);
            newNode.AppendChild(tempNode2);
            // number is the record's position. When called from a set it runs from 1 to N, and
            // nested business object fields reuse the same number.
            tempNode2.InnerText = number.ToString();

            BusinessObjectSetImplementationDemo bosi;
            BusinessObjectImplementationDemo boi;

            // Each field takes one of three paths. A primitive field writes its own node, a field
            // pointing to a set definition expands the matching set implementation, and a field
            // pointing to a business object definition nests that object under the field's name. A
            // non-primitive field with neither reference writes nothing. The casts require the
            // demo implementation types.
            foreach (KeyValuePair<string, IFieldImplementation> item in this.Fields)
            {
                if (!((FieldImplementationDemo)item.Value).ReferenceFieldDefinition.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    newNode.AppendChild(((FieldImplementationDemo)item.Value).ToSoapNode(document, null, inforNamespace, null, "1", number, createOriginal));
                }
                else
                    if (item.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinition != null)
                    {
                        // The set ignores number and numbers its own records from 1. At the
                        // default size of 10, a set field inside each record of a 10-record set
                        // yields 10 × 10 = 100 inner records.
                        bosi = (BusinessObjectSetImplementationDemo)businessArea.GetBusinessObjectSetImplementation(item.Value.ReferenceFieldDefinition.ReferenceBusinessObjectSetDefinition.Id);
                        newNode.AppendChild(bosi.ToSoapNode(document, null, inforNamespace, businessArea, item.Value.Name, number, createOriginal));
                    }
                    else
                        if (item.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinition != null)
                        {
                            // The recursion ends only where the chain of referenced objects and
                            // sets ends.
                            boi = (BusinessObjectImplementationDemo)businessArea.GetBusinessObjectImplementation(item.Value.ReferenceFieldDefinition.ReferenceBusinessObjectDefinition.Id);
                            newNode.AppendChild(boi.ToSoapNode(document, null, inforNamespace, businessArea, item.Value.Name, number, createOriginal));
                        }
            }

            // ProcessingInformation
            XmlNode tempNode3 = document.CreateNode(XmlNodeType.Element, "ProcessingInformation", inforNamespace);
            newNode.AppendChild(tempNode3);

            // Info
            XmlNode tempNode4 = document.CreateNode(XmlNodeType.Element, "Info", inforNamespace);
            tempNode3.AppendChild(tempNode4);

            // Code
            XmlNode tempNode5 = document.CreateNode(XmlNodeType.Element, "Code", inforNamespace);
            tempNode4.AppendChild(tempNode5);

            // Type
            tempNode5.InnerText = "C1";
            XmlNode tempNode6 = document.CreateNode(XmlNodeType.Element, "Type", inforNamespace);
            tempNode4.AppendChild(tempNode6);

            // Description
            tempNode6.InnerText = "T1";
            XmlNode tempNode7 = document.CreateNode(XmlNodeType.Element, "Description", inforNamespace);
            tempNode4.AppendChild(tempNode7);
            tempNode7.InnerText = "Description A";

            return newNode;
        }

        /// <summary>
        /// Replaces fields only when a FieldImplementations child exists. Each child node becomes a
        /// demo field built with this object as owner and keyed by its Id, so repeated Ids in the
        /// XML throw.
        /// </summary>
        public void ParseFieldImplementations(XmlNode node, IBusinessAreaImplementation businessArea, Logging logging) 
        {
            XmlNode fieldImplementationsNode;
            IFieldImplementation fi = null;
            fieldImplementationsNode = node.SelectSingleNode("FieldImplementations");
            if (fieldImplementationsNode != null)
            {
                fields = new Dictionary<string, IFieldImplementation>();

                foreach (XmlNode childNode in fieldImplementationsNode.ChildNodes)
                {
                    fi = new FieldImplementationDemo(childNode, this, businessArea, logging);
                    fields.Add(fi.Id, fi);
                }
            }
        }
    }
}
