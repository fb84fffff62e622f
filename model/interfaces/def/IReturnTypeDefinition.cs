namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Represents the definition of an ReturnType.
    /// </summary>
    public interface IReturnTypeDefinition : ITypeDefinition
    {
    }
}
