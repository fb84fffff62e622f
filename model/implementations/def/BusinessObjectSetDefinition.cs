/*
 * Describes a set of business objects by the Id of the business object definition it points to.
 * The XML constructor reads that Id from the ReferenceBusinessObjectDefinition attribute, and
 * Serialize writes it back under the same attribute name. The resolved definition object is held
 * separately and can only be reached through the explicit interface property.
 * CreateTestBusinessObjectSet uses that resolved object, so it must be assigned before the call.
 */
using System;
using System.Xml;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces;
using System.Diagnostics.CodeAnalysis;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "referenceBusinessObjectDefinitionId")]
    public class BusinessObjectSetDefinition : ObjectDefinition, IBusinessObjectSetDefinition
    {
        /// <summary>
        /// The Id string and the resolved object below are independent; setting one never updates
        /// the other.
        /// </summary>
        private string referenceBusinessObjectDefinitionId;
        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        private IBusinessAreaDefinition _ParentBusinessArea;

        public BusinessObjectSetDefinition(XmlNode node, Logging logging)
        : 
            base(node)
        {
            if (logging != null)
            {
                logging.AppendToLogFile("\t\tBusinessObjectSetDefinition:" + Name);
            }
            DefinitionType = DefinitionType.BusinessObjectSet;
            XmlAttribute relatedBusinessObjectDefinition = node.Attributes["ReferenceBusinessObjectDefinition"];
            // A missing attribute gives the Id "0" instead of null, so the Id is never null after
            // loading from XML.
            referenceBusinessObjectDefinitionId = relatedBusinessObjectDefinition != null ? relatedBusinessObjectDefinition.InnerText : "0";
            if (logging != null && relatedBusinessObjectDefinition != null)
            {
                logging.AppendToLogFile("\t\t\t\tReferenceBusinessObjectDefinition:" + relatedBusinessObjectDefinition.InnerText);
            }
        }

        public BusinessObjectSetDefinition()
        {
            this.Id = System.Guid.NewGuid().ToString();
            this.DefinitionType = DefinitionType.BusinessObjectSet;
        }

        public string ReferenceBusinessObjectDefinitionId
        {
            get { return referenceBusinessObjectDefinitionId; }
            set { referenceBusinessObjectDefinitionId = value; }
        }

        /// <summary>
        /// Because this is an explicit implementation, it can be reached only through an
        /// IBusinessObjectSetDefinition reference.
        /// </summary>
        IBusinessObjectDefinition IBusinessObjectSetDefinition.ReferenceBusinessObjectDefinition
        {
            get { return referenceBusinessObjectDefinition; }
            set { referenceBusinessObjectDefinition = value; }
        }

        public IBusinessAreaDefinition ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode businessObjectSetDefinitionNode = parentNode.OwnerDocument.CreateElement("BusinessObjectSetDefinition");
            parentNode.AppendChild(businessObjectSetDefinitionNode);

            base.Serialize(businessObjectSetDefinitionNode);

            XmlAttribute relatedBusinessObject = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
            // Only the stored Id string is written, not the Id of the resolved object.
            relatedBusinessObject.InnerText = this.referenceBusinessObjectDefinitionId;
            businessObjectSetDefinitionNode.Attributes.Append(relatedBusinessObject);

            return businessObjectSetDefinitionNode;
        }
        public new string ToString()
        {
            // Unlike the other definitions, ToString returns the full serialized markup inside a
            // throwaway "xml" root, not just the name.
            XmlDocument document = new XmlDocument();
            XmlNode xml = document.CreateElement("xml");
            document.AppendChild(xml);

            // Serialize has already appended the node to xml, so appending it again moves it
            // within the same parent and it still appears once.
            xml.AppendChild(this.Serialize(xml));
            return document.InnerXml;
        }

        public XmlNode CreateTestBusinessObjectSet(XmlDocument document, string fieldName)
        {
            XmlNode testBusinessObjectSet = document.CreateElement(fieldName);
            
            // The wrapper element, named by fieldName, holds one test object from the referenced
            // definition. If that reference is unset, the cast of null succeeds and the call then
            // throws NullReferenceException.
            testBusinessObjectSet.AppendChild(((BusinessObjectDefinition)referenceBusinessObjectDefinition).CreateTestBusinessObject(document));

            return testBusinessObjectSet;
        }
    }
}
