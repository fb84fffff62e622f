/*
 * Builds the solution overview page from the model in application state. On first load it appends
 * one linked entry per runtime business area, and one plain name per process, authorization, task
 * and role, to five literals. Each entry ends with a paragraph tag, and only business areas link
 * onward to the area documentation page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class SolutionDocumentation : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling only on the first request keeps postbacks from appending the entries again.
        if (!Page.IsPostBack)
        {
            var model = (dortezo.model.Model)Application["SolutionModel"];

            if (model.Definition != null)
            {
                // The other four lists are nested in this check too, so none is shown when the
                // runtime area list is null.
                if (model.Definition.RuntimeBusinessAreaDefinitions != null)
                {
                    foreach (KeyValuePair<string, dortezo.model.interfaces.def.IBusinessAreaDefinition> bADef in model.Definition.RuntimeBusinessAreaDefinitions)
                    {
                        // += appends to whatever text the literal already holds.
                        LtBusinessAreas.Text += CreateBusinessAreaLink(bADef.Value) + "<p/>";
                    }

                    foreach (KeyValuePair<string, dortezo.model.interfaces.def.IProcessDefinition> process in model.Definition.Processes)
                    {
                        LtProcesses.Text += process.Value.Name + "<p/>";
                    }

                    foreach (KeyValuePair<string, dortezo.model.interfaces.def.IAuthorizationDefinition> authorization in model.Definition.Authorizations)
                    {
                        LtAuthorizations.Text += authorization.Value.Name + "<p/>";
                    }

                    foreach (KeyValuePair<string, dortezo.model.interfaces.def.ITaskDefinition> task in model.Definition.Tasks)
                    {
                        LtTasks.Text += task.Value.Name + "<p/>";
                    }

                    foreach (KeyValuePair<string, dortezo.model.interfaces.def.IRoleDefinition> role in model.Definition.Roles)
                    {
                        LtRoles.Text += role.Value.Name + "<p/>";
                    }
                }
            }
        }
    }

    private static string CreateBusinessAreaLink(dortezo.model.interfaces.def.IObjectDefinition businessArea)
    {
        return CreateLink("BusinessAreaDocumentation.aspx", businessArea.DefinitionType.ToString(), businessArea.Id, businessArea.Name);
    }

    private static string CreateLink(string page, string queryName, string queryValue, string name)
    {
        // Code point 34 is a double quote, which wraps the href value made of page, query key and
        // id.
        return "<a href=" + char.ConvertFromUtf32(34) + page + "?" + queryName + "=" + queryValue + char.ConvertFromUtf32(34) + ">" + name + "</a>";
    }
}
