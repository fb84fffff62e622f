/*
 * Declares the contract for a business area implementation, which holds child areas, compositions,
 * business objects, business object sets and methods, each in a string-keyed dictionary. Each
 * child kind has Has, Add, Rename and Remove members. Most Add members take a definition from the
 * def namespace and return the implementation they create. Areas nest through BusinessAreas
 * downward and ParentBusinessArea upward. Business objects, sets, compositions and methods carry
 * their own ParentBusinessArea as well.
 */
using System;

using System.Collections.Generic;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an BusinessArea.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IBusinessAreaImplementation : IObjectImplementation
    {
        /// <summary>
        /// Child areas share this interface, so areas can nest to any depth.
        /// </summary>
        Dictionary<String, IBusinessAreaImplementation> BusinessAreas { get; set; }
        Dictionary<String, ICompositionImplementation> Compositions { get; set; }
        Dictionary<String, IBusinessObjectImplementation> BusinessObjects { get; set; }
        Dictionary<String, IBusinessObjectSetImplementation> BusinessObjectSets { get; set; }
        Dictionary<String, IMethodImplementation> Methods { get; set; }

        String ReferenceBusinessAreaDefinitionId { get; set; }
        model.interfaces.def.IBusinessAreaDefinition ReferenceBusinessAreaDefinition { get; set; }

        Boolean HasBusinessAreas();
        Boolean HasCompositions();
        Boolean HasBusinessObjects();
        Boolean HasBusinessObjectSets();
        Boolean HasMethods();

        /// <summary>
        /// One overload builds a child area from a definition, and the other accepts an
        /// implementation that is already built.
        /// </summary>
        IBusinessAreaImplementation AddBusinessAreaImplementation(model.interfaces.def.IBusinessAreaDefinition definition);
        IBusinessAreaImplementation AddBusinessAreaImplementation(IBusinessAreaImplementation implementation);
        void RenameBusinessAreaImplementation(String id, String newName);
        void RemoveBusinessAreaImplementation(String id);

        IBusinessObjectImplementation AddBusinessObjectImplementation(model.interfaces.def.IBusinessObjectDefinition definition);
        void RenameBusinessObjectImplementation(String id, String newName);
        void RemoveBusinessObjectImplementation(String id);
        IBusinessObjectImplementation GetBusinessObjectImplementation(String id);

        IBusinessObjectSetImplementation AddBusinessObjectSetImplementation(model.interfaces.def.IBusinessObjectSetDefinition definition);
        void RenameBusinessObjectSetImplementation(String id, String newName);
        void RemoveBusinessObjectSetImplementation(String id);
        IBusinessObjectSetImplementation GetBusinessObjectSetImplementation(String id);

        ICompositionImplementation AddCompositionImplementation(model.interfaces.def.ICompositionDefinition definition);
        void RenameCompositionImplementation(String id, String newName);
        void RemoveCompositionImplementation(String id);
        ICompositionImplementation GetCompositionImplementation(String id);

        /// <summary>
        /// Unlike the other Add members, this one takes a business area as well as the definition.
        /// IMethodImplementation.Execute and ExecuteXml also take a business area.
        /// </summary>
        IMethodImplementation AddMethodImplementation(model.interfaces.def.IMethodDefinition definition, IBusinessAreaImplementation businessArea);
        void RenameMethodImplementation(String id, String newName);
        void RemoveMethodImplementation(String id);
        IMethodImplementation GetMethodImplementation(String id);
        /// <summary>
        /// Methods are the only child kind here that can be looked up by name as well as by id.
        /// </summary>
        IMethodImplementation GetMethodImplementationByName(String name);
        /// <summary>
        /// Returns a dictionary rather than a single area, so one id lookup can hand back several
        /// areas or none.
        /// </summary>
        Dictionary<String, IBusinessAreaImplementation> GetBusinessAreaImplementationsById(String id);

        /// <summary>
        /// Has the same type as the children in BusinessAreas, so this link and that dictionary
        /// together make the areas a tree.
        /// </summary>
        IBusinessAreaImplementation ParentBusinessArea { get; set; }

    }

}
