using dortezo.model.interfaces.def;

namespace dortezo.visual.interfaces
{
    /// <summary>
    /// Represents the definition of a Control.
    /// </summary>
    public interface IControlDefinition : IObjectDefinition
    {
    }
}
