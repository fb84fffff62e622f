namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Represents the definition of an Authorization.
    /// </summary>
    public interface IAuthorizationDefinition : IObjectDefinition
    {
    }
}
