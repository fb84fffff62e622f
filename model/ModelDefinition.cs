/*
 * Keeps the definition part of a solution model as five dictionaries of business areas, tasks,
 * authorizations, processes and roles, each keyed by the item's Id. A second business area
 * dictionary is keyed by Name. The XmlNode constructor reads each section's child elements in
 * document order, gives each item a zero-based Sequence and stores it. Serialize writes the same
 * five sections back under a new Definition element. The Add, Rename, Remove and Get methods work
 * on one Id-keyed dictionary each, while the name-keyed business area dictionary is filled by the
 * XmlNode constructor and searched by GetBusinessAreaDefinitionFromRuntimeList.
 */
using System.Collections.Generic;
using System.Xml;
using dortezo.runtime;
using dortezo.model.interfaces;
using dortezo.model.implementations.def;
using dortezo.model.interfaces.def;

namespace dortezo.model
{
    using System;

    public class ModelDefinition
    {
        private Dictionary<string, IBusinessAreaDefinition> _BusinessAreaDefinitions;
        /// <summary>
        /// After parsing, holds the same business area objects as _BusinessAreaDefinitions but
        /// keyed by Name. The Add, Rename and Remove methods do not update it.
        /// </summary>
        private Dictionary<string, IBusinessAreaDefinition> _RuntimeBusinessAreaDefinitions;
        private Dictionary<string, ITaskDefinition> _Tasks;
        private Dictionary<string, IAuthorizationDefinition> _Authorizations;
        private Dictionary<string, IProcessDefinition> _Processes;
        private Dictionary<string, IRoleDefinition> _Roles;
        private string _Comment;
        private DefinitionType _DefinitionType;

        /// <summary>
        /// Each section element is optional; when one is missing, its dictionary stays empty. An
        /// item is built from every child node of a section and stored under its Id, so a duplicate
        /// Id makes Dictionary.Add throw ArgumentException and stops parsing. logging may be null
        /// and is passed on to each item constructor.
        /// </summary>
        public ModelDefinition(XmlNode node, Logging logging)
        {
            // Assigned through the property setter, which writes the same field the business area
            // loop adds to.
            RuntimeBusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
            _BusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
            _Tasks = new Dictionary<string, ITaskDefinition>();
            _Authorizations = new Dictionary<string, IAuthorizationDefinition>();
            _Processes = new Dictionary<string, IProcessDefinition>();
            _Roles = new Dictionary<string, IRoleDefinition>();
            XmlNode busniessareachildnodes = node.SelectSingleNode("BusinessAreaDefinitions");
            if (busniessareachildnodes != null)
            {
                int i = 0;
                foreach (XmlNode n in busniessareachildnodes.ChildNodes)
                {
                    IBusinessAreaDefinition bus = new BusinessAreaDefinition(this, n, logging);
                    _BusinessAreaDefinitions.Add(bus.Id, bus);
                    // Sequence is set after Add; the dictionary holds the same object, so the
                    // stored entry sees the value. With three children the areas get Sequence 0, 1
                    // and 2.
                    bus.Sequence = i;
                    
                    // Two areas with different Ids but the same Name throw here, even though the
                    // Id dictionary accepted both.
                    _RuntimeBusinessAreaDefinitions.Add(bus.Name, bus);
                    i++;
                }
            }

            XmlNode taskchildnodes = node.SelectSingleNode("TaskDefinitions");
            if (taskchildnodes != null)
            {
                int i = 0;
                foreach (XmlNode n in taskchildnodes.ChildNodes)
                {
                    ITaskDefinition tas = new TaskDefinition(n, logging);
                    _Tasks.Add(tas.Id, tas);
                    tas.Sequence = i;
                   
                    i++;
                }
            }

            XmlNode authzchildnodes = node.SelectSingleNode("AuthorizationDefinitions");
            if (authzchildnodes != null)
            {
                int i = 0;
                foreach (XmlNode n in authzchildnodes.ChildNodes)
                {
                    IAuthorizationDefinition mod = new AuthorizationDefinition(n, logging);
                    _Authorizations.Add(mod.Id, mod);
                    mod.Sequence = i;
                  
                    i++;
                }
            }

            XmlNode procchildnodes = node.SelectSingleNode("ProcessDefinitions");
            if (procchildnodes != null)
            {
                int i = 0;
                foreach (XmlNode n in procchildnodes.ChildNodes)
                {
                    // Sections are filled in the order shown. When a process is constructed with
                    // this object, business areas, tasks and authorizations are already loaded,
                    // but the role dictionary is still empty.
                    IProcessDefinition pro = new ProcessDefinition(n, this, logging);
                    _Processes.Add(pro.Id, pro);
                    pro.Sequence = i;
                   
                    i++;
                }
            }

            XmlNode rolechildnodes = node.SelectSingleNode("RoleDefinitions");
            if (rolechildnodes != null)
            {
                int i = 0;
                foreach (XmlNode n in rolechildnodes.ChildNodes)
                {
                    IRoleDefinition rol = new RoleDefinition(this, n, logging);
                    _Roles.Add(rol.Id, rol);
                    rol.Sequence = i;
                    
                    i++;
                }
            }
        }

