/*
 * Holds one field of a business-area model: its primitive type, or a reference to a business
 * object, business object set or composition definition, plus Insertable and Updateable flags. The
 * XML constructor reads these from a node's attributes. It resolves each reference Id through the
 * business area passed in, so those targets must already be loadable at that point. Serialize
 * writes the field back as a FieldDefinition element under a parent. CreateTestField builds a
 * sample XML element for the field, handing off to the referenced object or set definition when
 * the field has no primitive type.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    public class FieldDefinition : ObjectDefinition, IFieldDefinition
    {
        /// <summary>
        /// Starts false; the XML constructor changes it only when the attribute is present and
        /// nonempty.
        /// </summary>
        private bool insertable;
        private PrimitiveTypes primitiveType;
        private IBusinessObjectDefinition referenceBusinessObjectDefinition;
        /// <summary>
        /// Raw Ids read from XML are kept next to the resolved objects. Serialize here writes a
        /// reference only from its resolved object, so a reference with no resolved object is not
        /// written back even when its Id is set.
        /// </summary>
        private string referenceBusinessObjectDefinitionId;
        private IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition;
        private string referenceBusinessObjectSetDefinitionId;
        private ICompositionDefinition referenceCompositionDefinition;
        private string referenceCompositionDefinitionId;
        private bool updateable;

        /// <summary>
        /// Gives each new field a unique GUID string as its Id.
        /// </summary>
        public FieldDefinition()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Keeps the caller's Id as given and sets nothing else.
        /// </summary>
        public FieldDefinition(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Runs after base(node), so the Name logged here is whatever the base constructor read
        /// from the node.
        /// </summary>
        public FieldDefinition(IBusinessAreaDefinition businessAreaDefinition, XmlNode node, Logging logging)
            : base(node)
        {
            if (logging != null)
            {
                logging.AppendToLogFile("\t\t\tFieldDefinition:" + Name);
            }
            DefinitionType = DefinitionType.Field;
            // Matching is exact and case-sensitive against the enum names. Text that matches none
            // of them, such as "bool", leaves PrimitiveType unchanged.
            XmlAttribute fieldAttr = node.Attributes["PrimitiveType"];
            if (fieldAttr != null)
            {
                if (fieldAttr.InnerText.Equals(PrimitiveTypes.Bool.ToString())) PrimitiveType = PrimitiveTypes.Bool;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.DateTime.ToString())) PrimitiveType = PrimitiveTypes.DateTime;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.Double.ToString())) PrimitiveType = PrimitiveTypes.Double;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.String.ToString())) PrimitiveType = PrimitiveTypes.String;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.Text.ToString())) PrimitiveType = PrimitiveTypes.Text;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.Int.ToString())) PrimitiveType = PrimitiveTypes.Int;
                else if (fieldAttr.InnerText.Equals(PrimitiveTypes.Void.ToString())) PrimitiveType = PrimitiveTypes.Void;
            }
            // A node may carry several reference attributes, and each one present is read and
            // resolved on its own. Unlike Insertable below, a present but empty attribute still
            // goes to the lookup, with an empty Id.
            fieldAttr = node.Attributes["ReferenceBusinessObjectDefinition"];
            if (fieldAttr != null)
            {
                referenceBusinessObjectDefinitionId = fieldAttr.InnerText;
                ReferenceBusinessObjectDefinition = businessAreaDefinition.GetBusinessObjectDefinition(referenceBusinessObjectDefinitionId);
            }

            fieldAttr = node.Attributes["ReferenceBusinessObjectSetDefinition"];
            if (fieldAttr != null)
            {
                referenceBusinessObjectSetDefinitionId = fieldAttr.InnerText;
                referenceBusinessObjectSetDefinition = businessAreaDefinition.GetBusinessObjectSetDefinition(referenceBusinessObjectSetDefinitionId);
            }

            fieldAttr = node.Attributes["ReferenceCompositionDefinition"];
            if (fieldAttr != null)
            {
                referenceCompositionDefinitionId = fieldAttr.InnerText;
                referenceCompositionDefinition = businessAreaDefinition.GetCompositionDefinition(referenceCompositionDefinitionId);
            }

            fieldAttr = node.Attributes["Insertable"];
            // Lowercased before comparing, so "True" and "TRUE" give true and any other nonempty
            // text gives false. A missing or empty attribute leaves the flag unchanged.
            if ((fieldAttr != null) && (!string.IsNullOrEmpty(fieldAttr.InnerText)))
            {
                Insertable = fieldAttr.InnerText.ToLower().Equals("true");
            }

            // Same rule as Insertable. The backing field is assigned directly, which has the same
            // effect because the property setter only assigns.
            fieldAttr = node.Attributes["Updateable"];
            if ((fieldAttr != null) && (!string.IsNullOrEmpty(fieldAttr.InnerText)))
            {
                updateable = fieldAttr.InnerText.ToLower().Equals("true");
            }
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

        public bool Insertable
        {
            get { return insertable; }
            set { insertable = value; }
        }

        public bool Updateable
        {
            get { return updateable; }
            set { updateable = value; }
        }

        /// <summary>
        /// Appends the element to the parent before writing anything, so it becomes the last child
        /// of parentNode; the base class then writes its common attributes onto it.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode fieldNode = parentNode.OwnerDocument.CreateElement("FieldDefinition");
            parentNode.AppendChild(fieldNode);
            base.Serialize(fieldNode);
            XmlAttribute insertableAttr = parentNode.OwnerDocument.CreateAttribute("Insertable");
            // bool.ToString gives "True" or "False"; lowering it gives "true" or "false", which
            // the constructor's lowercased check reads back. Both flags are always written, even
            // when false.
            insertableAttr.InnerText = Insertable.ToString().ToLower();
            fieldNode.Attributes.Append(insertableAttr);
            XmlAttribute updateableAttr = parentNode.OwnerDocument.CreateAttribute("Updateable");
            updateableAttr.InnerText = Updateable.ToString().ToLower();
            fieldNode.Attributes.Append(updateableAttr);
            // Only one kind is written, tested in the order primitive, business object, set,
            // composition. A field that holds both a primitive type and a reference keeps only the
            // primitive on save.
            if ((!primitiveType.Equals("")) && (!primitiveType.Equals(PrimitiveTypes.None)))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("PrimitiveType");
                res.InnerText = PrimitiveType.ToString();
                fieldNode.Attributes.Append(res);
            }
            else if ((referenceBusinessObjectDefinition != null) && (!referenceBusinessObjectDefinition.Id.Equals("")))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
                res.InnerText = referenceBusinessObjectDefinition.Id;
                fieldNode.Attributes.Append(res);
            }
            else if ((referenceBusinessObjectSetDefinition != null) && (!referenceBusinessObjectSetDefinition.Id.Equals("")))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
                res.InnerText = referenceBusinessObjectSetDefinition.Id;
                fieldNode.Attributes.Append(res);
            }
            else if ((referenceCompositionDefinition != null) && (!referenceCompositionDefinition.Id.Equals("")))
            {
                XmlAttribute res = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
                res.InnerText = referenceCompositionDefinition.Id;
                fieldNode.Attributes.Append(res);
            }
            return fieldNode;
        }

        /// <summary>
        /// Builds a sample element named after the field. Primitives get fixed sample text, object
        /// and set references hand off to the referenced definition, and anything else yields an
        /// empty element.
        /// </summary>
        public XmlNode CreateTestField(XmlDocument document)
        {
            // Name becomes the element's local name, so it must be a valid XML name or
            // CreateElement throws an XmlException.
            XmlNode fieldNode = document.CreateElement(Name);
            if ((!primitiveType.Equals("")) && (!primitiveType.Equals(PrimitiveTypes.None)))
            {
                switch (primitiveType)
                {
                    case PrimitiveTypes.Bool:
                        fieldNode.InnerText = "true";
                        break;
                    case PrimitiveTypes.DateTime:
                        fieldNode.InnerText = "1968-01-12T06:12:00";
                        break;
                    case PrimitiveTypes.Double:
                        fieldNode.InnerText = "0.0";
                        break;
                    case PrimitiveTypes.Int:
                        fieldNode.InnerText = "0";
                        break;
                    case PrimitiveTypes.String:
                        fieldNode.InnerText = "abc";
                        break;
                    case PrimitiveTypes.Text:
                        fieldNode.InnerText = "xyz";
                        break;
                    // Void leaves the element empty.
                    case PrimitiveTypes.Void:
                        break;
                }
                return fieldNode;
            }
            // As in Serialize, a primitive type takes precedence over references. The casts need
            // the concrete BusinessObjectDefinition and BusinessObjectSetDefinition classes; any
            // other implementation of those interfaces throws an InvalidCastException.
            if (referenceBusinessObjectDefinition != null)
            {
                return ((BusinessObjectDefinition)referenceBusinessObjectDefinition).CreateTestBusinessObject(document, Name);
            }
            if (referenceBusinessObjectSetDefinition != null)
            {
                return ((BusinessObjectSetDefinition)referenceBusinessObjectSetDefinition).CreateTestBusinessObjectSet(document, Name);
            }
            // Composition references and fields with no kind set both end up here and get an empty
            // element.
            return document.CreateElement(Name);
        }
    }
}
