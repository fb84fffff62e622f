namespace dortezo.model.interfaces.def
{
    /// <summary>
    /// Represents the definition of a Task.
    /// </summary>
    public interface ITaskDefinition : IObjectDefinition
    {
    }
}
