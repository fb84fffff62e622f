/*
 * Contract for a process definition holding three groups of links, to tasks, authorizations and
 * business areas. Each group is a string-keyed dictionary of linked definitions with a Has check,
 * add by name, remove and get by id, and get by name.
 */
using System;
using System.Collections.Generic;

namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IProcessDefinition.
	/// </summary>
	public interface IProcessDefinition : IObjectDefinition
	{
        #region Properties

        /// <summary>
        /// Unlike the business area contract, none of the three link groups offers a rename method;
        /// links are added by name and removed by id.
        /// </summary>
        Dictionary<string, ILinkedTaskDefinition> LinkedTaskDefinitions { get; set; }

        bool HasLinkedTaskDefinitions();

        ILinkedTaskDefinition AddLinkedTaskDefinition(string name);

        void RemoveLinkedTaskDefinition(string id);

        ILinkedTaskDefinition GetLinkedTaskDefinition(string id);

        ILinkedTaskDefinition GetLinkedTaskDefinitionByName(String name);

        // authorizations
        Dictionary<string, ILinkedAuthorizationDefinition> LinkedAuthorizationDefinitions { get; set; }

        bool HasLinkedAuthorizationDefinitions();

        ILinkedAuthorizationDefinition AddLinkedAuthorizationDefinition(string name);

        void RemoveLinkedAuthorizationDefinition(string id);

        ILinkedAuthorizationDefinition GetLinkedAuthorizationDefinition(string id);

        ILinkedAuthorizationDefinition GetLinkedAuthorizationDefinitionByName(String name);

        // businessarea
        Dictionary<string, ILinkedBusinessAreaDefinition> LinkedBusinessAreaDefinitions { get; set; }

        bool HasLinkedBusinessAreaDefinitions();

        /// <summary>
        /// Returns the new link, whose target is held through its ReferenceBusinessAreaDefinition
        /// and ReferenceBusinessAreaDefinitionId members.
        /// </summary>
        ILinkedBusinessAreaDefinition AddLinkedBusinessAreaDefinition(string name);

        void RemoveLinkedBusinessAreaDefinition(string id);

        ILinkedBusinessAreaDefinition GetLinkedBusinessAreaDefinition(string id);

        ILinkedBusinessAreaDefinition GetLinkedBusinessAreaDefinitionByName(String name);

		#endregion
	}
}
