/*
 * Holds the return type of a method: either a primitive type or a reference to a business object,
 * business object set or composition definition. The XML constructor reads the type from the
 * ReturnDefinition node's attributes. It resolves each reference Id through the business area
 * passed in and keeps the raw Id as well. Serialize writes the node back and falls back to the
 * kept Id when no object was resolved. A reference therefore survives a save even when its target
 * was not found.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    public class ReturnTypeDefinition : ObjectDefinition, IReturnTypeDefinition
    {
        private PrimitiveTypes primitiveType;
        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        /// <summary>
        /// Raw Ids from XML, used by Serialize when the matching resolved object is null.
        /// </summary>
        private string referenceBusinessObjectDefinitionId;
        private IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition;
        private string referenceBusinessObjectSetDefinitionId;
        private ICompositionDefinition referenceCompositionDefinition;
        private string referenceCompositionDefinitionId;

        /// <summary>
        /// New return types get a GUID string as their Id.
        /// </summary>
        public ReturnTypeDefinition()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The Name logged below comes from the base constructor, which has already read the node.
        /// </summary>
        public ReturnTypeDefinition(IBusinessAreaDefinition businessAreaDefinition, XmlNode node, Logging logging)
            : base(node)
        {
            if (logging != null)
            {
                logging.AppendToLogFile("\t\t\tReturnDefinition:" + Name);
            }
            DefinitionType = DefinitionType.ReturnType;
            XmlAttribute primitiveTypeAttr = node.Attributes["PrimitiveType"];
            // Empty attributes are skipped. Matching is case-sensitive against the enum names, and
            // any other nonempty text, including lowercase "int", becomes Void rather than being
            // ignored.
            if ((primitiveTypeAttr != null) && (!string.IsNullOrEmpty(primitiveTypeAttr.InnerText)))
            {
                if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.Bool.ToString())) PrimitiveType = PrimitiveTypes.Bool;
                else if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.DateTime.ToString())) PrimitiveType = PrimitiveTypes.DateTime;
                else if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.Double.ToString())) PrimitiveType = PrimitiveTypes.Double;
                else if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.String.ToString())) PrimitiveType = PrimitiveTypes.String;
                else if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.Text.ToString())) PrimitiveType = PrimitiveTypes.Text;
                else if (primitiveTypeAttr.InnerText.Equals(PrimitiveTypes.Int.ToString())) PrimitiveType = PrimitiveTypes.Int;
                else PrimitiveType = PrimitiveTypes.Void;
            }
            // Each nonempty reference attribute is resolved on its own, so one node can fill more
            // than one kind. Serialize later keeps only the first kind in its order.
            primitiveTypeAttr = node.Attributes["ReferenceBusinessObjectDefinition"];
            if ((primitiveTypeAttr != null) && (!string.IsNullOrEmpty(primitiveTypeAttr.InnerText)))
            {
                // The Id is stored before the lookup, so it is kept even when the lookup returns
                // null.
                referenceBusinessObjectDefinitionId = primitiveTypeAttr.InnerText;
                ReferenceBusinessObjectDefinition = businessAreaDefinition.GetBusinessObjectDefinition(referenceBusinessObjectDefinitionId);
            }

            primitiveTypeAttr = node.Attributes["ReferenceBusinessObjectSetDefinition"];
            if ((primitiveTypeAttr != null) && (!string.IsNullOrEmpty(primitiveTypeAttr.InnerText)))
            {
                referenceBusinessObjectSetDefinitionId = primitiveTypeAttr.InnerText;
                referenceBusinessObjectSetDefinition = businessAreaDefinition.GetBusinessObjectSetDefinition(referenceBusinessObjectSetDefinitionId);
            }

            primitiveTypeAttr = node.Attributes["ReferenceCompositionDefinition"];
            if ((primitiveTypeAttr != null) && (!string.IsNullOrEmpty(primitiveTypeAttr.InnerText)))
            {
                referenceCompositionDefinitionId = primitiveTypeAttr.InnerText;
                referenceCompositionDefinition = businessAreaDefinition.GetCompositionDefinition(referenceCompositionDefinitionId);
            }
            
        }

        /// <summary>
        /// Writes a ReturnDefinition element. Only the first kind that is set is written, checked
        /// in the order primitive, business object, set, composition, so a return type holding
        /// several keeps just one. A reference not resolved yet is written with its kept Id.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode fieldNode = parentNode.OwnerDocument.CreateElement("ReturnDefinition");
            parentNode.AppendChild(fieldNode);
            base.Serialize(fieldNode);
            if ((!primitiveType.Equals("")) && (!primitiveType.Equals(PrimitiveTypes.None)))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("PrimitiveType");
                res.InnerText = PrimitiveType.ToString();
                fieldNode.Attributes.Append(res);
            }
            else if (!string.IsNullOrEmpty(referenceBusinessObjectDefinition?.Id ?? referenceBusinessObjectDefinitionId))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
                res.InnerText = referenceBusinessObjectDefinition?.Id ?? referenceBusinessObjectDefinitionId;
                fieldNode.Attributes.Append(res);
            }
            else if (!string.IsNullOrEmpty(referenceBusinessObjectSetDefinition?.Id ?? referenceBusinessObjectSetDefinitionId))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
                res.InnerText = referenceBusinessObjectSetDefinition?.Id ?? referenceBusinessObjectSetDefinitionId;
                fieldNode.Attributes.Append(res);
            }
            else if (!string.IsNullOrEmpty(referenceCompositionDefinition?.Id ?? referenceCompositionDefinitionId))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
                res.InnerText = referenceCompositionDefinition?.Id ?? referenceCompositionDefinitionId;
                fieldNode.Attributes.Append(res);
            }
            return fieldNode;
        }

        public PrimitiveTypes PrimitiveType
        {
            get { return primitiveType; }
            set { primitiveType = value; }
        }

        public string ReferenceBusinessObjectDefinitionId
        {
            get { return referenceBusinessObjectDefinitionId; }
            set { referenceBusinessObjectDefinitionId = value; }
        }

        public string ReferenceBusinessObjectSetDefinitionId
        {
            get { return referenceBusinessObjectSetDefinitionId; }
            set { referenceBusinessObjectSetDefinitionId = value; }
        }

        public string ReferenceCompositionDefinitionId
        {
            get { return referenceCompositionDefinitionId; }
            set { referenceCompositionDefinitionId = value; }
        }

        public IBusinessObjectDefinition ReferenceBusinessObjectDefinition
        {
            get { return referenceBusinessObjectDefinition; }
            set { referenceBusinessObjectDefinition = value; }
        }

        public IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition
        {
            get { return referenceBusinessObjectSetDefinition; }
            set { referenceBusinessObjectSetDefinition = value; }
        }

        public ICompositionDefinition ReferenceCompositionDefinition
        {
            get { return referenceCompositionDefinition; }
            set { referenceCompositionDefinition = value; }
        }
    }
}
