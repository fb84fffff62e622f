/*
 * Holds the screen definitions of a model, keyed by each screen's Id, and moves them to and from
 * XML. The loading constructor builds a ScreenDefinition from every child of the ScreenDefinitions
 * element and numbers their Sequence in document order. Serialize writes them back under a new
 * VisualDefinition element. The add, rename, remove and get methods work on the same dictionary,
 * and the add methods signal a duplicate by returning null rather than throwing.
 */
using System.Collections.Generic;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.visual.interfaces;

namespace dortezo.model {
    public class VisualDefinition {
        private Dictionary<string, IScreenDefinition> _ScreenDefinitions;
        private string _Comment;
        private DefinitionType _DefinitionType;
        /// <summary>
        /// Handed to each screen definition loaded from XML; the parameterless constructor leaves
        /// it null.
        /// </summary>
        private readonly Model _Model;

        public VisualDefinition(Model model, XmlNode node, dortezo.runtime.Logging logging) {
            _Model = model;
            _ScreenDefinitions = new Dictionary<string, IScreenDefinition>();
            // A missing ScreenDefinitions element yields an empty collection rather than an error.
            XmlNode xn = node.SelectSingleNode("ScreenDefinitions");
            if (xn != null) {
                int seqN = 0;
                foreach (XmlNode childN in xn.ChildNodes) {
                    IScreenDefinition n = new visual.implementation.ScreenDefinition(_Model, childN, logging);
                    // Keyed by Id, so two children with the same Id make Dictionary.Add throw
                    // ArgumentException and loading stops.
                    _ScreenDefinitions.Add(n.Id, n);

                    // Sequence is the zero-based position among the children, so the third child
                    // gets 2.
                    n.Sequence = seqN;

                    seqN++;
                }
            }
        }

        public VisualDefinition() {
            _ScreenDefinitions = new Dictionary<string, IScreenDefinition>();
        }

        public Dictionary<string, IScreenDefinition> ScreenDefinitions {
            get { return _ScreenDefinitions; }
            set { _ScreenDefinitions = value; }
        }

        public string Comment {
            get { return _Comment; }
            set { _Comment = value; }
        }

        public DefinitionType DefinitionType {
            get { return _DefinitionType; }
            set { _DefinitionType = value; }
        }


        /// <summary>
        /// Only the screen definitions are written; Comment and DefinitionType are not part of the
        /// output.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("VisualDefinition");
            parentNode.AppendChild(node);

            XmlNode nodeScreenDefinitions = parentNode.OwnerDocument.CreateElement("ScreenDefinitions");
            node.AppendChild(nodeScreenDefinitions);

            // Each entry is cast to the concrete ScreenDefinition to reach its Serialize, so any
            // other IScreenDefinition implementation throws InvalidCastException here.
            foreach (KeyValuePair<string, IScreenDefinition> item in _ScreenDefinitions) {
                ((visual.implementation.ScreenDefinition)item.Value).Serialize(nodeScreenDefinitions);
            }

            return node;
        }

        public IScreenDefinition AddScreenDefinition(string nameValue) {
            // Recreates the dictionary if a caller set ScreenDefinitions to null.
            if (_ScreenDefinitions == null) {
                _ScreenDefinitions = new Dictionary<string, IScreenDefinition>();
            }

            // Entries are keyed by Id, so the name is checked against each screen's Name.
            foreach (IScreenDefinition screenDefinition in _ScreenDefinitions.Values) {
                if (screenDefinition.Name == nameValue) {
                    // A null return means nothing was added because the name is already taken.
                    return null;
                }
            }

            IScreenDefinition o = new visual.implementation.ScreenDefinition();
            o.Name = nameValue;
            _ScreenDefinitions.Add(o.Id, o);
            return o;
        }

        public IScreenDefinition AddScreenDefinition(IScreenDefinition businessArea) {
            if (_ScreenDefinitions == null) {
                _ScreenDefinitions = new Dictionary<string, IScreenDefinition>();
            }

            // Uniqueness here is by Id only, unlike the name-based overload, so two screens may
            // share a name; a null argument throws at the Id access.
            if (_ScreenDefinitions.ContainsKey(businessArea.Id)) {
                return null;
            }

            _ScreenDefinitions.Add(businessArea.Id, businessArea);
            return businessArea;
        }

        public void RenameScreenDefinition(string id, string newName) {
            // Unknown ids are ignored. The key is the Id, so renaming leaves the entry under the
            // same key.
            if (_ScreenDefinitions.ContainsKey(id)) {
                IScreenDefinition sdef;
                _ScreenDefinitions.TryGetValue(id, out sdef);
                sdef.Name = newName;
            }
        }

        public void RemoveScreenDefinition(string id) {
            if (_ScreenDefinitions.ContainsKey(id)) {
                _ScreenDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public IScreenDefinition GetScreenDefinition(string id) {
            if (_ScreenDefinitions.ContainsKey(id)) {
                IScreenDefinition sdef;
                ScreenDefinitions.TryGetValue(id, out sdef);
                return sdef;
            }
            return null;
        }
    }
}
