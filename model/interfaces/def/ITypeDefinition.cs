/*
 * Declares the contract for a type definition: a primitive type plus references to a business
 * object, business object set or composition definition.
 */
using System;

namespace dortezo.model.interfaces.def
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Type.
    /// </summary>
    //------------------------------------------------------------------------
    public interface ITypeDefinition : IObjectDefinition
    {
        PrimitiveTypes PrimitiveType { get; set; }
        /// <summary>
        /// Each reference appears twice, as an id string and as the definition object, and the
        /// interface does nothing to tie the pair together.
        /// </summary>
        String ReferenceBusinessObjectDefinitionId { get; set; }
        String ReferenceBusinessObjectSetDefinitionId { get; set; }
        String ReferenceCompositionDefinitionId { get; set; }

        IBusinessObjectDefinition ReferenceBusinessObjectDefinition { get; set; }
        IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition { get; set; }
        ICompositionDefinition ReferenceCompositionDefinition { get; set; }
    }
}
