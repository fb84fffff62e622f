/*
 * Contract for a composition definition: a string-keyed dictionary of element definitions, each
 * typed by ElementType, with add, rename, remove and lookups by id or name, plus a link to the
 * owning business area.
 */
using System;
using System.Collections.Generic;

namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of ICompositionDefinition.
	/// </summary>
	public interface ICompositionDefinition : IObjectDefinition
	{
		#region Properties

        Dictionary<string, IElementDefinition> Elements { get; set; }

    	Boolean HasElementDefinitions();

        IElementDefinition AddElementDefinition(string name);

        void RenameElementDefinition(string id, string newName);

        void RemoveElementDefinition(string id);

        IElementDefinition GetElementDefinition(string id);

        IElementDefinition GetElementDefinitionByName(String name);

        IBusinessAreaDefinition ParentBusinessArea { get; set; }


		#endregion
	}
}
