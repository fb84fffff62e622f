using System;
using System.Collections.Generic;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.model.implementations.imp;
using dortezo.model.implementations.imp.Galdera;

namespace dortezo.model.implementations.imp.Galdera
{
	/// <summary>
	/// CompositionImplementation is a representation of a aggregation class. Contains 
	/// a list of the each elementImplementation the aggregation consists of.
	/// </summary>
	public class CompositionImplementationGaldera : ObjectImplementation, ICompositionImplementation
	{
		#region Variables		

		// Holds a collection of elementImplementations.
		private Dictionary<string, IElementImplementation> elements;

		// Reference to the CompositionDefinition this CompositionImplementation represents, to this can be found in the BusinessAreaReference
		private ICompositionDefinition referenceCompositionDefinition;

		// Id of the reference CompositionDefinition
		private string referenceCompositionDefinitionId;
		private IBusinessAreaImplementation _ParentBusinessArea;
		#endregion

		#region Constructors

		/// <summary>
		/// Used initially when the elements is created trough the implementation editor.
		/// </summary>
		public CompositionImplementationGaldera()
		{
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
			// Starts empty; Name, Id and the reference definition stay unset until assigned later.
			elements = new Dictionary<string, IElementImplementation>();
		}

		/// <summary>
		/// Used initially when the elements is created trough the implementation editor.
		/// </summary>
		public CompositionImplementationGaldera(string referencedCompositionDefinitionId)
		{
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
			this.ReferenceCompositionDefinitionId = referencedCompositionDefinitionId;
			elements = new Dictionary<string, IElementImplementation>();
		}

		/// <summary>
		/// Used initially when the implementation is created trough the implementation editor, based on ElementDefinitions.
		/// </summary>
		public CompositionImplementationGaldera(ICompositionDefinition definition)
		{
			this.Name = definition.Name;
			this.Id = definition.Id;
			this.ReferenceCompositionDefinitionId = definition.Id;
			// Id and ReferenceCompositionDefinitionId are both the definition's id, so the saved
			// reference matches this object's own Id.
			this.ReferenceCompositionDefinition = definition;
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
			elements = new Dictionary<string, IElementImplementation>();
			// One ElementImplementation per ElementDefinition, keyed by the definition id. A
			// definition with no elements gives an empty, non-null dictionary.
			if (definition.HasElementDefinitions())
			{
				foreach (KeyValuePair<string, IElementDefinition> item in definition.Elements)
				{
					this.AddElementImplementation(item.Value);
				}
			}
		}
	    
		/// <summary>
		/// Used after the initially creation of an CompositionImplementation. Constructs the CompositionImplementation based on the XmlNode given.		
		/// </summary>
		/// <param name="node">The node containing "CompositionImplementation" + it's own data.</param>
		public CompositionImplementationGaldera(XmlNode node, IBusinessAreaImplementation businessArea, runtime.Logging logging) : base(node)
		{	
			this.elements = new Dictionary<string, IElementImplementation>();
			// A missing attribute leaves the id null, and the lookup below then receives null.
			XmlAttribute attr = node.Attributes["ReferenceCompositionDefinition"];
			if (attr != null)
			{
				this.ReferenceCompositionDefinitionId = attr.InnerText;
			}
	        
			if (businessArea != null)
			{
				// The definition must be resolved before the Name and Id fallbacks below, because
				// those read from it.
				this.ReferenceCompositionDefinition = businessArea.ReferenceBusinessAreaDefinition?.GetCompositionDefinition(this.ReferenceCompositionDefinitionId);
				if (logging != null && this.ReferenceCompositionDefinition != null) logging.AppendToLogFile("\t\tCompositionImplementation:" + this.ReferenceCompositionDefinition.Name);
				if (logging != null) logging.AppendToLogFile("\t\t\tReferenceCompositionDefinitionId:" + this.ReferenceCompositionDefinitionId);
				if (logging != null && this.ReferenceCompositionDefinition == null) logging.AppendToLogFile("\tReferenceCompositionDefinition with id:" + this.ReferenceCompositionDefinitionId + " could not be found");
			}

			// Name and Id saved in the node take precedence; the definition fills them only when
			// they are null or empty. With a null businessArea or a definition not found they stay
			// empty.
			if ((this.Name == null || this.Name.Equals(string.Empty)) && this.ReferenceCompositionDefinition != null)
			{
				this.Name = this.ReferenceCompositionDefinition.Name;
			}


			if ((this.Id == null || this.Id.Equals(string.Empty)) && this.ReferenceCompositionDefinition != null)
			{
				this.Id = this.ReferenceCompositionDefinition.Id;
			}
	        
			// The parent is set before the elements are parsed, because each ElementImplementation
			// is built with this composition and resolves its definition through it.
			this._ParentBusinessArea = businessArea;
	        this.ParseElementImplementations(node, businessArea, logging);

		}
		#endregion

