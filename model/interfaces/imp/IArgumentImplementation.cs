/*
 * Declares the contract for an argument implementation: type and object implementation members
 * plus a link to its argument definition, held both as an id and as an object.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Argument.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IArgumentImplementation : ITypeImplementation, IObjectImplementation
    {
        String ReferenceArgumentDefinitionId { get; set; }
        model.interfaces.def.IArgumentDefinition ReferenceArgumentDefinition { get; set; }
    }
}
