/*
 * Declares the contract for a method implementation inside a business area. It holds arguments in
 * a string-keyed dictionary, a single return type and a link to its method definition. It also has
 * two entry points that run the method and write into an XmlDocument response.
 */
using System;
using System.Xml;

using System.Collections.Generic;
using dortezo.runtime;

namespace dortezo.model.interfaces.imp
{
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents the definition of an Method.
    /// </summary>
    //------------------------------------------------------------------------
    public interface IMethodImplementation : IObjectImplementation
    {
        /// <summary>
        /// These three are plain strings, unlike the object-typed references on ITypeDefinition.
        /// </summary>
        String ReferenceBusinessObjectDefinition { get; set; }
        String ReferenceBusinessObjectSetDefinition { get; set; }
        String ReferenceCompositionDefinition { get; set; }

        IReturnTypeImplementation ReturnType { get; set; }

        Dictionary<String, IArgumentImplementation> Arguments { get; set; }

        String ReferenceMethodDefinitionId { get; set; }
        model.interfaces.def.IMethodDefinition ReferenceMethodDefinition { get; set; }

        IBusinessAreaImplementation ParentBusinessArea { get; set; }

        Boolean HasArguments();
        IArgumentImplementation AddArgumentImplementation(model.interfaces.def.IArgumentDefinition definition);
        void RenameArgumentImplementation(String id, String newName);
        void RemoveArgumentImplementation(String id);

        /// <summary>
        /// The return type is set from a definition rather than added, because a method has only
        /// the one ReturnType.
        /// </summary>
        IReturnTypeImplementation SetReturnTypeImplementation(model.interfaces.def.IReturnTypeDefinition definition);

        /// <summary>
        /// Execute reads its input from a request XmlDocument, while ExecuteXml gets a method
        /// string and a list of argument strings. Both write into the given response. Both get the
        /// area, context and logging from the caller.
        /// </summary>
        void Execute(XmlDocument request, XmlDocument response, IBusinessAreaImplementation businessArea, ContextInfo contextInfo, Logging logging);
        void ExecuteXml(String method, List<String> arguments, XmlDocument response, IBusinessAreaImplementation businessArea, ContextInfo contextInfo, Logging logging);
    }
}
