/*
 * Contract for a business object field: a type definition with two extra boolean flags, Insertable
 * and Updateable.
 */
namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Description of IFieldDefinition.
    /// </summary>
    public interface IFieldDefinition : ITypeDefinition
    {

        #region Properties
        
        bool Insertable { get; set; }

        bool Updateable { get; set; }

        #endregion
    }
}
