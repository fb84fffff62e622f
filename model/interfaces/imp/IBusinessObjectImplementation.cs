/*
 * Declares the contract for a business object implementation: field implementations in a
 * string-keyed dictionary, a link to its business object definition held as an id and as an
 * object, and the area that holds it.
 */
using System;

using System.Collections.Generic;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an BusinessObject.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IBusinessObjectImplementation : IObjectImplementation
    {
        Dictionary<String, IFieldImplementation> Fields { get; set; }

        String ReferenceBusinessObjectDefinitionId { get; set; }
        model.interfaces.def.IBusinessObjectDefinition ReferenceBusinessObjectDefinition { get; set; }

        Boolean HasFields();
        IFieldImplementation AddFieldImplementation(model.interfaces.def.IFieldDefinition definition);
        /// <summary>
        /// This overload takes a field implementation that is already built, instead of a
        /// definition.
        /// </summary>
        IFieldImplementation AddFieldImplementation(IFieldImplementation field);
        void RenameFieldImplementation(String id, String newName);
        void RemoveFieldImplementation(String id);
        IFieldImplementation GetFieldImplementation(String id);

        IBusinessAreaImplementation ParentBusinessArea { get; set; }
    }
}
