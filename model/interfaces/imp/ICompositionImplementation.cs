/*
 * Declares the contract for a composition implementation: element implementations in a
 * string-keyed dictionary with add, rename and remove members, a link to the composition
 * definition, and the owning business area.
 */
using System;

using System.Collections.Generic;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Composition
    /// </summary>
    //------------------------------------------------------------------------
    public interface ICompositionImplementation : IObjectImplementation
    {
        Dictionary<String, IElementImplementation> Elements { get; set; }

        String ReferenceCompositionDefinitionId { get; set; }
        model.interfaces.def.ICompositionDefinition ReferenceCompositionDefinition { get; set; }

        Boolean HasElements();
        /// <summary>
        /// Elements can be added only from an element definition, and there is no member to get a
        /// single element.
        /// </summary>
        IElementImplementation AddElementImplementation(model.interfaces.def.IElementDefinition definitione);
        void RenameElementImplementation(String id, String newName);
        void RemoveElementAreaImplementation(String id);

        IBusinessAreaImplementation ParentBusinessArea { get; set; }


    }
}
