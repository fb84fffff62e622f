/*
 * Declares the contract for a screen part definition, which is both a control definition and an
 * object definition. Parts form a tree: each holds child screen parts and child controls in
 * string-keyed dictionaries. Each of the two child kinds has Has, Add, Rename, Remove and Get
 * members.
 */
using System;
using System.Collections.Generic;

using dortezo.model.interfaces.def;

namespace dortezo.visual.interfaces
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an ScreenPart.
    /// </summary>
    //------------------------------------------------------------------------

    public interface IScreenPartDefinition : IControlDefinition, IObjectDefinition
    {
        //  the type of ScreenDefinitionType
        ScreenTypeDefinitions.ScreenDefinitionType ScreenDefinitionType { get; set; }
        /// <summary>
        /// Sits alongside ScreenDefinitionType, and both take their types from
        /// ScreenTypeDefinitions.
        /// </summary>
        ScreenTypeDefinitions.ScreenPartChildenStyle ScreenPartChildrenStyle { get; set; }

        Dictionary<String, IScreenPartDefinition> ScreenPartDefinitions { get; set; }
        Boolean HasScreenPartDefinitions();
        /// <summary>
        /// Each Add has two overloads: one creates a child from a name, and the other takes a
        /// definition that is already built.
        /// </summary>
        IScreenPartDefinition AddScreenPartDefinition(String name);
        IScreenPartDefinition AddScreenPartDefinition(IScreenPartDefinition ScreenPart);
        void RenameScreenPartDefinition(String id, String newName);
        void RemoveScreenPartDefinition(String id);
        IScreenPartDefinition GetScreenPartDefinition(String id);

        Dictionary<String, IControlDefinition> ControlDefinitions { get; set; }
        Boolean HasControlDefinitions();
        IControlDefinition AddControlDefinition(String name);
        /// <summary>
        /// A screen part is itself a control definition, so a part can also be passed to this
        /// overload.
        /// </summary>
        IControlDefinition AddControlDefinition(IControlDefinition Control);
        void RenameControlDefinition(String id, String newName);
        void RemoveControlDefinition(String id);
        IControlDefinition GetControlDefinition(String id);
    }
}
