/*
 * Declares the contract for a business object set implementation, linking its set definition, the
 * business object implementation of its members, and its owning area.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an BusinessObjectSet.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IBusinessObjectSetImplementation : IObjectImplementation
    {
        String ReferenceBusinessObjectSetDefinitionId { get; set; }
        model.interfaces.def.IBusinessObjectSetDefinition ReferenceBusinessObjectSetDefinition { get; set; }

        /// <summary>
        /// The member object is held twice, as an object and as an id string.
        /// </summary>
        IBusinessObjectImplementation ReferenceBusinessObjectImplementation { get; set; }
        String ReferenceBusinessObjectImplementationId { get; set; }

        IBusinessAreaImplementation ParentBusinessArea { get; set; }
    }
}
