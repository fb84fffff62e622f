/*
 * Provides the shared identity fields of model definitions (Name, Id, Comment, Sequence and
 * DefinitionType) and their XML form, plus one authorization definition and four link definitions
 * built on them. Each type can be created fresh with a new GUID Id or loaded from an XmlNode. The
 * link types also read an attribute naming their target's Id and resolve it through the
 * ModelDefinition while loading. On save, each subclass creates its own element and lets the base
 * write Name, Id and Comment onto it, then adds its reference attribute.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def {
    public class ObjectDefinition : IObjectDefinition {
        private string _Comment;
        private DefinitionType _DefinitionType;
        private string _Id;
        private string _Name;
        private int _Sequence;

        /// <summary>
        /// Missing Name or Id attributes become empty strings, and no GUID is generated on this
        /// path, so a node without an Id loads with an empty Id. Sequence and DefinitionType are
        /// not read here.
        /// </summary>
        public ObjectDefinition(XmlNode node) {
            XmlAttribute a = node.Attributes["Name"];
            _Name = (a != null ? a.InnerText : "");
            a = node.Attributes["Id"];
            _Id = (a != null ? a.InnerText : "");

            // Comment stays null when the element has no Comment child.
            XmlNode x = node.SelectSingleNode("Comment");
            if (x != null) {
                _Comment = x.InnerText;
            }
        }

        /// <summary>
        /// Reachable only from subclasses; gives each new object a fresh GUID string as its Id.
        /// </summary>
        protected ObjectDefinition() {
            Id = Guid.NewGuid().ToString();
        }

        public string Name {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Id {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Comment {
            get { return _Comment; }
            set { _Comment = value; }
        }

        public int Sequence {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        public DefinitionType DefinitionType {
            get { return _DefinitionType; }
            set { _DefinitionType = value; }
        }

        /// <summary>
        /// Writes onto the node passed in rather than creating a child element, which is why each
        /// subclass creates its element first and passes that. Name is skipped when null or empty,
        /// while Id is always written, even when empty; Sequence and DefinitionType are not
        /// written.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode) {
            XmlAttribute attrName; 
            if (!string.IsNullOrEmpty(Name)) {
                attrName = parentNode.OwnerDocument.CreateAttribute("Name");
                attrName.InnerText = Name;
                parentNode.Attributes.Append(attrName);
            }
            XmlAttribute attrId = parentNode.OwnerDocument.CreateAttribute("Id");
            attrId.InnerText = Id;
            parentNode.Attributes.Append(attrId);

            // A Comment child appears only for a non-empty comment, so both null and empty load
            // back as null.
            if (Comment != null && !Comment.Equals("")) {
                XmlNode node = parentNode.OwnerDocument.CreateElement("Comment");
                node.InnerText = Comment;
                parentNode.AppendChild(node);
            }

            return parentNode;
        }

        public override string ToString() {
            // Can be an empty string for a node loaded without a Name attribute, or null for a new
            // object whose Name was never set.
            return Name;
        }
    }

    internal class AuthorizationDefinition : ObjectDefinition, IAuthorizationDefinition {
        public AuthorizationDefinition() {
            // Replaces the Id the base constructor already generated with another fresh GUID;
            // DefinitionType keeps its default value on this path.
            Id = Guid.NewGuid().ToString();
        }

        public AuthorizationDefinition(XmlNode node, Logging logging) : base(node) {
            // Logging is optional; a null logger skips the trace line.
            if (logging != null)
                logging.AppendToLogFile("AuthorizationDefinition:" + Name);

            // Only this loading constructor sets a DefinitionType; the link types below leave it
            // at its default.
            DefinitionType = DefinitionType.Authorization;
        }

        /// <summary>
        /// Hides rather than overrides the base method, so the static type decides which version
        /// runs. Called through an ObjectDefinition reference, only the attributes are written
        /// straight onto parentNode, with no AuthorizationDefinition element.
        /// </summary>
        public new XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("AuthorizationDefinition");
            parentNode.AppendChild(node);

            // Name, Id and Comment go onto the new element, not onto parentNode.
            base.Serialize(node);

            return node;
        }
    }


    /// <summary>
    /// Refers to a task definition by Id and keeps both the Id string and the resolved object.
    /// </summary>
    internal class LinkedTaskDefinition : ObjectDefinition, ILinkedTaskDefinition {
        private ITaskDefinition _ReferenceTaskDefinition;
        private string _ReferenceTaskDefinitionId;

        public LinkedTaskDefinition() {
            Id = Guid.NewGuid().ToString();
        }

        public LinkedTaskDefinition(ModelDefinition model, XmlNode node, Logging logging) : base(node) {
            if (logging != null)
                logging.AppendToLogFile("\tLinkedProcessDefinition:" + Name);

            #region Element specific elements
            XmlAttribute a = node.Attributes["ReferenceTaskDefinition"];
            if (a != null) {
                _ReferenceTaskDefinitionId = (a.InnerText);
                // The lookup happens once, during loading; the Id string is kept whatever the
                // lookup returns.
                _ReferenceTaskDefinition = model.GetTaskDefinition(_ReferenceTaskDefinitionId);
            }
        }
        #endregion

        public ITaskDefinition ReferenceTaskDefinition {
            get { return _ReferenceTaskDefinition; }
            set { _ReferenceTaskDefinition = value; }
        }

        public string ReferenceTaskDefinitionId {
            get { return _ReferenceTaskDefinitionId; }
            set { _ReferenceTaskDefinitionId = value; }
        }

        /// <summary>
        /// Hides the base method like the other subclasses, so it runs only through a
        /// LinkedTaskDefinition-typed reference.
        /// </summary>
        public new XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("LinkedTaskDefinition");
            parentNode.AppendChild(node);

            base.Serialize(node);

            // The attribute comes from the resolved object's Id, not from
            // ReferenceTaskDefinitionId, so it is written only when a reference object is set; a
            // stored Id string alone is not saved.
            if (_ReferenceTaskDefinition != null) {
                XmlAttribute a = parentNode.OwnerDocument.CreateAttribute("ReferenceTaskDefinition");
                a.InnerText = _ReferenceTaskDefinition.Id;
                node.Attributes.Append(a);
            }

            return node;
        }
    }

    /// <summary>
    /// Follows the same pattern as the task link, but for a process definition.
    /// </summary>
    internal class LinkedProcessDefinition : ObjectDefinition, ILinkedProcessDefinition {
        private IProcessDefinition referenceProcessDefinition;
        private string referenceProcessDefinitionId;

        public LinkedProcessDefinition() {
            Id = Guid.NewGuid().ToString();
        }

        public LinkedProcessDefinition(ModelDefinition model, XmlNode node, Logging logging) : base(node) {
            if (logging != null)
                logging.AppendToLogFile("\tLinkedProcessDefinition:" + Name);

            #region Element specific elements
            XmlAttribute a = node.Attributes["ReferenceProcessDefinition"];
            if (a != null) {
                referenceProcessDefinitionId = (a.InnerText);
                // Resolved through the model during loading; the raw Id is kept alongside the
                // result.
                referenceProcessDefinition = model.GetProcessDefinition(referenceProcessDefinitionId);
            }
        }
        #endregion

        public IProcessDefinition ReferenceProcessDefinition {
            get { return referenceProcessDefinition; }
            set { referenceProcessDefinition = value; }
        }

        public string ReferenceProcessDefinitionId {
            get { return referenceProcessDefinitionId; }
            set { referenceProcessDefinitionId = value; }
        }

        public new XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("LinkedProcessDefinition");
            parentNode.AppendChild(node);

            base.Serialize(node);

            // As with the task link, only a set reference object produces the attribute, using
            // that object's Id.
            if (referenceProcessDefinition != null) {
                XmlAttribute a = parentNode.OwnerDocument.CreateAttribute("ReferenceProcessDefinition");
                a.InnerText = referenceProcessDefinition.Id;
                node.Attributes.Append(a);
            }

            return node;
        }
    }

    /// <summary>
    /// Follows the same pattern, targeting an authorization definition.
    /// </summary>
    internal class LinkedAuthorizationDefinition : ObjectDefinition, ILinkedAuthorizationDefinition {
        private IAuthorizationDefinition referenceAuthorizationDefinition;
        private string referenceAuthorizationDefinitionId;

        public LinkedAuthorizationDefinition() {
            Id = Guid.NewGuid().ToString();
        }

        public LinkedAuthorizationDefinition(ModelDefinition model, XmlNode node, Logging logging) : base(node) {
            if (logging != null)
                logging.AppendToLogFile("\tLinkedAuthorizationDefinition:" + Name);

            #region Element specific elements
            XmlAttribute a = node.Attributes["ReferenceAuthorizationDefinition"];
            if (a != null) {
                referenceAuthorizationDefinitionId = (a.InnerText);
                // Resolved through the model during loading; the raw Id is kept regardless of the
                // lookup's result.
                referenceAuthorizationDefinition = model.GetAuthorizationDefinition(referenceAuthorizationDefinitionId);
            }
        }
        #endregion

        public IAuthorizationDefinition ReferenceAuthorizationDefinition {
            get { return referenceAuthorizationDefinition; }
            set { referenceAuthorizationDefinition = value; }
        }

        public string ReferenceAuthorizationDefinitionId {
            get { return referenceAuthorizationDefinitionId; }
            set { referenceAuthorizationDefinitionId = value; }
        }

        public new XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("LinkedAuthorizationDefinition");
            parentNode.AppendChild(node);

            base.Serialize(node);

            // Saved only when a reference object is set; the stored Id string alone is not
            // written.
            if (referenceAuthorizationDefinition != null) {
                XmlAttribute a = parentNode.OwnerDocument.CreateAttribute("ReferenceAuthorizationDefinition");
                a.InnerText = referenceAuthorizationDefinition.Id;
                node.Attributes.Append(a);
            }

            return node;
        }
    }

    /// <summary>
    /// Follows the same pattern, targeting a business area definition.
    /// </summary>
    internal class LinkedBusinessAreaDefinition : ObjectDefinition, ILinkedBusinessAreaDefinition {
        private IBusinessAreaDefinition referenceBusinessAreaDefinition;
        private string referenceBusinessAreaDefinitionId;

        public LinkedBusinessAreaDefinition() {
            Id = Guid.NewGuid().ToString();
        }

        public LinkedBusinessAreaDefinition(ModelDefinition model, XmlNode node, Logging logging) : base(node) {
            if (logging != null)
                logging.AppendToLogFile("\tLinkedBusinessAreaDefinition:" + Name);

            #region Element specific elements
            XmlAttribute a = node.Attributes["ReferenceBusinessAreaDefinition"];
            if (a != null) {
                referenceBusinessAreaDefinitionId = (a.InnerText);
                // The business area is looked up through the model's runtime-list method rather
                // than a plain definition getter.
                referenceBusinessAreaDefinition = model.GetBusinessAreaDefinitionFromRuntimeList(referenceBusinessAreaDefinitionId);
            }
        }
        #endregion

        public IBusinessAreaDefinition ReferenceBusinessAreaDefinition {
            get { return referenceBusinessAreaDefinition; }
            set { referenceBusinessAreaDefinition = value; }
        }

        public string ReferenceBusinessAreaDefinitionId {
            get { return referenceBusinessAreaDefinitionId; }
            set { referenceBusinessAreaDefinitionId = value; }
        }

        public new XmlNode Serialize(XmlNode parentNode) {
            XmlNode node = parentNode.OwnerDocument.CreateElement("LinkedBusinessAreaDefinition");
            parentNode.AppendChild(node);

            base.Serialize(node);

            // As in the other link types, the attribute depends on the resolved object, not on the
            // stored Id string.
            if (referenceBusinessAreaDefinition != null) {
                XmlAttribute a = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessAreaDefinition");
                a.InnerText = referenceBusinessAreaDefinition.Id;
                node.Attributes.Append(a);
            }
            return node;
        }
    }
}
