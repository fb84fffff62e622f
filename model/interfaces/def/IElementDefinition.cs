namespace dortezo.model.interfaces.def
{
	/// <summary>
	/// Description of IElementDefinition.
	/// </summary>
	public interface IElementDefinition : ITypeDefinition
	{
        #region Properties
        
        /// <summary>
        /// Says which kind of member the element holds.
        /// </summary>
        ElementType ElementType { get; set; }

		#endregion
	}
}
