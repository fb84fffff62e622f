/*
 * Declares the type references shared by argument and return type implementations: a business
 * object, business object set or composition implementation.
 */
using System;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Type.
    /// </summary>
    //------------------------------------------------------------------------
    public interface ITypeImplementation : IObjectImplementation
    {
        /// <summary>
        /// Unlike the references in ITypeDefinition, these are held only as objects, with no id
        /// strings alongside them.
        /// </summary>
        IBusinessObjectImplementation ReferenceBusinessObjectImplementation { get; set; }
        IBusinessObjectSetImplementation ReferenceBusinessObjectSetImplementation { get; set; }
        ICompositionImplementation ReferenceCompositionImplementation { get; set; }
    }
}
