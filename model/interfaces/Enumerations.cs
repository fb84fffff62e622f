/*
 * Enumerations used across the model: kinds of return value and composition element, value types,
 * kinds of definition object, and the backends a business area can be implemented with.
 */
namespace dortezo.model.interfaces
{
	#region Types
	public enum ReturnType
	{ Composition
	, BusinessObjectSet
	, BusinessObject
	, PrimitiveType
	, Void
	}

	public enum ElementType
	{ Composition
	, BusinessObjectSet
	, BusinessObject
	, PrimitiveType
	}

	public enum Types
	{ String
	, Int
	, Double
	, DateTime
	, Text
	, Bool
	, BusinessObject
	, BusinessObjectSet
	, Composition
	}

	/// <summary>
	/// Unlike Types, this starts with None and adds Void; the Galdera converters test for Bool to
	/// treat LONG values as booleans.
	/// </summary>
	public enum PrimitiveTypes
	{ None
	, String
	, Int
	, Double
	, DateTime
	, Text
	, Bool
	, Void
	}

	public enum DefinitionType
	{	Portal
	, BusinessArea
	, Composition
	, BusinessObjectSet
	, BusinessObject
	, Field
	, Method
	, Argument
	, Type
	, Process
	, Task
	, Role
	, ReturnType
	, Authorization
	, Element
	}

	/// <summary>
	/// Parsing and AddBusinessAreaImplementation build only Galdera and Demo; other values are
	/// recognised but create nothing.
	/// </summary>
	public enum BusinessImplementationType
	{ Galdera
	, SqlServer
	, OpenWorld
	, Demo
	, Custom
	, NotSet
	}
	#endregion
}
