/*
 * Holds the definition of a composition as a dictionary of element definitions keyed by element
 * Id. The dictionary is built either empty, with a GUID Id, or from an XML node whose
 * ElementDefinitions children each become an ElementDefinition. Serialize writes a
 * CompositionDefinition element with an ElementDefinitions child, the same shape the XML
 * constructor reads. The add, rename, remove and lookup methods all share the one dictionary.
 * ToString gives only a short summary, not the elements.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    public class CompositionDefinition : ObjectDefinition, ICompositionDefinition
    {
        private Dictionary<string, IElementDefinition> elements;
        private IBusinessAreaDefinition _ParentBusinessArea;

        public CompositionDefinition()
        {
            DefinitionType = DefinitionType.Composition;
            elements = new Dictionary<string, IElementDefinition>();
            // Only this constructor creates a GUID Id; the XML constructor relies on base(node)
            // for Id.
            Id = System.Guid.NewGuid().ToString();
        }

        public CompositionDefinition(XmlNode node, Logging logging)
        :
            base(node)
        {
            if (logging != null)
            {
                // Name is already filled by base(node) when this is logged.
                logging.AppendToLogFile("\t\tCompositionDefinition:" + Name);
            }
            DefinitionType = DefinitionType.Composition;
            elements = new Dictionary<string, IElementDefinition>();

            // Only a direct ElementDefinitions child is found; without one the composition has no
            // elements.
            XmlNode elementDefinitionsNode = node.SelectSingleNode("ElementDefinitions");
            if (elementDefinitionsNode != null)
            {
                foreach (XmlNode childNode in elementDefinitionsNode.ChildNodes)
                {
                    IElementDefinition elementDefinition = new ElementDefinition(childNode, logging);
                    // A repeated element Id makes Dictionary.Add throw and stops the load.
                    elements.Add(elementDefinition.Id, elementDefinition);
                }
            }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode compositionDefinitionNode = parentNode.OwnerDocument.CreateElement("CompositionDefinition");

            parentNode.AppendChild(compositionDefinitionNode);

            base.Serialize(compositionDefinitionNode);

            // An empty dictionary still produces an empty ElementDefinitions element; only a null
            // dictionary skips it.
            if (this.Elements != null)
            {
                XmlNode elementDefinitionsNode = parentNode.OwnerDocument.CreateElement("ElementDefinitions");
                compositionDefinitionNode.AppendChild(elementDefinitionsNode);

                foreach (KeyValuePair<string, IElementDefinition> elementDefinition in this.Elements)
                {
                    elementDefinition.Value.Serialize(elementDefinitionsNode);
                }
            }

            return compositionDefinitionNode;
        }

        public new string ToString()
        {
            // ToString writes its own small document instead of calling Serialize, so it gives a
            // CompositionDefinition element with Name and Id children on indented lines and leaves
            // out the element definitions.
            StringWriter sw = new System.IO.StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.Formatting = System.Xml.Formatting.Indented;

            xw.WriteStartElement("CompositionDefinition");
            xw.WriteElementString("Name", this.Name);
            xw.WriteElementString("Id", this.Id);
            xw.WriteEndElement();
            xw.Flush();
            xw.Close();

            sw.Flush();
            return sw.ToString();
        }

        /// <summary>
        /// The setter accepts null; AddElementDefinition recreates the dictionary after that, but
        /// rename, remove and lookup would throw.
        /// </summary>
        public Dictionary<string, IElementDefinition> Elements
        {
            get { return this.elements; }
            set { this.elements = value; }
        }

        public bool HasElementDefinitions()
        {
            return ((this.Elements != null) && (this.Elements.Count > 0));
        }

        public IElementDefinition AddElementDefinition(string name)
        {
            if (this.elements == null)
            {
                elements = new Dictionary<string, IElementDefinition>();
            }
            // The new element gets a fresh GUID from the parameterless ElementDefinition
            // constructor. Its element type stays at the default until the caller sets it.
            IElementDefinition elementDefinition = new ElementDefinition();
            elementDefinition.Name = name;
            elements.Add(elementDefinition.Id, elementDefinition);

            return elementDefinition;
        }

        public void RenameElementDefinition(string id, string newName)
        {
            // An unknown Id is ignored and nothing is renamed.
            if (elements.ContainsKey(id))
            {
                IElementDefinition elementDefinition;
                elements.TryGetValue(id, out elementDefinition);
                if (elementDefinition != null)
                {
                    elementDefinition.Name = newName;
                }
            }
        }

        public void RemoveElementDefinition(string id)
        {
            // Removing an Id that is not present does nothing.
            if (elements.ContainsKey(id))
            {
                elements.Remove(id);
            }
        }

        public IElementDefinition GetElementDefinition(string id)
        {
            // Returns null when the Id is unknown.
            if (elements.ContainsKey(id))
            {
                IElementDefinition elementDefinition;
                elements.TryGetValue(id, out elementDefinition);
                return elementDefinition;
            }
            return null;
        }

        public IElementDefinition GetElementDefinitionByName(string name)
        {
            // This is a linear, case-sensitive scan. The first element with a matching Name in
            // enumeration order is returned, and an element with a null Name makes it throw.
            foreach (KeyValuePair<string, IElementDefinition> elementDefinition in this.elements)
            {
                if (elementDefinition.Value.Name.Equals(name))
                {
                    return elementDefinition.Value;
                }
            }

            return null;
        }

        public IBusinessAreaDefinition ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }
    }
}
