/*
 * Sets the version label on each page load to the version and build date, followed by either the
 * shared solution model's name and version or, when no model is stored, the configured model file
 * setting.
 */
using System;
using System.Configuration;
using dortezo.model;

public partial class MasterPage : System.Web.UI.MasterPage {

    private const String _version = "3.0.4";
    private const String _buildDate = "2014.12.17";
    private Model _solutionModel;

    protected void Page_Load(object sender, EventArgs e) {

        // The cast yields null when nothing is stored under this application key, and throws
        // InvalidCastException if a value of another type is stored there.
        _solutionModel = (Model)Application["SolutionModel"];

        if (_solutionModel == null) {
            lblVersion.Text = "Version: " + _version + " = Build date: " + _buildDate + " - Model not found: " +  ConfigurationManager.AppSettings["ModelFile"];
        } else {
            lblVersion.Text = "Version: " + _version + " = Build date: " + _buildDate + " - Model: " + _solutionModel.Name + "(" + _solutionModel.SolutionVersion+")";
        }
    }
}
