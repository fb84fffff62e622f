using System;
using System.Xml;
using dortezo.model.interfaces.imp;

namespace dortezo.model.implementations.imp.Galdera
{
    public class FieldImplementationGaldera : ObjectImplementation, IFieldImplementation
    {
        #region GalderaSpecificVariables

        private string galderaDomain;
        private string baseDomain;

        private IBusinessObjectSetImplementation businessObjectSetImplementation;

        private bool keyField;

        private string referenceBusinessObjectSetImplementation;

        private dortezo.model.interfaces.def.IFieldDefinition referenceFieldDefinition;
        private string referenceFieldDefinitionId;

        #endregion

        #region SimpleConstructors

        public FieldImplementationGaldera()
        {
            BusinessImplementationType = dortezo.model.interfaces.BusinessImplementationType.Galdera;
        }

        /// <summary>
        /// The id argument is not stored. Only the implementation type is set.
        /// </summary>
        public FieldImplementationGaldera(string referencedFieldImplementationId)
        {
            BusinessImplementationType = dortezo.model.interfaces.BusinessImplementationType.Galdera;
        }

        #region Constructor to create container fields

        // Contructor for reference objects
        // This is used to keep track of the implementations from the objects and sets 
        // that are referenced
        public FieldImplementationGaldera(dortezo.model.interfaces.def.IFieldDefinition definition)
        {
            Name = definition.Name;
            Id = definition.Id;
            ReferenceFieldDefinitionId = definition.Id;

            referenceFieldDefinition = definition;

            BusinessImplementationType = dortezo.model.interfaces.BusinessImplementationType.Galdera;
        }

        #endregion

        #endregion

        #region Constructors with XML parsing

        public FieldImplementationGaldera(XmlNode node, IBusinessObjectImplementation businessObject, IBusinessAreaImplementation businessArea, dortezo.runtime.Logging logging)
            : base(node)
        {
            
            // Definition
  			XmlAttribute tXmlAttribute; 		
            tXmlAttribute = node.Attributes["ReferenceFieldDefinition"];
			if (tXmlAttribute != null)
			{
                ReferenceFieldDefinitionId = tXmlAttribute.InnerText;
			}
		   
            // get the fielddefinition if availble and log
			if (businessObject != null)
            {
			    // A missing attribute leaves ReferenceFieldDefinitionId null, and the lookup then
			    // runs with a null id. A definition that is not found, or a business object without
			    // one, is only logged. Loading does not stop.
			    ReferenceFieldDefinition = businessObject.ReferenceBusinessObjectDefinition?.GetFieldDefinition(ReferenceFieldDefinitionId);
                if ((logging != null) && (ReferenceFieldDefinition != null)) logging.AppendToLogFile("\t\t\t\tFieldImplementation:" + ReferenceFieldDefinition.Name);                                            
                if (logging != null) logging.AppendToLogFile("\t\t\t\t\tReferenceFieldDefinitionId:" + ReferenceFieldDefinitionId); 
			    if ((logging!=null)&&(ReferenceFieldDefinition == null))
			    {
				    logging.AppendToLogFile("\tReferenceFieldDefinition with id:" + ReferenceFieldDefinitionId + " could not be found");
			    }
            }

            // Reference to business object set
            tXmlAttribute = node.Attributes["ReferenceBusinessObjectSetImplementation"];
		    if (tXmlAttribute != null)
		    {
                ReferenceBusinessObjectSetImplementationId = tXmlAttribute.InnerText;
		    }

            BusinessImplementationType = dortezo.model.interfaces.BusinessImplementationType.Galdera;

            // Key field
			tXmlAttribute = node.Attributes["KeyField"];
			if (tXmlAttribute != null)
			{
				if (!string.IsNullOrEmpty(tXmlAttribute.InnerText))
				{	
					// Only a case-insensitive "true" sets the flag. "1", "yes" or " true" give
					// false. A missing or empty attribute leaves the default false.
					keyField = (tXmlAttribute.InnerText.ToLower().Equals("true")?true:false);
				}
			}
		    
            // Generate base
            tXmlAttribute = node.Attributes["BaseDomain"];
		    if (tXmlAttribute != null)
            {
                BaseDomain = tXmlAttribute.InnerText;
            }
            
            // Generate domain
            tXmlAttribute = node.Attributes["GalderaDomain"];
		    if (tXmlAttribute != null)
			{
				GalderaDomain = tXmlAttribute.InnerText;
		    }
            
            // If this is a field outside of a container then get a reference to the 
            // the set so that we can tell what the Galdera attribute name is
            if ((GalderaTagName.Equals("")) && (ReferenceBusinessObjectSetImplementationId != null))
            {
                BusinessObjectSet = businessArea.GetBusinessObjectSetImplementation(ReferenceBusinessObjectSetImplementationId);
            }

            // External and Inverted fields does not have a reference to a definition so ...
            if (businessObject != null && businessObject.ReferenceBusinessObjectDefinition != null)
            {
                // Looks the definition up a second time, guarded by a null check on
                // ReferenceBusinessObjectDefinition.
                ReferenceFieldDefinition = businessObject.ReferenceBusinessObjectDefinition.GetFieldDefinition(ReferenceFieldDefinitionId);
            }

            // Need to make sure that the name and id is the same as the refernced definition
            if ((Name == null) || (Name.Equals("")))
            {
                // Falls back to the definition's name when the XML gave none. It stays empty when
                // ReferenceFieldDefinition is null, for example when businessObject was null or
                // the id did not match a definition.
                Name = ReferenceFieldDefinition?.Name;
            }

            // Same fallback as Name. The two checks are independent, so a node with a Name but no
            // Id still takes its Id from the definition.
            if (((Id == null) || (Id.Equals(""))) && ReferenceFieldDefinition != null)
            {
                Id = ReferenceFieldDefinition.Id;
            }
        }

