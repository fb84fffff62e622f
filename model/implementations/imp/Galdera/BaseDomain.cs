using System;

namespace dortezo.model.implementations.imp.Galdera
{
    /// <summary>
    /// Names of the Galdera base domains, as written in the model's BaseDomain attributes.
    /// </summary>
    public static class BaseDomain
    {
        public const String Text = "TEXT";
    }
}
