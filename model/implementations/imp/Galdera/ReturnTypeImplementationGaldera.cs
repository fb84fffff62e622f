/*
 * Carries the return value of a method implementation for the Galdera business implementation
 * type. It links the return value to its return-type definition and, through that definition's
 * ids, to composition, business-object and business-object-set implementations held by a business
 * area. The XML constructor reads the definition id, resolves the definition, fills an empty Name
 * and Id, reads two domain strings, and then asks the business area for the three linked
 * implementations. Serialize writes the definition id, plus the linked implementation Ids and the
 * domains when they are present. The constructor reads back only the definition id and the
 * domains, and rebuilds the links from the definition.
 */
using System;
using System.Xml;
using dortezo.runtime;
using dortezo.model.interfaces;
using dortezo.model.interfaces.imp;
using dortezo.model.interfaces.def;

namespace dortezo.model.implementations.imp.Galdera
{
	/// <summary>
	/// Maps a service method's return value onto business-object, set or composition
	/// implementations for the Galdera back end, and writes itself back to XML as a
	/// ReturnImplementation element.
	/// </summary>
	public class ReturnTypeImplementationGaldera : ObjectImplementation, IReturnTypeImplementation
	{
		public ReturnTypeImplementationGaldera() : base()
		{
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
		}
		public ReturnTypeImplementationGaldera(string referencedReturnTypeImplementationId)
		{
			this.BusinessImplementationType = BusinessImplementationType.Galdera;
		}
		/// <summary>
		/// Used when there is no XML. Keeping both the definition Id and the object lets Serialize
		/// emit ReferenceReturnDefinition without a lookup. The domains and linked implementations
		/// stay null.
		/// </summary>
		public ReturnTypeImplementationGaldera(IReturnTypeDefinition definition)
		{
			Name        = definition.Name;
			Id          = definition.Id;
			BusinessImplementationType = BusinessImplementationType.Galdera;
			ReferenceReturnTypeDefinitionId = definition.Id;
			this.referenceReturnTypeDefinition=definition;
		}
		/// <summary>
		/// The steps must run in this order because the last three lookups depend on the definition
		/// resolved from the id read first. base(node) loads the shared data before any of this
		/// runs.
		/// </summary>
		public ReturnTypeImplementationGaldera(XmlNode node, IMethodImplementation method, IBusinessAreaImplementation businessArea,Logging logging) : base(node)
		{
		//***********************************************************
		//Mandatory properties Name and ID should be inherited 
		//automatically from the referenced definition elements.
		//***********************************************************
			XmlAttribute att;
			// A missing attribute leaves the id null, and that null is what
			// GetReturnTypeDefinition receives.
			att = node.Attributes["ReferenceReturnDefinition"];
			if(att!=null)
			{
				ReferenceReturnTypeDefinitionId=att.InnerText;
			}
			if(method!=null)
			{
				ReferenceReturnTypeDefinition=method.ReferenceMethodDefinition.GetReturnTypeDefinition(this.ReferenceReturnTypeDefinitionId);
				// Logging is skipped when the lookup found nothing, so an unresolved id leaves no
				// log entry.
				if (logging != null && this.ReferenceReturnTypeDefinition != null)
					logging.AppendToLogFile("\t\t\t\tReturnImplementation:"+this.ReferenceReturnTypeDefinition.Id);
			}

			// Name and Id left empty in XML are taken from the definition, which is only resolved
			// when a method is given; with a null method they stay empty.
			if (String.IsNullOrEmpty(Name) && ReferenceReturnTypeDefinition != null)
				Name=ReferenceReturnTypeDefinition.Name;
			if (String.IsNullOrEmpty(Id) && ReferenceReturnTypeDefinition != null)
				Id=ReferenceReturnTypeDefinition.Id;
			
			// Both domains are optional, and a missing attribute leaves them null. An attribute
			// present with an empty value becomes an empty string, which Serialize then omits.
			att = node.Attributes["BaseDomain"];	
			if (att!=null)				
			{
				BaseDomain = att.InnerText;
			}			
			att = node.Attributes["GalderaDomain"];	
			if (att!=null)				
			{
				GalderaDomain = att.InnerText;
			}	


			// The ?. operator passes a null id to each lookup when no definition was resolved. For
			// example, with method null all three calls receive null, and the business area
			// decides what comes back.
			ReferenceCompositionImplementation = businessArea.GetCompositionImplementation(this.ReferenceReturnTypeDefinition?.ReferenceCompositionDefinitionId);			
			ReferenceBusinessObjectImplementation = businessArea.GetBusinessObjectImplementation(this.ReferenceReturnTypeDefinition?.ReferenceBusinessObjectDefinitionId);
			ReferenceBusinessObjectSetImplementation = businessArea.GetBusinessObjectSetImplementation(this.ReferenceReturnTypeDefinition?.ReferenceBusinessObjectSetDefinitionId);

		}


//*****************************************
//Properties implementing IReturnTypeImplementation
//*****************************************

