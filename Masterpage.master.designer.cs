/// <summary>
/// MasterPage class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class MasterPage {

    protected System.Web.UI.WebControls.Image Image1;

    protected System.Web.UI.WebControls.TableCell TableCell1;

    protected System.Web.UI.WebControls.Label lblVersion;

    protected System.Web.UI.WebControls.TableCell TableCell2;

    protected System.Web.UI.WebControls.TableRow TableRow1;

    protected System.Web.UI.WebControls.Table Table1;

    protected System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

    protected System.Web.UI.WebControls.Table Table2;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
