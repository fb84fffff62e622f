/*
 * Declares the contract for a field implementation of a business object: a link to its field
 * definition, held as an id and as an object, plus a business object set.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Reference.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IFieldImplementation : IObjectImplementation
    {
        String ReferenceFieldDefinitionId { get; set; }
        model.interfaces.def.IFieldDefinition ReferenceFieldDefinition { get; set; }

        /// <summary>
        /// The set is held only as an object, with no matching id string.
        /// </summary>
        IBusinessObjectSetImplementation BusinessObjectSet { get; set; }
    }
}
