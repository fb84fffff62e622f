/*
 * Screen definitions are read from XML. The ScreenPartType and ChildrenStyle attributes are mapped
 * onto enums, and each child of a ScreenPartDefinitions element becomes a screen part keyed by its
 * Id and numbered in document order. Serialize writes the attributes and screen parts back;
 * control definitions exist only in memory. The add, rename, remove and lookup methods share two
 * id-keyed dictionaries. These are null on instances from the parameterless constructor until an
 * add method creates them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using dortezo.model;
using dortezo.model.implementations.def;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;
using dortezo.visual.interfaces;
using static dortezo.visual.interfaces.ScreenTypeDefinitions;
using ScreenDefinitionType = dortezo.visual.interfaces.ScreenTypeDefinitions.ScreenDefinitionType;

namespace dortezo.visual.implementation
{
    internal class ScreenDefinition : ObjectDefinition, IScreenDefinition
    {
        /// <summary>
        /// Passed to each ScreenPartDefinition built from XML.
        /// </summary>
        private readonly Model _Model;
        /// <summary>
        /// Keyed by each part's Id.
        /// </summary>
        private Dictionary<string, IScreenPartDefinition> _ScreenPartDefinitions;
        /// <summary>
        /// Never filled from XML; AddControlDefinition creates it on first use.
        /// </summary>
        private Dictionary<string, IControlDefinition> _ControlDefinitions;
        private ScreenDefinitionType _ScreenPartDefinitionType;
        private ScreenPartChildenStyle _ScreenPartChildrenStyle;

        public ScreenDefinition(Model model, XmlNode node, Logging logging) : base(node)
        {
            _Model = model;
            if (logging != null) logging.AppendToLogFile("ScreenDefinition:" + Name);
            // When either attribute is absent, its enum keeps its default value.
            XmlAttribute attribute = node.Attributes["ScreenPartType"];
            GetScreenPartType(attribute);
            attribute = node.Attributes["ChildrenStyle"];
            GetChildrenStyle(attribute);

            _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();
            XmlNode childNode = node.SelectSingleNode("ScreenPartDefinitions");
            if (childNode != null)
            {
                int i = 0;
                // Sequence follows document order starting at 0. For example, the third child gets
                // 2. A repeated Id makes Dictionary.Add throw ArgumentException, which stops the
                // load.
                foreach (XmlNode xml in childNode.ChildNodes)
                {
                    IScreenPartDefinition screenPartDefinition = new ScreenPartDefinition(_Model, xml, logging);
                    _ScreenPartDefinitions.Add(screenPartDefinition.Id, screenPartDefinition);
                    screenPartDefinition.Sequence = i;
                    i++;
                }
            }
        }

        /// <summary>
        /// The match is case-sensitive and any unknown text maps to ScreenPart, so "Footer" gives
        /// Footer but "footer" gives ScreenPart. A null attribute leaves the field unchanged.
        /// </summary>
        private void GetScreenPartType(XmlNode attribute)
        {
            if (attribute != null)
            {
                switch (attribute.InnerText)
                {
                    case "ScreenPart":
                        _ScreenPartDefinitionType = ScreenDefinitionType.ScreenPart;
                        break;
                    case "ButtonBar":
                        _ScreenPartDefinitionType = ScreenDefinitionType.ButtonBar;
                        break;
                    case "ControlBar":
                        _ScreenPartDefinitionType = ScreenDefinitionType.ControlBar;
                        break;
                    case "Footer":
                        _ScreenPartDefinitionType = ScreenDefinitionType.Footer;
                        break;
                    case "MainArea":
                        _ScreenPartDefinitionType = ScreenDefinitionType.MainArea;
                        break;                    
                    case "Header":
                        _ScreenPartDefinitionType = ScreenDefinitionType.Header;
                        break;
                    case "ScrollArea":
                        _ScreenPartDefinitionType = ScreenDefinitionType.ScrollArea;
                        break;
                    case "Content":
                        _ScreenPartDefinitionType = ScreenDefinitionType.Content;
                        break;
                    case "Space":
                        _ScreenPartDefinitionType = ScreenDefinitionType.Space;
                        break;
                    default:
                        _ScreenPartDefinitionType = ScreenDefinitionType.ScreenPart;
                        break;
                }
            }
        }

        /// <summary>
        /// Block and Inline are matched case-sensitively. Any other text gives Block, and a null
        /// attribute leaves the field unchanged.
        /// </summary>
        private void GetChildrenStyle(XmlNode attribute)
        {
            if (attribute != null)
            {
                switch (attribute.InnerText)
                {
                    case "Block":
                        _ScreenPartChildrenStyle = ScreenPartChildenStyle.Block;
                        break;
                    case "Inline":
                        _ScreenPartChildrenStyle = ScreenPartChildenStyle.Inline;
                        break;
                    default:
                        _ScreenPartChildrenStyle = ScreenPartChildenStyle.Block;
                        break;
                }
            }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode node = parentNode.OwnerDocument.CreateElement("ScreenDefinition");
            parentNode.AppendChild(node);
            base.Serialize(node);
            XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ScreenPartType");
            // ToString writes the enum member name, which is the same text GetScreenPartType and
            // GetChildrenStyle match, so a round trip keeps both values.
            attribute.InnerText = _ScreenPartDefinitionType.ToString();
            node.Attributes.Append(attribute);

            attribute = parentNode.OwnerDocument.CreateAttribute("ChildrenStyle");
            attribute.InnerText = _ScreenPartChildrenStyle.ToString();
            node.Attributes.Append(attribute);

            // With no parts the container element is left out. The constructor reads that back as
            // an empty dictionary.
            if (HasScreenPartDefinitions())
            {
                XmlNode constraintNode = parentNode.OwnerDocument.CreateElement("ScreenPartDefinitions");
                node.AppendChild(constraintNode);
                // Each part serializes itself into the container. On reload, the constructor
                // renumbers Sequence from the written order.
                foreach (KeyValuePair<string, IScreenPartDefinition> keyValuePair in _ScreenPartDefinitions)
                {
                    keyValuePair.Value.Serialize(constraintNode);
                }
            }

            return node;
        }

        public ScreenDefinitionType ScreenDefinitionType {
            get { return _ScreenPartDefinitionType; }
            set { _ScreenPartDefinitionType = value; }
        }

        public ScreenPartChildenStyle ScreenPartChildrenStyle
        {
            get { return _ScreenPartChildrenStyle; }
            set { _ScreenPartChildrenStyle = value; }
        }

        /// <summary>
        /// Both dictionaries stay null. The add methods create them, but the rename and remove
        /// methods call ContainsKey directly and need a dictionary to exist.
        /// </summary>
        public ScreenDefinition()
        {
            Id = Guid.NewGuid().ToString();
        }

        public Dictionary<string, IScreenPartDefinition> ScreenPartDefinitions
        {
            get { return _ScreenPartDefinitions; }
            set { _ScreenPartDefinitions = value; }
        }

        public bool HasScreenPartDefinitions()
        {
            if (_ScreenPartDefinitions != null)
            {
                return _ScreenPartDefinitions.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Adds a new part under its own Id with the given name. Unlike the overload that takes a
        /// part, it does not check for an existing key, and it leaves Sequence unset.
        /// </summary>
        public IScreenPartDefinition AddScreenPartDefinition(string name)
        {
            if (_ScreenPartDefinitions == null) _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();
            IScreenPartDefinition screenPartDefinition = new ScreenPartDefinition();
            screenPartDefinition.Name = name;
            _ScreenPartDefinitions.Add(screenPartDefinition.Id, screenPartDefinition);
            return screenPartDefinition;
        }

        /// <summary>
        /// If a part with the same Id is already present, returns null and keeps the existing
        /// entry; otherwise stores the given part and returns it.
        /// </summary>
        public IScreenPartDefinition AddScreenPartDefinition(IScreenPartDefinition screenPart)
        {
            if (_ScreenPartDefinitions == null) _ScreenPartDefinitions = new Dictionary<string, IScreenPartDefinition>();
            if (_ScreenPartDefinitions.ContainsKey(screenPart.Id)) return null;
            _ScreenPartDefinitions.Add(screenPart.Id, screenPart);
            return screenPart;
        }

        /// <summary>
        /// Unknown ids are ignored, but the dictionary must already exist.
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

        public void RemoveScreenPartDefinition(string id)
        {
            if (_ScreenPartDefinitions.ContainsKey(id))
            {
                _ScreenPartDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null when the dictionary is null or the id is unknown.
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

        public Dictionary<string, IControlDefinition> ControlDefinitions
        {
            get { return _ControlDefinitions; }
            set { _ControlDefinitions = value; }
        }

        public bool HasControlDefinitions()
        {
            if (_ControlDefinitions != null)
            {
                return _ControlDefinitions.Count > 0;
            }
            return false;
        }

        public IControlDefinition AddControlDefinition(string name)
        {
            return null;
        }

        /// <summary>
        /// Follows the same rule as AddScreenPartDefinition: a duplicate Id returns null and keeps
        /// the existing control.
        /// </summary>
        public IControlDefinition AddControlDefinition(IControlDefinition Control)
        {
            if (_ControlDefinitions == null) _ControlDefinitions = new Dictionary<string, IControlDefinition>();
            if (_ControlDefinitions.ContainsKey(Control.Id)) return null;
            _ControlDefinitions.Add(Control.Id, Control);
            return Control;
        }

        /// <summary>
        /// As with screen parts, an unknown id is ignored, but the control dictionary must first be
        /// created by AddControlDefinition.
        /// </summary>
        public void RenameControlDefinition(string id, string newName)
        {
            if (_ControlDefinitions.ContainsKey(id))
            {
                IControlDefinition ControlDefinition;
                _ControlDefinitions.TryGetValue(id, out ControlDefinition);
                ControlDefinition.Name = newName;
            }
        }

        /// <summary>
        /// Needs the control dictionary to exist; removing an unknown id does nothing.
        /// </summary>
        public void RemoveControlDefinition(string id)
        {
            if (_ControlDefinitions.ContainsKey(id))
            {
                _ControlDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null when the dictionary is null or the id is unknown.
        /// </summary>
        public IControlDefinition GetControlDefinition(string id)
        {
            if (_ControlDefinitions != null && _ControlDefinitions.ContainsKey(id))
            {
                IControlDefinition ControlDefinition;
                _ControlDefinitions.TryGetValue(id, out ControlDefinition);
                return ControlDefinition;
            }
            return null;
        }
    }
}
