/*
 * Collects, as string constants, the element names used when model definitions and implementations
 * are saved and loaded as XML. Most come in pairs: a singular name for one item and a plural name
 * for the wrapper element that holds a list of them. Serialize methods follow the same layout, for
 * example a MethodDefinition element holding an ArgumentDefinitions wrapper. The definition names
 * come first, then the implementation names.
 */
namespace dortezo.model.interfaces
{
    /// <summary>
    /// Holds only constants, so nothing is stored per instance.
    /// </summary>
    public sealed class BusinessObjectType
    {
        /// <summary>
        /// For these constants, each value equals its identifier.
        /// </summary>
        public const string ArgumentDefinition = "ArgumentDefinition";
        public const string ArgumentDefinitions = "ArgumentDefinitions";
        public const string LinkedTaskDefinition = "LinkedTaskDefinition";
        public const string LinkedTaskDefinitions = "LinkedTaskDefinitions";
        public const string LinkedAuthorizationDefinition = "LinkedAuthorizationDefinition";
        public const string LinkedAuthorizationDefinitions = "LinkedAuthorizationDefinitions";
        public const string LinkedBusinessAreaDefinition = "LinkedBusinessAreaDefinition";
        public const string LinkedBusinessAreaDefinitions = "LinkedBusinessAreaDefinitions";
        public const string LinkedProcessDefinition = "LinkedProcessDefinition";
        public const string LinkedProcessDefinitions = "LinkedProcessDefinitions";
        public const string LinkedRoleDefinition = "LinkedRoleDefinition";
        public const string LinkedRoleDefinitions = "LinkedRoleDefinitions";
        public const string TaskDefinition = "TaskDefinition";
        public const string TaskDefinitions = "TaskDefinitions";
        public const string ProcessDefinition = "ProcessDefinition";
        public const string ProcessDefinitions = "ProcessDefinitions";
        public const string RoleDefinition = "RoleDefinition";
        public const string RoleDefinitions = "RoleDefinitions";
        public const string AuthorizationDefinition = "AuthorizationDefinition";
        public const string AuthorizationDefinitions = "AuthorizationDefinitions";
        public const string ArgumentImplementation = "ArgumentImplementation";
        public const string ArgumentImplementations = "ArgumentImplementations";
        public const string BusinessAreaDefinition = "BusinessAreaDefinition";
        public const string BusinessAreaDefinitions = "BusinessAreaDefinitions";
        public const string BusinessObjectDefinition = "BusinessObjectDefinition";
        public const string BusinessObjectDefinitions = "BusinessObjectDefinitions";
        public const string BusinessAreaImplementation = "BusinessAreaImplementation";
        public const string BusinessAreaImplementations = "BusinessAreaImplementations";
        public const string CompositionDefinition = "CompositionDefinition";
        public const string CompositionDefinitions = "CompositionDefinitions";
        public const string ElementDefinition = "ElementDefinition";
        public const string ElementDefinitions = "ElementDefinitions";
        public const string FieldDefinition = "FieldDefinition";
        public const string FieldDefinitions = "FieldDefinitions";
        public const string MethodDefinition = "MethodDefinition";
        public const string MethodDefinitions = "MethodDefinitions";
        public const string BusinessObjectSetDefinition = "BusinessObjectSetDefinition";
        public const string BusinessObjectSetDefinitions = "BusinessObjectSetDefinitions";
        /// <summary>
        /// Has no plural: a method has at most one return definition, which MethodDefinition reads
        /// with SelectSingleNode.
        /// </summary>
        public const string ReturnDefinition = "ReturnDefinition";
        /// <summary>
        /// The value is "Definition", not the identifier's text, so code must use the constant
        /// rather than spelling out the identifier.
        /// </summary>
        public const string SolutionDefinition = "Definition";

        /// <summary>
        /// The implementation names follow the same singular and plural pattern as the definition
        /// names above.
        /// </summary>
        public const string BusinessObjectImplementation = "BusinessObjectImplementation";
        public const string BusinessObjectImplementations = "BusinessObjectImplementations";
        public const string BusinessObjectSetImplementation = "BusinessObjectSetImplementation";
        public const string BusinessObjectSetImplementations = "BusinessObjectSetImplementations";
        public const string CompositionImplementation = "CompositionImplementation";
        public const string CompositionImplementations = "CompositionImplementations";
        public const string ElementImplementation = "ElementImplementation";
        public const string ElementImplementations = "ElementImplementations";
        public const string FieldImplementation = "FieldImplementation";
        public const string FieldImplementations = "FieldImplementations";
        public const string MethodImplementation = "MethodImplementation";
        public const string MethodImplementations = "MethodImplementations";
        /// <summary>
        /// Like ReturnDefinition, it has no plural form.
        /// </summary>
        public const string ReturnImplementation = "ReturnImplementation";
        /// <summary>
        /// The value is "Solution", which differs from the identifier.
        /// </summary>
        public const string SolutionModel = "Solution";
    }
}