		#region ObjectImplementation Methods

		/// <summary>
		/// Serializes the CompositionImplementation to an XmlDocument.
		/// </summary>
		/// <returns></returns>
		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlNode compositionImplNode = parentNode.OwnerDocument.CreateElement("CompositionImplementation");
			parentNode.AppendChild(compositionImplNode);

			// Let the base ObjectImplementation Serialize first
			base.Serialize(compositionImplNode);
			

			// Serialize the rest of the the ObjectImplementation
			XmlAttribute referenceCompositionDefinitionAttrib = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
			// A null id is written as an empty attribute, which a later load reads back as an
			// empty id.
			referenceCompositionDefinitionAttrib.InnerText = this.ReferenceCompositionDefinitionId;
			compositionImplNode.Attributes.Append(referenceCompositionDefinitionAttrib);

			// Serialize the ElementImplementations

			if (this.HasElements())
			{
				XmlNode elementsNode = parentNode.OwnerDocument.CreateElement("ElementImplementations");
				compositionImplNode.AppendChild(elementsNode);
				foreach (KeyValuePair<string, IElementImplementation> comp in elements)
				{
					comp.Value.Serialize(elementsNode);
				}
			}

			return compositionImplNode;
		}
		#endregion

		#region Properties

		public Dictionary<string, IElementImplementation> Elements
		{
			set { this.elements = value; }
			get { return this.elements; }
		}

		public bool HasElements()
		{
			return (this.elements != null && this.elements.Count > 0);
		}
		#endregion

		#region IAggregationImplementation Members

		public IElementImplementation AddElementImplementation(IElementDefinition definition)
		{
			if (this.elements == null)
			{
				this.elements = new Dictionary<string, IElementImplementation>();
			}

			IElementImplementation ci = new ElementImplementationGaldera(definition);
			elements.Add(ci.Id, ci);

			return ci;
		}

		public void RenameElementImplementation(string id, string newName)
		{
			throw new NotImplementedException();
		}

		public void RemoveElementAreaImplementation(string id)
		{
			throw new NotImplementedException();
		}

		public IBusinessAreaImplementation ParentBusinessArea
		{
			set { _ParentBusinessArea = value; }
			get { return _ParentBusinessArea; }
		}

		#endregion

		#region Properties ICompositionImplemenatation Members

		/// <summary>
		/// Gets or sets the unique id of reference CompositionDefinition.
		/// </summary>
		public string ReferenceCompositionDefinitionId
		{
			set { referenceCompositionDefinitionId = value; }
			get { return this.referenceCompositionDefinitionId; }
		}

		/// <summary>
		/// Gets or sets a reference to the CompositionDefinition this CompositionImplementation represents, to this can be found in the BusinessAreaReference
		/// </summary>
		public ICompositionDefinition ReferenceCompositionDefinition 
		{
			set { referenceCompositionDefinition = value; }
			get { return this.referenceCompositionDefinition; }
		}
		#endregion

		#region IImplementation Members

