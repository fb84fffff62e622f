/*
 * Declares the contract for an element implementation, the child type in a composition's Elements,
 * linked to its element definition as an id and as an object.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the implementation of an Element
    /// </summary>
    //------------------------------------------------------------------------
    public interface IElementImplementation : IObjectImplementation
    {
        String ReferenceElementDefinitionId { get; set; }
        model.interfaces.def.IElementDefinition ReferenceElementDefinition { get; set; }
    }
}
