/// <summary>
/// ErrorDashBoard class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class ErrorDashBoard {
    protected System.Web.UI.WebControls.GridView DgFunctional;

    protected System.Web.UI.WebControls.GridView DgCommunication;
}
