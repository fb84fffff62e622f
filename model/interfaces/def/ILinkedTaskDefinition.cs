/*
 * Contract for a link to a task definition, carrying its id and the resolved object.
 */
namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of ILinkedTaskDefinition.
	/// </summary>
	public interface ILinkedTaskDefinition : IObjectDefinition
	{
		#region Properties

        ITaskDefinition ReferenceTaskDefinition { get; set; }

        string ReferenceTaskDefinitionId { get; set; }

		#endregion
	}
}
