/*
 * Builds a tree of screen part definitions from XML and writes it back out. The XML constructor
 * reads the ScreenPartType and ChildrenStyle attributes into enums and recurses into each child of
 * a ScreenPartDefinitions element, giving each child its zero-based position as Sequence. Every
 * child is keyed by its Id in a dictionary, and the Add, Rename, Remove and Get methods work on
 * those dictionaries by Id. Serialize rebuilds the same element shape, so a definition read by the
 * constructor can be written back with the same attribute names and container elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using dortezo.model;
using dortezo.runtime;
using dortezo.model.implementations.def;
using dortezo.visual.interfaces;

namespace dortezo.visual.implementation
{
    /// <summary>
    /// One node in the screen part tree, holding child screen parts and control definitions in two
    /// dictionaries keyed by Id.
    /// </summary>
    internal class ScreenPartDefinition : ObjectDefinition, IScreenPartDefinition
    {
        /// <summary>
        /// Set from the ScreenPartType attribute; keeps the enum's default value when the attribute
        /// is absent.
        /// </summary>
        private ScreenTypeDefinitions.ScreenDefinitionType _ScreenPartDefinitionType;
        private ScreenTypeDefinitions.ScreenPartChildenStyle _ScreenPartChildrenStyle;
        /// <summary>
        /// Keyed by each child's Id; stays null after the parameterless constructor until a child
        /// is added.
        /// </summary>
        private Dictionary<string, IScreenPartDefinition> _ScreenPartDefinitions;
        private Dictionary<string, IControlDefinition> _ControlDefinitions;
        private readonly Model _Model;

        /// <summary>
        /// Gives the part a fresh Guid as its Id and leaves both dictionaries null;
        /// AddScreenPartDefinition(string) uses this constructor for new children.
        /// </summary>
        public ScreenPartDefinition()
        {
            Id = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Logging is optional; when given, the part's Name is written to the model parsing log
        /// after the base constructor has run on the node, so nested parts log in depth-first
        /// order.
        /// </summary>
        public ScreenPartDefinition(Model model, XmlNode node, Logging logging) : base(node)
        {
            _Model = model;

            if( logging != null )
            {
                logging.AppendToLogFile("ScreenPartDefinition:" + this.Name);
            }            

            // A missing attribute passes null, which GetScreenPartType ignores, so the field keeps
            // its current value.
            XmlAttribute attribute = node.Attributes["ScreenPartType"];
            GetScreenPartType(attribute);

            attribute = node.Attributes["ChildrenStyle"];
            GetChildrenStyle(attribute);
            
            _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();
            // SelectSingleNode with a plain name matches only the first direct child element named
            // ScreenPartDefinitions.
            XmlNode screenPartDefinitions = node.SelectSingleNode("ScreenPartDefinitions");
            if (screenPartDefinitions != null)
            {
                // Records document order, because the dictionary's enumeration order is not a
                // reliable position; three child nodes receive 0, 1 and 2.
                int sequence = 0;

                foreach (XmlNode screenPart_Node in screenPartDefinitions.ChildNodes)
                {
                    // Each child builds its own subtree the same way and shares this part's model
                    // and logging.
                    IScreenPartDefinition screenPartDefinition = new ScreenPartDefinition(_Model, screenPart_Node, logging);
                    // Dictionary.Add throws an ArgumentException on a repeated Id, which stops
                    // construction of the whole tree.
                    _ScreenPartDefinitions.Add(screenPartDefinition.Id, screenPartDefinition);
                    screenPartDefinition.Sequence = sequence;
                    sequence++;
                }
            }

            _ControlDefinitions = new Dictionary<string, IControlDefinition>();

            XmlNode controlDefinitions = node.SelectSingleNode("ControlDefinitions");
            if (controlDefinitions != null)
            {
                foreach (XmlNode _node in controlDefinitions.ChildNodes)
                {
                }
            }
        }

        /// <summary>
        /// Matching is exact and case sensitive: "Footer" gives Footer, while "footer" or any other
        /// unknown text falls back to ScreenPart; a null attribute leaves the field unchanged.
        /// </summary>
        private void GetScreenPartType(XmlNode attribute)
        {
            if (attribute != null)
            {
                switch (attribute.InnerText)
                {
                    case "ScreenPart":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.ScreenPart;
                        break;
                    case "ButtonBar":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.ButtonBar;
                        break;
                    case "ControlBar":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.ControlBar;
                        break;
                    case "Footer":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.Footer;
                        break;
                    case "MainArea":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.MainArea;
                        break;
                    case "Header":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.Header;
                        break;
                    case "ScrollArea":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.ScrollArea;
                        break;
                    case "Content":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.Content;
                        break;
                    case "Space":
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.Space;
                        break;
                    default:
                        _ScreenPartDefinitionType = ScreenTypeDefinitions.ScreenDefinitionType.ScreenPart;
                        break;
                }
            }
        }

        /// <summary>
        /// Only "Block" and "Inline" are recognised; any other text becomes Block, and a null
        /// attribute leaves the field unchanged.
        /// </summary>
        private void GetChildrenStyle(XmlNode attribute)
        {
            if (attribute != null)
            {
                switch (attribute.InnerText)
                {
                    case "Block":
                        _ScreenPartChildrenStyle = ScreenTypeDefinitions.ScreenPartChildenStyle.Block;
                        break;
                    case "Inline":
                        _ScreenPartChildrenStyle = ScreenTypeDefinitions.ScreenPartChildenStyle.Inline;
                        break;
                    default:
                        _ScreenPartChildrenStyle = ScreenTypeDefinitions.ScreenPartChildenStyle.Block;
                        break;
                }
            }
        }

        /// <summary>
        /// Appends a new ScreenPartDefinition element under parentNode and returns it. parentNode
        /// must belong to a document, because every element and attribute is created through its
        /// OwnerDocument.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode node = parentNode.OwnerDocument.CreateElement("ScreenPartDefinition");
            parentNode.AppendChild(node);

            // The base class writes its own data onto the new element before the two type
            // attributes are added.
            base.Serialize(node);

            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ScreenPartType");
            // Enum names are written as text, and each name matches a case in GetScreenPartType,
            // so the value reads back unchanged.
            attribute.InnerText = _ScreenPartDefinitionType.ToString();
            node.Attributes.Append(attribute);

            attribute = parentNode.OwnerDocument.CreateAttribute("ChildrenStyle");
            attribute.InnerText = _ScreenPartChildrenStyle.ToString();
            node.Attributes.Append(attribute);

            // The container element is written only when children exist, and the constructor
            // accepts a part with no container.
            if (HasScreenPartDefinitions())
            {
                XmlNode screenPartDefinitions_node = parentNode.OwnerDocument.CreateElement("ScreenPartDefinitions");
                node.AppendChild(screenPartDefinitions_node);

                // Each child appends itself under the container, recursing down the tree; order
                // follows dictionary enumeration.
                foreach (KeyValuePair<string, IScreenPartDefinition> _keyvaluepair_ in _ScreenPartDefinitions)
                {
                    _keyvaluepair_.Value.Serialize(screenPartDefinitions_node);
                }
            }

            // Same rule as for screen parts: no ControlDefinitions element is written when the
            // dictionary is null or empty.
            if (HasControlDefinitions())
            {
                XmlNode controlDefinitions_node = parentNode.OwnerDocument.CreateElement("ControlDefinitions");
                node.AppendChild(controlDefinitions_node);

                foreach (KeyValuePair<string, IControlDefinition> _KeyValuePair in _ControlDefinitions)
                {
                    _KeyValuePair.Value.Serialize(controlDefinitions_node);
                }
            }

            return node;
        }

        #region properties

        public ScreenTypeDefinitions.ScreenDefinitionType ScreenDefinitionType
        {
            get { return _ScreenPartDefinitionType; }
            set { _ScreenPartDefinitionType = value; }
        }

        public ScreenTypeDefinitions.ScreenPartChildenStyle ScreenPartChildrenStyle
        {
            get { return _ScreenPartChildrenStyle; }
            set { _ScreenPartChildrenStyle = value; }
        }

        #endregion

        #region screen part definitions

        public Dictionary<string, IScreenPartDefinition> ScreenPartDefinitions
        {
            get { return _ScreenPartDefinitions; }
            set { _ScreenPartDefinitions = value; }
        }

        /// <summary>
        /// Returns false for both a null dictionary and an empty one.
        /// </summary>
        public bool HasScreenPartDefinitions()
        {
            if (_ScreenPartDefinitions != null && _ScreenPartDefinitions.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Creates the dictionary on first use, then adds a new child with a fresh Guid Id and the
        /// given name. The child is returned so the caller can set further properties; its Sequence
        /// is not set here.
        /// </summary>
        public IScreenPartDefinition AddScreenPartDefinition(string name)
        {
            if (_ScreenPartDefinitions == null)
                _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();

            IScreenPartDefinition screenPartDefinition = new ScreenPartDefinition();
            screenPartDefinition.Name = name;
            _ScreenPartDefinitions.Add(screenPartDefinition.Id, screenPartDefinition);
            return screenPartDefinition;
        }

        /// <summary>
        /// Adds an existing part under its own Id; if that Id is already present the existing entry
        /// is kept and null is returned, so callers can detect the duplicate.
        /// </summary>
        public IScreenPartDefinition AddScreenPartDefinition(IScreenPartDefinition screenPart)
        {
            if (_ScreenPartDefinitions == null)
                _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();

            if( ! _ScreenPartDefinitions.ContainsKey( screenPart.Id ) )
            {
                _ScreenPartDefinitions.Add(screenPart.Id, screenPart);
                return screenPart;
            }
            return null;
        }

        /// <summary>
        /// An unknown id is ignored; a known id renames the stored object in place, so every holder
        /// of that reference sees the new name.
        /// </summary>
        public void RenameScreenPartDefinition(string id, string newName)
        {
            if (_ScreenPartDefinitions.ContainsKey(id))
            {
                IScreenPartDefinition screenPartDefinition;
                _ScreenPartDefinitions.TryGetValue(id, out screenPartDefinition);
                screenPartDefinition.Name = newName;
            }
        }

        /// <summary>
        /// An unknown id is ignored without error.
        /// </summary>
        public void RemoveScreenPartDefinition(string id)
        {
            if (_ScreenPartDefinitions.ContainsKey(id))
            {
                _ScreenPartDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null both when no dictionary exists yet and when the id is not found.
        /// </summary>
        public IScreenPartDefinition GetScreenPartDefinition(string id)
        {
            if (_ScreenPartDefinitions != null && _ScreenPartDefinitions.ContainsKey(id))
            {
                IScreenPartDefinition screenPartDefinition;
                _ScreenPartDefinitions.TryGetValue(id, out screenPartDefinition);
                return screenPartDefinition;
            }
            return null;
        }

        #endregion

        #region control definitions

        public Dictionary<string, IControlDefinition> ControlDefinitions
        {
            get { return _ControlDefinitions; }
            set { _ControlDefinitions = value; }
        }

        /// <summary>
        /// Returns false for both a null dictionary and an empty one.
        /// </summary>
        public bool HasControlDefinitions()
        {
            if (_ControlDefinitions != null && _ControlDefinitions.Count > 0)
                return true;
            return false;
        }

        public IControlDefinition AddControlDefinition(string name)
        {
            return null;
        }

        /// <summary>
        /// Same rule as for screen parts: the dictionary is created on first use, and a control
        /// whose Id is already present is not added, returning null.
        /// </summary>
        public IControlDefinition AddControlDefinition(IControlDefinition Control)
        {
            if (_ControlDefinitions == null)
                _ControlDefinitions = new Dictionary<string, IControlDefinition>();

            if( ! _ControlDefinitions.ContainsKey( Control.Id ) )
            {
                _ControlDefinitions.Add(Control.Id, Control);
                return Control;
            }
            return null;
        }

        /// <summary>
        /// Renames the stored control in place; an unknown id is ignored.
        /// </summary>
        public void RenameControlDefinition(string id, string newName)
        {
            if (_ControlDefinitions.ContainsKey(id))
            {
                IControlDefinition controlDefinition;
                _ControlDefinitions.TryGetValue(id, out controlDefinition);
                controlDefinition.Name = newName;
            }
        }

        /// <summary>
        /// An unknown id is ignored without error.
        /// </summary>
        public void RemoveControlDefinition(string id)
        {
            if (_ControlDefinitions.ContainsKey(id))
            {
                _ControlDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null when the dictionary is missing or the id is not found.
        /// </summary>
        public IControlDefinition GetControlDefinition(string id)
        {
            if (_ControlDefinitions != null && _ControlDefinitions.ContainsKey(id))
            {
                IControlDefinition screenDefinition;
                _ControlDefinitions.TryGetValue(id, out screenDefinition);
                return screenDefinition;
            }
            return null;
        }



        #endregion
    }
}
