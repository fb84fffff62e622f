/*
 * Represents one argument of a method implementation for the Demo business implementation type. It
 * is built either directly from an argument definition or from an XML node, and written back to
 * XML. The XML constructor reads the ReferenceArgumentDefinition attribute, resolves it through
 * the owning method implementation's method definition, and fills an empty Name and Id from the
 * result. Serialize writes that same attribute, so the link survives a round trip. The
 * business-object, set and composition references are only holders: this class neither assigns nor
 * serializes them.
 */
using System;
using System.Xml;
using dortezo.runtime;
using dortezo.model.interfaces;
using dortezo.model.interfaces.imp;
using dortezo.model.interfaces.def;

namespace dortezo.model.implementations.imp.Demo
{
	public class ArgumentImplementationDemo : ObjectImplementation,IArgumentImplementation
	{
		public ArgumentImplementationDemo() : base()
		{
			this.BusinessImplementationType = BusinessImplementationType.Demo;
		}
		public ArgumentImplementationDemo(string referencedArgumentImplementationId)
		{
			this.BusinessImplementationType = BusinessImplementationType.Demo;
		}
		//For demo type generation
		public ArgumentImplementationDemo(IArgumentDefinition definition)
		{
			// Name and Id are copied as they are, so the generated implementation has the same
			// identity as the definition it came from.
			Name        = definition.Name;
			Id          = definition.Id;
			BusinessImplementationType = BusinessImplementationType.Demo;
			//The ArgumenttDefinitionId should be here 
			//because we later need a backward reference when we serialize it !
			ReferenceArgumentDefinitionId = definition.Id;
			referenceArgumentDefinition=definition;

		}
		/// <summary>
		/// base(node) runs first, so Name and Id already hold whatever the node carried before the
		/// fallbacks at the end apply.
		/// </summary>
		public ArgumentImplementationDemo(XmlNode node, IMethodImplementation methodImplementation,IBusinessAreaImplementation businessArea,Logging logging) : base(node)
		{
			//***********************************************************
			//Mandatory properties Name and ID should be inherited 
			//automatically from the referenced definition elements.
			//***********************************************************
			this.BusinessImplementationType = BusinessImplementationType.Demo;
			// The definition Id must be read before the lookup below. If the attribute is missing,
			// the Id stays null and GetArgumentDefinition receives null.
			XmlAttribute att=node.Attributes["ReferenceArgumentDefinition"];
			if(att!=null)
			{
				ReferenceArgumentDefinitionId=att.InnerText;
			}
			// With no method implementation there is no lookup and no logging, and
			// ReferenceArgumentDefinition stays null.
			if(methodImplementation!=null)
			{
				ReferenceArgumentDefinition=methodImplementation.ReferenceMethodDefinition.GetArgumentDefinition(ReferenceArgumentDefinitionId);
				if (logging != null)
					logging.AppendToLogFile("\t\t\t\tArgumentImplementation:"+this.ReferenceArgumentDefinition.Name);
				if (logging != null)
					logging.AppendToLogFile("\t\t\t\t\tReferenceArgumentDefinitionId:"+this.ReferenceArgumentDefinitionId);
			}

			// Empty Name or Id comes from the definition, which is only resolved when a method
			// implementation is passed; without it they stay empty.
			if (String.IsNullOrEmpty(Name) && ReferenceArgumentDefinition != null)
				Name=ReferenceArgumentDefinition.Name;
			if (String.IsNullOrEmpty(Id) && ReferenceArgumentDefinition != null)
				Id=ReferenceArgumentDefinition.Id;

		}

//*****************************************
//Properties implementing IArgumentImplementation
//*****************************************
		
		public string ReferenceArgumentDefinitionId
		{
			get
			{
				return referenceArgumentDefinitionId;
			}
			set 
			{
				referenceArgumentDefinitionId=value;
			}
		}
		public IArgumentDefinition ReferenceArgumentDefinition
		{
			get
			{
				return referenceArgumentDefinition;
			}
			set
			{
				referenceArgumentDefinition=value;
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
		/// Appends a new ArgumentImplementation element to parentNode, lets the base class write
		/// its data into it, and returns that new child. The ReferenceArgumentDefinition attribute
		/// is written unconditionally; the XML constructor reads it back.
		/// </summary>
		public XmlNode Serialize(XmlNode parentNode)
		{
			XmlAttribute att;
			XmlNode node = parentNode.OwnerDocument.CreateElement("ArgumentImplementation");			
			parentNode.AppendChild(node);
			base.Serialize(node);
			
			att =parentNode.OwnerDocument.CreateAttribute("ReferenceArgumentDefinition");
			att.InnerText =this.ReferenceArgumentDefinitionId;
			node.Attributes.Append(att);

			return node;
		
		}


//*****************************************
//Local/Private properties
//*****************************************
		
		private IArgumentDefinition referenceArgumentDefinition;
		private string referenceArgumentDefinitionId;
		/// <summary>
		/// The three references below are reachable only through their properties and never appear
		/// in Serialize.
		/// </summary>
		private IBusinessObjectImplementation referenceBusinessObjectImplementation;
		private IBusinessObjectSetImplementation referenceBusinessObjectSetImplementation;
		private ICompositionImplementation referenceCompositionImplementation;

	}
}
