/*
 * Declares the contract for a role definition: an object definition holding linked process
 * definitions in a string-keyed dictionary, with members to test for, add, remove and look them
 * up.
 */
using System;

using System.Collections.Generic;

namespace dortezo.model.interfaces.def
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Role.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IRoleDefinition : IObjectDefinition
    {
        Dictionary<String, ILinkedProcessDefinition> LinkedProcessDefinitions { get; set; }
        Boolean HasLinkedProcessDefinitions();
        ILinkedProcessDefinition AddLinkedProcessDefinition(String name);
        void RemoveLinkedProcessDefinition(String id);

        /// <summary>
        /// Lookups come in two forms, by id or by name.
        /// </summary>
        ILinkedProcessDefinition GetLinkedProcessDefinition(String id);
        ILinkedProcessDefinition GetLinkedProcessDefinitionByName(String name);
    }
}