        /// <summary>
        /// Creates all six dictionaries empty, so the Add, Get, Rename and Remove methods can be
        /// used at once.
        /// </summary>
        public ModelDefinition() 
        {
            _BusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
            RuntimeBusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
            _Tasks = new Dictionary<string, ITaskDefinition>();
            _Authorizations = new Dictionary<string, IAuthorizationDefinition>();
            _Processes = new Dictionary<string, IProcessDefinition>();
            _Roles = new Dictionary<string, IRoleDefinition>();
        }


        public Dictionary<string, IBusinessAreaDefinition> BusinessAreaDefinitions
        {
            get { return _BusinessAreaDefinitions; }
            set { _BusinessAreaDefinitions = value; }
        }

        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }

        public DefinitionType DefinitionType
        {
            get { return _DefinitionType; }
            set { _DefinitionType = value; }
        }

        public Dictionary<string, IBusinessAreaDefinition> RuntimeBusinessAreaDefinitions {
            get { return _RuntimeBusinessAreaDefinitions; }
            set { _RuntimeBusinessAreaDefinitions = value; }
        }

        public Dictionary<string, ITaskDefinition> Tasks
        {
            get { return _Tasks; }
            set { _Tasks = value; }
        }

        public Dictionary<string, IAuthorizationDefinition> Authorizations
        {
            get { return _Authorizations; }
            set { _Authorizations = value; }
        }

        public Dictionary<string, IProcessDefinition> Processes
        {
            get { return _Processes; }
            set { _Processes = value; }
        }

        public Dictionary<string, IRoleDefinition> Roles
        {
            get { return _Roles; }
            set { _Roles = value; }
        }

        /// <summary>
        /// Appends a Definition element to parentNode and, under it, the five section elements in
        /// the order the XmlNode constructor reads them. Each section is written even when its
        /// dictionary is empty. parentNode must lie inside a document, since its OwnerDocument
        /// creates the elements, and that is null for an XmlDocument itself. Each entry is cast to
        /// its concrete class to call Serialize, so an entry of another class implementing the
        /// interface throws InvalidCastException. The name-keyed business area dictionary is not
        /// written. The method returns the new Definition element.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {

            XmlNode nodeMyChildItem = parentNode.OwnerDocument.CreateElement("Definition");
            parentNode.AppendChild(nodeMyChildItem);

            XmlNode bnode = parentNode.OwnerDocument.CreateElement("BusinessAreaDefinitions");
            nodeMyChildItem.AppendChild(bnode);

            foreach (KeyValuePair<string, IBusinessAreaDefinition> entry in _BusinessAreaDefinitions)
            {
                ((BusinessAreaDefinition)entry.Value).Serialize(bnode);
            }

            XmlNode tnode = parentNode.OwnerDocument.CreateElement("TaskDefinitions");
            nodeMyChildItem.AppendChild(tnode);

            foreach (KeyValuePair<string, ITaskDefinition> entry in _Tasks)
            {
                ((TaskDefinition)entry.Value).Serialize(tnode);
            }

            XmlNode anode = parentNode.OwnerDocument.CreateElement("AuthorizationDefinitions");
            nodeMyChildItem.AppendChild(anode);

            foreach (KeyValuePair<string, IAuthorizationDefinition> entry in _Authorizations)
            {
                ((AuthorizationDefinition)entry.Value).Serialize(anode);
            }

            XmlNode pnode = parentNode.OwnerDocument.CreateElement("ProcessDefinitions");
            nodeMyChildItem.AppendChild(pnode);

            foreach (KeyValuePair<string, IProcessDefinition> entry in _Processes)
            {
                ((ProcessDefinition)entry.Value).Serialize(pnode);
            }

