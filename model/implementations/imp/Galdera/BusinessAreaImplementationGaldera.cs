/*
 * Builds and holds one node of a tree of Galdera business area implementations, either mirrored
 * from a business area definition or read back from XML, and writes it out again with Serialize.
 * Both building constructors create child areas, business objects, object sets, compositions and
 * methods, give each this area as parent, and link each to its definition, which is looked up
 * through this area's own referenced definition. Business objects are always filled in before
 * object sets, because each set finds its object implementation by Id among this area's objects.
 * The connection settings are read through getters that copy a missing value from the parent area
 * on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.runtime;

namespace dortezo.model.implementations.imp.Galdera
{
	/// <summary>
	/// One business area of the Galdera implementation tree. The child collections are keyed by Id.
	/// Library, Vrc, HostName and PortNumber fall back to the parent area when they are unset.
	/// </summary>
	public class BusinessAreaImplementationGaldera : ObjectImplementation, IBusinessAreaImplementation
	{
		/// <summary>
		/// Each collection maps a child's Id at insert time to the child. When the matching XML
		/// section exists, the Parse methods for objects, sets, compositions and methods replace
		/// their dictionary with a new one, while child areas are added to the existing dictionary.
		/// </summary>
		private Dictionary<string, IBusinessAreaImplementation> _BusinessAreas;
		private Dictionary<string, IBusinessObjectImplementation> _BusinessObjects;
		private Dictionary<string, IBusinessObjectSetImplementation> _BusinessObjectSets;
		private Dictionary<string, ICompositionImplementation> _Compositions;
		private Dictionary<string, IMethodImplementation> _Methods;

		/// <summary>
		/// Set by whoever adds this area to a parent; the connection getters follow it upward and
		/// cast it to this class.
		/// </summary>
		private IBusinessAreaImplementation _ParentBusinessArea;

		/// <summary>
		/// Backing values for the inheriting getters: null or empty text, and zero for portNumber,
		/// count as unset.
		/// </summary>
		private String hostName;
		private String library;
		private Int32 portNumber;

		/// <summary>
		/// Backs both BusinessAreaDefinition and ReferenceBusinessAreaDefinition; the Parse methods
		/// look up child definitions through it directly.
		/// </summary>
		private IBusinessAreaDefinition referenceBusinessAreaDefinition;
		private String referenceBusinessAreaDefinitionId;
		private String vrc;

		/// <summary>
		/// Mirrors a definition: keeps its Id and the definition itself, then walks each of its
		/// child collections and creates a matching Galdera implementation for every entry,
		/// recursively for child areas.
		/// </summary>
		public BusinessAreaImplementationGaldera(IBusinessAreaDefinition definition)
		{
			Name = definition.Name;
			BusinessImplementationType = BusinessImplementationType.Galdera;
			ReferenceBusinessAreaDefinitionId = definition.Id;
			ReferenceBusinessAreaDefinition = definition;

			_BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
			_BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
			_Compositions = new Dictionary<string, ICompositionImplementation>();
			_BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
			_Methods = new Dictionary<string, IMethodImplementation>();

			if (definition.HasBusinessAreas())
			{
				foreach (KeyValuePair<string, IBusinessAreaDefinition> kvp in definition.BusinessAreas)
				{
					// Each child runs this same constructor on its own definition, so its whole
					// subtree is built before this call returns; its parent link is set only after
					// that.
					AddBusinessAreaImplementation(kvp.Value);
				}
			}
			if (definition.HasBusinessObjects())
			{
				foreach (KeyValuePair<string, IBusinessObjectDefinition> kvp in definition.BusinessObjects)
				{
					AddBusinessObjectImplementation(kvp.Value);
				}
			}
			if (definition.HasBusinessObjectSets())
			{
				foreach (KeyValuePair<string, IBusinessObjectSetDefinition> kvp in definition.BusinessObjectSets)
				{
					// Runs after the business object loop so that
					// AddBusinessObjectSetImplementation can find the referenced object
					// implementation in _BusinessObjects.
					AddBusinessObjectSetImplementation(kvp.Value);
				}
			}
			if (definition.HasCompositions())
			{
				foreach (KeyValuePair<string, ICompositionDefinition> kvp in definition.Compositions)
				{
					AddCompositionImplementation(kvp.Value);
				}
			}
			if (definition.HasMethods())
			{
				foreach (KeyValuePair<string, IMethodDefinition> kvp in definition.Methods)
				{
					// This area is passed as the method's business area, and
					// AddMethodImplementation also makes it the parent.
					AddMethodImplementation(kvp.Value, this);
				}
			}
		}

		/// <summary>
		/// Creates an area with empty collections and no definition or parent; callers set the rest
		/// through the properties.
		/// </summary>
		public BusinessAreaImplementationGaldera()
		{
			BusinessImplementationType = BusinessImplementationType.Galdera;
			_BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
			_BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
			_Compositions = new Dictionary<string, ICompositionImplementation>();
			_BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
			_Methods = new Dictionary<string, IMethodImplementation>();
		}

		/// <summary>
		/// Reads one BusinessAreaImplementation element in the shape Serialize writes. model is
		/// given for a top-level area and null for nested ones, which then need businessArea to
		/// resolve their definition.
		/// </summary>
		public BusinessAreaImplementationGaldera(XmlNode node, Model model, IBusinessAreaImplementation businessArea, Logging logging) : base(node)
		{
		    if(logging!=null)
            logging.AppendToLogFile("BusinessAreaImplementation:" + this.Id);
			BusinessImplementationType =BusinessImplementationType.Galdera;
			BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
			_BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
			_BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
			_Compositions = new Dictionary<string, ICompositionImplementation>();
			_BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
			_Methods = new Dictionary<string, IMethodImplementation>();

			// Every attribute is optional; a missing one leaves the value unset, so the inheriting
			// getters fall back to the parent.
			var attribute = node.Attributes["ReferenceBusinessAreaDefinition"];
			if (attribute != null)
			{
				ReferenceBusinessAreaDefinitionId = attribute.InnerText;
				if(logging!=null)
                logging.AppendToLogFile("\tReferenceBusinessAreaDefinitionId:" + ReferenceBusinessAreaDefinitionId);
			}

			attribute = node.Attributes["ImplementationType"];
			if (attribute != null)
			{
				// Only the Galdera text is matched; any other text leaves the type as Galdera set
				// above, and it is still logged.
				if (attribute.InnerText.Equals(BusinessImplementationType.Galdera.ToString()))
				{
					BusinessImplementationType = BusinessImplementationType.Galdera;
				}
				if(logging!=null)
                logging.AppendToLogFile("\tImplementationType:" + attribute.InnerText);
			}

			attribute = node.Attributes["Library"];
			if (attribute != null)Library = attribute.InnerText;

			attribute = node.Attributes["Vrc"];
			if (attribute != null)Vrc = attribute.InnerText;

			attribute = node.Attributes["Hostname"];
			// The attribute is spelled Hostname, the same as Serialize writes it.
			if (attribute != null)HostName = attribute.InnerText;

			attribute = node.Attributes["PortNumber"];
			// Int32.Parse throws FormatException on non-numeric text and OverflowException on
			// values outside Int32. A written 0 leaves the port unset, so it is inherited.
			if (attribute != null)PortNumber = Int32.Parse(attribute.InnerText);

			if (model != null)
			{
				// A top-level area resolves its definition by Id from the model-wide definition.
				ReferenceBusinessAreaDefinition = model.Definition.GetBusinessAreaDefinition(ReferenceBusinessAreaDefinitionId);
			}
			else
			{
				// A nested area looks its definition up inside the parent's definition. If the
				// parent has none, the result is null, and the object, set, composition and method
				// parses below also leave their definitions null.
				ReferenceBusinessAreaDefinition = businessArea.ReferenceBusinessAreaDefinition?.GetBusinessAreaDefinition(ReferenceBusinessAreaDefinitionId);
			}

			if (logging!=null && ReferenceBusinessAreaDefinition == null)
			{
                logging.AppendToLogFile("\tReferenceBusinessAreaDefinition with id:" + ReferenceBusinessAreaDefinitionId + " could not be found");
			}
			if (ReferenceBusinessAreaDefinition != null)
			{
				Name = ReferenceBusinessAreaDefinition.Name;
			}
			// A node without an Id takes the Id of its definition, which is then the key the
			// parent stores this area under.
			if (Id == null || Id.Equals(""))
			{
				if (ReferenceBusinessAreaDefinition != null)
				{
					Id = ReferenceBusinessAreaDefinition.Id;
				}
			}
			// The definition must be resolved before the children are parsed, because each nested
			// area resolves its own definition through this area's
			// ReferenceBusinessAreaDefinition.
			ParentBusinessArea = businessArea;
			ParseBusinessAreaImplementations(node,logging);
			// Must stay ahead of the object set parse on the next line.
			ParseBusinessObjectImplementations(node,logging);
			ParseBusinessObjectSetImplementations(node,logging);
			ParseCompositionImplementations(node,logging);
			ParseMethodImplementations(node,logging);
		}

		/// <summary>
		/// A second name for the same field as ReferenceBusinessAreaDefinition; writing either one
		/// changes both.
		/// </summary>
		public IBusinessAreaDefinition BusinessAreaDefinition
		{
			get { return referenceBusinessAreaDefinition; }
			set { referenceBusinessAreaDefinition = value; }
		}

		/// <summary>
		/// On the first read of an empty value, this copies the parent's value into this area and
		/// keeps it. A later change on the parent is then not seen here. The parent must be a
		/// BusinessAreaImplementationGaldera, or the cast throws.
		/// </summary>
		public string Library
		{
			get
			{
				if (string.IsNullOrEmpty(library))
				{
					if (ParentBusinessArea != null)
					{
						library = ((BusinessAreaImplementationGaldera)ParentBusinessArea).Library;
					}
				}
				return library;
			}
			set { library = value; }
		}

		/// <summary>
		/// Inherits from the parent in the same way as Library, including the copy on first read
		/// and the cast of the parent to this class.
		/// </summary>
		public string Vrc
		{
			get
			{
				if (string.IsNullOrEmpty(vrc))
				{
					if (ParentBusinessArea != null)
					{
						vrc = ((BusinessAreaImplementationGaldera)ParentBusinessArea).Vrc;
					}
				}
				return vrc;
			}
			set { vrc = value; }
		}

		/// <summary>
		/// Inherits from the parent in the same way as Library; the XML attribute for it is
		/// Hostname.
		/// </summary>
		public string HostName
		{
			get
			{
				if (string.IsNullOrEmpty(hostName))
				{
					if (ParentBusinessArea != null)
					{
						hostName = ((BusinessAreaImplementationGaldera)ParentBusinessArea).HostName;
					}
				}
				return hostName;
			}
			set { hostName = value; }
		}

		public int PortNumber
		{
			get
			{
				// Zero counts as unset, so an explicit port of 0 is replaced as well. Example:
				// parent 8080, this area 0, so the first read stores and returns 8080. If the
				// parent also yields 0, 0 is kept and the next read asks the parent again.
				if (portNumber.Equals(0))
				{
					if (ParentBusinessArea != null)
					{
						portNumber = ((BusinessAreaImplementationGaldera)ParentBusinessArea).PortNumber;
					}
				}
				return portNumber;
			}
			set { portNumber = value; }
		}

		public Dictionary<string, IMethodImplementation> Methods
		{
			get { return _Methods; }
			set { _Methods = value; }
		}

		public Dictionary<string, IBusinessAreaImplementation> BusinessAreas
		{
			get { return _BusinessAreas; }
			set { _BusinessAreas = value; }
		}

		public string ReferenceBusinessAreaDefinitionId
		{
			get { return referenceBusinessAreaDefinitionId; }
			set { referenceBusinessAreaDefinitionId = value; }
		}

		public IBusinessAreaDefinition ReferenceBusinessAreaDefinition
		{
			get { return referenceBusinessAreaDefinition; }
			set { referenceBusinessAreaDefinition = value; }
		}

		public Dictionary<string, ICompositionImplementation> Compositions
		{
			get { return _Compositions; }
			set { _Compositions = value; }
		}

		public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaDefinition definition)
		{
			if (_BusinessAreas == null)
			{
				_BusinessAreas = new Dictionary<string, IBusinessAreaImplementation>();
			}
			IBusinessAreaImplementation implementation = new BusinessAreaImplementationGaldera(definition);
			// Dictionary.Add throws ArgumentException when another child already uses this Id; the
			// new child's parent link is then never set.
			_BusinessAreas.Add(implementation.Id, implementation);
			implementation.ParentBusinessArea = this;
			return implementation;
		}

		public IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaImplementation implementation)
		{
			try
			{
				// An ArgumentException from Add, such as one for a duplicate Id, is caught below.
				// The implementation is then returned without being stored or given this parent.
				_BusinessAreas.Add(implementation.Id, implementation);
				implementation.ParentBusinessArea = this;
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.InnerException);
			}
			return implementation;
		}

		public void RenameBusinessAreaImplementation(string id, string newName)
		{
			// Unknown ids are ignored.
			if (_BusinessAreas.ContainsKey(id))
			{
				IBusinessAreaImplementation impl;
				_BusinessAreas.TryGetValue(id, out impl);
				impl.Name = newName;
			}
		}

		public void RemoveBusinessAreaImplementation(string id)
		{
			// Unknown ids are ignored; only the entry in this area's dictionary is dropped.
			if (_BusinessAreas.ContainsKey(id))
			{
				_BusinessAreas.Remove(id);
			}
		}

		public IBusinessObjectImplementation AddBusinessObjectImplementation(IBusinessObjectDefinition definition)
		{
			if (_BusinessObjects == null)
			{
				_BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
			}
			IBusinessObjectImplementation implementation = new BusinessObjectImplementationGaldera(definition);
			implementation.ParentBusinessArea = this;
			_BusinessObjects.Add(implementation.Id, implementation);
			return implementation;
		}

		public void RenameBusinessObjectImplementation(string id, string newName)
		{
			if (_BusinessObjects.ContainsKey(id))
			{
				IBusinessObjectImplementation impl;
				_BusinessObjects.TryGetValue(id, out impl);
				impl.Name = newName;
			}
		}

		public void RemoveBusinessObjectImplementation(string id)
		{
			if (_BusinessObjects.ContainsKey(id))
			{
				_BusinessObjects.Remove(id);
			}
		}

		public IBusinessObjectImplementation GetBusinessObjectImplementation(string id)
		{
			// A null id or a null dictionary gives null instead of an exception.
			if (id != null && _BusinessObjects != null && _BusinessObjects.ContainsKey(id))
			{
				IBusinessObjectImplementation impl;
				_BusinessObjects.TryGetValue(id, out impl);
				return impl;
			}
			return null;
		}

		public IBusinessObjectSetImplementation AddBusinessObjectSetImplementation(IBusinessObjectSetDefinition definition)
		{
			if (_BusinessObjectSets == null)
			{
				_BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
			}
			IBusinessObjectSetImplementation implementation = new BusinessObjectSetImplementationGaldera(definition);
			implementation.ParentBusinessArea = this;
			_BusinessObjectSets.Add(implementation.Id, implementation);
			// The definition must name its object definition. The object implementation is
			// searched only among this area's own objects and is null if it has not been added
			// yet.
			implementation.ReferenceBusinessObjectImplementation = GetBusinessObjectImplementation(definition.ReferenceBusinessObjectDefinition.Id);
			implementation.ReferenceBusinessObjectImplementationId = definition.ReferenceBusinessObjectDefinition.Id;
			return implementation;
		}

		public void RenameBusinessObjectSetImplementation(string id, string newName)
		{
			if (_BusinessObjectSets.ContainsKey(id))
			{
				IBusinessObjectSetImplementation impl;
				_BusinessObjectSets.TryGetValue(id, out impl);
				impl.Name = newName;
			}
		}

		public void RemoveBusinessObjectSetImplementation(string id)
		{
			if (_BusinessObjectSets.ContainsKey(id))
			{
				_BusinessObjectSets.Remove(id);
			}
		}

		public IBusinessObjectSetImplementation GetBusinessObjectSetImplementation(string id)
		{
			// A null or unknown id gives null.
			if (id != null && _BusinessObjectSets.ContainsKey(id))
			{
				IBusinessObjectSetImplementation impl;
				_BusinessObjectSets.TryGetValue(id, out impl);
				return impl;
			}
			return null;
		}

		public ICompositionImplementation AddCompositionImplementation(ICompositionDefinition definition)
		{
			if (_Compositions == null)
			{
				_Compositions = new Dictionary<string, ICompositionImplementation>();
			}
			ICompositionImplementation implementation = new CompositionImplementationGaldera(definition);
			implementation.ParentBusinessArea = this;
			_Compositions.Add(implementation.Id, implementation);
			return implementation;
		}

		public void RenameCompositionImplementation(string id, string newName)
		{
			if (_Compositions.ContainsKey(id))
			{
				ICompositionImplementation impl;
				_Compositions.TryGetValue(id, out impl);
				impl.Name = newName;
			}
		}

		public void RemoveCompositionImplementation(string id)
		{
			if (_Compositions.ContainsKey(id))
			{
				_Compositions.Remove(id);
			}
		}

		public ICompositionImplementation GetCompositionImplementation(string id)
		{
			if (id != null && _Compositions != null && _Compositions.ContainsKey(id))
			{
				ICompositionImplementation impl;
				_Compositions.TryGetValue(id, out impl);
				return impl;
			}
			return null;
		}

		public IMethodImplementation GetMethodImplementationByName(string name)
		{
			// Linear scan of this area's own methods. The first name match in dictionary
			// enumeration order wins, and string.Equals compares ordinally and case-sensitively.
			foreach (KeyValuePair<string, IMethodImplementation> kvp in Methods)
			{
				if (kvp.Value.Name.Equals(name))
				{
					return kvp.Value;
				}
			}
			return null;
		}

		public IBusinessAreaImplementation GetBusinessAreaImplementationByIdAndType(string id, BusinessImplementationType type)
		{
			// Searches direct children only; a match needs both the Id and the implementation
			// type.
			foreach (KeyValuePair<string, IBusinessAreaImplementation> kvp in BusinessAreas)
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
			get { return _ParentBusinessArea; }
			set { _ParentBusinessArea = value; }
		}

		public Dictionary<string, IBusinessAreaImplementation> GetBusinessAreaImplementationsById(string id)
		{
			// The result is keyed by each match's Name, so two matches sharing a name make Add
			// throw ArgumentException.
			var returnDict = new Dictionary<string, IBusinessAreaImplementation>();

			foreach (KeyValuePair<string, IBusinessAreaImplementation> kvp in BusinessAreas)
			{
				if (kvp.Value.Id.Equals(id))
				{
					returnDict.Add(kvp.Value.Name, kvp.Value);
				}
			}
			return returnDict;
		}

		public bool HasBusinessAreas()
		{
			// A null dictionary counts as empty, so Serialize skips that section.
			return _BusinessAreas != null && _BusinessAreas.Count > 0;
		}

		public bool HasCompositions()
		{
			return _Compositions != null && _Compositions.Count > 0;
		}

		public Dictionary<string, IBusinessObjectImplementation> BusinessObjects
		{
			get { return _BusinessObjects; }
			set { _BusinessObjects = value; }
		}

		public bool HasBusinessObjects()
		{
			return _BusinessObjects != null && _BusinessObjects.Count > 0;
		}

		public Dictionary<string, IBusinessObjectSetImplementation> BusinessObjectSets
		{
			get { return _BusinessObjectSets; }
			set { _BusinessObjectSets = value; }
		}

		public bool HasBusinessObjectSets()
		{
			return _BusinessObjectSets != null && _BusinessObjectSets.Count > 0;
		}

		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlNode node = parentNode.OwnerDocument.CreateElement("BusinessAreaImplementation");
			parentNode.AppendChild(node);
			base.Serialize(node);
			XmlAttribute attribute = parentNode.OwnerDocument.CreateAttribute("ImplementationType");
			attribute.InnerText = BusinessImplementationType.ToString();
			node.Attributes.Append(attribute);

			attribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessAreaDefinition");
			// Written even when null; the XML constructor uses it to look the definition up again.
			attribute.InnerText = ReferenceBusinessAreaDefinitionId;
			node.Attributes.Append(attribute);

			// Child areas are written first; every area writes its own connection attributes.
			if (HasBusinessAreas())
			{
				XmlNode businessAreaNode = parentNode.OwnerDocument.CreateElement("BusinessAreaImplementations");
				node.AppendChild(businessAreaNode);
				foreach (KeyValuePair<string, IBusinessAreaImplementation> kvp in _BusinessAreas)
				{
					kvp.Value.Serialize(businessAreaNode);
				}
			}

			attribute = parentNode.OwnerDocument.CreateAttribute("Library");
			// Values read here may be inherited, so a nested area writes its parent's settings as
			// its own.
			attribute.InnerText = Library;
			node.Attributes.Append(attribute);

			attribute = parentNode.OwnerDocument.CreateAttribute("Vrc");
			attribute.InnerText = Vrc;
			node.Attributes.Append(attribute);

			attribute = parentNode.OwnerDocument.CreateAttribute("Hostname");
			attribute.InnerText = HostName;
			node.Attributes.Append(attribute);

			attribute = parentNode.OwnerDocument.CreateAttribute("PortNumber");
			// An unset port with nothing to inherit is written as 0, which the XML constructor
			// reads back as unset.
			attribute.InnerText = PortNumber.ToString();
			node.Attributes.Append(attribute);

			// Element order here does not matter for reading, because the XML constructor finds
			// each section by its name.
			if (HasCompositions())
			{
				XmlNode compositionParentNode = parentNode.OwnerDocument.CreateElement("CompositionImplementations");
				node.AppendChild(compositionParentNode);
				foreach (KeyValuePair<string, ICompositionImplementation> kvp in _Compositions)
				{
					kvp.Value.Serialize(compositionParentNode);
				}
			}
			if (HasBusinessObjects())
			{
				XmlNode boParentNode = parentNode.OwnerDocument.CreateElement("BusinessObjectImplementations");
				node.AppendChild(boParentNode);
				foreach (KeyValuePair<string, IBusinessObjectImplementation> kvp in _BusinessObjects)
				{
					kvp.Value.Serialize(boParentNode);
				}
			}
			if (HasBusinessObjectSets())
			{
				XmlNode bosParentNode = parentNode.OwnerDocument.CreateElement("BusinessObjectSetImplementations");
				node.AppendChild(bosParentNode);
				foreach (KeyValuePair<string, IBusinessObjectSetImplementation> kvp in _BusinessObjectSets)
				{
					kvp.Value.Serialize(bosParentNode);
				}
			}

			if (HasMethods())
			{
				XmlNode meParentNode = parentNode.OwnerDocument.CreateElement("MethodImplementations");
				node.AppendChild(meParentNode);
				foreach (KeyValuePair<string, IMethodImplementation> kvp in _Methods)
				{
					kvp.Value.Serialize(meParentNode);
				}
			}

			return node;
		}

		public bool HasMethods()
		{
			return _Methods != null && _Methods.Count > 0;
		}


		public void ParseBusinessAreaImplementations(XmlNode node, Logging logging)
		{
			// Only a direct child element with this exact name is found. Each child node under it
			// is parsed as one area.
			XmlNode baImpl = node.SelectSingleNode("BusinessAreaImplementations");

			if (baImpl != null)
			{
				foreach (XmlNode child in baImpl.ChildNodes)
				{
					// Passing null for the model makes the child resolve its definition through
					// this area.
					var subBAImpl = new BusinessAreaImplementationGaldera(child, null, this, logging);
					BusinessAreas.Add(subBAImpl.Id, subBAImpl);
					subBAImpl.ParentBusinessArea = this;
				}
			}
		}

		public void ParseBusinessObjectImplementations(XmlNode node, Logging logging)
		{
			XmlNode boImpl = node.SelectSingleNode("BusinessObjectImplementations");

			if (boImpl != null)
			{
				// A present section replaces the whole dictionary, dropping anything added before.
				_BusinessObjects = new Dictionary<string, IBusinessObjectImplementation>();
				foreach (XmlNode child in boImpl.ChildNodes)
				{
					IBusinessObjectImplementation impl = new BusinessObjectImplementationGaldera(child, this, logging);
					_BusinessObjects.Add(impl.Id, impl);
					// An area or object definition that is not found was logged and leaves the
					// object without a definition and a name.
					impl.ReferenceBusinessObjectDefinition = referenceBusinessAreaDefinition?.GetBusinessObjectDefinition(impl.ReferenceBusinessObjectDefinitionId);
					impl.ReferenceBusinessObjectDefinitionId = impl.ReferenceBusinessObjectDefinitionId;
					if (impl.ReferenceBusinessObjectDefinition != null)
						impl.Name = impl.ReferenceBusinessObjectDefinition.Name;
				}
			}
		}

		public void ParseBusinessObjectSetImplementations(XmlNode node, Logging logging)
		{
			XmlNode bosImpl = node.SelectSingleNode("BusinessObjectSetImplementations");

			if (bosImpl != null)
			{
				_BusinessObjectSets = new Dictionary<string, IBusinessObjectSetImplementation>();
				foreach (XmlNode child in bosImpl.ChildNodes)
				{
					// The set reads its own attributes from the node. Its definition and object
					// implementation are linked afterwards, here in this area.
					IBusinessObjectSetImplementation impl = new BusinessObjectSetImplementationGaldera(child,this, logging);
					_BusinessObjectSets.Add(impl.Id, impl);
					impl.ReferenceBusinessObjectSetDefinition = referenceBusinessAreaDefinition?.GetBusinessObjectSetDefinition(impl.ReferenceBusinessObjectSetDefinitionId);
					// A set definition that is not found leaves no object implementation. The object
					// implementation must already be parsed for this lookup to return it.
					impl.ReferenceBusinessObjectImplementation = GetBusinessObjectImplementation(impl.ReferenceBusinessObjectSetDefinition?.ReferenceBusinessObjectDefinitionId);
				}
			}
		}

		public void ParseMethodImplementations(XmlNode node, Logging logging)
		{
			XmlNode meImpl = node.SelectSingleNode("MethodImplementations");

			if (meImpl != null)
			{
				_Methods = new Dictionary<string, IMethodImplementation>();
				foreach (XmlNode child in meImpl.ChildNodes)
				{
					// The method definition is looked up by the Id the method read from its node;
					// it is null when this area has no definition.
					IMethodImplementation impl  = new MethodImplementationGaldera(child, this, logging);
					_Methods.Add(impl.Id, impl);
					impl.ReferenceMethodDefinition = referenceBusinessAreaDefinition?.GetMethodDefinition(impl.ReferenceMethodDefinitionId);
				}
			}
		}

		public void ParseCompositionImplementations(XmlNode node, Logging logging)
		{
			XmlNode coImpl = node.SelectSingleNode("CompositionImplementations");

			if (coImpl != null)
			{
				_Compositions = new Dictionary<string, ICompositionImplementation>();
				foreach (XmlNode child in coImpl.ChildNodes)
				{
					ICompositionImplementation impl = new CompositionImplementationGaldera(child, this, logging);
					_Compositions.Add(impl.Id, impl);
					// The composition definition is looked up the same way as the method
					// definitions and is null when it is missing.
					impl.ReferenceCompositionDefinition = referenceBusinessAreaDefinition?.GetCompositionDefinition(impl.ReferenceCompositionDefinitionId);

				}
			}
		}

		public IBusinessAreaImplementation GetBusinessAreaImplementation(String id)
		{
			// Direct children only; an unknown id gives null.
			if (_BusinessAreas.ContainsKey(id))
			{
				IBusinessAreaImplementation impl;
				_BusinessAreas.TryGetValue(id, out impl);
				return impl;
			}
			return null;
		}

		public IMethodImplementation AddMethodImplementation(IMethodDefinition definition, IBusinessAreaImplementation businessArea)
		{
			if (_Methods == null)
			{
				_Methods = new Dictionary<string, IMethodImplementation>();
			}
			// The businessArea argument goes only to the method's constructor. The parent is
			// always set to this area, and the method is keyed by its Id.
			IMethodImplementation implementation = new MethodImplementationGaldera(definition, businessArea);
            implementation.ParentBusinessArea = this;
			_Methods.Add(implementation.Id, implementation);
			return implementation;
		}

		public void RenameMethodImplementation(string id, string newName)
		{
			// Unknown ids are ignored.
			if (_Methods.ContainsKey(id))
			{
				IMethodImplementation impl;
			    _Methods.TryGetValue(id, out impl);
				if (impl != null)
					impl.Name = newName;
			}
		}

		public void RemoveMethodImplementation(string id)
		{
			if (_Methods.ContainsKey(id))
			{
				_Methods.Remove(id);
			}
		}

		public IMethodImplementation GetMethodImplementation(string id)
		{
			// A direct lookup by Id; an unknown id gives null.
			if (_Methods.ContainsKey(id))
			{
				IMethodImplementation impl;
				_Methods.TryGetValue(id, out impl);
				return impl;
			}
			return null;
		}

		/// <summary>
		/// The name is read from the referenced definition on every call; assigned values are
		/// discarded.
		/// </summary>
		public string Name
		{
			get { return ReferenceBusinessAreaDefinition.Name; }
			set {  }
		}
	}
}
