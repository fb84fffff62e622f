/*
 * Writes a version banner into a label on each load of a Web Forms master page. It reads the
 * shared model object from application state and shows the constant version and build date,
 * followed by either the model's name and solution version or, when no model is stored, the
 * configured model file setting.
 */
using System;
using dortezo.model;

public partial class MasterPage : System.Web.UI.MasterPage
{
    private const string _version = "3.0.3";
    private const string _buildDate = "2014.09.22";

    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.TableCell TableCell1;
    protected System.Web.UI.WebControls.Label lblVersion;
    protected System.Web.UI.WebControls.TableCell TableCell2;
    protected System.Web.UI.WebControls.TableRow TableRow1;
    protected System.Web.UI.WebControls.Table Table1;
    protected System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    protected System.Web.UI.WebControls.Table Table2;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    
    Model _solutionModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The cast gives null when the "SolutionModel" key is absent, but throws if the stored
        // object is some other type.
        _solutionModel = (Model) Application["SolutionModel"];

        // Returning early here keeps the next statement from dereferencing a null model.
        if (_solutionModel == null)
        {
            lblVersion.Text = "Version: " + _version + " = Build date: " + _buildDate + " - Model not found: " + System.Configuration.ConfigurationManager.AppSettings["ModelFile"];
            return;
        }

        lblVersion.Text = "Version: " + _version + " = Build date: " + _buildDate + " - Model: " + _solutionModel.Name + "(" + _solutionModel.SolutionVersion + ")";
    }
}
