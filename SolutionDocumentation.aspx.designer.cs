/// <summary>
/// SolutionDocumentation class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class SolutionDocumentation {
    protected System.Web.UI.WebControls.Literal LtBusinessAreas;

    protected System.Web.UI.WebControls.Literal LtProcesses;

    protected System.Web.UI.WebControls.Literal LtAuthorizations;

    protected System.Web.UI.WebControls.Literal LtTasks;

    protected System.Web.UI.WebControls.Literal LtRoles;
}
