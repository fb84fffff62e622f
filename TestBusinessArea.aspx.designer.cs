/// <summary>
/// TestBusinessArea class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class TestBusinessArea {
    protected System.Web.UI.WebControls.Label LblTitle;

    protected System.Web.UI.WebControls.DropDownList DlRequests;

    protected System.Web.UI.WebControls.TextBox TbSoapRequest;

    protected System.Web.UI.WebControls.TextBox TbSoapResponse;
}
