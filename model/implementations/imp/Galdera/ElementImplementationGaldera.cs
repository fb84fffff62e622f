using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.imp;
using dortezo.model.interfaces.def;

namespace dortezo.model.implementations.imp.Galdera
{
	/// <summary>
	///  An implementation of ElementImplementation for the Galdera-system.
	/// </summary>
	public class ElementImplementationGaldera : ObjectImplementation, IElementImplementation
	{
		#region Variables		

		// Domain of the Galdera Field
		private string galderaDomain;

		// base domain of the field, to distinguish DORVEREN standard domains from user defined className
		private string baseDomain;

		// Reference to the ElementDefinition this ElementImplementation represents, to this can be found in the BusinessAreaReference
		private IElementDefinition referenceElementDefinition;

		// Id of the reference ElementDefinition
		private string referenceElementDefinitionId;

		#endregion

		#region Constructors

		/// <summary>
		/// Used initially when the elements is created trough the implementation editor.
		/// </summary>
		public ElementImplementationGaldera()
		{
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
		}

		/// <summary>
		/// Used initially when the ElementImplementation is created trough the implementation editor.
		/// </summary>
		public ElementImplementationGaldera(string referencedElementImplementationId)
		{
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
			this.ReferenceElementDefinitionId = referencedElementImplementationId;
		}

		/// <summary>
		/// Used initially when the implementation is created trough the implementation editor, based on ElementDefinition(s).
		/// </summary>
		public ElementImplementationGaldera(IElementDefinition definition)
		{
			this.Name = definition.Name;
			this.Id = definition.Id;
			this.ReferenceElementDefinitionId = definition.Id;
			this.ReferenceElementDefinition = definition;
			//overrides the ObjectImplementation businessImpKind value.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
		}
	    
