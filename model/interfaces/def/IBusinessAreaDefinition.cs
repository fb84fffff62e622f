/*
 * Contract for a business area definition. It owns compositions, business objects, business object
 * sets, methods and nested business areas, each in a string-keyed dictionary with a Has check and
 * add, rename, remove and get methods, and it links to a parent area. ModelImplementation copies a
 * definition's Name into each new implementation it creates from it.
 */
using System;
using System.Collections.Generic;

namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IBusinessArea.
	/// </summary>
	public interface IBusinessAreaDefinition : IObjectDefinition
	{
		#region Properties

        Dictionary<string, ICompositionDefinition> Compositions { get; set; }
        
        Dictionary<string, IBusinessObjectDefinition> BusinessObjects { get; set; }

        Dictionary<string, IBusinessObjectSetDefinition> BusinessObjectSets { get; set; }
        
        /// <summary>
        /// Nesting is recursive: each entry is itself a full business area definition.
        /// </summary>
        Dictionary<string, IBusinessAreaDefinition> BusinessAreas { get; set; }
        
        Dictionary<string, IMethodDefinition> Methods { get; set; }

        Boolean HasCompositions();

        Boolean HasBusinessObjects();

        Boolean HasBusinessObjectSets();
        
        Boolean HasMethods();
        
        Boolean HasBusinessAreas();

        IBusinessAreaDefinition AddBusinessAreaDefinition(string name);

        IBusinessAreaDefinition AddBusinessAreaDefinition(IBusinessAreaDefinition businessArea);

        void RenameBusinessAreaDefinition(String id, String newName);

        void RemoveBusinessAreaDefinition(string id);

        /// <summary>
        /// The Get methods take an id; the ByName variants below take a name, and business areas
        /// have only the id form.
        /// </summary>
        IBusinessAreaDefinition GetBusinessAreaDefinition(string id);

        IBusinessObjectDefinition AddBusinessObjectDefinition(String name);

        void RenameBusinessObjectDefinition(string id, string newName);

        void RemoveBusinessObjectDefinition(string id);

        IBusinessObjectDefinition GetBusinessObjectDefinition(string id);

        IBusinessObjectSetDefinition AddBusinessObjectSetDefinition(string name);

        void RenameBusinessObjectSetDefinition(string id, string newName);

        void RemoveBusinessObjectSetDefinition(string id);

        IBusinessObjectSetDefinition GetBusinessObjectSetDefinition(string id);

        ICompositionDefinition AddCompositionDefinition(string name);

        void RenameCompositionDefinition(string id, string newName);

        void RemoveCompositionDefinition(string id);

        ICompositionDefinition GetCompositionDefinition(string id);

       IMethodDefinition AddMethodDefinition(string name);

        void RenameMethodDefinition(string id, string newName);

        void RemoveMethodDefinition(string id);
        
        IMethodDefinition GetMethodDefinition(string id);

       IMethodDefinition GetMethodDefinitionByName(String name);

       ICompositionDefinition GetCompositionDefinitionByName(String name);

       IBusinessObjectDefinition GetBusinessObjectDefinitionByName(String name);

       IBusinessObjectSetDefinition GetBusinessObjectSetDefinitionByName(String name);

       /// <summary>
       /// Upward link that mirrors the downward BusinessAreas dictionary.
       /// </summary>
       IBusinessAreaDefinition ParentBusinessArea { get; set; }

       /// <summary>
       /// Overloaded by the kind of item asked about; each overload returns a string array.
       /// </summary>
       String[] GetReferences(IBusinessObjectDefinition businessObject);

       String[] GetReferences(IBusinessObjectSetDefinition businessObjectSet);

       String[] GetReferences(ICompositionDefinition composition);


		#endregion
	}
}
