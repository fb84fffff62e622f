/*
 * Contract for a link to a business area definition, held as the target's id alongside the
 * resolved definition object.
 */
namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Description of ILinkedBusinessAreaDefinition.
    /// </summary>
    public interface ILinkedBusinessAreaDefinition : IObjectDefinition
    {
        #region Properties

        IBusinessAreaDefinition ReferenceBusinessAreaDefinition { get; set; }

        string ReferenceBusinessAreaDefinitionId { get; set; }

        #endregion

    }
}