		/// <summary>
		/// Used after the initially creation of an ElementImplementation. Constructs the ElementImplementation based on the XmlNode given.		
		/// </summary>
		/// <param name="node">The node containing "ElementImplementation" + it's own data.</param>
		public ElementImplementationGaldera(XmlNode node, ICompositionImplementation composition, IBusinessAreaImplementation businessArea, runtime.Logging logging) : base(node)
		{
			// The type is set explicitly here because this constructor runs base(node) instead of
			// the other constructors.
			this.BusinessImplementationType = BusinessImplementationType.Galdera;

			XmlAttribute attr = node.Attributes["ReferenceElementDefinition"];
			if (attr != null)
			{
				this.ReferenceElementDefinitionId = attr.InnerText;
			}

			if (composition != null)
			{
				// A composition without a resolved definition, or an id that is not found, leaves
				// the element without a definition; that is logged.
				this.ReferenceElementDefinition = composition.ReferenceCompositionDefinition?.GetElementDefinition(this.ReferenceElementDefinitionId);
								if (logging != null && this.ReferenceElementDefinition != null) logging.AppendToLogFile("\t\t\t\tElementImplementation:" + this.ReferenceElementDefinition.Name);
				if (logging != null) logging.AppendToLogFile("\t\t\t\t\tReferenceElementDefinitionId:" + this.ReferenceElementDefinitionId);
				if (logging != null && this.ReferenceElementDefinition == null) logging.AppendToLogFile("\tReferenceElementDefinition with id:" + this.ReferenceElementDefinitionId + " could not be found");
			}

			// Saved Name and Id take precedence over the definition. With no definition they stay
			// empty.
			if ((this.Name == null || this.Name.Equals(string.Empty)) && this.ReferenceElementDefinition != null)
			{
				this.Name = this.ReferenceElementDefinition.Name;
			}


			if ((this.Id == null || this.Id.Equals(string.Empty)) && this.ReferenceElementDefinition != null)
			{
				this.Id = this.ReferenceElementDefinition.Id;
			}
			
			// BaseDomain and GalderaDomain are optional; when they are missing, the properties keep
			// their previous values.
			attr = node.Attributes["BaseDomain"];
			if (attr != null)
			{
				this.BaseDomain = attr.InnerText;
			}

			attr = node.Attributes["GalderaDomain"];
			if (attr != null)
			{
				this.GalderaDomain = attr.InnerText;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the BaseDomain of the implementation.
		/// </summary>
		public string BaseDomain
		{
			set { this.baseDomain = value; }
			get { return this.baseDomain; }
		}
	    
		/// <summary>
		/// Gets or sets the Galdera domain of the implementation
		/// </summary>
		public string GalderaDomain
		{
			set { this.galderaDomain = value; }
			get { return this.galderaDomain; }
		}
		#endregion

		#region IElementImplementation Members

		/// <summary>
		/// Gets or sets the unique id of reference ElementDefinition.
		/// </summary>
		public string ReferenceElementDefinitionId
		{
			set { this.referenceElementDefinitionId = value; }
			get { return this.referenceElementDefinitionId; }
		}

		/// <summary>
		/// Gets or sets a reference to the ElementDefinition this ElementImplementation represents, to this can be found in the BusinessAreaReference
		/// </summary>
		public IElementDefinition ReferenceElementDefinition 
		{
			set { this.referenceElementDefinition = value; }
			get { return this.referenceElementDefinition; }
		}
		#endregion

		#region ObjectAreaImplemenation Members

		/// <summary>
		/// Serializes the ElementImplementation to an XmlDocument.
		/// </summary>
		/// <returns></returns>
		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlNode node = parentNode.OwnerDocument.CreateElement("ElementImplementation");
			parentNode.AppendChild(node);

			// Let the base ObjectImplementation Serialize first
			base.Serialize(node);

			// Serialize the rest of the the ObjectImplementation

			XmlAttribute referenceElementDefinitionAttrib = parentNode.OwnerDocument.CreateAttribute("ReferenceElementDefinition");
			referenceElementDefinitionAttrib.InnerText = this.ReferenceElementDefinitionId;
			node.Attributes.Append(referenceElementDefinitionAttrib);

			// Both domain attributes are always written. Null values are written as empty strings,
			// so a later load reads them back as empty, not null.
			XmlAttribute baseDomainAttrib = parentNode.OwnerDocument.CreateAttribute("BaseDomain");
			baseDomainAttrib.InnerText = this.BaseDomain;
			node.Attributes.Append(baseDomainAttrib);

			XmlAttribute galderaDomainAttrib = parentNode.OwnerDocument.CreateAttribute("GalderaDomain");
			galderaDomainAttrib.InnerText = this.GalderaDomain;
			node.Attributes.Append(galderaDomainAttrib);

			return node;
		}
		#endregion

		#region IImplementation Members

		public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, string dorverenNamespace, IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
		{
			
			// Primitives are converted directly using BaseDomain. Referenced types are looked up
			// in the business area by definition id and converted under this element's Name. An
			// unhandled ElementType returns null, and AppendChild in the caller rejects null.
			switch(this.ReferenceElementDefinition.ElementType)
			{
				case ElementType.PrimitiveType:
					return XmlUtilitiesGaldera.ToSoapNode(document, BaseDomain, this.ReferenceElementDefinition.Name, dorverenNamespace, valueNode, this.ReferenceElementDefinition.PrimitiveType);
				case ElementType.BusinessObject:
					BusinessObjectImplementationGaldera boImp = (BusinessObjectImplementationGaldera)businessArea.BusinessObjects[this.ReferenceElementDefinition.ReferenceBusinessObjectDefinitionId];
					return boImp.ToSoapNode(document, valueNode, dorverenNamespace, businessArea, this.Name, 0, createOriginal);
				case ElementType.BusinessObjectSet:
					BusinessObjectSetImplementationGaldera bsoImp = (BusinessObjectSetImplementationGaldera)businessArea.BusinessObjectSets[this.ReferenceElementDefinition.ReferenceBusinessObjectSetDefinitionId];
					return bsoImp.ToSoapNode(document, valueNode, dorverenNamespace, businessArea, this.Name, 0, createOriginal);
				case ElementType.Composition:
					CompositionImplementationGaldera compImp = (CompositionImplementationGaldera)businessArea.Compositions[this.ReferenceElementDefinition.ReferenceCompositionDefinitionId];
					return compImp.ToSoapNode(document, valueNode, dorverenNamespace, businessArea, this.Name, 0, createOriginal);
			}
			return null;
		}

		public XmlNode FromSoapNode(XmlDocument document, XmlNode valueNode, IBusinessAreaImplementation businessArea)
		{
			switch(this.ReferenceElementDefinition.ElementType)
			{
				case ElementType.PrimitiveType:
					// The Galdera output is tagged with GalderaTagName and not with the definition name,
					// the opposite of ToSoapNode.
					return XmlUtilitiesGaldera.FromSoapNode(document, BaseDomain, GalderaTagName, valueNode, referenceElementDefinition.PrimitiveType);	
				case ElementType.BusinessObject:
					BusinessObjectImplementationGaldera boImp = (BusinessObjectImplementationGaldera)businessArea.BusinessObjects[this.ReferenceElementDefinition.ReferenceBusinessObjectDefinitionId];
					// Both flags are passed as false, so business objects nested in an element are
					// converted with the same fixed settings every time.
					return boImp.FromSoapNode(document, valueNode, businessArea, false, false);
				case ElementType.BusinessObjectSet:
					BusinessObjectSetImplementationGaldera bsoImp = (BusinessObjectSetImplementationGaldera)businessArea.BusinessObjectSets[this.ReferenceElementDefinition.ReferenceBusinessObjectSetDefinitionId];
					return bsoImp.FromSoapNode(document, valueNode, businessArea);
				case ElementType.Composition:
					CompositionImplementationGaldera compImp = (CompositionImplementationGaldera)businessArea.Compositions[this.ReferenceElementDefinition.ReferenceCompositionDefinitionId];
					return compImp.FromSoapNode(document, valueNode, businessArea);
	
			}
			return null;
		}

		#endregion
	}
}
