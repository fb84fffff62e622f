namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Represents the definition of an Argument.
    /// </summary>
    public interface IArgumentDefinition : ITypeDefinition
    {
    }
}
