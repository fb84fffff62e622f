using dortezo.model.interfaces.def;

namespace dortezo.visual.interfaces
{
    /// <summary>
    /// Represents the definition of a Screen.
    /// </summary>
    public interface IScreenDefinition : IObjectDefinition
    {
    }
}
