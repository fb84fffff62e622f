/*
 * Contract for a link to an authorization definition, kept both as the target's id and as the
 * resolved object.
 */
namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of ILinkedAuthorizationDefinition.
	/// </summary>
	public interface ILinkedAuthorizationDefinition : IObjectDefinition
	{
		#region Properties

        IAuthorizationDefinition ReferenceAuthorizationDefinition { get; set; }

        string ReferenceAuthorizationDefinitionId { get; set; }

		#endregion
	}
}
