namespace dortezo.model.implementations.def {
    using System.Xml;
    using System;
    using System.Collections.Generic;
    using dortezo.model.interfaces;
    using dortezo.model.interfaces.def;
    using dortezo.runtime;

    /// <summary>
    /// A role definition groups linked process definitions, keyed by each linked process's Id, and
    /// reads and writes them as one XML group.
    /// </summary>
    internal class RoleDefinition : ObjectDefinition, IRoleDefinition {
        #region members

        private Dictionary<string, ILinkedProcessDefinition> _LinkedProcessDefinitions;

        #endregion

        /// <summary>
        /// Default constructor for creating a new RoleDefinition.
        /// </summary>
        public RoleDefinition() {
            // Create a unique identifier for us.
            this.Id = Guid.NewGuid().ToString();
            // The dictionary always starts out non-null so the lookup methods work on a new role.
            this._LinkedProcessDefinitions = new Dictionary<string, ILinkedProcessDefinition>();
        }

        /// <summary>
        /// Constructor for RoleDefinition when read from XML.
        /// </summary>
        /// <param name="node">The XmlNode to be read from.</param>
        public RoleDefinition(ModelDefinition model, XmlNode node, Logging logging) : base(node) {
            // A null logger only skips the trace line.
            if (logging != null) {
                logging.AppendToLogFile("RoleDefinition:" + this.Name);
            }
            // The type is fixed in code rather than taken from the node.
            this.DefinitionType = DefinitionType.Role;

            this._LinkedProcessDefinitions = new Dictionary<string, ILinkedProcessDefinition>();
            // A missing LinkedProcessDefinitions element gives an empty dictionary, not null.
            XmlNode tempNode = node.SelectSingleNode("LinkedProcessDefinitions");
            if (tempNode != null) {
                ILinkedProcessDefinition linkedProcess;
                foreach (XmlNode childNode in tempNode.ChildNodes) {
                    linkedProcess = new LinkedProcessDefinition(model, childNode, logging);
                    // A duplicate linked process Id in the XML throws ArgumentException and stops
                    // the load.
                    this._LinkedProcessDefinitions.Add(linkedProcess.Id, linkedProcess);
                }
            }
        }

        #region Serialization methods

        /// <summary>
        /// Serializes the RoleDefinition and APPENDS it to the passed node.
        /// </summary>
        /// <param name="parentNode">The parent node that the RoleDefinition will be added to.</param>
        /// <returns>The node that has been appended.</returns>
        public XmlNode Serialize(XmlNode parentNode) {
            // Create a node for us,
            XmlNode node = parentNode.OwnerDocument.CreateElement("RoleDefinition");
            // Attached before the base class writes into it, so the base class works on a node
            // already in the document.
            parentNode.AppendChild(node);

            // Call our base class to write out all the common stuff for ObjectDefinition.            
            base.Serialize(node);

            // Write out all the LinkedProcessDefinitions that we contain.
            XmlNode linkedProcessNode = parentNode.OwnerDocument.CreateElement("LinkedProcessDefinitions");
            // Always written, even when empty, so reading it back gives an empty dictionary.
            node.AppendChild(linkedProcessNode);
            // Each entry must be the concrete LinkedProcessDefinition or the cast throws.
            foreach (KeyValuePair<string, ILinkedProcessDefinition> keypair in this._LinkedProcessDefinitions) {
                ((LinkedProcessDefinition)keypair.Value).Serialize(linkedProcessNode);
            }

            // We are all done here.
            return node;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the dictionary of linked process definitions.
        /// </summary>
        public Dictionary<string, ILinkedProcessDefinition> LinkedProcessDefinitions {
            get { return this._LinkedProcessDefinitions; }
            // A null value makes Remove, Get and GetByName throw; Has and Add allow for it.
            set { this._LinkedProcessDefinitions = value; }
        }

        /// <summary>
        /// HasLinkedProcessDefinitions() returns true if we have processes defined else false.
        /// </summary>
        public bool HasLinkedProcessDefinitions() {
            // Null and empty both count as having no processes.
            if ((this._LinkedProcessDefinitions != null) && (this._LinkedProcessDefinitions.Count > 0)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Add a linked ProcessDefinition.
        /// </summary>
        /// <param name="name">The name of the process being added.</param>
        /// <returns>The process that has been added.</returns>
        public ILinkedProcessDefinition AddLinkedProcessDefinition(string name) {
            // Recreated lazily in case the setter left it null.
            if (this._LinkedProcessDefinitions == null) {
                this._LinkedProcessDefinitions = new Dictionary<string, ILinkedProcessDefinition>();
            }
            ILinkedProcessDefinition process = new LinkedProcessDefinition();
            process.Name = name;
            // Keyed by the generated Id; names are not checked for uniqueness.
            this._LinkedProcessDefinitions.Add(process.Id, process);
            return process;
        }

        /// <summary>
        /// Removes a LinkedProcessDefinition.
        /// </summary>
        /// <param name="id">The id of the process to be removed.</param>
        public void RemoveLinkedProcessDefinition(string id) {
            // An unknown id is ignored.
            if (this._LinkedProcessDefinitions.ContainsKey(id)) {
                this._LinkedProcessDefinitions.Remove(id);
            }
        }

        /// <summary>
        /// Get a LinkedProcessDefinition by id.
        /// </summary>
        /// <param name="id">The id of the process to get.</param>
        /// <returns>The process.</returns>
        public ILinkedProcessDefinition GetLinkedProcessDefinition(string id) {
            // Gives null for an unknown id.
            if (this._LinkedProcessDefinitions.ContainsKey(id)) {
                ILinkedProcessDefinition process;
                this._LinkedProcessDefinitions.TryGetValue(id, out process);
                return process;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Get a LinkedProcessDefinition by name.
        /// </summary>
        /// <param name="name">The name of the process to get.</param>
        /// <returns>The process.</returns>
        public ILinkedProcessDefinition GetLinkedProcessDefinitionByName(string name) {
            foreach (KeyValuePair<string, ILinkedProcessDefinition> keypair in this._LinkedProcessDefinitions) {
                // Ordinal comparison, and the first match wins; an entry with a null Name throws.
                if (keypair.Value.Name.Equals(name)) {
                    return keypair.Value;
                }
            }
            // Also reached when the dictionary is empty.
            return null;
        }
        #endregion
    }
}
