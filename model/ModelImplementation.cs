/*
 * Holds a model's business area implementations in two structures: a dictionary of top-level areas
 * keyed by Id, which is parsed from and serialized to XML, and a runtime index keyed by name and
 * implementation type that also covers nested areas. The XML constructor parses the
 * BusinessAreaImplementations child node first and then builds the index. Lookups by name go
 * through the index, and lookups by Id go through the dictionary. Adding and removing areas change
 * only the dictionary, so ReParseRunTimeBusinessAreaImplementations must run before name lookups
 * see those changes. Demo areas can be dropped and rebuilt from the current definitions.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using dortezo.model.interfaces.imp;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;
using dortezo.runtime;

namespace dortezo.model
{
	public class ModelImplementation
	{       
        private string comment;
        /// <summary>
        /// Held for callers only; neither parsing nor Serialize reads or writes Comment or
        /// ImplementationType.
        /// </summary>
        private BusinessImplementationType implementationType;

        /// <summary>
        /// Taken from the parent model in the XML constructor and used to resolve each parsed
        /// area's ReferenceBusinessAreaDefinitionId. The parameterless constructor leaves it null,
        /// so parsing on such an instance fails once it resolves a definition.
        /// </summary>
        private readonly ModelDefinition modelDefinition;
        private Model _Model; // link to its parent

        /// <summary>
        /// Top-level areas keyed by their Id. Serialize writes this dictionary and the runtime
        /// index is rebuilt from it; nested areas live inside each area's own BusinessAreas.
        /// </summary>
        private Dictionary<string, IBusinessAreaImplementation> _BusinessAreaImplementations;
        /// <summary>
        /// Derived lookup index: Key1 is the area's Name and Key2 its implementation type at the
        /// moment of indexing, with nested areas included.
        /// </summary>
        private DoubleKeyDictionary<string, BusinessImplementationType, IBusinessAreaImplementation> _RuntimeBusinessAreaImplementations;
        // not serialized
        // implementations of the businessareas;

        // Constructor
        // ==========
        public ModelImplementation(XmlNode node, Model model, Logging logging)
        {
            // Order matters here: modelDefinition and SolutionModel must be set before parsing,
            // because the parser passes SolutionModel to each area and resolves definitions
            // through modelDefinition. Indexing runs last so that it sees every parsed area.
            this.modelDefinition = model.Definition;
            SolutionModel = model;
            _BusinessAreaImplementations = new Dictionary<string, IBusinessAreaImplementation>();
            _RuntimeBusinessAreaImplementations = new DoubleKeyDictionary<string, BusinessImplementationType, IBusinessAreaImplementation>();
            this.ParseBusinessAreaImplementations(node, _BusinessAreaImplementations, logging);
            if (_BusinessAreaImplementations != null)
            {
                this.AddToRuntimeBusinessAreas(_BusinessAreaImplementations);
            }
        }

        public ModelImplementation()
        {
            _BusinessAreaImplementations = new Dictionary<string, IBusinessAreaImplementation>();
            _RuntimeBusinessAreaImplementations = new DoubleKeyDictionary<string, BusinessImplementationType, IBusinessAreaImplementation>();
        }

        // Properties
        // ==========
        public Dictionary<string, IBusinessAreaImplementation> BusinessAreaImplementations
        {
            get { return _BusinessAreaImplementations; }
            set { _BusinessAreaImplementations = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public BusinessImplementationType ImplementationType
        {
            get { return implementationType; }
            set { implementationType = value; }
        }

        public DoubleKeyDictionary<string, BusinessImplementationType, IBusinessAreaImplementation> RuntimeBusinessAreaImplementations
        {
            get { return _RuntimeBusinessAreaImplementations; }
            set { _RuntimeBusinessAreaImplementations = value; }
        }

        public Model SolutionModel
        {
            get { return _Model; }
            set { _Model = value; }
        }

        // Public Methods
        // =====================
        public void ParseBusinessAreaImplementations(XmlNode node, Dictionary<string, IBusinessAreaImplementation> businessAreas, Logging logging)
        {
            IBusinessAreaImplementation businessArea = null;
            // This is a relative XPath, so only a direct child named BusinessAreaImplementations
            // is read, and only the first one; without it nothing is parsed.
            XmlNode businessAreaImplementations = node.SelectSingleNode("BusinessAreaImplementations");
            if (businessAreaImplementations != null)
            {
                XmlAttribute implementationType;
                foreach (XmlNode childNode in businessAreaImplementations.ChildNodes)
                {
                    // A comment or text node has no attributes, so it is skipped as untyped.
                    implementationType = childNode.Attributes?["ImplementationType"];
                    if (implementationType != null)
                    {
                        // Compares against the enum name as text, case-sensitive, so the attribute
                        // must read exactly "Galdera", "Demo" and so on.
                        if (implementationType.Value.Equals(BusinessImplementationType.Galdera.ToString()))
                        {
                            businessArea = new implementations.imp.Galdera.BusinessAreaImplementationGaldera(childNode, this.SolutionModel, null, logging);
                            // Dictionary.Add throws ArgumentException when two areas share an Id.
                            // Galdera areas keep the Name read from their XML.
                            businessAreas.Add(businessArea.Id, businessArea);
                            businessArea.ReferenceBusinessAreaDefinition = modelDefinition.GetBusinessAreaDefinition(businessArea.ReferenceBusinessAreaDefinitionId);

                        }
                        else if (implementationType.Value.Equals(BusinessImplementationType.SqlServer.ToString()))
                        {
                            
                        }
                        else if (implementationType.Value.Equals(BusinessImplementationType.OpenWorld.ToString()))
                       {
                           
                       }
                       else if (implementationType.Value.Equals(BusinessImplementationType.Demo.ToString()))
                       {
                           businessArea = new implementations.imp.Demo.BusinessAreaImplementationDemo(childNode, this.SolutionModel, null, logging);
                           businessAreas.Add(businessArea.Id, businessArea);
                           businessArea.ReferenceBusinessAreaDefinition = modelDefinition.GetBusinessAreaDefinition(businessArea.ReferenceBusinessAreaDefinitionId);
                           businessArea.ReferenceBusinessAreaDefinitionId = businessArea.ReferenceBusinessAreaDefinitionId;
                           // Demo areas take their Name from the referenced definition and
                           // override any parsed name; if the definition lookup yields null, this
                           // line throws NullReferenceException.
                           businessArea.Name = businessArea.ReferenceBusinessAreaDefinition.Name;
                       }
                    }
                }
            }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            // parentNode must have an owner document, because an XmlDocument passed directly has a
            // null OwnerDocument. The method builds an Implementation element holding one
            // BusinessAreaImplementations element, and each top-level area appends its own XML
            // there in dictionary enumeration order.
            XmlNode nodeModelImplementation = parentNode.OwnerDocument.CreateElement("Implementation");
            parentNode.AppendChild(nodeModelImplementation);

            XmlNode nodeBusinessAreaImplementations = parentNode.OwnerDocument.CreateElement("BusinessAreaImplementations");
            nodeModelImplementation.AppendChild(nodeBusinessAreaImplementations);
            if (_BusinessAreaImplementations != null)
            {
                foreach (KeyValuePair<string, IBusinessAreaImplementation> child in _BusinessAreaImplementations)
                {
                    child.Value.Serialize(nodeBusinessAreaImplementations);
                }
            }
            return nodeModelImplementation;
        }

        /// <summary>
        /// Returns null when an area of this name and type is already indexed, or when the type is
        /// neither Galdera nor Demo. The new area goes only into the Id dictionary, not the runtime
        /// index.
        /// </summary>
        public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaDefinition definition, BusinessImplementationType type)
        {
            // The existence check reads the runtime index, and this method does not update that
            // index, so a second call for the same definition before a reindex is not stopped by
            // this check.
            if (BusinessAreaExists(definition.Name, type))
            {
                return null;
            }
            else
            {
                if (_BusinessAreaImplementations == null)
                {
                    _BusinessAreaImplementations = new Dictionary<string, IBusinessAreaImplementation>();
                }

                IBusinessAreaImplementation businessAreaImplementation = null;
                switch (type)
                {
                    case BusinessImplementationType.Galdera:
                        businessAreaImplementation = new implementations.imp.Galdera.BusinessAreaImplementationGaldera(definition);
                        break;
                    case BusinessImplementationType.Demo:
                        businessAreaImplementation = new implementations.imp.Demo.BusinessAreaImplementationDemo(definition);
                        break;
                }
                if (businessAreaImplementation != null)
                {
                    businessAreaImplementation.Name = definition.Name;
                    // The new area is keyed by the Id its constructor assigned; a duplicate Id
                    // throws ArgumentException.
                    this._BusinessAreaImplementations.Add(businessAreaImplementation.Id, businessAreaImplementation);
                }
                return businessAreaImplementation;
            }
        }

        public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaImplementation implementation)
        {
            // A duplicate Id throws. Clearing ParentBusinessArea leaves the area without a parent,
            // which matches its place among the top-level areas; the area is not put into the
            // runtime index.
            this._BusinessAreaImplementations.Add(implementation.Id, implementation);
            implementation.ParentBusinessArea = null;
            return implementation;
        }


        public void RenameBusinessAreaImplementation(string id, string newName)
        {
            // An unknown id is ignored. Only the area's Name changes:
            // GetBusinessAreaByNameAndImplementation compares the live Name and sees the new name
            // at once, while GetBusinessAreaImplementations matches the old name stored as Key1
            // until the index is rebuilt.
            if (_BusinessAreaImplementations.ContainsKey(id))
            {
                IBusinessAreaImplementation value;
                this._BusinessAreaImplementations.TryGetValue(id, out value);
                value.Name = newName;
                
            }
        }

        public void RemoveBusinessAreaImplementation(string id)
        {
            // An unknown id is ignored. The runtime index keeps the removed area until
            // ReParseRunTimeBusinessAreaImplementations runs, so BusinessAreaExists still reports
            // it.
            if (_BusinessAreaImplementations.ContainsKey(id))
            {
                this._BusinessAreaImplementations.Remove(id);
            }
        }

        public bool BusinessAreaExists(String name, BusinessImplementationType type)
        {
            return (this.GetBusinessAreaByNameAndImplementation(name, type) != null);
        }

        public IBusinessAreaImplementation GetBusinessAreaByNameAndImplementation(string name, BusinessImplementationType type)
        {
            if (_RuntimeBusinessAreaImplementations != null)
            {
                foreach (DoubleKeyPairValue<string, BusinessImplementationType, IBusinessAreaImplementation> item in this._RuntimeBusinessAreaImplementations)
                {
                    // Linear scan that returns the first match. The name is compared
                    // case-sensitively with the area's current Name rather than with Key1, and the
                    // type is compared with Key2.
                    if (item.Value.Name.Equals(name) && item.Key2.Equals(type))
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        public Dictionary<string, IBusinessAreaImplementation> GetBusinessAreaImplementations(String name)
        {
            Dictionary<String, IBusinessAreaImplementation> dictionary = new Dictionary<String, IBusinessAreaImplementation>();
            foreach (DoubleKeyPairValue<string, BusinessImplementationType, IBusinessAreaImplementation> child in this._RuntimeBusinessAreaImplementations)
            {
                // Matches Key1, the name captured when the area was indexed.
                if (child.Key1.Equals(name))
                {
                    // The result is keyed by type name: an area named Sales indexed once as
                    // Galdera and once as Demo gives the keys "Galdera" and "Demo". Two indexed
                    // areas with the same name and type make this Add throw.
                    dictionary.Add(child.Value.BusinessImplementationType.ToString(), child.Value);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Indexes every area in the dictionary and recurses into nested areas through
        /// HasBusinessAreas, so names at any depth can be found.
        /// </summary>
        public void AddToRuntimeBusinessAreas(Dictionary<String, IBusinessAreaImplementation> businessAreas)
        {
            foreach (KeyValuePair<string, IBusinessAreaImplementation> child in businessAreas)
            {
                _RuntimeBusinessAreaImplementations.Add(child.Value.Name, child.Value.BusinessImplementationType, child.Value);
                if (child.Value.HasBusinessAreas())
                {
                    this.AddToRuntimeBusinessAreas(child.Value.BusinessAreas);
                }
            }
        }

        /// <summary>
        /// Indexes this one area only; AddToRuntimeBusinessAreasRecursive also walks its children.
        /// </summary>
        public void AddToRuntimeBusinessAreas(IBusinessAreaImplementation businessArea)
        {
            _RuntimeBusinessAreaImplementations.Add(businessArea.Name, businessArea.BusinessImplementationType, businessArea);
        }

        public void AddToRuntimeBusinessAreasRecursive(IBusinessAreaImplementation businessArea)
        {
            _RuntimeBusinessAreaImplementations.Add(businessArea.Name, businessArea.BusinessImplementationType, businessArea);
            // The loop walks BusinessAreas without a HasBusinessAreas check, so that property must
            // be non-null on every area in the tree.
            foreach (KeyValuePair<string, IBusinessAreaImplementation> child in businessArea.BusinessAreas)
            {
                AddToRuntimeBusinessAreasRecursive(child.Value);
            }
        }

        public Dictionary<String, IBusinessAreaImplementation> GetBusinessAreaImplementationsById(String id)
        {
            Dictionary<String, IBusinessAreaImplementation> dictionary = new Dictionary<String, IBusinessAreaImplementation>();
            // Scans the values and matches each area's own Id instead of using the dictionary key;
            // the result is keyed by Name.
            foreach (KeyValuePair<string,IBusinessAreaImplementation> item in this._BusinessAreaImplementations)
            {
                if (item.Value.Id.Equals(id))
                {
                    dictionary.Add(item.Value.Name, item.Value);
                }
            }
            return dictionary;
        }

        public IBusinessAreaImplementation GetBusinessAreaImplementationByIdAndType(string id, BusinessImplementationType type)
        {
            // Returns the first match in dictionary enumeration order, or null if there is none;
            // nested areas are not searched.
            foreach (KeyValuePair<string, IBusinessAreaImplementation> item in this._BusinessAreaImplementations)
            {
                if (item.Value.Id.Equals(id) && item.Value.BusinessImplementationType.Equals(type))
                {
                    return item.Value;
                }
            }
            return null;
        }

        // Regenerate Runtime BusinessArea Implementations
        public void ReParseRunTimeBusinessAreaImplementations()
        {
            // Rebuilds the index from the top-level Id dictionary, recursing into nested areas.
            // Call it after adding or removing areas so that name lookups reflect the change.
            _RuntimeBusinessAreaImplementations = null;
            _RuntimeBusinessAreaImplementations = new DoubleKeyDictionary<string, BusinessImplementationType, IBusinessAreaImplementation>();
            AddToRuntimeBusinessAreas(_BusinessAreaImplementations);
        }
        #region Demo ?
        // Regenerate all Demo Business Areas after removing them first
        // all existing Demo Imlementations are removed and repopulated with the latest 
        // definitions, Note that Custom implementations are kept AS They are
        public void ReGenerateDemoBusinessAreaImplementations()
        {
            // list of demo business areas ids to remove
            List<String> reGenerateIds = new List<string>();
            // The Ids of the Demo areas to drop, and the definition ids those areas referred to,
            // which later choose which definitions get a fresh Demo area.
            List<String> referenceIds = new List<string>();

            // select all demo implementations
            foreach (KeyValuePair<string,IBusinessAreaImplementation> child in _BusinessAreaImplementations)
            {
                // Only top-level entries are examined; Demo areas nested inside other areas are
                // left as they are.
                if (child.Value.BusinessImplementationType.Equals(BusinessImplementationType.Demo))
                {
                    reGenerateIds.Add(child.Value.Id);
                    referenceIds.Add(child.Value.ReferenceBusinessAreaDefinitionId);
                }
            }
            // remove demo instances

            foreach (String id in reGenerateIds)
            {
                // Removal runs after the scan because a dictionary cannot be modified while it is
                // being enumerated.
                this.RemoveBusinessAreaImplementation(id);
            }
            // regenerate the runtime dictionary
            this.ReParseRunTimeBusinessAreaImplementations();

            // add the lates demo implementations 
            if ((SolutionModel.Definition != null) && (SolutionModel.Definition.BusinessAreaDefinitions != null))
            {
                // The index was rebuilt just before this loop, so the removed Demo areas no longer
                // count in BusinessAreaExists and can be recreated under the same names.
                // Definitions are read through SolutionModel.Definition rather than the
                // modelDefinition captured at construction, and they are matched by dictionary
                // key.
                foreach (KeyValuePair<string, IBusinessAreaDefinition> child in SolutionModel.Definition.BusinessAreaDefinitions)
                {
                    if (referenceIds.Contains(child.Key))
                    {
                        // New areas get the definition's current Name but are not indexed, so name
                        // lookups find them only after a later
                        // ReParseRunTimeBusinessAreaImplementations.
                        AddBusinessAreaImplementation(child.Value, BusinessImplementationType.Demo);
                    }
                }
            }
        }
        #endregion //Demo
    }
}