		/// <summary>
		/// Builds the SOAP element for this composition from the Galdera value node. The element is
		/// named after extraInfo when one is given, otherwise after Name; a parent element passes
		/// its own name this way.
		/// </summary>
		public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string dorverenNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
		{
			XmlNode thisNode;
			if (string.IsNullOrEmpty(extraInfo))
			{
				thisNode = document.CreateNode(XmlNodeType.Element, Name, dorverenNamespace);
			}
			else
			{
				thisNode = document.CreateNode(XmlNodeType.Element, extraInfo, dorverenNamespace);
			}
			// A missing value node is treated as a missing composition in the response and throws,
			// instead of producing an empty element.
			if (valueNode != null)
			{
				foreach (KeyValuePair<string, IElementImplementation> element in elements)
				{
					// The lookup uses ReferenceElementDefinitionId as the key, while the
					// dictionary is keyed by each element's Id. This only works when the two are
					// equal, as they are for elements created from a definition.
					ElementImplementationGaldera elementImp = (ElementImplementationGaldera)Elements[element.Value.ReferenceElementDefinitionId];

					// Each branch picks the Galdera tag to search for. A primitive uses the element's
					// own tag; a reference uses the tag of the referenced business object, set or
					// composition. An element that matches no branch is left out of the output.
					if (!elementImp.ReferenceElementDefinition.PrimitiveType.Equals(PrimitiveTypes.None))
					{
						// SelectSingleNode may return null. The null is passed on, and the child
						// converter decides what to do with it.
						XmlNode tmp = valueNode.SelectSingleNode(elementImp.GalderaTagName);
						thisNode.AppendChild(elementImp.ToSoapNode(document, tmp, dorverenNamespace, businessArea, null, 0, createOriginal));
					}
					else if (!string.IsNullOrEmpty(elementImp.ReferenceElementDefinition.ReferenceBusinessObjectDefinitionId))
					{
						BusinessObjectImplementationGaldera bo = (BusinessObjectImplementationGaldera)businessArea.BusinessObjects[elementImp.ReferenceElementDefinition.ReferenceBusinessObjectDefinitionId];
						XmlNode tmp = valueNode.SelectSingleNode(bo.GalderaTagName);
						thisNode.AppendChild(elementImp.ToSoapNode(document, tmp, dorverenNamespace, businessArea, null, 0, createOriginal));
					}
					else if (!string.IsNullOrEmpty(elementImp.ReferenceElementDefinition.ReferenceBusinessObjectSetDefinitionId))
					{
						BusinessObjectSetImplementationGaldera bos = (BusinessObjectSetImplementationGaldera)businessArea.BusinessObjectSets[elementImp.ReferenceElementDefinition.ReferenceBusinessObjectSetDefinitionId];
						XmlNode tmp = valueNode.SelectSingleNode(bos.GalderaTagName);
						thisNode.AppendChild(elementImp.ToSoapNode(document, tmp, dorverenNamespace, businessArea, null, 0, createOriginal));
					}
					else if (!string.IsNullOrEmpty(elementImp.ReferenceElementDefinition.ReferenceCompositionDefinitionId))
					{
						CompositionImplementationGaldera compImp = (CompositionImplementationGaldera)businessArea.Compositions[elementImp.ReferenceElementDefinition.ReferenceCompositionDefinitionId];
						XmlNode tmp = valueNode.SelectSingleNode(compImp.GalderaTagName);
						thisNode.AppendChild(elementImp.ToSoapNode(document, tmp, dorverenNamespace, businessArea, null, 0, createOriginal));
					}
				}
			}
			else
			{
				throw new runtime.SoapEngineException("Composition not found in PCM Response: " + this.Name);
			}
			
			return thisNode;
		}

		/// <summary>
		/// Converts the Inbound Composition element to SOA format.
		/// </summary>
		/// <param name="document">The XML document to contain the soap elements.</param>
		/// <param name="valueNode">The Inbound Composition element.</param>
		/// <param name="businessArea">The current BusinessArea Image.</param>
		/// <returns>The Composition element in SOA format.</returns>
		public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
		{
			
			// The Galdera element is created with no namespace.
			XmlNode thisNode = document.CreateNode(XmlNodeType.Element, GalderaTagName, "");
			IElementImplementation elementImp;
			
			if (valueNode != null)
			{	
				// Children are matched by position, not by name. The SOAP request must list its
				// child nodes in the same order the dictionary enumerates elements, and fewer
				// children than elements passes null for the rest.
				int i = 0;
				foreach (KeyValuePair<string, IElementImplementation> element in elements)
				{
					elementImp = (ElementImplementationGaldera)element.Value;						
					thisNode.AppendChild(elementImp.FromSoapNode(document, valueNode.ChildNodes[i], businessArea));
					i++;				
				}
			}
			else
			{	
				throw new runtime.SoapEngineException("Composition not found in SOAP Request: " + this.Name);
			}
			
			return thisNode;
		}


		#endregion

		#region Parse methods
		public void ParseElementImplementations (XmlNode node, IBusinessAreaImplementation businessArea, runtime.Logging logging)
		{	//Parse the ElementsImplementations
	        XmlNode tmpNode;
	        IElementImplementation _elementImplementation = null;

			// Parsing replaces the dictionary only when ElementImplementations is present;
			// otherwise the earlier contents are kept.
			tmpNode = node.SelectSingleNode("ElementImplementations");
			if (tmpNode != null)
			{
				this.elements = new Dictionary<string, IElementImplementation>();
				foreach (XmlNode tmpE in tmpNode.ChildNodes)
				{
					_elementImplementation = new ElementImplementationGaldera(tmpE, this, businessArea, logging);
					// A duplicate Id among the saved elements makes Add throw an
					// ArgumentException.
					this.elements.Add(_elementImplementation.Id, _elementImplementation);
				}
			}
		}
		#endregion
	}
}