		public string BaseDomain
		{
			get
			{
				return baseDomain;
			}
			set
			{
				baseDomain = value;
			}

		}
		public string GalderaDomain
		{
			get
			{
				return galderaDomain;
			}
			set
			{
				galderaDomain = value;
			}
		}

		public string ReferenceReturnTypeDefinitionId
		{
			get
			{
				return referenceReturnTypeDefinitionId;
			}
			set
			{
				referenceReturnTypeDefinitionId = value;
			}
		}
		public IReturnTypeDefinition ReferenceReturnTypeDefinition
		{
			get
			{
				return referenceReturnTypeDefinition;
			}
			set
			{
				referenceReturnTypeDefinition = value;
			}
		}
		public IBusinessObjectImplementation ReferenceBusinessObjectImplementation
		{
		    get { return referenceBusinessObjectImplementation; }
		    set { referenceBusinessObjectImplementation = value; }
		}
		
		public IBusinessObjectSetImplementation ReferenceBusinessObjectSetImplementation
		{
		    get { return referenceBusinessObjectSetImplementation; }
		    set { referenceBusinessObjectSetImplementation = value; }
		}
		public ICompositionImplementation ReferenceCompositionImplementation
		{
			get { return referenceCompositionImplementation; }
		    set { referenceCompositionImplementation = value; }
		}

		/// <summary>
		/// Appends a ReturnImplementation element to parentNode, lets the base class write its data
		/// into it, and returns that new child.
		/// </summary>
		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlAttribute att;

			XmlNode node = parentNode.OwnerDocument.CreateElement("ReturnImplementation");
			parentNode.AppendChild(node);
			base.Serialize(node);

			// ReferenceReturnDefinition is written every time, even when the id is null, because
			// the XML constructor depends on it to resolve the definition.
			att =parentNode.OwnerDocument.CreateAttribute("ReferenceReturnDefinition");
			att.InnerText =this.ReferenceReturnTypeDefinitionId;
			node.Attributes.Append(att);

			// Each linked implementation is written only by its Id, and only when it is set. These
			// three attributes are not read back by the XML constructor.
			if (ReferenceCompositionImplementation != null)
			{
				att =parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionImplementation");
				att.InnerText =this.ReferenceCompositionImplementation.Id;
				node.Attributes.Append(att);
			}
			if (ReferenceBusinessObjectImplementation != null)
			{
				att =parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectImplementation");
				att.InnerText =this.ReferenceBusinessObjectImplementation.Id;
				node.Attributes.Append(att);
			}
			if (ReferenceBusinessObjectSetImplementation != null)
			{
				att =parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetImplementation");
				att.InnerText =this.ReferenceBusinessObjectSetImplementation.Id;
				node.Attributes.Append(att);
			}

			if (!String.IsNullOrEmpty(BaseDomain))
			{
				att =parentNode.OwnerDocument.CreateAttribute("BaseDomain");
				att.InnerText =BaseDomain;
				node.Attributes.Append(att);
			}			
			// Tests the backing field, which holds the same value as GalderaDomain.
			if (!String.IsNullOrEmpty(this.galderaDomain))
			{
				att =parentNode.OwnerDocument.CreateAttribute("GalderaDomain");
				att.InnerText =GalderaDomain;
				node.Attributes.Append(att);
			}		
			return node;
		}
				

//*****************************************
//Local/Private properties
//*****************************************
		private string galderaDomain;
		private string baseDomain;
		private string referenceReturnTypeDefinitionId;
		private IBusinessObjectImplementation referenceBusinessObjectImplementation;
		private IBusinessObjectSetImplementation referenceBusinessObjectSetImplementation;
		private ICompositionImplementation referenceCompositionImplementation;
		private IReturnTypeDefinition referenceReturnTypeDefinition;



	}
}
