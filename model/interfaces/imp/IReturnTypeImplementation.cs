/*
 * Declares the contract for a method's return type implementation: type implementation members
 * plus a link to its return type definition, held as an id and as an object.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an ReturnType.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IReturnTypeImplementation : ITypeImplementation, IObjectImplementation
    {
        String ReferenceReturnTypeDefinitionId { get; set; }
        model.interfaces.def.IReturnTypeDefinition ReferenceReturnTypeDefinition { get; set; }

    }
}
