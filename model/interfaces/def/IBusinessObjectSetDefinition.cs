/*
 * Contract for a business object set: a reference to a business object definition, held both as an
 * id and as an object, plus a parent business area.
 */
namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IBusinessObjectSetDefinition.
	/// </summary>
	public interface IBusinessObjectSetDefinition : IObjectDefinition
	{
		#region Properties

       string ReferenceBusinessObjectDefinitionId { get; set; }

       IBusinessObjectDefinition ReferenceBusinessObjectDefinition { get; set; }

       IBusinessAreaDefinition ParentBusinessArea { get; set; }

		#endregion
	}
}
