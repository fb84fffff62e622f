/*
 * Contract for a link to a process definition, carrying both its id and the resolved definition.
 */
namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of ILinkedProcessDefinition.
	/// </summary>
	public interface ILinkedProcessDefinition : IObjectDefinition
	{
		#region Properties
		
        IProcessDefinition ReferenceProcessDefinition { get; set; }

        string ReferenceProcessDefinitionId { get; set; }

		#endregion
	}
}
