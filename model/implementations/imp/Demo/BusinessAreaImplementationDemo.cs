/*
 * Builds and holds the demo implementation of a business area: a tree node that mirrors a business
 * area definition and keeps its child areas, business objects, object sets, compositions and
 * methods in dictionaries keyed by each child's Id. An instance comes from one of three
 * constructors. One walks a definition and creates a demo child for every child definition. One
 * copies only the definition reference from another implementation. One parses an XML node,
 * parsing each child recursively and then linking it back to its definition. Serialize writes the
 * same structure back using the element and attribute names the XML constructor reads, and the Add
 * methods make this area the ParentBusinessArea of what they add.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;
using System.Collections.Generic;

namespace dortezo.model.implementations.imp.Demo
{
    /// <summary>
    /// The visible name of an instance always comes from its referenced definition through the
    /// hiding Name property at the end, so the definition reference is what identifies the area by
    /// name.
    /// </summary>
    public class BusinessAreaImplementationDemo : ObjectImplementation, IBusinessAreaImplementation
    {
        /// <summary>
        /// Child areas keyed by Id; both AddBusinessAreaImplementation overloads and
        /// ParseBusinessAreaImplementations fill it, and Dictionary.Add throws ArgumentException on
        /// a repeated Id.
        /// </summary>
        private Dictionary<string, IBusinessAreaImplementation> _BusinessAreas;

        /// <summary>
        /// Business objects keyed by Id; object set parsing looks objects up here, so this
        /// dictionary has to be filled before sets are parsed.
        /// </summary>
        private Dictionary<string, IBusinessObjectImplementation> _BusinessObjects;

        /// <summary>
        /// Object sets keyed by Id, filled by AddBusinessObjectSetImplementation or replaced
        /// wholesale by ParseBusinessObjectSetImplementations.
        /// </summary>
        private Dictionary<string, IBusinessObjectSetImplementation> _BusinessObjectSets;

        private Dictionary<string, ICompositionImplementation> _Compositions;

        /// <summary>
        /// Methods keyed by Id; GetMethodImplementationByName ignores the keys and scans the values
        /// by Name instead.
        /// </summary>
        private Dictionary<string, IMethodImplementation> _Methods;

        /// <summary>
        /// Stays null for an area built from a definition until an Add method assigns it; the XML
        /// constructor sets it to its businessArea argument, which is null for a top-level area.
        /// </summary>
        private IBusinessAreaImplementation _ParentBusinessArea;

        /// <summary>
        /// Backing field shared by BusinessAreaDefinition and ReferenceBusinessAreaDefinition, so
        /// setting either changes both; every Parse method resolves child definitions through it.
        /// </summary>
        private IBusinessAreaDefinition referenceBusinessAreaDefinition;

        /// <summary>
        /// Serialize writes this as the ReferenceBusinessAreaDefinition attribute, and the XML
        /// constructor reads it back to look the definition up again.
        /// </summary>
        private string referenceBusinessAreaDefinitionId;

        #region constructors
        /// <summary>
        /// Builds a full demo tree from a definition: each child definition gets a new demo
        /// implementation through the matching Add method, and child areas recurse into this same
        /// constructor, so a definition three levels deep yields implementations three levels deep.
        /// </summary>
        public BusinessAreaImplementationDemo(IBusinessAreaDefinition definition) : base()
        {
            this.Name = definition.Name;
            // Fixed to Demo; no constructor here produces any other implementation type.
            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.ReferenceBusinessAreaDefinitionId = definition.Id;
            this.ReferenceBusinessAreaDefinition = definition;

            // initialize the members
            _BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
            _BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
            _Compositions = new Dictionary<string, ICompositionImplementation>();
            _BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
            _Methods = new Dictionary<string, IMethodImplementation>();

            if (definition.HasBusinessAreas())
            {
                foreach (KeyValuePair<string, IBusinessAreaDefinition> kvp in definition.BusinessAreas)
                {
                    this.AddBusinessAreaImplementation(kvp.Value);
                }
            }

            if (definition.HasBusinessObjects())
            {
                foreach (KeyValuePair<string, IBusinessObjectDefinition> kvp in definition.BusinessObjects)
                {
                    this.AddBusinessObjectImplementation(kvp.Value);
                }
            }

            if (definition.HasBusinessObjectSets())
            {
                foreach (KeyValuePair<string, IBusinessObjectSetDefinition> kvp in definition.BusinessObjectSets)
                {
                    this.AddBusinessObjectSetImplementation(kvp.Value);
                }
            }

            if (definition.HasCompositions())
            {
                foreach (KeyValuePair<string, ICompositionDefinition> kvp in definition.Compositions)
                {
                    this.AddCompositionImplementation(kvp.Value);
                }
            }

            if (definition.HasMethods())
            {
                foreach (KeyValuePair<string, IMethodDefinition> kvp in definition.Methods)
                {
                    // The area is passed to the method's constructor here, and
                    // AddMethodImplementation also sets it as the method's ParentBusinessArea.
                    this.AddMethodImplementation(kvp.Value, this);
                }
            }
        }

        /// <summary>
        /// Shallow constructor: takes only the definition Id and reference from the given
        /// implementation; the child dictionaries start empty, and Id and ParentBusinessArea are
        /// not copied from it.
        /// </summary>
        public BusinessAreaImplementationDemo(IBusinessAreaImplementation referencedBusinessAreaImplementation) : base()
        {
            // initialize the members
            _BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
            _BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
            _Compositions = new Dictionary<string, ICompositionImplementation>();
            _BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
            _Methods = new Dictionary<string, IMethodImplementation>();

            this.BusinessImplementationType = BusinessImplementationType.Demo;
            this.ReferenceBusinessAreaDefinitionId = referencedBusinessAreaImplementation.ReferenceBusinessAreaDefinitionId;
            this.ReferenceBusinessAreaDefinition = referencedBusinessAreaImplementation.ReferenceBusinessAreaDefinition;
        }

        /// <summary>
        /// Rebuilds an area from a BusinessAreaImplementation element as written by Serialize. With
        /// a model, the definition is found in the model's definition tree; with model null (the
        /// recursive case), businessArea must be non-null and already hold its resolved definition,
        /// because the lookup goes through the parent's definition. A null logging just skips all
        /// log output.
        /// </summary>
        public BusinessAreaImplementationDemo(XmlNode node, Model model, IBusinessAreaImplementation businessArea,
            Logging logging) : base(node)
        {
            if (logging != null)
                logging.AppendToLogFile("BusinessAreaImplementation:" + this.Id);

            // defaults
            this.BusinessImplementationType = BusinessImplementationType.Demo;
            // Same backing field that is assigned a fresh dictionary again a few lines below.
            this.BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();

            _BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
            _BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
            _Compositions = new Dictionary<string, ICompositionImplementation>();
            _BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
            _Methods = new Dictionary<string, IMethodImplementation>();

            // Without this attribute the reference Id stays null and that null is what the
            // definition lookup below receives.
            XmlAttribute attr = node.Attributes["ReferenceBusinessAreaDefinition"];
            if (attr != null)
            {
                this.ReferenceBusinessAreaDefinitionId = attr.InnerText;
                if (logging != null)
                    logging.AppendToLogFile("\tReferenceBusinessAreaDefinitionId:" + 
                        this.ReferenceBusinessAreaDefinitionId);
            }

            attr = node.Attributes["ImplementationType"];
            if (attr != null)
            {
                // Only the text "Demo" is recognised; any other value keeps the Demo default set
                // above, so an area read here is always of Demo type.
                if (attr.InnerText.Equals(BusinessImplementationType.Demo.ToString()))
                {
                    this.BusinessImplementationType = BusinessImplementationType.Demo;
                }

                if (logging != null)
                    logging.AppendToLogFile("\tImplementationType:" + attr.InnerText);
            }

            if (model != null)
            {
                // Top-level case: the definition is searched in the model's definition tree.
                this.ReferenceBusinessAreaDefinition =
                    model.Definition.GetBusinessAreaDefinition(
                        this.ReferenceBusinessAreaDefinitionId);
               
            }
            else
            {
                // Nested case: the definition is searched only among the child areas of the
                // parent's definition.
                this.ReferenceBusinessAreaDefinition = businessArea.ReferenceBusinessAreaDefinition.GetBusinessAreaDefinition(
                        this.ReferenceBusinessAreaDefinitionId);
            }
            
            // The lookup may return null; then both the name and the Id fallback below are
            // skipped.
            if (this.ReferenceBusinessAreaDefinition != null)
            {
                this.Name = this.ReferenceBusinessAreaDefinition.Name;
            }
            // An element with a null or empty Id takes the definition's Id, e.g. Id "" with
            // definition Id "A1" becomes "A1", so the key used by the parent dictionary is filled.
            if (this.Id == null || this.Id.Equals(""))
            {
                if (this.ReferenceBusinessAreaDefinition != null)
                {
                    this.Id = this.ReferenceBusinessAreaDefinition.Id;
                }
            }

            this.ParentBusinessArea = businessArea;

            // Runs after the definition is resolved because each nested area resolves its own
            // definition through this area's ReferenceBusinessAreaDefinition.
            this.ParseBusinessAreaImplementations(node);

            // Objects are parsed before object sets because set parsing links each set to an
            // object through GetBusinessObjectImplementation, which only sees objects already in
            // the dictionary.
            this.ParseBusinessObjectImplementations(node, logging);
            this.ParseBusinessObjectSetImplementations(node, logging);
            // Compositions and methods only need this area's definition, so their place after the
            // objects is not required by their lookups.
            this.ParseCompositionImplementations(node, logging);

            this.ParseMethodImplementations(node, logging);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Alias of ReferenceBusinessAreaDefinition; reading or writing either touches the same
        /// field.
        /// </summary>
        public IBusinessAreaDefinition BusinessAreaDefinition
        {
            get { return this.referenceBusinessAreaDefinition; }
            set { this.referenceBusinessAreaDefinition = value; }
        }

        /// <summary>
        /// The setter replaces the whole dictionary; a null value makes HasMethods report false,
        /// and AddMethodImplementation creates a new dictionary on its next call.
        /// </summary>
        public Dictionary<string, IMethodImplementation> Methods
        {
            get { return this._Methods; }
            set { this._Methods = value; }
        }

        public Dictionary<string, IBusinessAreaImplementation> BusinessAreas
        {
            get { return this._BusinessAreas; }
            set { this._BusinessAreas = value; }
        }

        public string ReferenceBusinessAreaDefinitionId
        {
            get { return referenceBusinessAreaDefinitionId; }
            set { this.referenceBusinessAreaDefinitionId = value; }
        }

        /* Gets the direct reference to the business area definition */
        public IBusinessAreaDefinition ReferenceBusinessAreaDefinition
        {
            get { return referenceBusinessAreaDefinition; }
            set { this.referenceBusinessAreaDefinition = value; }
        }

        public Dictionary<string, ICompositionImplementation> Compositions
        {
            get { return this._Compositions; }
            set { this._Compositions = value; }
        }

        /// <summary>
        /// Adds a business area implementation. No name check performed.
        /// </summary>
        /// <param name="definition">Business area definition</param>
        /// <returns>Created business area implementation</returns>
        public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaDefinition definition)
        {
            // Recreates the dictionary if a caller has set BusinessAreas to null.
            if (this._BusinessAreas == null)
                this._BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();

            IBusinessAreaImplementation ret = null;
            // The new child builds its whole subtree from the definition before it is attached
            // here.
            ret = new BusinessAreaImplementationDemo(definition);
            ret.ParentBusinessArea = this;
            // Keyed by the child's Id; a duplicate Id makes Dictionary.Add throw, after the
            // child's parent has already been set.
            this._BusinessAreas.Add(ret.Id, ret);

            return ret;
        }

        /// <summary>
        /// Adds a business area from an existing implementation. The businessarea implementation is not cloned.
        /// </summary>
        public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaImplementation implementation)
        {
            // The Add happens before reparenting, so a duplicate Id throws before the
            // implementation's ParentBusinessArea changes; an implementation still held by another
            // area stays in that area's dictionary as well.
            this._BusinessAreas.Add(implementation.Id, implementation);
            implementation.ParentBusinessArea = this;

            return implementation;
        }

        /// <summary>
        /// Unknown ids are ignored; the new name is assigned through the
        /// IBusinessAreaImplementation interface on the child.
        /// </summary>
        public void RenameBusinessAreaImplementation(string id, string newName)
        {
            if (this._BusinessAreas.ContainsKey(id))
            {
                IBusinessAreaImplementation businessArea;
                this._BusinessAreas.TryGetValue(id, out businessArea);
                businessArea.Name = newName;
            }
        }

        // note: links to objects or methods will also be still active!!!
        public void RemoveBusinessAreaImplementation(string id)
        {
            // Unknown ids are ignored, so removing the same id twice has no further effect.
            if (this._BusinessAreas.ContainsKey(id))
            {
                this._BusinessAreas.Remove(id);
            }
        }

        /// <summary>
        /// Adds a business object implementation. No name check performed.
        /// </summary>
        /// <param name="definition">Business object definition</param>
        /// <returns>Created business object implementation</returns>
        public IBusinessObjectImplementation AddBusinessObjectImplementation(IBusinessObjectDefinition definition)
        {
            // Recreates the dictionary if a caller has set BusinessObjects to null.
            if (this._BusinessObjects == null)
                this._BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();

            IBusinessObjectImplementation ret = null;
            ret = new BusinessObjectImplementationDemo(definition);
            ret.ParentBusinessArea = this;
            // Keyed by the new object's Id; a duplicate Id makes Dictionary.Add throw.
            this._BusinessObjects.Add(ret.Id, ret);

            return ret;
        }

        public void RenameBusinessObjectImplementation(string id, string newName)
        {
            // Unknown ids are ignored.
            if (this._BusinessObjects.ContainsKey(id))
            {
                IBusinessObjectImplementation businessObject;
                this._BusinessObjects.TryGetValue(id, out businessObject);
                businessObject.Name = newName;
            }
        }

        // note: links to method message types or filters will still active!!!
        public void RemoveBusinessObjectImplementation(string id)
        {
            if (this._BusinessObjects.ContainsKey(id))
            {
                this._BusinessObjects.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for a null id, a null dictionary or an unknown id, without throwing in any
        /// of these cases.
        /// </summary>
        public IBusinessObjectImplementation GetBusinessObjectImplementation(string id)
        {
            if (id == null)
            {
                return null;
            }

            if (this._BusinessObjects != null && this._BusinessObjects.ContainsKey(id))
            {
                IBusinessObjectImplementation businessObject;
                this._BusinessObjects.TryGetValue(id, out businessObject);
                return businessObject;
            }
            return null;
        }

        /// <summary>
        /// Adds a business object set implementation. No name check performed.
        /// </summary>
        /// <param name="definition">Business object set definition</param>
        /// <returns>Created business object set implementation</returns>
        public IBusinessObjectSetImplementation AddBusinessObjectSetImplementation(IBusinessObjectSetDefinition definition)
        {
            // Recreates the dictionary if a caller has set BusinessObjectSets to null.
            if (this._BusinessObjectSets == null)
                this._BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();

            IBusinessObjectSetImplementation ret = null;
            ret = new BusinessObjectSetImplementationDemo(definition);
            ret.ParentBusinessArea = this;
            // Keyed by the new set's Id; a duplicate Id makes Dictionary.Add throw.
            this._BusinessObjectSets.Add(ret.Id, ret);

            return ret;
        }

        public void RenameBusinessObjectSetImplementation(string id, string newName)
        {
            // Unknown ids are ignored.
            if (this._BusinessObjectSets.ContainsKey(id))
            {
                IBusinessObjectSetImplementation businessObjectSet;
                this._BusinessObjectSets.TryGetValue(id, out businessObjectSet);
                businessObjectSet.Name = newName;
            }
        }

        // note: links to method message types or filters will still active!!!
        public void RemoveBusinessObjectSetImplementation(string id)
        {
            // Unknown ids are ignored.
            if (this._BusinessObjectSets.ContainsKey(id))
            {
                this._BusinessObjectSets.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for a null id or an unknown id.
        /// </summary>
        public IBusinessObjectSetImplementation GetBusinessObjectSetImplementation(string id)
        {
            if (id == null)
            {
                return null;
            }

            if (this._BusinessObjectSets.ContainsKey(id))
            {
                IBusinessObjectSetImplementation businessObjectSet;
                this._BusinessObjectSets.TryGetValue(id, out businessObjectSet);
                return businessObjectSet;
            }
            return null;
        }

        /// <summary>
        /// Adds a composition implementation. No name check performed.
        /// </summary>
        /// <param name="definition">Composition definition</param>
        /// <returns>Created Composition implementation</returns>
        public ICompositionImplementation AddCompositionImplementation(ICompositionDefinition definition)
        {
            // Recreates the dictionary if a caller has set Compositions to null.
            if (this._Compositions == null)
                this._Compositions = new Dictionary<string, ICompositionImplementation>();

            ICompositionImplementation ret = null;
            ret = new CompositionImplementationDemo(definition);
            ret.ParentBusinessArea = this;
            // Keyed by the new composition's Id; a duplicate Id makes Dictionary.Add throw.
            this._Compositions.Add(ret.Id, ret);

            return ret;
        }

        public void RenameCompositionImplementation(string id, string newName)
        {
            // Unknown ids are ignored.
            if (this._Compositions.ContainsKey(id))
            {
                ICompositionImplementation compositionImplementation;
                this._Compositions.TryGetValue(id, out compositionImplementation);
                compositionImplementation.Name = newName;
            }
        }

        public void RemoveCompositionImplementation(string id)
        {
            // Unknown ids are ignored.
            if (this._Compositions.ContainsKey(id))
            {
                this._Compositions.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for a null id, a null dictionary or an unknown id.
        /// </summary>
        public ICompositionImplementation GetCompositionImplementation(string id)
        {
            if (id == null || this._Compositions == null)
            {
                return null;
            }

            if (this._Compositions.ContainsKey(id))
            {
                ICompositionImplementation compositionImplementation;
                this._Compositions.TryGetValue(id, out compositionImplementation);
                return compositionImplementation;
            }
            return null;
        }

        /// <summary>
        /// Linear scan by Name instead of a key lookup; when several methods share a name, the
        /// first in dictionary enumeration order wins. String.Equals is ordinal and case-sensitive,
        /// so "Save" does not match "save". Returns null when nothing matches.
        /// </summary>
        public IMethodImplementation GetMethodImplementationByName(String name)
        {
            foreach (KeyValuePair<string, IMethodImplementation> kvp in this.Methods)
            {
                if (kvp.Value.Name.Equals(name))
                    return kvp.Value;
            }

            return null;
        }

        /// <summary>
        /// Collects the child areas whose Id equals id and keys the result by their Name, so two
        /// matches sharing a Name would make Add throw; when nothing matches it returns an empty
        /// dictionary, not null.
        /// </summary>
        public Dictionary<string, IBusinessAreaImplementation> GetBusinessAreaImplementationsById(
            string id)
        {
            Dictionary<string, IBusinessAreaImplementation> implementations = new
                Dictionary<string, IBusinessAreaImplementation>();

            foreach (KeyValuePair<string, IBusinessAreaImplementation> kvp
                in this.BusinessAreas)
            {
                if (kvp.Value.Id.Equals(id))
                {
                    implementations.Add(kvp.Value.Name, kvp.Value);
                }
            }

            return implementations;
        }

        /// <summary>
        /// Returns the first child area whose Id and implementation type both match, or null when
        /// none does.
        /// </summary>
        public IBusinessAreaImplementation GetBusinessAreaImplementationByIdAndType(string id,
            BusinessImplementationType type)
        {
            foreach (KeyValuePair<string, IBusinessAreaImplementation> kvp
                in this.BusinessAreas)
            {
                if (kvp.Value.Id.Equals(id) && kvp.Value.BusinessImplementationType.Equals(type))
                {
                    return kvp.Value;
                }
            }

            return null;
        }

        public IBusinessAreaImplementation ParentBusinessArea
        {
            get { return this._ParentBusinessArea; }
            set { this._ParentBusinessArea = value; }
        }

        /// <summary>
        /// A null dictionary and an empty one both count as having none; Serialize uses these
        /// checks to leave out empty groups.
        /// </summary>
        public bool HasBusinessAreas()
        {
            return this._BusinessAreas != null && this._BusinessAreas.Count > 0;
        }

        public bool HasCompositions()
        {
            return this._Compositions != null && this._Compositions.Count > 0;
        }

        public Dictionary<string, IBusinessObjectImplementation> BusinessObjects
        {
            get { return this._BusinessObjects; }
            set { this._BusinessObjects = value; }
        }

        public bool HasBusinessObjects()
        {
            return this._BusinessObjects != null && this._BusinessObjects.Count > 0;
        }

        public Dictionary<string, IBusinessObjectSetImplementation> BusinessObjectSets
        {
            get { return this._BusinessObjectSets; }
            set { this._BusinessObjectSets = value; }
        }

        public bool HasBusinessObjectSets()
        {
            return this._BusinessObjectSets != null && this._BusinessObjectSets.Count > 0;
        }

        /// <summary>
        /// Appends a BusinessAreaImplementation element to parentNode, lets the base class write
        /// its part, adds the ImplementationType and ReferenceBusinessAreaDefinition attributes,
        /// then writes one wrapper element per non-empty group. Groups go out in the order areas,
        /// compositions, objects, sets, methods; the parser finds each wrapper by name with
        /// SelectSingleNode, so this order need not match the order in which they are parsed.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode ret = parentNode.OwnerDocument.CreateElement("BusinessAreaImplementation");
            parentNode.AppendChild(ret);
            base.Serialize(ret);

            XmlAttribute attr = parentNode.OwnerDocument.CreateAttribute("ImplementationType");
            attr.InnerText = this.BusinessImplementationType.ToString();
            ret.Attributes.Append(attr);

            attr = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessAreaDefinition");
            attr.InnerText = this.ReferenceBusinessAreaDefinitionId;
            ret.Attributes.Append(attr);

            if (this.HasBusinessAreas())
            {
                XmlNode businessAreasImplementations = parentNode.OwnerDocument
                    .CreateElement("BusinessAreaImplementations");
                ret.AppendChild(businessAreasImplementations);

                foreach (KeyValuePair < string, IBusinessAreaImplementation > kvp
                    in this._BusinessAreas)
                {
                    // Each child writes its own element into the wrapper, and nested areas recurse
                    // through this same method.
                    kvp.Value.Serialize(businessAreasImplementations);
                }
            }

            if (this.HasCompositions())
            {
                XmlNode compositionImplementations = parentNode.OwnerDocument
                    .CreateElement("CompositionImplementations");
                ret.AppendChild(compositionImplementations);

                foreach (KeyValuePair<string, ICompositionImplementation> kvp
                    in this._Compositions)
                {
                    kvp.Value.Serialize(compositionImplementations);
                }
            }

            if (this.HasBusinessObjects())
            {
                XmlNode businessObjectImplementations = parentNode.OwnerDocument
                    .CreateElement("BusinessObjectImplementations");
                ret.AppendChild(businessObjectImplementations);

                foreach (KeyValuePair<string, IBusinessObjectImplementation> kvp
                    in this._BusinessObjects)
                {
                    kvp.Value.Serialize(businessObjectImplementations);
                }
            }

            if (this.HasBusinessObjectSets())
            {
                XmlNode businessObjectSetImplementations = parentNode.OwnerDocument
                    .CreateElement("BusinessObjectSetImplementations");
                ret.AppendChild(businessObjectSetImplementations);

                foreach (KeyValuePair<string, IBusinessObjectSetImplementation> kvp
                    in this._BusinessObjectSets)
                {
                    kvp.Value.Serialize(businessObjectSetImplementations);
                }
            }

            if (this.HasMethods())
            {
                XmlNode methodImplementations = parentNode.OwnerDocument
                    .CreateElement("MethodImplementations");
                ret.AppendChild(methodImplementations);

                foreach (KeyValuePair<string, IMethodImplementation> kvp
                    in this._Methods)
                {
                    kvp.Value.Serialize(methodImplementations);
                }
            }

            return ret;
        }

        public bool HasMethods()
        {
            return this._Methods != null && this._Methods.Count > 0;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Treats every child node of the BusinessAreaImplementations wrapper as a nested area,
        /// passing this area as parent and no model or logging, so each child resolves its
        /// definition through this area's definition. Unlike the other Parse methods, it adds to
        /// the existing dictionary instead of replacing it.
        /// </summary>
        public void ParseBusinessAreaImplementations(XmlNode node)
        {
            XmlNode businessAreaImplementations = node.SelectSingleNode("BusinessAreaImplementations");
            if (businessAreaImplementations != null)
            {
                IBusinessAreaImplementation bai = null;
                foreach (XmlNode businessAreaImplementation in businessAreaImplementations.ChildNodes)
                {
                    bai = new BusinessAreaImplementationDemo(
                            businessAreaImplementation, null, this, null);
                    this.BusinessAreas.Add(bai.Id, bai);
                }
            }
        }

        /// <summary>
        /// When the wrapper element exists, replaces the object dictionary, builds each object from
        /// its element, and links it to the definition found through this area's definition by the
        /// object's own reference Id; when that definition is found, the object takes its name.
        /// </summary>
        public void ParseBusinessObjectImplementations(XmlNode node, Logging logging)
        {
            XmlNode businessObjectsImplementations = node.SelectSingleNode("BusinessObjectImplementations");
            if (businessObjectsImplementations != null)
            {
                this._BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();

                foreach (XmlNode businessObjectImplementation in businessObjectsImplementations.ChildNodes)
                {
                    IBusinessObjectImplementation boi = new BusinessObjectImplementationDemo(
                        businessObjectImplementation,
                        this, logging);

                    // Added under the Id read from its element, before the definition link is set.
                    this._BusinessObjects.Add(boi.Id, boi);

                    boi.ReferenceBusinessObjectDefinition =
                        this.referenceBusinessAreaDefinition.GetBusinessObjectDefinition(
                        boi.ReferenceBusinessObjectDefinitionId);
                    // sets name of the implementation to the definition
                    boi.ReferenceBusinessObjectDefinitionId = boi.ReferenceBusinessObjectDefinitionId;
                    if (boi.ReferenceBusinessObjectDefinition != null)
                        boi.Name = boi.ReferenceBusinessObjectDefinition.Name;
                }
            }
        }

        /// <summary>
        /// When the wrapper exists, replaces the set dictionary and links each set first to its
        /// definition, then to the business object named by that definition's
        /// ReferenceBusinessObjectDefinitionId.
        /// </summary>
        public void ParseBusinessObjectSetImplementations(XmlNode node, Logging logging)
        {
            XmlNode businessObjectSetsImplementation = node.SelectSingleNode("BusinessObjectSetImplementations");
            if (businessObjectSetsImplementation != null)
            {
                this._BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();

                IBusinessObjectSetImplementation boi = null; ;
                foreach (XmlNode businessObjectSetImplementation in businessObjectSetsImplementation.ChildNodes)
                {
                    boi = new BusinessObjectSetImplementationDemo(
                        businessObjectSetImplementation,
                        this, logging);

                    this._BusinessObjectSets.Add(boi.Id, boi);

                    boi.ReferenceBusinessObjectSetDefinition =
                    this.referenceBusinessAreaDefinition.GetBusinessObjectSetDefinition(
                    boi.ReferenceBusinessObjectSetDefinitionId);
                    // This is a lookup by dictionary key, so it finds the object only when the
                    // object implementation's Id equals that definition Id, and it yields null
                    // otherwise.
                    boi.ReferenceBusinessObjectImplementation =
                        this.GetBusinessObjectImplementation(
                        boi.ReferenceBusinessObjectSetDefinition.ReferenceBusinessObjectDefinitionId);
                }
            }
        }

        /// <summary>
        /// When the wrapper exists, replaces the method dictionary, builds each method with this
        /// area as parent, and links it to its definition through this area's definition.
        /// </summary>
        public void ParseMethodImplementations(XmlNode node, Logging logging)
        {
            XmlNode methodsImplementations = node.SelectSingleNode("MethodImplementations");
            if (methodsImplementations != null)
            {
                this._Methods = new Dictionary<string, IMethodImplementation>();

                IMethodImplementation boi = null; ;
                foreach (XmlNode methodImplementation in methodsImplementations.ChildNodes)
                {
                    boi = new MethodImplementationDemo(
                        methodImplementation,
                        this, logging);

                    this._Methods.Add(boi.Id, boi);

                    boi.ReferenceMethodDefinition =
                        this.referenceBusinessAreaDefinition.GetMethodDefinition(
                        boi.ReferenceMethodDefinitionId);
                }
            }
        }

        /// <summary>
        /// When the wrapper exists, replaces the composition dictionary, builds each composition
        /// with this area as parent, and links it to its definition through this area's definition.
        /// </summary>
        public void ParseCompositionImplementations(XmlNode node, Logging logging)
        {
            XmlNode compositionsImplementations = node.SelectSingleNode("CompositionImplementations");
            if (compositionsImplementations != null)
            {
                this._Compositions = new Dictionary<string, ICompositionImplementation>();
                ICompositionImplementation ci = null;
                foreach (XmlNode compositionImplementation in compositionsImplementations.ChildNodes)
                {
                    ci = new CompositionImplementationDemo(compositionImplementation,
                        this, logging);
                    this._Compositions.Add(ci.Id, ci);

                    ci.ReferenceCompositionDefinition =
                    this.referenceBusinessAreaDefinition.GetCompositionDefinition(
                        ci.ReferenceCompositionDefinitionId);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown id; a null id makes Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public IBusinessAreaImplementation GetBusinessAreaImplementation(string id)
        {
            if (this._BusinessAreas.ContainsKey(id))
            {
                IBusinessAreaImplementation businessAreaImplementation;
                this._BusinessAreas.TryGetValue(id, out businessAreaImplementation);
                return businessAreaImplementation;
            }
            return null;
        }

        /// <summary>
        /// businessArea only goes to the method's constructor; ParentBusinessArea is set to this
        /// area afterwards, whatever was passed in.
        /// </summary>
        public IMethodImplementation AddMethodImplementation(IMethodDefinition definition,
            IBusinessAreaImplementation businessArea)
        {
            if (this._Methods == null)
                this._Methods = new Dictionary<string, IMethodImplementation>();

            IMethodImplementation ret = null;
            ret = new MethodImplementationDemo(definition, businessArea);
            ret.ParentBusinessArea = this;
            this._Methods.Add(ret.Id, ret);

            return ret;
        }

        /// <summary>
        /// Unknown ids and null stored values are both skipped.
        /// </summary>
        public void RenameMethodImplementation(string id, string newName)
        {
            if (this._Methods.ContainsKey(id))
            {
                IMethodImplementation wi;
                this._Methods.TryGetValue(id, out wi);
                if (wi != null)
                    wi.Name = newName;
            }
        }

        public void RemoveMethodImplementation(string id)
        {
            // Unknown ids are ignored.
            if (this._Methods.ContainsKey(id))
                this._Methods.Remove(id);
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public IMethodImplementation GetMethodImplementation(string id)
        {
            if (this._Methods.ContainsKey(id))
            {
                IMethodImplementation ret;
                this._Methods.TryGetValue(id, out ret);
                return ret;
            }

            return null;
        }
        #endregion

        #region IObject members

        /// <summary>
        /// Hides the base Name: the getter reads the name straight from the referenced definition,
        /// so renaming the definition renames this area, and reading it needs
        /// ReferenceBusinessAreaDefinition to be set. Assignments made through this type, including
        /// the ones in the constructors, store nothing.
        /// </summary>
        public new string Name
        {
            get { return ReferenceBusinessAreaDefinition.Name; }
            set { }
        }

        #endregion

    }
}
