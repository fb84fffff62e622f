/*
 * Base contract that most definition interfaces here extend directly: name, id, comment, a
 * sequence number, the DefinitionType kind, and serialization into a parent XML node.
 */
using System;
using System.Xml;
namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Description of IObjectDefinition.
    /// </summary>
    public interface IObjectDefinition
    {
        #region Properties
        String Name { get; set; }

        String Id { get; set; }

        String Comment { get; set; }

        int Sequence { get; set; }

        DefinitionType DefinitionType { get; set; }

        XmlNode Serialize(XmlNode parentNode);

        String ToString();

        #endregion
    }
}