            XmlNode rnode = parentNode.OwnerDocument.CreateElement("RoleDefinitions");
            nodeMyChildItem.AppendChild(rnode);

            foreach (KeyValuePair<string, IRoleDefinition> entry in _Roles)
            {
                ((RoleDefinition)entry.Value).Serialize(rnode);
            }

            return nodeMyChildItem;
        }

    /// <summary>
    /// Creates a new business area with the given name and stores it under the Id it receives on
    /// construction. The duplicate check compares nameValue with the existing keys, which are Ids,
    /// and returns null on a match. Sequence is not set here, and the area is not added to
    /// RuntimeBusinessAreaDefinitions.
    /// </summary>
    public IBusinessAreaDefinition AddBusinessAreaDefinition(String nameValue)
    {
        // Both constructors create the dictionary, so this branch runs only after the property was
        // set to null.
        if (_BusinessAreaDefinitions == null)
            _BusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
        if (_BusinessAreaDefinitions.ContainsKey(nameValue))
            return null;
        IBusinessAreaDefinition bus = new BusinessAreaDefinition();
        bus.Name = nameValue;
        _BusinessAreaDefinitions.Add(bus.Id, bus);
        return bus;
    }

    /// <summary>
    /// Stores the given instance under its Id and returns it. When that Id is already present, it
    /// returns null and replaces nothing. A null businessArea throws when its Id is read.
    /// </summary>
    public IBusinessAreaDefinition AddBusinessAreaDefinition(IBusinessAreaDefinition businessArea)
    {
        if (_BusinessAreaDefinitions == null)
            _BusinessAreaDefinitions = new Dictionary<string, IBusinessAreaDefinition>();
        if (_BusinessAreaDefinitions.ContainsKey(businessArea.Id))
            return null;
        _BusinessAreaDefinitions.Add(businessArea.Id, businessArea);
        return businessArea;
    }

    /// <summary>
    /// Renames in place, keeping the Id key, so lookups by Id still find the item. An unknown id
    /// does nothing, and a null id makes ContainsKey throw ArgumentNullException. The runtime
    /// dictionary keeps the old name as its key.
    /// </summary>
    public void RenameBusinessAreaDefinition(string id, string newName)
    {
        if (_BusinessAreaDefinitions.ContainsKey(id))
        {
            IBusinessAreaDefinition bus = null;
            _BusinessAreaDefinitions.TryGetValue(id, out bus);
            bus.Name = newName;
        }
    }

    /// <summary>
    /// Removes by Id, and an unknown id does nothing. The area stays in
    /// RuntimeBusinessAreaDefinitions, so GetBusinessAreaDefinitionFromRuntimeList still finds it.
    /// </summary>
    public void RemoveBusinessAreaDefinition(String id)
    {
           
         if (_BusinessAreaDefinitions.ContainsKey(id))
          {
            _BusinessAreaDefinitions.Remove(id);
          }
          
    }

    /// <summary>
    /// Returns the area stored under id, or null when there is none.
    /// </summary>
    public IBusinessAreaDefinition GetBusinessAreaDefinition(string id)
    {
         if (_BusinessAreaDefinitions.ContainsKey(id))
         {
            IBusinessAreaDefinition bus = null;
            BusinessAreaDefinitions.TryGetValue(id, out bus);
            return bus;

         }
         return null;
    }

        /// <summary>
        /// The task, authorization, process and role methods below follow the business area
        /// pattern. Add stores a new item under its own Id and returns null when nameValue already
        /// exists as a key. Rename and Remove do nothing for unknown ids, and Get returns null for
        /// them.
        /// </summary>
        public ITaskDefinition AddTaskDefinition(String nameValue)
        {
            if (_Tasks == null)
                _Tasks = new Dictionary<string, ITaskDefinition>();
            if (_Tasks.ContainsKey(nameValue))
                return null;
            ITaskDefinition mod = new TaskDefinition();
            mod.Name = nameValue;
            _Tasks.Add(mod.Id, mod);
            return mod;
        }

        public void RenameTaskDefinition(string id, string newName)
        {
            if (_Tasks.ContainsKey(id))
            {
                ITaskDefinition mod = null;
                _Tasks.TryGetValue(id, out mod);
                mod.Name = newName;
            }
        }

        public void RemoveTaskDefinition(String id)
        {

            if (_Tasks.ContainsKey(id))
            {
                _Tasks.Remove(id);
            }

        }

        public ITaskDefinition GetTaskDefinition(string id)
        {
            if (_Tasks.ContainsKey(id))
            {
                ITaskDefinition mod = null;
                _Tasks.TryGetValue(id, out mod);
                return mod;
            }
            return null;
        }

        public IAuthorizationDefinition AddAuthorizationDefinition(String nameValue)
        {
            if (_Authorizations == null)
                _Authorizations = new Dictionary<string, IAuthorizationDefinition>();
            if (_Authorizations.ContainsKey(nameValue))
                return null;
            IAuthorizationDefinition pro = new AuthorizationDefinition();
            pro.Name = nameValue;
            _Authorizations.Add(pro.Id, pro);
            return pro;
        }

        public void RenameAuthorizationDefinition(string id, string newName)
        {
            if (_Authorizations.ContainsKey(id))
            {
                IAuthorizationDefinition pro = null;
                _Authorizations.TryGetValue(id, out pro);
                pro.Name = newName;
            }
        }

        public void RemoveAuthorizationDefinition(String id)
        {

            if (_Authorizations.ContainsKey(id))
            {
                _Authorizations.Remove(id);
            }

        }

        public IAuthorizationDefinition GetAuthorizationDefinition(string id)
        {
            if (_Authorizations.ContainsKey(id))
            {
                IAuthorizationDefinition pro = null;
                _Authorizations.TryGetValue(id, out pro);
                return pro;
            }
            return null;
        }

        public IProcessDefinition AddProcessDefinition(String nameValue)
        {
            if (_Processes == null)
                _Processes = new Dictionary<string, IProcessDefinition>();
            if (_Processes.ContainsKey(nameValue))
                return null;
            IProcessDefinition pro = new ProcessDefinition();
            pro.Name = nameValue;
            _Processes.Add(pro.Id, pro);
            return pro;
        }

        public void RenameProcessDefinition(string id, string newName)
        {
            if (_Processes.ContainsKey(id))
            {
                IProcessDefinition pro = null;
                _Processes.TryGetValue(id, out pro);
                pro.Name = newName;
            }
        }

        public void RemoveProcessDefinition(String id)
        {

            if (_Processes.ContainsKey(id))
            {
                _Processes.Remove(id);
            }

        }

        public IProcessDefinition GetProcessDefinition(string id)
        {
            if (_Processes.ContainsKey(id))
            {
                IProcessDefinition pro = null;
                _Processes.TryGetValue(id, out pro);
                return pro;
            }
            return null;
        }
        //Roles
        public IRoleDefinition AddRoleDefinition(String nameValue)
        {
            if (_Roles == null)
                _Roles = new Dictionary<string, IRoleDefinition>();
            if (_Roles.ContainsKey(nameValue))
                return null;
            IRoleDefinition rol = new RoleDefinition();
            rol.Name = nameValue;
            _Roles.Add(rol.Id, rol);
            return rol;
        }

        public void RenameRoleDefinition(string id, string newName)
        {
            if (_Roles.ContainsKey(id))
            {
                IRoleDefinition rol = null;
                _Roles.TryGetValue(id, out rol);
                rol.Name = newName;
            }
        }

        public void RemoveRoleDefinition(String id)
        {

            if (_Roles.ContainsKey(id))
            {
                _Roles.Remove(id);
            }

        }

        public IRoleDefinition GetRoleDefinition(string id)
        {
            if (_Roles.ContainsKey(id))
            {
                IRoleDefinition rol = null;
                _Roles.TryGetValue(id, out rol);
                return rol;
            }
            return null;
        }

        /// <summary>
        /// Scans the name-keyed runtime dictionary for a value whose Id equals id and returns the
        /// first match, or null; the work grows with the number of areas. It sees only areas loaded
        /// by the XmlNode constructor or placed in that dictionary through its property, not ones
        /// added with AddBusinessAreaDefinition. A null id returns null, since string Equals with
        /// null is false.
        /// </summary>
        public IBusinessAreaDefinition GetBusinessAreaDefinitionFromRuntimeList(string id)
        {
            foreach (KeyValuePair<string, IBusinessAreaDefinition> entry in _RuntimeBusinessAreaDefinitions)
            {
                if (entry.Value.Id.Equals(id))
                {
                    return entry.Value;
                }
            }  
        
            return null;
        }
    }
}
