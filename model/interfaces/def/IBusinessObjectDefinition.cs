/*
 * Contract for a business object definition: a string-keyed dictionary of field definitions with
 * add, rename, remove and lookups by id or name, plus a link to its owning business area.
 */
using System;
using System.Collections.Generic;

namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IBusinessObjectDefinition.
	/// </summary>
	public interface IBusinessObjectDefinition : IObjectDefinition
	{
		#region Properties

       Dictionary<string, IFieldDefinition> Fields { get; set; }

       bool HasFields();

       IFieldDefinition AddFieldDefinition(string name);

       IFieldDefinition AddFieldDefinition(IFieldDefinition field);

       /// <summary>
       /// The only overload that takes an id as well as a name.
       /// </summary>
       IFieldDefinition AddFieldDefinition(string name, string id);

       void RenameFieldDefinition(string id, string newName);

       void RemoveFieldDefinition(string id);

       IFieldDefinition GetFieldDefinition(string id);

       IFieldDefinition GetFieldDefinitionByName(String name);

       IBusinessAreaDefinition ParentBusinessArea { get; set; }

		#endregion
	}
}
