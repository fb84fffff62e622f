/*
 * Describes one callable method of a business area: its arguments, held in a dictionary keyed by
 * argument Id, and an optional return type. The XML constructor builds ArgumentDefinition and
 * ReturnTypeDefinition objects from child elements. It passes them the same business area so their
 * references resolve. Serialize writes the same layout back. The Add, Rename, Remove and Get
 * members edit the argument dictionary in place. CreateRequest turns the definition into a sample
 * SOAP request with one test element per argument, and ToString renders a readable signature.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;

namespace dortezo.model.implementations.def
{
    public class MethodDefinition : ObjectDefinition, IMethodDefinition
    {
        /// <summary>
        /// Keyed by each argument's Id, not its name, so two arguments may share a name.
        /// GetArgumentDefinitionByName returns whichever of them the dictionary enumerates first.
        /// </summary>
        private Dictionary<string, IArgumentDefinition> arguments;

        private IReturnTypeDefinition returnType;
        /// <summary>
        /// Set only by the XML constructor and the property; the other constructors leave it null.
        /// </summary>
        private IBusinessAreaDefinition _ParentBusinessArea;

        public MethodDefinition()
        {
            Id = Guid.NewGuid().ToString();
            arguments = new Dictionary<string, IArgumentDefinition>();
        }

        public MethodDefinition(IBusinessAreaDefinition businessAreaDefinition, XmlNode node, Logging logging)
            : base(node)
        {
            if (logging != null)
            {
                logging.AppendToLogFile("\t\tMethodDefinition:" + Name);
            }
            DefinitionType = DefinitionType.Method;
            ParentBusinessArea = businessAreaDefinition ;
            arguments = new Dictionary<string, IArgumentDefinition>();
            XmlNode argdefsNode = node.SelectSingleNode("ArgumentDefinitions");
            if (argdefsNode != null)
            {
                // Every child node is parsed as an argument, whatever its element name.
                // Dictionary.Add throws an ArgumentException when two arguments carry the same Id,
                // which stops loading this method.
                foreach (XmlNode childNode in argdefsNode.ChildNodes)
                {
                    IArgumentDefinition argumentDefinition = new ArgumentDefinition(businessAreaDefinition, childNode, logging);
                    arguments.Add(argumentDefinition.Id, argumentDefinition);
                }
            }
            // Only the first ReturnDefinition child is used; without one, ReturnType stays null.
            XmlNode rtnNode = node.SelectSingleNode("ReturnDefinition");
            if (rtnNode != null)
            {
                IReturnTypeDefinition rettypedef = new ReturnTypeDefinition(businessAreaDefinition, rtnNode,logging);
                ReturnType = rettypedef;
            }
        }

        /// <summary>
        /// Sets only the name and an empty argument dictionary; no Id is generated here.
        /// </summary>
        public MethodDefinition(String name)
        {
            Name = name;
            arguments = new Dictionary<string, IArgumentDefinition>();
        }

        public IReturnTypeDefinition ReturnType
        {
            get { return returnType; }
            set { returnType = value; }
        }

        public Dictionary<string, IArgumentDefinition> Arguments
        {
            get { return arguments; }
            set { arguments = value; }
        }

        public bool HasArguments()
        {
            return ((arguments != null) && (arguments.Count > 0));
        }

        /// <summary>
        /// Recreates the dictionary if a caller set Arguments to null, then stores the new argument
        /// under its Id.
        /// </summary>
        public IArgumentDefinition AddArgumentDefinition(string name)
        {
            if (arguments == null)
            {
                arguments = new Dictionary<string, IArgumentDefinition>();
            }
            IArgumentDefinition newArg = new ArgumentDefinition();
            newArg.Name = name;
            arguments.Add(newArg.Id, newArg);
            return newArg;
        }

        /// <summary>
        /// An Id that is not present is ignored silently. The name is changed on the stored object
        /// itself, so any other holder of that object sees the new name.
        /// </summary>
        public void RenameArgumentDefinition(string id, String newName)
        {
            if (arguments.ContainsKey(id))
            {
                IArgumentDefinition obj;
                arguments.TryGetValue(id, out obj);
                if (obj != null) obj.Name = newName;
            }
        }

        /// <summary>
        /// Removing an unknown Id does nothing.
        /// </summary>
        public void RemoveArgumentDefinition(string id)
        {
            if (arguments.ContainsKey(id))
            {
                arguments.Remove(id);
            }
        }

        public IArgumentDefinition GetArgumentDefinition(string id)
        {
            if (arguments.ContainsKey(id))
            {
                IArgumentDefinition argdef;
                arguments.TryGetValue(id, out argdef);
                return argdef;
            }
            return null;
        }

        /// <summary>
        /// Linear scan using ordinal, case-sensitive string comparison; returns null when no
        /// argument matches.
        /// </summary>
        public IArgumentDefinition GetArgumentDefinitionByName(string name)
        {
            foreach (KeyValuePair<string, IArgumentDefinition> entry in arguments)
            {
                if (entry.Value.Name.Equals(name))
                {
                    return entry.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// A second name for the same field as ReturnType; both read and write returnType.
        /// </summary>
        public IReturnTypeDefinition ReturnTypeDefinition
        {
            get { return returnType; }
            set { returnType = value; }
        }

        /// <summary>
        /// Creates a return type on first use and otherwise renames the existing one, so the method
        /// never holds more than one.
        /// </summary>
        public IReturnTypeDefinition SetReturnTypeDefinition(string name)
        {
            if (returnType == null)
            {
                returnType = new ReturnTypeDefinition();
            }
            returnType.Name = name;
            return returnType;
        }

        /// <summary>
        /// The id parameter is not consulted; this returns the current return type, or null when
        /// none is set.
        /// </summary>
        public IReturnTypeDefinition GetReturnTypeDefinition(string id)
        {
            if (returnType != null) return returnType;
            return null;
        }

        public IBusinessAreaDefinition ParentBusinessArea
        {
            get { return _ParentBusinessArea; }
            set { _ParentBusinessArea = value; }
        }

        /// <summary>
        /// Builds a SOAP 1.1 envelope whose Body holds an element named after the method, with one
        /// test child per argument in dictionary order.
        /// </summary>
        public XmlDocument CreateRequest()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
		"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\""+
		" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
		" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"  +
 		"<soap:Body>"  +
		"</soap:Body>"  +
		"</soap:Envelope>");

            string methodName = Name;
	       
            // The envelope text has no whitespace between tags, so the root's FirstChild is the
            // Body element.
            if (document.DocumentElement != null && document.DocumentElement.FirstChild != null)
            {
                XmlNode bodyNode = document.DocumentElement.FirstChild;
                // The third argument of CreateNode is the namespace URI: the service's target
                // namespace, as the WSDL gives it.
                XmlNode child = document.CreateNode(
                  XmlNodeType.Element,
                  methodName,
                  "http://portals.soap.example/"
                  );
                bodyNode.AppendChild(child);

                // Each argument must be the concrete ArgumentDefinition class; otherwise the cast
                // throws an InvalidCastException.
                foreach (KeyValuePair<string, IArgumentDefinition> entry in Arguments)
                {
                    child.AppendChild(((ArgumentDefinition)entry.Value).CreateTestArgument(document));
                }
            }
            return document;
        }


        /// <summary>
        /// Writes a MethodDefinition element, then an ArgumentDefinitions wrapper, then the return
        /// definition; this is the layout the XML constructor reads. The wrapper is written
        /// whenever the dictionary exists, even when it is empty.
        /// </summary>
        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode methodNode = parentNode.OwnerDocument.CreateElement("MethodDefinition");
            parentNode.AppendChild(methodNode);
            base.Serialize(methodNode);
            if (arguments != null)
            {
                XmlNode argumentDefinitionsNode = parentNode.OwnerDocument.CreateElement("ArgumentDefinitions");
                methodNode.AppendChild(argumentDefinitionsNode);
                foreach (KeyValuePair<string, IArgumentDefinition> entries in arguments)
                {
                    entries.Value.Serialize(argumentDefinitionsNode);
                }
            }
            if (ReturnType != null)
            {
                returnType.Serialize(methodNode);
            }
            return methodNode;
        }

        /// <summary>
        /// Declared with new, so it hides object.ToString rather than overriding it. Calls through
        /// an object-typed reference, including string concatenation, do not reach this method.
        /// </summary>
        new public string ToString()
        {
            string methodsignature = "(Method) ";
            // A method with no return definition shows no return type.
            if (returnType != null && !returnType.PrimitiveType.Equals(PrimitiveTypes.None))
            {
                methodsignature += returnType.PrimitiveType + " ";
            }
            else if (returnType?.ReferenceBusinessObjectDefinition != null)
            {
                methodsignature += returnType.ReferenceBusinessObjectDefinition.Name;
            }
            else if (returnType?.ReferenceBusinessObjectSetDefinition != null)
            {
                methodsignature += returnType.ReferenceBusinessObjectSetDefinition.Name;
            }
            else if (returnType?.ReferenceCompositionDefinition != null)
            {
                methodsignature += returnType.ReferenceCompositionDefinition.Name;
            }
            methodsignature = methodsignature + " " + Name + "( ";
            // Arguments with no kind set are left out. Example: an Int return and one String
            // argument a give "(Method) Int  Ping( String a, " before trimming and "(Method) Int
            // Ping( String a )" after.
            foreach (KeyValuePair<string, IArgumentDefinition> entry in arguments)
            {
                if (!entry.Value.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    methodsignature = methodsignature + entry.Value.PrimitiveType + " " + entry.Value.Name + ", ";
                }
                else if (entry.Value.ReferenceBusinessObjectDefinition != null)
                {
                    methodsignature = methodsignature + entry.Value.ReferenceBusinessObjectDefinition.Name + " "
                        + entry.Value.Name + ", ";
                }
                else if (entry.Value.ReferenceBusinessObjectSetDefinition != null)
                {
                    methodsignature = methodsignature + entry.Value.ReferenceBusinessObjectSetDefinition.Name + " "
                        + entry.Value.Name + ", ";
                }
                else if (entry.Value.ReferenceCompositionDefinition != null)
                {
                    methodsignature = methodsignature + entry.Value.ReferenceCompositionDefinition.Name + " "
                        + entry.Value.Name + ", ";
                }
            }
            // Strips the trailing ", " after the last argument, or the space after "(" when there
            // are none, giving e.g. "(Method) Int  Ping( )".
            methodsignature = methodsignature.TrimEnd(',', ' ') + " )";
            return methodsignature;
        }

    }
}
