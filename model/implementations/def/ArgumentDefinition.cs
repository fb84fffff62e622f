/*
 * Describes one argument in a definition model, which is either a primitive type or a reference to
 * a business object, business object set or composition definition. The XML constructor reads
 * these from node attributes and resolves each reference id at once through the business area
 * definition it is given, so the referenced definitions must already be registered there.
 * Serialize writes the element back with at most one kind attribute, tested in the order primitive
 * type, business object, set, composition. CreateTestArgument uses the same order to build a
 * sample XML element named after the argument.
 */
using System;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
  /// <summary>
  /// Contains the logic of a argument definition.
  /// </summary>
  public class ArgumentDefinition : ObjectDefinition, IArgumentDefinition
  {
    /// <summary>
    /// The id strings hold the raw attribute text, while the fields below hold the resolved
    /// objects; neither property setter updates its partner, so the pair can drift apart.
    /// </summary>
    string referenceBusinessObjectDefinitionId = string.Empty;
    string referenceBusinessObjectSetDefinitionId = string.Empty;
    string referenceCompositionDefinitionId = string.Empty;
    PrimitiveTypes primitiveType;

    IBusinessObjectDefinition referenceBusinessObjectDefinition = null;
    IBusinessObjectSetDefinition referenceBusinessObjectSetDefinition = null;
    ICompositionDefinition referenceCompositionDefinition = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public ArgumentDefinition()
      : base()
    {
      // An instance built this way gets a fresh GUID string as its Id, so each one is distinct;
      // the XML constructor does not assign Id itself.
      Id = System.Guid.NewGuid().ToString();
    } // ArgumentDefinition

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="node">An XML description of the argument</param>
    public ArgumentDefinition(IBusinessAreaDefinition businessAreaDefinition,
                              XmlNode node,
                              Logging logging)
      : base(node)
    {
      if (logging != null)
      {
        // Name is read here after base(node) has already run on the same node.
        logging.AppendToLogFile("\t\t\tArgumentDefinition:" + this.Name);
      } // if

      this.DefinitionType = DefinitionType.Argument;

      // Read attribute "PrimitiveType"
      XmlAttribute attribute = node.Attributes["PrimitiveType"];
      if (attribute != null)
      {
        // An empty attribute value is skipped, leaving primitiveType at its enum default.
        if (!object.Equals(attribute.InnerText.Length, 0))
        {
          if (logging != null)
          {
            logging.AppendToLogFile("\t\t\t\t" + attribute.InnerText);
          } // if

          // Matching is exact and case-sensitive against the enum member names: "Int" sets Int,
          // but "int", or a name with no branch such as "Void" or "None", matches nothing and
          // leaves the default unchanged.
          if (attribute.InnerText.Equals(PrimitiveTypes.Bool.ToString()))
          {
            PrimitiveType = PrimitiveTypes.Bool;
          } // if
          else if (attribute.InnerText.Equals(PrimitiveTypes.DateTime.ToString()))
          {
            PrimitiveType = PrimitiveTypes.DateTime;
          } // if
          else if (attribute.InnerText.Equals(PrimitiveTypes.Double.ToString()))
          {
            PrimitiveType = PrimitiveTypes.Double;
          } // if
          else if (attribute.InnerText.Equals(PrimitiveTypes.String.ToString()))
          {
            PrimitiveType = PrimitiveTypes.String;
          } // if
          else if (attribute.InnerText.Equals(PrimitiveTypes.Text.ToString()))
          {
            PrimitiveType = PrimitiveTypes.Text;
          } // if
          else if (attribute.InnerText.Equals(PrimitiveTypes.Int.ToString()))
          {
            PrimitiveType = PrimitiveTypes.Int;
          } // if
        } // if
      } // if

      // Read attribute "ReferenceBusinessObjectDefinition"
      attribute = node.Attributes["ReferenceBusinessObjectDefinition"];
      if (attribute != null)
      {
        if (logging != null)
        {
          logging.AppendToLogFile("\t\t\t\tReferenceBusinessObjectDefinition:" + attribute.InnerText);
        } // if

        this.referenceBusinessObjectDefinitionId = attribute.InnerText;
        // The lookup runs during parsing, so a referenced business object defined later in the
        // document is not found here. This branch goes through the property setter while the set
        // and composition branches write the fields directly; both amount to the same plain
        // assignment.
        this.ReferenceBusinessObjectDefinition = businessAreaDefinition.GetBusinessObjectDefinition(this.referenceBusinessObjectDefinitionId);

        if (logging != null)
        {
          // Logs the resolved definition's name after the raw id, so the log shows both what was
          // asked for and what was found.
          logging.AppendToLogFile("\t\t\t\tReferenceBusinessObjectDefinition:" + this.ReferenceBusinessObjectDefinition.Name);
        } // if

      } // if

      // Read attribute "ReferenceBusinessObjectSetDefinition"
      attribute = node.Attributes["ReferenceBusinessObjectSetDefinition"];
      if (attribute != null)
      {
        if (logging != null)
        {
          logging.AppendToLogFile("\t\t\t\tReferenceBusinessObjectSetDefinition:" + attribute.InnerText);
        } // if

        this.referenceBusinessObjectSetDefinitionId = attribute.InnerText;
        // Resolved the same way as the business object reference, through the business area
        // definition passed in.
        this.referenceBusinessObjectSetDefinition = businessAreaDefinition.GetBusinessObjectSetDefinition(this.referenceBusinessObjectSetDefinitionId);

        if (logging != null)
        {
          logging.AppendToLogFile("\t\t\t\tReferenceBusinessObjectSetDefinition:" + this.referenceBusinessObjectSetDefinition.Name);
        } // if
      } // if

      // Read attribute "ReferenceCompositionDefinition"
      attribute = node.Attributes["ReferenceCompositionDefinition"];
      if (attribute != null)
      {
        if (logging != null)
        {
          logging.AppendToLogFile("\t\t\t\tReferenceCompositionDefinition:" + attribute.InnerText);
        } // if

        this.referenceCompositionDefinitionId = attribute.InnerText;
        // A composition reference is stored and serialized, but CreateTestArgument has no branch
        // for it.
        this.referenceCompositionDefinition = businessAreaDefinition.GetCompositionDefinition(this.referenceCompositionDefinitionId);

        if (logging != null)
        {
          logging.AppendToLogFile("\t\t\t\tReferenceCompositionDefinition:" + this.referenceCompositionDefinition.Name);
        } // if
      } // if

  } // ArgumentDefinition("Node")

    /// <summary>
    /// Create argument xml test document
    /// </summary>
    public XmlNode CreateTestArgument(XmlDocument document)
    {
      // This branch wins whenever primitiveType is not None, so a primitive type takes precedence
      // over any reference that is also set.
      if (!primitiveType.Equals(string.Empty) && !primitiveType.Equals(PrimitiveTypes.None))
      {
        XmlNode xmlArgumentNode = document.CreateElement(this.Name);
        switch (this.primitiveType)
        {
          case PrimitiveTypes.Bool:
            // Each primitive type gets a fixed placeholder value in the text form shown, e.g. Int
            // yields an element whose text is "0".
            xmlArgumentNode.InnerText = "true";
            break;
          case PrimitiveTypes.DateTime:
            xmlArgumentNode.InnerText = "1968-01-12T06:12:00";
            break;
          case PrimitiveTypes.Double:
            xmlArgumentNode.InnerText = "0.0";
            break;
          case PrimitiveTypes.Int:
            xmlArgumentNode.InnerText = "0";
            break;
          case PrimitiveTypes.String:
            xmlArgumentNode.InnerText = "abc";
            break;
          case PrimitiveTypes.Text:
            xmlArgumentNode.InnerText = "xyz";
            break;
          // Void, and any member without a case, yields the element with no text.
          case PrimitiveTypes.Void:
            break;
          default:
            break;
        } // switch
        return xmlArgumentNode;
      }
      else if (this.referenceBusinessObjectDefinition != null)
      {
        // The call goes through the concrete class, so the referenced object must be a
        // BusinessObjectDefinition or the cast throws InvalidCastException; the same holds for the
        // set branch below.
        return ((BusinessObjectDefinition)this.referenceBusinessObjectDefinition).CreateTestBusinessObject(document, this.Name);
      }
      else if (this.referenceBusinessObjectSetDefinition != null)
      {
        return ((BusinessObjectSetDefinition)this.referenceBusinessObjectSetDefinition).CreateTestBusinessObjectSet(document, this.Name);
      }
      else
      {
        // A composition-only argument, or one with no type and no reference, produces a bare empty
        // element named after the argument.
        return document.CreateElement(this.Name);
      } // if
    } // CreateTestArgument

    /// <summary>
    /// Serialize this object.
    /// </summary>
    public new XmlNode Serialize(XmlNode parentNode)
    {
      // The element is appended to parentNode before the base writes into it. Because this method
      // is declared with new, a caller holding the object as ObjectDefinition calls the base
      // Serialize instead and gets no argument element.
      XmlNode xmlArgumentDefinitionNode = parentNode.OwnerDocument.CreateElement("ArgumentDefinition");
      parentNode.AppendChild(xmlArgumentDefinitionNode);

      base.Serialize(xmlArgumentDefinitionNode);

      // Only one kind attribute is written, in the same priority order as CreateTestArgument; a
      // definition holding both a primitive type and a reference keeps only the primitive type on
      // output.
      if (!this.primitiveType.Equals(string.Empty) && !this.primitiveType.Equals(PrimitiveTypes.None))
      {
        XmlAttribute xmlPropertyAttribute = parentNode.OwnerDocument.CreateAttribute("PrimitiveType");
        xmlPropertyAttribute.InnerText = PrimitiveType.ToString();
        xmlArgumentDefinitionNode.Attributes.Append(xmlPropertyAttribute);
      }
      else if (this.referenceBusinessObjectDefinition != null)
      {
        XmlAttribute xmlReferenceBusinessObjectDefinitionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectDefinition");
        // The attribute takes the Id of the resolved object, not the stored id string, so a
        // reference whose id was set but never resolved is not written at all.
        xmlReferenceBusinessObjectDefinitionAttribute.InnerText = this.referenceBusinessObjectDefinition.Id;
        xmlArgumentDefinitionNode.Attributes.Append(xmlReferenceBusinessObjectDefinitionAttribute);
      }
      else if (this.referenceBusinessObjectSetDefinition != null)
      {
        XmlAttribute xmlReferenceBusinessObjectSetAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceBusinessObjectSetDefinition");
        xmlReferenceBusinessObjectSetAttribute.InnerText = this.referenceBusinessObjectSetDefinition.Id;
        xmlArgumentDefinitionNode.Attributes.Append(xmlReferenceBusinessObjectSetAttribute);
      }
      else if (this.referenceCompositionDefinition != null)
      {
        XmlAttribute xmlReferenceCompositionAttribute = parentNode.OwnerDocument.CreateAttribute("ReferenceCompositionDefinition");
        xmlReferenceCompositionAttribute.InnerText = this.referenceCompositionDefinition.Id;
        xmlArgumentDefinitionNode.Attributes.Append(xmlReferenceCompositionAttribute);
      } // if
      // Returns the new child element, which is already attached to parentNode.
      return xmlArgumentDefinitionNode;
    } // Serialize

    #region Interface IArgumentDefinition
    /// <summary>
    /// No validation on set; assigning None makes Serialize and CreateTestArgument fall through to
    /// the reference branches.
    /// </summary>
    public PrimitiveTypes PrimitiveType
    {
      get { return primitiveType; }
      set { primitiveType = value; }
    } // PrimitiveType

    /// <summary>
    /// Setting an id only stores the string; it does not look up or replace the matching resolved
    /// definition.
    /// </summary>
    public string ReferenceBusinessObjectDefinitionId
    {
      get { return this.referenceBusinessObjectDefinitionId; }
      set { this.referenceBusinessObjectDefinitionId = value; }
    } // ReferenceBusinessObjectDefinitionId

    public string ReferenceBusinessObjectSetDefinitionId
    {
      get { return this.referenceBusinessObjectSetDefinitionId; }
      set { this.referenceBusinessObjectSetDefinitionId = value; }
    } // ReferenceBusinessObjectSetDefinitionId

    public string ReferenceCompositionDefinitionId
    {
      get { return this.referenceCompositionDefinitionId; }
      set { this.referenceCompositionDefinitionId = value; }
    } // ReferenceCompositionDefinitionId

    /// <summary>
    /// Setting a resolved reference does not update the stored id string, though Serialize reads
    /// the id from this object instead.
    /// </summary>
    public IBusinessObjectDefinition ReferenceBusinessObjectDefinition
    {
      get { return this.referenceBusinessObjectDefinition; }
      set { this.referenceBusinessObjectDefinition = value; }
    } // ReferenceBusinessObjectDefinition

    public IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition
    {
      get { return this.referenceBusinessObjectSetDefinition; }
      set { this.referenceBusinessObjectSetDefinition = value; }
    } // ReferenceBusinessObjectSetDefinition

    public ICompositionDefinition ReferenceCompositionDefinition
    {
      get { return this.referenceCompositionDefinition; }
      set { this.referenceCompositionDefinition = value; }
    } // ReferenceCompositionDefinition
    #endregion
  } // ArgumentDefinition
} // namespace dortezo.model.implementations.def
