/*
 * Holds the definition of a business object as a dictionary of field definitions keyed by field
 * Id. The dictionary is built either empty, with a fresh GUID Id, or from an XML node whose
 * FieldDefinitions children each become a FieldDefinition. The add, rename, remove and lookup
 * methods all work on that one dictionary. Serialize writes it back under a
 * BusinessObjectDefinition element with a FieldDefinitions child, the same shape the XML
 * constructor reads. CreateTestBusinessObject turns the same fields into a sample XML record
 * marked as an Insert.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    public class BusinessObjectDefinition : ObjectDefinition, IBusinessObjectDefinition
    {
        private Dictionary<string, IFieldDefinition> _Fields;
        private IBusinessAreaDefinition _ParentBusinessArea;

        public BusinessObjectDefinition()
        {
            // Only the parameterless constructor assigns a new GUID Id; the XML constructor leaves
            // Id to whatever base(node) sets.
            this.Id = System.Guid.NewGuid().ToString();
            this.DefinitionType = DefinitionType.BusinessObject;
            _Fields = new Dictionary<string, IFieldDefinition>();
        }

        public BusinessObjectDefinition(IBusinessAreaDefinition businessAreaDefinition, XmlNode node, Logging logging)
        : base(node)
        {
            if (logging != null)
            {
                // Name can be logged here because base(node) has already run before this body.
                logging.AppendToLogFile("\t\tBusinessObjectDefinition:" + Name);
            }
            DefinitionType = DefinitionType.BusinessObject;
            ParentBusinessArea = businessAreaDefinition;
            _Fields = new Dictionary<string, IFieldDefinition>();

            // A relative SelectSingleNode finds only a direct FieldDefinitions child; without one
            // the object loads with an empty dictionary.
            XmlNode fieldDefinitionsNode = node.SelectSingleNode("FieldDefinitions");
            if (fieldDefinitionsNode != null)
            {
                foreach (XmlNode childNode in fieldDefinitionsNode.ChildNodes)
                {
                    IFieldDefinition fieldDefinition = new FieldDefinition(businessAreaDefinition, childNode, logging);
                    // Dictionary.Add throws ArgumentException on a repeated key, so two field
                    // nodes with the same Id stop the load part way.
                    _Fields.Add(fieldDefinition.Id, fieldDefinition);
                }
            }
        }


        /// <summary>
        /// The setter replaces the dictionary outright and accepts null; the Add methods recreate
        /// it after that, but the rename, remove and lookup methods do not check for null.
        /// </summary>
        public Dictionary<string, IFieldDefinition> Fields
        {
            get { return _Fields; }
            set { _Fields = value; }
        }

        public bool HasFields()
        {
            // True only when the dictionary exists and holds at least one field; an empty
            // dictionary counts as having no fields.
            return ((this.Fields != null) && (this.Fields.Count > 0));
        }

        public IFieldDefinition AddFieldDefinition(string name)
        {
            if (_Fields == null)
            {
                _Fields = new Dictionary<string, IFieldDefinition>();
            }
            // The field keeps whatever Id the parameterless FieldDefinition constructor gives it,
            // and the stored object is returned so the caller can go on setting it up.
            IFieldDefinition newField = new FieldDefinition();
            newField.Name = name;
            _Fields.Add(newField.Id, newField);

            return newField;
        }

        public IFieldDefinition AddFieldDefinition(string name, string id)
        {
            if (_Fields == null)
            {
                _Fields = new Dictionary<string, IFieldDefinition>();
            }
            // Here the caller chooses the Id, so an Id that is already present makes Add throw.
            IFieldDefinition newField = new FieldDefinition(id);
            newField.Name = name;
            _Fields.Add(newField.Id, newField);

            return newField;
        }

        public IFieldDefinition AddFieldDefinition(IFieldDefinition field)
        {
            if (_Fields == null)
            {
                _Fields = new Dictionary<string, IFieldDefinition>();
            }
            // The caller's own object is stored under its current Id; changing that Id later does
            // not move the entry to a new key.
            _Fields.Add(field.Id, field);
            
            return field;
        }

        public void RenameFieldDefinition(string id, string newName)
        {
            // An unknown Id is ignored silently and nothing is renamed.
            if (_Fields.ContainsKey(id))
            {
                IFieldDefinition field;
                _Fields.TryGetValue(id, out field);
                if (field != null)
                {
                    field.Name = newName;
                }
            }
        }

        public void RemoveFieldDefinition(string id)
        {
            // Removing an Id that is not present does nothing.
            if (_Fields.ContainsKey(id))
            {
                _Fields.Remove(id);
            }
        }

        public IFieldDefinition GetFieldDefinition(string id)
        {
            // Returns null for an unknown Id rather than throwing.
            if (_Fields.ContainsKey(id))
            {
                IFieldDefinition field;
                _Fields.TryGetValue(id, out field);
                return field;
            }
            return null;
        }

        public IFieldDefinition GetFieldDefinitionByName(string name)
        {
            // This is a linear scan with a case-sensitive Name comparison. When names repeat, the
            // first match found in enumeration order wins, and a field whose Name is null makes
            // the call throw.
            foreach (KeyValuePair<string, IFieldDefinition> fieldObject in this.Fields)
            {
                if (fieldObject.Value.Name.Equals(name))
                {
                    return fieldObject.Value;
                }
            }

            return null;
        }

        public IBusinessAreaDefinition ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            // The element is created in parentNode's owner document, so parentNode must be a node
            // inside a document; an XmlDocument itself has a null OwnerDocument.
            XmlNode businessObjectDefinitionNode = parentNode.OwnerDocument.CreateElement("BusinessObjectDefinition");
            parentNode.AppendChild(businessObjectDefinitionNode);

            base.Serialize(businessObjectDefinitionNode);

            // The FieldDefinitions element is written even for an empty dictionary and is skipped
            // only when the dictionary is null.
            if (_Fields != null)
            {
                XmlNode fieldDefinitionsNode = parentNode.OwnerDocument.CreateElement("FieldDefinitions");
                businessObjectDefinitionNode.AppendChild(fieldDefinitionsNode);

                foreach (KeyValuePair<string, IFieldDefinition> fieldDefinition in _Fields)
                {
                    fieldDefinition.Value.Serialize(fieldDefinitionsNode);
                }
            }
            return businessObjectDefinitionNode;
        }

        /// <summary>
        /// Because this uses new rather than override, only calls through a
        /// BusinessObjectDefinition reference return Name; calls through object or a base type get
        /// the inherited ToString.
        /// </summary>
        public new string ToString()
        {
            return this.Name;
        }

        public XmlNode CreateTestBusinessObject(XmlDocument document, string name)
        {

            // The caller's name becomes the element name, so it must be a valid XML name or
            // CreateElement throws.
            XmlNode testBusinessObject = document.CreateElement(name);
            XmlNode typeOfChange = document.CreateElement("TypeOfChange");
            typeOfChange.InnerText = "Insert";
            testBusinessObject.AppendChild(typeOfChange);

            foreach (KeyValuePair<string, IFieldDefinition> fieldDefinition in _Fields)
            {
                // Each field is cast to FieldDefinition, so a field of another IFieldDefinition
                // type added through AddFieldDefinition(IFieldDefinition) throws
                // InvalidCastException here.
                testBusinessObject.AppendChild(((FieldDefinition)fieldDefinition.Value).CreateTestField(document));
            }

            return testBusinessObject;
        }
        public XmlNode CreateTestBusinessObject(XmlDocument document)
        {

            // This builds the same record as the overload above, with the element named after this
            // definition's Name.
            XmlNode testBusinessObject = document.CreateElement(this.Name);
            XmlNode typeOfChange = document.CreateElement("TypeOfChange");
            typeOfChange.InnerText = "Insert";
            testBusinessObject.AppendChild(typeOfChange);

            foreach (KeyValuePair<string, IFieldDefinition> fieldDefinition in _Fields)
            {
                testBusinessObject.AppendChild(((FieldDefinition)fieldDefinition.Value).CreateTestField(document));
            }

            return testBusinessObject;
        }
    }
}
