namespace dortezo.model.implementations.def {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using dortezo.model.interfaces;
    using dortezo.model.interfaces.def;
    using dortezo.runtime;

    /// <summary>
    /// A process definition holds three keyed collections of linked task, authorization and
    /// business area definitions, each keyed by the linked item's Id, and writes them back out in
    /// that same grouping.
    /// </summary>
    internal class ProcessDefinition : ObjectDefinition, IProcessDefinition {
        #region members

        private Dictionary<string, ILinkedTaskDefinition> _LinkedTaskDefinitions;

        private Dictionary<string, ILinkedAuthorizationDefinition> _LinkedAuthorizationDefinitions;

        private Dictionary<string, ILinkedBusinessAreaDefinition> _LinkedBusinessAreaDefinitions;

        #endregion

        /// <summary>
        /// Default constructor for the ProcessDefinition.
        /// </summary>
        public ProcessDefinition() {
            // A new definition gets a fresh GUID string as its Id, so two instances built this way
            // never share an Id.
            this.Id = Guid.NewGuid().ToString();
            this.DefinitionType = DefinitionType.Process;
            this._LinkedTaskDefinitions = new Dictionary<string, ILinkedTaskDefinition>();
            this._LinkedAuthorizationDefinitions = new Dictionary<string, ILinkedAuthorizationDefinition>();
            this._LinkedBusinessAreaDefinitions = new Dictionary<string, ILinkedBusinessAreaDefinition>();
        }

        /// <summary>
        /// Constructor for ProcessDefinition when read as xml.
        /// </summary>
        /// <param name="node">The XmlNode to be read from.</param>
        public ProcessDefinition(XmlNode node, ModelDefinition model, Logging logging) : base(node) {
            // Logging is optional; a null logger only skips the trace line and does not stop the
            // read.
            if (logging != null) {
                logging.AppendToLogFile("ProcessDefinition:" + this.Name);
            }
            // The type is set here rather than read from XML, as in the default constructor, so
            // every definition built from a node is marked as a process whatever the node says.
            this.DefinitionType = DefinitionType.Process;

            // Create the dictionary of linked task definitions and read them all from the node.
            this._LinkedTaskDefinitions = new Dictionary<string, ILinkedTaskDefinition>();
            // A missing LinkedTaskDefinitions element leaves the dictionary empty rather than
            // null, so the Has and Get methods still work afterwards.
            XmlNode tempNode = node.SelectSingleNode("LinkedTaskDefinitions");
            ILinkedTaskDefinition linkedTask;
            if (tempNode != null) {
                foreach (XmlNode childNode in tempNode.ChildNodes) {
                    linkedTask = new LinkedTaskDefinition(model, childNode, logging);
                    // Dictionary.Add throws on a duplicate key, so two linked tasks with the same
                    // Id in the XML abort the whole load.
                    this._LinkedTaskDefinitions.Add(linkedTask.Id, linkedTask);
                }
            }

            // Create the dictionary of linked authorization definitions and read them all from the node.
            this._LinkedAuthorizationDefinitions = new Dictionary<string, ILinkedAuthorizationDefinition>();

            // The same node variable is reused for each section; every SelectSingleNode is taken
            // from the process node, not from the previous section.
            tempNode = node.SelectSingleNode("LinkedAuthorizationDefinitions");
            ILinkedAuthorizationDefinition linkedAuthorization;
            if (tempNode != null) {
                foreach (XmlNode childNode in tempNode.ChildNodes) {
                    linkedAuthorization = new LinkedAuthorizationDefinition(model, childNode, logging);
                    // A repeated Id among the linked authorizations throws here just as it does
                    // for tasks.
                    this._LinkedAuthorizationDefinitions.Add(linkedAuthorization.Id, linkedAuthorization);
                }
            }

            // Business areas follow the same rules: an absent element gives an empty dictionary
            // and a repeated Id throws.
            this._LinkedBusinessAreaDefinitions = new Dictionary<string, ILinkedBusinessAreaDefinition>();

            tempNode = node.SelectSingleNode("LinkedBusinessAreaDefinitions");
            ILinkedBusinessAreaDefinition linkedBusinessArea;
            if (tempNode != null) {
                foreach (XmlNode childNode in tempNode.ChildNodes) {
                    linkedBusinessArea = new LinkedBusinessAreaDefinition(model, childNode, logging);
                    this._LinkedBusinessAreaDefinitions.Add(linkedBusinessArea.Id, linkedBusinessArea);
                }
            }
        }