        #endregion

        public bool KeyField
        {
            get { return keyField; }
            set { keyField = value; }
        }

        public string BaseDomain
        {
            get { return baseDomain; }
            set { baseDomain = value; }
        }

        public string GalderaDomain
        {
            get { return galderaDomain; }
            set { galderaDomain = value; }
        }

        public string ReferenceBusinessObjectSetImplementationId
        {
            get { return referenceBusinessObjectSetImplementation; }
            set { referenceBusinessObjectSetImplementation = value; }
        }

        public IBusinessObjectSetImplementation BusinessObjectSet
        {
            get { return businessObjectSetImplementation; }
            set { businessObjectSetImplementation = value; }
        }

        public string ReferenceFieldDefinitionId
        {
            get { return referenceFieldDefinitionId; }
            set { referenceFieldDefinitionId = value; }
        }

        public dortezo.model.interfaces.def.IFieldDefinition ReferenceFieldDefinition
        {
            get { return referenceFieldDefinition; }
            set { referenceFieldDefinition = value; }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode objNode = parentNode.OwnerDocument.CreateElement("FieldImplementation");

            parentNode.AppendChild(objNode);

            // Attributes from the base class are written first, onto the node that is already
            // attached to the parent.
            base.Serialize(objNode);

            XmlAttribute objectDefAttrib = parentNode.OwnerDocument.CreateAttribute("ReferenceFieldDefinition");
            objectDefAttrib.InnerText = ReferenceFieldDefinitionId;
            objNode.Attributes.Append(objectDefAttrib);

            XmlAttribute keyFieldAttrib = parentNode.OwnerDocument.CreateAttribute("KeyField");
            // Written lower-case so it matches the "true" comparison used when parsing.
            keyFieldAttrib.InnerText = KeyField.ToString().ToLower();
            objNode.Attributes.Append(keyFieldAttrib);

            // The same attribute name the constructor reads.
            XmlAttribute refBusinessObjectSetAttrib = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetImplementation");
            refBusinessObjectSetAttrib.InnerText = ReferenceBusinessObjectSetImplementationId;
            objNode.Attributes.Append(refBusinessObjectSetAttrib);

            XmlAttribute baseDomainAttrib = parentNode.OwnerDocument.CreateAttribute("BaseDomain");
            baseDomainAttrib.InnerText = BaseDomain;
            objNode.Attributes.Append(baseDomainAttrib);

            XmlAttribute galderaDomainAttrib = parentNode.OwnerDocument.CreateAttribute("GalderaDomain");
            galderaDomainAttrib.InnerText = GalderaDomain;
            objNode.Attributes.Append(galderaDomainAttrib);

            return objNode;
        }

        #region Conversion Methods

        public XmlNode ToSoapNode(XmlDocument document, XmlNode valueNode, String dorverenNamespace,  IBusinessAreaImplementation businessArea, string extraInfo, int number, bool createOriginal)
		{            
            // Uses baseDomain and the field Name for the outgoing element. Needs
            // ReferenceFieldDefinition to be set, because its PrimitiveType drives the conversion.
            return XmlUtilitiesGaldera.ToSoapNode(document, baseDomain, Name, dorverenNamespace, valueNode, referenceFieldDefinition.PrimitiveType);
        }
		
		public XmlNode FromSoapNode(XmlDocument document,  XmlNode valueNode, IBusinessAreaImplementation businessArea)
		{            
            // Inbound conversion keys on GalderaTagName instead of Name, the reverse of
            // ToSoapNode. A null definition throws here as well.
            return XmlUtilitiesGaldera.FromSoapNode(document, baseDomain, GalderaTagName, valueNode, referenceFieldDefinition.PrimitiveType);
        }	

        #endregion
    }
}
