/*
 * Holds one node of a tree of business-area definitions: nested areas, compositions, business
 * objects, business object sets and methods, each kept in a dictionary keyed by its Id. The XML
 * constructor reads each child container and gives every child a zero-based Sequence and a
 * back-link to this area. It then resolves Id references in sets, business-object fields and
 * composition elements against this area's own dictionaries, and loads methods last. Nested areas
 * are built recursively and also registered by Name on the model. The Add, Rename, Remove and Get
 * methods edit the dictionaries, GetReferences scans for Id matches, and Serialize writes the tree
 * back under the container names the constructor reads.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
	/// <summary>
	/// One area is both a container and a child: ParentBusinessArea links upward, the BusinessAreas
	/// dictionary links downward, and the two are kept in step by the constructor and both
	/// AddBusinessAreaDefinition overloads.
	/// </summary>
	public class BusinessAreaDefinition : ObjectDefinition, IBusinessAreaDefinition
	{
		/// <summary>
		/// All five child dictionaries are keyed by the child's Id, not its Name, so Dictionary.Add
		/// throws ArgumentException on a repeated Id while repeated names are allowed.
		/// </summary>
		private Dictionary<String, IBusinessAreaDefinition> _BusinessAreas;
		private Dictionary<String, ICompositionDefinition> _Compositions;
		private Dictionary<String, IBusinessObjectDefinition> _BusinessObjects;
		private Dictionary<String, IBusinessObjectSetDefinition> _BusinessObjectSets;
		private Dictionary<String, IMethodDefinition> _Methods;
		/// <summary>
		/// Stays null for a root area and for an area built with the parameterless constructor
		/// until an Add method or the loading parent sets it.
		/// </summary>
		private IBusinessAreaDefinition _ParentBusinessArea;

		/// <summary>
		/// The Name written to the log is whatever the base constructor set from the node, because
		/// the base constructor runs before this body.
		/// </summary>
		public BusinessAreaDefinition(ModelDefinition modelDefinition, XmlNode node, Logging logging) : base(node)
		{
			if (logging != null)
			{
				logging.AppendToLogFile ("BusinessAreaDefinition:" + Name);
			}
			
			DefinitionType = DefinitionType.BusinessArea;
			_BusinessAreas = new Dictionary<String, IBusinessAreaDefinition> ();
			// SelectSingleNode returns only the first matching container element; when it is
			// absent the dictionary stays empty rather than null, so later lookups and Serialize
			// can rely on it existing.
			XmlNode businessAreas = node.SelectSingleNode ("BusinessAreaDefinitions");
			if (businessAreas != null)
			{
				int count = 0;
				foreach (XmlNode childNode in businessAreas.ChildNodes)
				{
					IBusinessAreaDefinition businessArea = new BusinessAreaDefinition (modelDefinition, childNode, logging);
					_BusinessAreas.Add (businessArea.Id, businessArea);
					// Sequence is assigned after the child is constructed and follows document
					// order, e.g. the third child element gets 2.
					businessArea.Sequence = count;
					businessArea.ParentBusinessArea = this;
					// The model-wide registry is keyed by Name rather than Id, unlike the local
					// dictionary one line above.
					modelDefinition.RuntimeBusinessAreaDefinitions.Add (businessArea.Name, businessArea);
					count++;
				}
			}
			
			_Compositions = new Dictionary<String, ICompositionDefinition> ();
			XmlNode compositions = node.SelectSingleNode ("CompositionDefinitions");
			if (compositions != null)
			{
				int count = 0;
				foreach (XmlNode childNode in compositions.ChildNodes)
				{
					ICompositionDefinition composition = new CompositionDefinition (childNode, logging);
					composition.ParentBusinessArea = this;
					_Compositions.Add (composition.Id, composition);
					composition.Sequence = count;
					count++;
				}
			}
			
			_BusinessObjectSets = new Dictionary<String, IBusinessObjectSetDefinition> ();
			XmlNode businessObjectSets = node.SelectSingleNode ("BusinessObjectSetDefinitions");
			if (businessObjectSets != null)
			{
				int count = 0;
				foreach (XmlNode childNode in businessObjectSets.ChildNodes)
				{
					IBusinessObjectSetDefinition businessObjectSet = new BusinessObjectSetDefinition (childNode, logging);
					businessObjectSet.ParentBusinessArea = this;
					businessObjectSet.Sequence = count;
					_BusinessObjectSets.Add (businessObjectSet.Id, businessObjectSet);
					count++;
				}
			}
			
			_BusinessObjects = new Dictionary<String, IBusinessObjectDefinition> ();
			XmlNode businessObjects = node.SelectSingleNode ("BusinessObjectDefinitions");
			if (businessObjects != null)
			{
				int count = 0;
				foreach (XmlNode childNode in businessObjects.ChildNodes)
				{
					// The business object receives this area in its constructor as well as through
					// ParentBusinessArea on the next line.
					IBusinessObjectDefinition businessObject = new BusinessObjectDefinition (this, childNode, logging);
					businessObject.ParentBusinessArea = this;
					businessObject.Sequence = count;
					_BusinessObjects.Add (businessObject.Id, businessObject);
					count++;
				}
			}


			///After loading all BusinessObjectSets we check if some of them have references to a BusinessObject. If so, we load the BusinessObject Definition into the set definition
			foreach (KeyValuePair<String, IBusinessObjectSetDefinition> businessObjectSetItem in BusinessObjectSets)
			{
				// Must run after the business-object loop above, or every lookup would find an
				// empty dictionary. GetBusinessObjectDefinition returns null for a null Id or an
				// Id not held in this area, so a set pointing at an object in another area ends up
				// with a null reference.
				businessObjectSetItem.Value.ReferenceBusinessObjectDefinition = GetBusinessObjectDefinition(businessObjectSetItem.Value.ReferenceBusinessObjectDefinitionId);
			}
			///After loading all the businessObjects we check if some of them have fields with references to other BusinessObjects. The same we do with the elements of compositions
			foreach (KeyValuePair<String, IBusinessObjectDefinition> businessObjectItem in BusinessObjects)
			{
				// Only fields whose Id matches a business object of this area get a reference; see
				// SetReferenceForFields.
				SetReferenceForFields(businessObjectItem.Value);
			}
			foreach (KeyValuePair<String, ICompositionDefinition> compositionItem in Compositions)
			{
				// All compositions are already loaded at this point, so an element may refer to a
				// composition that appears later in the XML and still resolve.
				SetReferenceForCompositionElements (compositionItem.Value);
			}
			
			// Methods are loaded only after every object, set and composition of this area exists
			// and its references are linked, so anything MethodDefinition reads through the area
			// passed to it sees the loaded state.
			_Methods = new Dictionary<String, IMethodDefinition> ();
			XmlNode methods = node.SelectSingleNode ("MethodDefinitions");
			if (methods != null)
			{
				int count = 0;
				foreach (XmlNode childNode in methods.ChildNodes)
				{
					IMethodDefinition method = new MethodDefinition (this, childNode, logging);
					method.ParentBusinessArea = this;
					method.Sequence = count;
					_Methods.Add (method.Id, method);
					count++;
				}
			}
		}
		
		/// <summary>
		/// Used by AddBusinessAreaDefinition(String): the area gets a fresh GUID string as Id and
		/// five empty dictionaries, while Name, Sequence and ParentBusinessArea are left for the
		/// caller to set.
		/// </summary>
		public BusinessAreaDefinition ()
		{
			Id = Guid.NewGuid ().ToString ();
			_BusinessAreas = new Dictionary<String, IBusinessAreaDefinition> ();
			_Compositions = new Dictionary<String, ICompositionDefinition> ();
			_BusinessObjectSets = new Dictionary<String, IBusinessObjectSetDefinition>();
			_BusinessObjects = new Dictionary<String, IBusinessObjectDefinition>();
			_Methods = new Dictionary<String, IMethodDefinition> ();
		}
		
		/// <summary>
		/// The setter swaps in the whole dictionary and accepts null; the Add methods recreate a
		/// null dictionary, but Rename, Remove and the Id-based Get methods call ContainsKey on it
		/// directly and so expect it to be non-null.
		/// </summary>
		public Dictionary<String, IBusinessAreaDefinition> BusinessAreas
		{
			get
			{
				return this._BusinessAreas;
			}
			set
			{
				this._BusinessAreas = value;
			}
		}

		public Dictionary<String, ICompositionDefinition> Compositions
		{
			get
			{
				return this._Compositions;
			}
			set
			{
				this._Compositions = value;
			}
		}

		/// <summary>
		/// False both for a null and for an empty dictionary; Serialize uses this to omit an empty
		/// CompositionDefinitions element.
		/// </summary>
		public Boolean HasCompositions()
		{
			if (_Compositions != null)
			{
				return _Compositions.Count > 0 ? true : false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same rules as the BusinessAreas property: keyed by Id, replaceable as a whole, non-null
		/// expected by the Id-based methods.
		/// </summary>
		public Dictionary<String, IBusinessObjectDefinition> BusinessObjects
		{
			get
			{
				return this._BusinessObjects;
			}
			set
			{
				this._BusinessObjects = value;
			}
		}
		public Boolean HasBusinessObjects()
		{
			if (_BusinessObjects != null)
			{
				return _BusinessObjects.Count > 0 ? true : false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same rules as the BusinessAreas property: keyed by Id, replaceable as a whole, non-null
		/// expected by the Id-based methods.
		/// </summary>
		public Dictionary<String, IBusinessObjectSetDefinition> BusinessObjectSets
		{
			get
			{
				return this._BusinessObjectSets;
			}
			set
			{
				this._BusinessObjectSets = value;
			}
		}
		public Boolean HasBusinessObjectSets()
		{
			if (_BusinessObjectSets != null)
			{
				return _BusinessObjectSets.Count > 0 ? true : false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same rules as the BusinessAreas property: keyed by Id, replaceable as a whole, non-null
		/// expected by the Id-based methods.
		/// </summary>
		public Dictionary<String, IMethodDefinition> Methods
		{
			get
			{
				return this._Methods;
			}
			set
			{
				this._Methods = value;
			}
		}

		public IBusinessAreaDefinition ParentBusinessArea
		{
			get
			{
				return this._ParentBusinessArea;
			}
			set
			{
				this._ParentBusinessArea = value;
			}
		}

		/// <summary>
		/// Lists readable descriptions of every place in this area that points at the business
		/// object, comparing by Id: methods, fields of business objects and composition elements.
		/// An empty array means no references were found here.
		/// </summary>
		public String[] GetReferences(IBusinessObjectDefinition businessObject)
		{
			List<String> referencingElements = new List<String> ();

			// Referenced from method
			foreach (KeyValuePair<String, IMethodDefinition> method in _Methods)
			{
				foreach (KeyValuePair<String, IArgumentDefinition> arg in method.Value.Arguments)
				{
					if (arg.Value.ReferenceBusinessObjectDefinition != null && arg.Value.ReferenceBusinessObjectDefinition.Id.Equals (businessObject.Id))
					{
						referencingElements.Add ("Method:" + method.Value.Name + " - Argument:" + arg.Value.Name);
					}
				}
				// ReturnTypeDefinition is read without a null check, so every method in this area
				// is expected to have one. The label uses the referenced object's Name, which is
				// the Name of the object passed in, since their Ids match.
				if ((method.Value.ReturnTypeDefinition.ReferenceBusinessObjectDefinition != null) && (method.Value.ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Id.Equals (businessObject.Id)))
				{
					referencingElements.Add ("Method:" + method.Value.Name + " - Return:" + method.Value.ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Name);
				}
			}

			// Referenced from businessObjects in this businessArea.
			foreach (KeyValuePair<String, IBusinessObjectDefinition> otherBusinessObject in _BusinessObjects)
			{
				foreach (KeyValuePair<String, IFieldDefinition> field in otherBusinessObject.Value.Fields)
				{
					if (field.Value.ReferenceBusinessObjectDefinition != null && field.Value.ReferenceBusinessObjectDefinition.Id.Equals (businessObject.Id))
					{
						referencingElements.Add ("BusinessObject:" + otherBusinessObject.Value.Name + " - Field:" + field.Value.Name);
					}
				}
			}

			// Referenced from Composition
			foreach (KeyValuePair<String, ICompositionDefinition> composition in _Compositions)
			{
				foreach (KeyValuePair<String, IElementDefinition> element in composition.Value.Elements)
				{
					if (element.Value.ReferenceBusinessObjectDefinition != null)
					{
						if (element.Value.ReferenceBusinessObjectDefinition.Id.Equals (businessObject.Id))
						{
							referencingElements.Add ("Composition:" + composition.Value.Name + " - Element:" + element.Value.Name);
						}
					}
				}
			}

			return referencingElements.ToArray ();
		}

		/// <summary>
		/// Mirrors the business-object overload but compares ReferenceBusinessObjectSetDefinition
		/// on method arguments, return types, fields and composition elements. Only this area is
		/// scanned, not its nested areas, and an empty array means nothing here points at the set.
		/// </summary>
		public String[] GetReferences(IBusinessObjectSetDefinition businessObjectSet)
		{
			List<String> referencingElements = new List<String> ();

			// Referenced from method. Return and/or arguments
			foreach (KeyValuePair<String, IMethodDefinition> method in _Methods)
			{
				foreach (KeyValuePair<String, IArgumentDefinition> arg in method.Value.Arguments)
				{
					if (arg.Value.ReferenceBusinessObjectSetDefinition != null && arg.Value.ReferenceBusinessObjectSetDefinition.Id.Equals (businessObjectSet.Id))
					{
						referencingElements.Add ("Method:" + method.Value.Name + " - Argument:" + arg.Value.Name);
					}
				}
				// As in the business-object overload, each method must have a ReturnTypeDefinition
				// for this line to run.
				if ((method.Value.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition != null) && (method.Value.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition.Id.Equals (businessObjectSet.Id)))
				{
					referencingElements.Add ("Method:" + method.Value.Name + " - Return:" + method.Value.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition.Name);
				}

			}

			// Referenced from businessObjects in this businessArea.
			foreach (KeyValuePair<String, IBusinessObjectDefinition> businessObject in _BusinessObjects)
			{
				foreach (KeyValuePair<String, IFieldDefinition> field in businessObject.Value.Fields)
				{
					if (field.Value.ReferenceBusinessObjectSetDefinition != null)
					{
						if (field.Value.ReferenceBusinessObjectSetDefinition.Id.Equals (businessObjectSet.Id))
						{
							referencingElements.Add ("BusinessObject:" + businessObject.Value.Name + " - Field:" + field.Value.Name);	
						}
					}
				}
			}

			// Referenced from compositions in this businessArea.
			foreach (KeyValuePair<String, ICompositionDefinition> composition in _Compositions)
			{
				foreach (KeyValuePair<String, IElementDefinition> element in composition.Value.Elements)
				{
					if (element.Value.ReferenceBusinessObjectSetDefinition != null)
					{
						if (element.Value.ReferenceBusinessObjectSetDefinition.Id.Equals (businessObjectSet.Id))
						{
							referencingElements.Add ("Composition:" + composition.Value.Name + " - Element:" + element.Value.Name);
						}
					}
				}
			}

			return referencingElements.ToArray ();
		}

		/// <summary>
		/// Checks method arguments and return types and composition elements only; business-object
		/// fields are not examined for composition references. A composition whose own element
		/// points back at it is listed among its own references.
		/// </summary>
		public String[] GetReferences(ICompositionDefinition composition)
		{
			List<String> referencingElements = new List<String> ();
			// check if the composition is referenced in methods
			foreach (KeyValuePair<String, IMethodDefinition> method in _Methods)
			{
				foreach (KeyValuePair<String, IArgumentDefinition> arg in method.Value.Arguments)
				{
					if (arg.Value.ReferenceCompositionDefinition != null && arg.Value.ReferenceCompositionDefinition.Id.Equals (composition.Id))
					{
						referencingElements.Add ("Method:" + method.Value.Name + " - Argument:" + arg.Value.Name);
					}
				}
				if ((method.Value.ReturnTypeDefinition.ReferenceCompositionDefinition != null) && (method.Value.ReturnTypeDefinition.ReferenceCompositionDefinition.Id.Equals (composition.Id)))
				{
					referencingElements.Add ("Method:" + method.Value.Name + " - Return:" + method.Value.ReturnTypeDefinition.ReferenceCompositionDefinition.Name);
				}

			}

			// Referenced from compositions in this businessArea.
			foreach (KeyValuePair<String,ICompositionDefinition> compositionItem in _Compositions)
			{
				foreach(KeyValuePair<String,IElementDefinition> element in compositionItem.Value.Elements)
				{
					if(element.Value.ReferenceCompositionDefinition != null)
						if (element.Value.ReferenceCompositionDefinition.Id.Equals(composition.Id))
						{
							referencingElements.Add ("Composition:" + compositionItem.Value.Name + " - Element:" + element.Value.Name);
					}
				}
			}
			return referencingElements.ToArray ();
		}

		public Boolean HasMethods()
		{
			if (_Methods != null)
			{
				return _Methods.Count > 0 ? true : false;
			} 
			else
			{
				return false;
			}
		}

		/// <summary>
		/// parentNode must be a node inside a document, not the XmlDocument itself, because
		/// XmlDocument.OwnerDocument is null. The new element is appended to the parent before
		/// being filled.
		/// </summary>
		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlNode node = parentNode.OwnerDocument.CreateElement ("BusinessAreaDefinition");
			parentNode.AppendChild (node);

			// Writes the part shared with other ObjectDefinition types into the new element before
			// any child container is added.
			base.Serialize (node);

			// A container element is written only when its dictionary is non-empty, which matches
			// the constructor treating a missing container as empty. Children are written in
			// dictionary enumeration order, and on reload Sequence is recomputed from the position
			// each child is written at.
			if (HasBusinessAreas ())
			{
				XmlNode areaDefinitionsNode = parentNode.OwnerDocument.CreateElement ("BusinessAreaDefinitions");
				node.AppendChild (areaDefinitionsNode);
				foreach (KeyValuePair<String, IBusinessAreaDefinition> businessAreaDefinitionItem in _BusinessAreas)
				{
					businessAreaDefinitionItem.Value.Serialize (areaDefinitionsNode);
				}
			}

			if (HasCompositions ())
			{
				XmlNode compositionDefinitionsNode = parentNode.OwnerDocument.CreateElement ("CompositionDefinitions");
				node.AppendChild (compositionDefinitionsNode);
				foreach (KeyValuePair<String, ICompositionDefinition> compostionDefinitionItem in _Compositions)
				{
					compostionDefinitionItem.Value.Serialize (compositionDefinitionsNode);
				}
			}

			if (HasBusinessObjects ())
			{
				XmlNode businessObjectsNode = parentNode.OwnerDocument.CreateElement ("BusinessObjectDefinitions");
				node.AppendChild (businessObjectsNode);
				foreach (KeyValuePair<String, IBusinessObjectDefinition> businessObjectDefinitionItem in _BusinessObjects)
				{
					businessObjectDefinitionItem.Value.Serialize (businessObjectsNode);
				}
			}

			if (HasBusinessObjectSets ())
			{
				XmlNode businessObjectSetsNode = parentNode.OwnerDocument.CreateElement ("BusinessObjectSetDefinitions");
				node.AppendChild (businessObjectSetsNode);
				foreach (KeyValuePair<String, IBusinessObjectSetDefinition> businessObjectSetItem in _BusinessObjectSets)
				{
					businessObjectSetItem.Value.Serialize (businessObjectSetsNode);
				}
			}

			if (HasMethods ())
			{
				XmlNode methodsNode = parentNode.OwnerDocument.CreateElement ("MethodDefinitions");
				node.AppendChild (methodsNode);
				foreach (KeyValuePair<String, IMethodDefinition> methodItem in _Methods)
				{
					methodItem.Value.Serialize (methodsNode);
				}
			}
			
			return node;
		}
		
		/// <summary>
		/// Overrides Object.ToString, so a call through an object or interface reference also
		/// gives this XML text.
		/// </summary>
		public override String ToString()
		{
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(stringWriter);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartElement("BusinessAreaDefinition");
			writer.WriteElementString("Name",Name);
			writer.WriteElementString("Id",Id);
			writer.WriteEndElement();
			writer.Flush();
			writer.Close();
			stringWriter.Flush();
			return stringWriter.ToString();
		}

		public IBusinessAreaDefinition AddBusinessAreaDefinition(String name)
		{
			if (_BusinessAreas == null)
			{
				_BusinessAreas = new Dictionary<String, IBusinessAreaDefinition> ();
			}

			// The new area gets a fresh GUID and this area as its parent; neither overload
			// registers the area on the model.
			IBusinessAreaDefinition businessAreaDefinitionToAdd = new BusinessAreaDefinition ();
			businessAreaDefinitionToAdd.Name = name;
			businessAreaDefinitionToAdd.ParentBusinessArea = this;
			// A fresh GUID key cannot clash with an existing one, so this Add does not throw on
			// duplicates; Sequence is not set here.
			_BusinessAreas.Add (businessAreaDefinitionToAdd.Id, businessAreaDefinitionToAdd);

			return businessAreaDefinitionToAdd;
		}
		/// <summary>
		/// Returns null and leaves the area's ParentBusinessArea unchanged when an area with the
		/// same Id is already held here. Otherwise the parent is reassigned to this area, but the
		/// area is not removed from any previous parent's dictionary.
		/// </summary>
		public IBusinessAreaDefinition AddBusinessAreaDefinition(IBusinessAreaDefinition businessArea)
		{
			if (_BusinessAreas == null)
			{
				_BusinessAreas = new Dictionary<String, IBusinessAreaDefinition> ();
			}

			if (_BusinessAreas.ContainsKey(businessArea.Id)) return null;


			_BusinessAreas.Add (businessArea.Id, businessArea);

			businessArea.ParentBusinessArea = this;
			return businessArea;

		}

		/// <summary>
		/// An unknown Id is ignored silently; the ContainsKey check guarantees TryGetValue finds a
		/// value.
		/// </summary>
		public void RenameBusinessAreaDefinition(String id, String newName)
		{
			if (_BusinessAreas.ContainsKey(id))
			{
				IBusinessAreaDefinition businessArea;
				_BusinessAreas.TryGetValue (id, out businessArea);
				businessArea.Name = newName;
			}
		}
		/// <summary>
		/// Removes only the entry in this dictionary: the removed area keeps its ParentBusinessArea
		/// link, the model's Name-keyed registry is not touched, and an unknown Id is ignored.
		/// </summary>
		public void RemoveBusinessAreaDefinition(String id)
		{
			if (_BusinessAreas.ContainsKey(id))
			{
				_BusinessAreas.Remove (id);
			}
		}
		public IBusinessAreaDefinition GetBusinessAreaDefinition(String id)
		{
			if (_BusinessAreas.ContainsKey (id))
			{
				IBusinessAreaDefinition businessArea;
				_BusinessAreas.TryGetValue (id, out businessArea);
				return businessArea;
			}
			return null;
		}

		public IBusinessObjectDefinition AddBusinessObjectDefinition(String name)
		{
			if (_BusinessObjects == null)
			{
				_BusinessObjects = new Dictionary<String, IBusinessObjectDefinition> ();
			}

			// The Id comes from the BusinessObjectDefinition parameterless constructor, so
			// uniqueness of the key depends on that constructor.
			IBusinessObjectDefinition businessObjectDefinitionToAdd = new BusinessObjectDefinition ();
			businessObjectDefinitionToAdd.Name = name;
			businessObjectDefinitionToAdd.ParentBusinessArea = this;
			_BusinessObjects.Add (businessObjectDefinitionToAdd.Id, businessObjectDefinitionToAdd);

			return businessObjectDefinitionToAdd;
		}
		public void RenameBusinessObjectDefinition(String id, String newName)
		{
			if (_BusinessObjects.ContainsKey(id))
			{
				IBusinessObjectDefinition businessObject;
				_BusinessObjects.TryGetValue (id, out businessObject);
				businessObject.Name = newName;
			}
		}
		/// <summary>
		/// Fields, elements, arguments and return types already linked to the removed object keep
		/// pointing at it; GetReferences can list those places before removal.
		/// </summary>
		public void RemoveBusinessObjectDefinition(String id)
		{
			if (_BusinessObjects.ContainsKey(id))
			{
				_BusinessObjects.Remove (id);
			}
		}
		/// <summary>
		/// The only Id-based Get here that tolerates a null Id, returning null, which matters
		/// because it resolves optional reference Ids during loading. The others pass the Id
		/// straight to ContainsKey, which throws ArgumentNullException for null.
		/// </summary>
		public IBusinessObjectDefinition GetBusinessObjectDefinition(String id)
		{
			if (id != null && _BusinessObjects.ContainsKey (id))
			{
				IBusinessObjectDefinition businessObject;
				_BusinessObjects.TryGetValue (id, out businessObject);
				return businessObject;
			}
			return null;
		}

		public IBusinessObjectSetDefinition AddBusinessObjectSetDefinition(String name)
		{
			if (_BusinessObjectSets == null)
			{
				_BusinessObjectSets = new Dictionary<String, IBusinessObjectSetDefinition> ();
			}

			IBusinessObjectSetDefinition businessObjectSetDefinitionToAdd = new BusinessObjectSetDefinition ();
			businessObjectSetDefinitionToAdd.Name = name;
			businessObjectSetDefinitionToAdd.ParentBusinessArea = this;
			_BusinessObjectSets.Add (businessObjectSetDefinitionToAdd.Id, businessObjectSetDefinitionToAdd);

			return businessObjectSetDefinitionToAdd;
		}
		public void RenameBusinessObjectSetDefinition(String id, String newName)
		{
			if (_BusinessObjectSets.ContainsKey(id))
			{
				IBusinessObjectSetDefinition businessObjectSet;
				_BusinessObjectSets.TryGetValue (id, out businessObjectSet);
				businessObjectSet.Name = newName;
			}
		}
		/// <summary>
		/// Like the other Remove methods, objects that already hold a reference to this set keep
		/// it.
		/// </summary>
		public void RemoveBusinessObjectSetDefinition(String id)
		{
			if (_BusinessObjectSets.ContainsKey(id))
			{
				_BusinessObjectSets.Remove (id);
			}
		}
		public IBusinessObjectSetDefinition GetBusinessObjectSetDefinition(String id)
		{
			if (_BusinessObjectSets.ContainsKey (id))
			{
				IBusinessObjectSetDefinition businessObjectSet;
				_BusinessObjectSets.TryGetValue (id, out businessObjectSet);
				return businessObjectSet;
			}
			return null;
		}

		public ICompositionDefinition AddCompositionDefinition(String name)
		{
			if (_Compositions == null)
			{
				_Compositions = new Dictionary<String, ICompositionDefinition> ();
			}

			ICompositionDefinition compositionDefinitionToAdd = new CompositionDefinition ();
			compositionDefinitionToAdd.Name = name;
			compositionDefinitionToAdd.ParentBusinessArea = this;
			_Compositions.Add (compositionDefinitionToAdd.Id, compositionDefinitionToAdd);

			return compositionDefinitionToAdd;
		}
		public void RenameCompositionDefinition(String id, String newName)
		{
			if (_Compositions.ContainsKey(id))
			{
				ICompositionDefinition compositionDefinition;
				_Compositions.TryGetValue (id, out compositionDefinition);
				compositionDefinition.Name = newName;
			}
		}
		public void RemoveCompositionDefinition(String id)
		{
			if (_Compositions.ContainsKey(id))
			{
				_Compositions.Remove (id);
			}
		}
		public ICompositionDefinition GetCompositionDefinition(String id)
		{
			if (_Compositions.ContainsKey (id))
			{
				ICompositionDefinition compositionDefinition;
				_Compositions.TryGetValue (id, out compositionDefinition);
				return compositionDefinition;
			}
			return null;
		}

		public IMethodDefinition AddMethodDefinition(String name)
		{
			if (_Methods == null)
			{
				_Methods = new Dictionary<String, IMethodDefinition> ();
			}

			// The method's Id is produced by the MethodDefinition constructor from the name;
			// Sequence stays unset.
			IMethodDefinition methodDefinitionToAdd = new MethodDefinition (name);
			methodDefinitionToAdd.ParentBusinessArea = this;
			_Methods.Add (methodDefinitionToAdd.Id, methodDefinitionToAdd);

			return methodDefinitionToAdd;
		}
		/// <summary>
		/// Unlike the other Rename methods, this one also checks for a stored null value before
		/// assigning the new name.
		/// </summary>
		public void RenameMethodDefinition(String id, String newName)
		{
			if (_Methods.ContainsKey(id))
			{
				IMethodDefinition methodDefinition;
				_Methods.TryGetValue (id, out methodDefinition);
				if (methodDefinition != null)
				{
					methodDefinition.Name = newName;
				}
			}	
		}
		public void RemoveMethodDefinition(String id)
		{
			if (_Methods.ContainsKey(id))
			{
				_Methods.Remove (id);
			}
		}
		public IMethodDefinition GetMethodDefinition(String id)
		{
			if (_Methods.ContainsKey (id))
			{
				IMethodDefinition methodDefinition;
				_Methods.TryGetValue (id, out methodDefinition);
				return methodDefinition;
			}
			return null;
		}
		/// <summary>
		/// A linear scan that returns the first match in enumeration order; the comparison is
		/// case-sensitive and ordinal, and a stored method with a null Name throws
		/// NullReferenceException when reached.
		/// </summary>
		public IMethodDefinition GetMethodDefinitionByName(String name)
		{
			foreach (KeyValuePair<String, IMethodDefinition> keyValuePair in Methods)
			{
				if (keyValuePair.Value.Name.Equals (name))
				{
					return keyValuePair.Value;
				}
			}

			return null;
		}
		/// <summary>
		/// Same scan rules as GetMethodDefinitionByName: first match only, case-sensitive, and a
		/// null Name on a stored item throws.
		/// </summary>
		public ICompositionDefinition GetCompositionDefinitionByName(String name)
		{
			foreach (KeyValuePair<String, ICompositionDefinition> keyValuePair in Compositions)
			{
				if (keyValuePair.Value.Name.Equals (name))
				{
					return keyValuePair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Same scan rules as GetMethodDefinitionByName: first match only, case-sensitive, and a
		/// null Name on a stored item throws.
		/// </summary>
		public IBusinessObjectDefinition GetBusinessObjectDefinitionByName(String name)
		{
			foreach (KeyValuePair<String, IBusinessObjectDefinition> keyValuePair in BusinessObjects)
			{
				if (keyValuePair.Value.Name.Equals (name))
				{
					return keyValuePair.Value;
				}
			}

			return null;
		}
		/// <summary>
		/// Same scan rules as GetMethodDefinitionByName: first match only, case-sensitive, and a
		/// null Name on a stored item throws.
		/// </summary>
		public IBusinessObjectSetDefinition GetBusinessObjectSetDefinitionByName(String name)
		{
			foreach (KeyValuePair<String, IBusinessObjectSetDefinition> keyValuePair in BusinessObjectSets)
			{
				if (keyValuePair.Value.Name.Equals (name))
				{
					return keyValuePair.Value;
				}
			}

			return null;
		}
		public Boolean HasBusinessAreas()
		{
			if (_BusinessAreas != null)
			{
				return (_BusinessAreas.Count > 0) ? true : false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// For each non-primitive element, exactly one reference property is assigned, chosen by
		/// ElementType, from this area's dictionaries. An Id not found here yields null, which
		/// overwrites any earlier value. Elements of any other ElementType are left as they are.
		/// </summary>
		private void SetReferenceForCompositionElements(ICompositionDefinition composition)
		{
			foreach (KeyValuePair<String, IElementDefinition> element in composition.Elements)
			{
				if (! element.Value.ElementType.Equals (ElementType.PrimitiveType))
				{
					if (element.Value.ElementType.Equals (ElementType.BusinessObject))
					{
						element.Value.ReferenceBusinessObjectDefinition = GetBusinessObjectDefinition (element.Value.ReferenceBusinessObjectDefinitionId);
					} 
					else if (element.Value.ElementType.Equals (ElementType.BusinessObjectSet))
					{
						// Unlike the business-object lookup on the line above, this lookup calls
						// ContainsKey directly, so an element of this type needs a non-null set Id
						// here.
						element.Value.ReferenceBusinessObjectSetDefinition = GetBusinessObjectSetDefinition (element.Value.ReferenceBusinessObjectSetDefinitionId);
					} 
					else if (element.Value.ElementType.Equals (ElementType.Composition))
					{
						element.Value.ReferenceCompositionDefinition = GetCompositionDefinition (element.Value.ReferenceCompositionDefinitionId);
					}
				}
			}
		}

		/// <summary>
		/// Resolves only business-object references of fields, not set or composition references.
		/// The reference is assigned only when the lookup succeeds, so an unresolved or null Id
		/// leaves whatever reference the field already had; this differs from composition elements,
		/// where an unresolved Id writes null.
		/// </summary>
		private void SetReferenceForFields(IBusinessObjectDefinition bod)
		{
			foreach (KeyValuePair<String, IFieldDefinition> field in bod.Fields)
			{
				if (GetBusinessObjectDefinition (field.Value.ReferenceBusinessObjectDefinitionId) != null)
				{
					field.Value.ReferenceBusinessObjectDefinition = GetBusinessObjectDefinition (field.Value.ReferenceBusinessObjectDefinitionId);
				}
			}
		}
		
	}
}