        #region Serialization methods

        /// <summary>
        /// Serialize the ProcessDefinition and APPEND it to the passed node.
        /// </summary>
        /// <param name="parentNode">The parent node that the ProcessDefinition will be added to.</param>
        /// <returns>The node that has been appended.</returns>
        public XmlNode Serialize(XmlNode parentNode) {
            // Create the body with which this will be all wrapped in.
            XmlNode node = parentNode.OwnerDocument.CreateElement("ProcessDefinition");
            // The element is attached to the parent before the base class fills it in, so the base
            // class writes into a node that is already part of the document.
            parentNode.AppendChild(node);

            // Call our base class to write out all the common stuff for ObjectDefinition.            
            base.Serialize(node);

            // Write out all the LinkedTaskDefinitions
            XmlNode linkedTaskNode = parentNode.OwnerDocument.CreateElement("LinkedTaskDefinitions");
            // The wrapper element is written even when the dictionary is empty, so the constructor
            // reading it back finds an empty group instead of none.
            node.AppendChild(linkedTaskNode);
            // The cast to the concrete class means any entry of another ILinkedTaskDefinition
            // implementation throws InvalidCastException here.
            foreach (KeyValuePair<string, ILinkedTaskDefinition> keypair in this._LinkedTaskDefinitions) {
                ((LinkedTaskDefinition)keypair.Value).Serialize(linkedTaskNode);
            }

            // Write out all the LinkedAuthorizationDefinitions
            XmlNode linkedAuthorizationNode = parentNode.OwnerDocument.CreateElement("LinkedAuthorizationDefinitions");
            // Written even when empty, so a round trip keeps the same shape of document.
            node.AppendChild(linkedAuthorizationNode);
            // Entries must be LinkedAuthorizationDefinition instances or the cast throws.
            foreach (KeyValuePair<string, ILinkedAuthorizationDefinition> keypair in this._LinkedAuthorizationDefinitions) {
                ((LinkedAuthorizationDefinition)keypair.Value).Serialize(linkedAuthorizationNode);
            }

            // The business area group is written last; the constructor looks each group up by
            // name, so the order here does not matter to it.
            XmlNode linkedBusinessAreaNode = parentNode.OwnerDocument.CreateElement("LinkedBusinessAreaDefinitions");
            node.AppendChild(linkedBusinessAreaNode);
            // Entries must be LinkedBusinessAreaDefinition instances or the cast throws.
            foreach (KeyValuePair<string, ILinkedBusinessAreaDefinition> keypair in this._LinkedBusinessAreaDefinitions) {
                ((LinkedBusinessAreaDefinition)keypair.Value).Serialize(linkedBusinessAreaNode);
            }

            // We are all done here.
            return node;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the dictionary of linked task definitions.
        /// </summary>
        public Dictionary<string, ILinkedTaskDefinition> LinkedTaskDefinitions {
            get { return this._LinkedTaskDefinitions; }
            // The setter accepts null; Has and Add cope with that, but Remove, Get and GetByName
            // then throw NullReferenceException.
            set { this._LinkedTaskDefinitions = value; }
        }

        public bool HasLinkedTaskDefinitions() {
            // A null dictionary and an empty one are both treated as having no linked tasks.
            if ((this._LinkedTaskDefinitions != null) && (this._LinkedTaskDefinitions.Count > 0)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Add a linked TaskDefinition.
        /// </summary>
        /// <param name="name">The name of the task being added.</param>
        /// <returns>The task that has been added.</returns>
        public ILinkedTaskDefinition AddLinkedTaskDefinition(string name) {
            // The dictionary is created lazily because the property setter can leave it null.
            if (this._LinkedTaskDefinitions == null) {
                this._LinkedTaskDefinitions = new Dictionary<string, ILinkedTaskDefinition>();
            }
            // The new linked task makes its own Id, which becomes the key; the name is not
            // checked, so two tasks may share a name.
            ILinkedTaskDefinition task = new LinkedTaskDefinition();
            task.Name = name;
            this._LinkedTaskDefinitions.Add(task.Id, task);
            return task;
        }

        /// <summary>
        /// Removes a LinkedTaskDefinitions.
        /// </summary>
        /// <param name="id">The id of the task to be removed.</param>
        public void RemoveLinkedTaskDefinition(string id) {
            // Removing an unknown id does nothing rather than throwing.
            if (this._LinkedTaskDefinitions.ContainsKey(id)) {
                this._LinkedTaskDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Get a LinkedTask by id.
        /// </summary>
        /// <param name="id">The id of the linked task to get.</param>
        /// <returns>The linked task.</returns>
        public ILinkedTaskDefinition GetLinkedTaskDefinition(string id) {
            // An unknown id gives null rather than KeyNotFoundException.
            if (this._LinkedTaskDefinitions.ContainsKey(id)) {
                ILinkedTaskDefinition task;
                this._LinkedTaskDefinitions.TryGetValue(id, out task);
                return task;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Get a LinkedTask by name.
        /// </summary>
        /// <param name="name">The name of the linked task to get.</param>
        /// <returns>The linked task.</returns>
        public ILinkedTaskDefinition GetLinkedTaskDefinitionByName(string name) {
            foreach (KeyValuePair<string, ILinkedTaskDefinition> keypair in this._LinkedTaskDefinitions) {
                // The first match in dictionary enumeration order is returned, which is not
                // guaranteed when names repeat. A linked task with a null Name throws here, and
                // the comparison is ordinal and case-sensitive.
                if (keypair.Value.Name.Equals(name)) {
                    return keypair.Value;
                }
            }
            // No match gives null; an empty dictionary gives null as well.
            return null;
        }

        /// <summary>
        /// Returns the dictionary of linked authorization definitions.
        /// </summary>
        public Dictionary<string, ILinkedAuthorizationDefinition> LinkedAuthorizationDefinitions {
            get { return this._LinkedAuthorizationDefinitions; }
            // A null value here makes the lookup methods below throw; only Has and Add check for
            // null.
            set { this._LinkedAuthorizationDefinitions = value; }
        }

        public bool HasLinkedAuthorizationDefinitions() {
            if ((this._LinkedAuthorizationDefinitions != null) && (this._LinkedAuthorizationDefinitions.Count > 0)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Add a linked AuthorizationDefinition.
        /// </summary>
        /// <param name="name">The name of the linked authorization being added.</param>
        /// <returns>The linked authorization that has been added.</returns>
        public ILinkedAuthorizationDefinition AddLinkedAuthorizationDefinition(string name) {
            // Created lazily because the setter may have left it null.
            if (this._LinkedAuthorizationDefinitions == null) {
                this._LinkedAuthorizationDefinitions = new Dictionary<string, ILinkedAuthorizationDefinition>();
            }
            ILinkedAuthorizationDefinition task = new LinkedAuthorizationDefinition();
            task.Name = name;
            // The key is the new item's own generated Id, so Add cannot clash with an existing
            // entry.
            this._LinkedAuthorizationDefinitions.Add(task.Id, task);
            return task;
        }

        /// <summary>
        /// Removes a LinkedAuthorizationDefinition.
        /// </summary>
        /// <param name="id">The id of the linked authorization to be removed.</param>
        public void RemoveLinkedAuthorizationDefinition(string id) {
            // An unknown id is ignored.
            if (this._LinkedAuthorizationDefinitions.ContainsKey(id)) {
                this._LinkedAuthorizationDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Get a LinkedAuthorization by id.
        /// </summary>
        /// <param name="id">The id of the linked authorization to get.</param>
        /// <returns>The linked authorization.</returns>
        public ILinkedAuthorizationDefinition GetLinkedAuthorizationDefinition(string id) {
            // Gives null for an unknown id.
            if (this._LinkedAuthorizationDefinitions.ContainsKey(id)) {
                ILinkedAuthorizationDefinition task;
                this._LinkedAuthorizationDefinitions.TryGetValue(id, out task);
                return task;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Get a LinkedAuthorization by name.
        /// </summary>
        /// <param name="name">The name of the linked authorization to get.</param>
        /// <returns>The linked Authorization.</returns>
        public ILinkedAuthorizationDefinition GetLinkedAuthorizationDefinitionByName(string name) {
            foreach (KeyValuePair<string, ILinkedAuthorizationDefinition> keypair in this._LinkedAuthorizationDefinitions) {
                // Case-sensitive, and the first match wins; a null Name on any entry throws.
                if (keypair.Value.Name.Equals(name)) {
                    return keypair.Value;
                }
            }
            return null;
        }

        public Dictionary<string, ILinkedBusinessAreaDefinition> LinkedBusinessAreaDefinitions {
            get { return this._LinkedBusinessAreaDefinitions; }
            // Null is accepted, with the same effect as on the other collections.
            set { this._LinkedBusinessAreaDefinitions = value; }
        }

        public bool HasLinkedBusinessAreaDefinitions() {
            if ((this._LinkedBusinessAreaDefinitions != null) && (this._LinkedBusinessAreaDefinitions.Count > 0)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Add a linked BusinessAreaDefinition.
        /// </summary>
        /// <param name="name">The name of the linked business area being added.</param>
        /// <returns>The linked business area that has been added.</returns>
        public ILinkedBusinessAreaDefinition AddLinkedBusinessAreaDefinition(string name) {
            // Created lazily because the setter may have left it null.
            if (this._LinkedBusinessAreaDefinitions == null) {
                this._LinkedBusinessAreaDefinitions = new Dictionary<string, ILinkedBusinessAreaDefinition>();
            }
            ILinkedBusinessAreaDefinition task = new LinkedBusinessAreaDefinition();
            task.Name = name;
            this._LinkedBusinessAreaDefinitions.Add(task.Id, task);
            return task;
        }

        /// <summary>
        /// Removes a LinkedBusinessAreaDefinition.
        /// </summary>
        /// <param name="id">The id of the linked business area to be removed.</param>
        public void RemoveLinkedBusinessAreaDefinition(string id) {
            // An unknown id is ignored.
            if (this._LinkedBusinessAreaDefinitions.ContainsKey(id)) {
                this._LinkedBusinessAreaDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Get a LinkedBusinessArea by id.
        /// </summary>
        /// <param name="id">The id of the linked business area to get.</param>
        /// <returns>The linked business area.</returns>
        public ILinkedBusinessAreaDefinition GetLinkedBusinessAreaDefinition(string id) {
            // Gives null for an unknown id.
            if (this._LinkedBusinessAreaDefinitions.ContainsKey(id)) {
                ILinkedBusinessAreaDefinition task;
                this._LinkedBusinessAreaDefinitions.TryGetValue(id, out task);
                return task;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Get a LinkedBusinessArea by name.
        /// </summary>
        /// <param name="name">The name of the linked business area to get.</param>
        /// <returns>The linked business area.</returns>
        public ILinkedBusinessAreaDefinition GetLinkedBusinessAreaDefinitionByName(string name) {
            foreach (KeyValuePair<string, ILinkedBusinessAreaDefinition> keypair in this._LinkedBusinessAreaDefinitions) {
                // Case-sensitive, and the first match wins; a null Name on any entry throws.
                if (keypair.Value.Name.Equals(name)) {
                    return keypair.Value;
                }
            }
            return null;
        }
        #endregion
    }
}
