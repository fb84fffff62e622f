/*
 * Contract for a method definition: a dictionary of argument definitions with add, rename, remove
 * and lookups, a return type definition, a parent business area, and CreateRequest, which builds
 * an XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IMethod.
	/// </summary>
	public interface IMethodDefinition : IObjectDefinition
	{
		#region Properties

        /// <summary>
        /// ReturnType and ReturnTypeDefinition share the same type, and SetReturnTypeDefinition
        /// takes only a name.
        /// </summary>
        IReturnTypeDefinition ReturnType { get; set; }

        Dictionary<string, IArgumentDefinition> Arguments { get; set; }

        IReturnTypeDefinition ReturnTypeDefinition { get; set; }

        bool HasArguments();

        IArgumentDefinition AddArgumentDefinition(string name);

        void RenameArgumentDefinition(string id, string newName);

        void RemoveArgumentDefinition(string id);
        
        IArgumentDefinition GetArgumentDefinition(string id);
       
        IArgumentDefinition GetArgumentDefinitionByName(String name);

        IReturnTypeDefinition SetReturnTypeDefinition(string name);

        IReturnTypeDefinition GetReturnTypeDefinition(string id);

        IBusinessAreaDefinition ParentBusinessArea { get; set; }

        XmlDocument CreateRequest();

		#endregion
	}
}
