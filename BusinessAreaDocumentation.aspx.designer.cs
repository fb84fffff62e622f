/// <summary>
/// BusinessAreaDocumentation class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class BusinessAreaDocumentation {
    protected System.Web.UI.WebControls.Label LblBusinessArea;

    protected System.Web.UI.WebControls.Label LblBusinessAreaComments;

    protected System.Web.UI.WebControls.GridView DgMethods;

    protected System.Web.UI.WebControls.GridView DgBusinessObjects;

    protected System.Web.UI.WebControls.GridView DgBusinessObjectSets;

    protected System.Web.UI.WebControls.GridView DgComposititions;
}
