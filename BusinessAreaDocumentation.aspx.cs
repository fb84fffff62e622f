/*
 * Renders a read-only documentation page for one business area from the model held in application
 * state, with the area chosen by the BusinessArea request parameter. On first load Page_Load finds
 * the area definition and its Galdera implementation, then binds four grids to the area's methods,
 * business objects, sets and compositions. Each outer grid's row-bound handler binds a nested grid
 * with that row's arguments, fields or elements. The nested handlers fill the type labels. Galdera
 * domains, tag names and main tables come from the implementation stored in a field during that
 * same binding, and each method row also shows an indented sample request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using dortezo.model;
using dortezo.model.implementations.imp;
using dortezo.model.implementations.imp.Galdera;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;

public partial class BusinessAreaDocumentation : System.Web.UI.Page
{
    /// <summary>
    /// Holds null when no Galdera implementation references the area, and every Galdera label
    /// lookup then yields nothing.
    /// </summary>
    BusinessAreaImplementationGaldera _businessAreaImplementationGaldera;
    IBusinessAreaDefinition _businessAreaDefinition;
    /// <summary>
    /// The area id from the BusinessArea request parameter, used both to look up the definition and
    /// to match implementations by ReferenceBusinessAreaDefinitionId.
    /// </summary>
    string _businessAreaId;
    Model _model;

    protected void Page_Load(object sender, EventArgs e)
    {
        // On postbacks none of the fields is set and nothing is rebound here.
        if (!Page.IsPostBack)
        {
            // The model is shared across requests under the application key SolutionModel, and
            // this page only reads it.
            _model = (Model)Application["SolutionModel"];
            _businessAreaId = Request.Params["BusinessArea"];

            // When this yields null, the check below leaves all labels and grids unbound.
            _businessAreaDefinition = _model.Definition.GetBusinessAreaDefinitionFromRuntimeList(_businessAreaId);

            // Find the Galdera business area implementation associated with this business area definition:            
            foreach (KeyValuePair<string, IBusinessAreaImplementation> bIMP in _model.Implementation.BusinessAreaImplementations)
            {
                // The loop does not stop at the first match; if several Galdera implementations point
                // to this area, the last one found wins. If none does, the field stays null.
                if (bIMP.Value.BusinessImplementationType == BusinessImplementationType.Galdera &&
                    bIMP.Value.ReferenceBusinessAreaDefinitionId == _businessAreaId)
                    _businessAreaImplementationGaldera = (BusinessAreaImplementationGaldera)bIMP.Value;
            }


            // Binding runs the RowDataBound handlers at once, so the Galdera implementation has to
            // be found before this block, as the loop above does.
            if (_businessAreaDefinition != null)
            {
                LblBusinessAreaComments.Text = _businessAreaDefinition.Comment;
                LblBusinessArea.Text = _businessAreaDefinition.Name;
                // Each DataBind raises that grid's RowDataBound handler once per row, and those
                // handlers bind the nested grids in turn.
                DgMethods.DataSource = _businessAreaDefinition.Methods.Values;
                DgMethods.DataBind();
                DgBusinessObjects.DataSource = _businessAreaDefinition.BusinessObjects.Values;
                DgBusinessObjects.DataBind();
                DgBusinessObjectSets.DataSource = _businessAreaDefinition.BusinessObjectSets.Values;
                DgBusinessObjectSets.DataBind();
                DgComposititions.DataSource = _businessAreaDefinition.Compositions.Values;
                DgComposititions.DataBind();
            }
        }
    }

    private static string CreateBusinessAreaLink(dortezo.model.interfaces.def.IObjectDefinition businessArea)
    {
        // The query key is the text of the definition type and its value is the id, while the
        // target page reads its id from the BusinessArea parameter.
        return CreateLink("BusinessAreaDocumentation.aspx", businessArea.DefinitionType.ToString(), businessArea.Id, businessArea.Name);
    }

    private static string CreateLink(string page, string queryName, string queryValue, string name)
    {
        // Code point 34 is the double-quote character, so page X.aspx, key K, value 7 and name N
        // give <a href="X.aspx?K=7">N</a>, with all parts inserted as given.
        return "<a href=" + char.ConvertFromUtf32(34) + page + "?" + queryName + "=" + queryValue + char.ConvertFromUtf32(34) + ">" + name + "</a>";
    }

    protected void DgComposititions_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header, footer and empty-data rows carry no definition, so only data rows are handled.
        if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
        {
            // When the row template has no GvElements grid, the composition's elements are not
            // shown.
            GridView gv = e.Row.FindControl("GvElements") as GridView;
            if (gv != null)
            {
                gv.DataSource = ((ICompositionDefinition)e.Row.DataItem).Elements.Values;
                gv.DataBind();
            }
        }
    }

    protected void DgMethods_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow && e.Row.DataItem != null)
        {
            // The nested argument grid is skipped when the row template lacks it.
            GridView gv = e.Row.FindControl("GvArguments") as GridView;
            if (gv != null)
            {
                gv.DataSource = ((IMethodDefinition)e.Row.DataItem).Arguments.Values;
                gv.DataBind();
            }

            // LtrExample is a Panel, and a one-cell row spanning four columns is added to it to
            // hold the sample request.
            var lSoapRequest = e.Row.FindControl("LtrExample") as Panel;
            if (lSoapRequest != null)
            {
                var newRow = new TableRow();
                var c = new TableCell();
                // The cell is added to the panel empty and filled below once the request is built,
                // which works because it is held by reference.
                c.Text = "";
                c.ColumnSpan = 4;
                newRow.Cells.Add(c);
                lSoapRequest.Controls.Add(newRow);

                // CreateRequest builds a sample request document for this method.
                XmlDocument request = ((IMethodDefinition)e.Row.DataItem).CreateRequest();

                // The XML is re-indented and then HTML-encoded so its tags show as text inside
                // pre, inside a 900-pixel div that scrolls sideways on long lines. If indenting
                // fails, the block is empty.
                c.Text = "<div style=\"width:900px; overflow: auto;\">" +
                         "<pre><code><font size=1>" +
                           HttpUtility.HtmlEncode(IndentXmlString(request.OuterXml)) +
                         "</font></code></pre>" +
                          "</div>";
            }

        }
    }

    protected void DgBusinessObjects_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
        {
            // The nested grid's rows carry IFieldDefinition items, which DgFields_RowDataBound
            // reads.
            GridView gv = e.Row.FindControl("GvFields") as GridView;
            if (gv != null)
            {
                gv.DataSource = ((IBusinessObjectDefinition)e.Row.DataItem).Fields.Values;
                gv.DataBind();
            }
        }
    }

    /// <summary>
    /// Runs inside a business object row's nested field grid. It needs
    /// _businessAreaImplementationGaldera, which is set only during the first-load binding.
    /// </summary>
    protected void DgFields_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
        {
            var lblType = e.Row.FindControl("LblType") as Label;
            if (lblType != null)
            {
                var f = e.Row.DataItem as IFieldDefinition;
                if (f != null)
                {
                    // The type label takes the first reference found, in the order business
                    // object, set, composition, and falls back to the primitive type name.
                    if (f.ReferenceBusinessObjectDefinition != null)
                        lblType.Text = f.ReferenceBusinessObjectDefinition.Name;
                    else if (f.ReferenceBusinessObjectSetDefinition != null)
                        lblType.Text = f.ReferenceBusinessObjectSetDefinition.Name;
                    else if (f.ReferenceCompositionDefinition != null)
                        lblType.Text = f.ReferenceCompositionDefinition.Name;
                    else
                        lblType.Text = f.PrimitiveType.ToString();

                    // The sender is the nested field grid. Its BindingContainer is the outer
                    // business object row, whose DataItem is still there because this runs during
                    // that row's own binding.
                    IBusinessObjectDefinition businessObjectDefinition = ((GridViewRow)(((Control)sender).BindingContainer)).DataItem as IBusinessObjectDefinition;
                    // Without a Galdera implementation of the area, business object or field, the
                    // Galdera columns stay empty.
                    BusinessObjectImplementationGaldera businessObjectGaldera = _businessAreaImplementationGaldera?.GetBusinessObjectImplementation(businessObjectDefinition.Id) as BusinessObjectImplementationGaldera;
                    FieldImplementationGaldera fGaldera = businessObjectGaldera?.GetFieldImplementation(f.Id) as FieldImplementationGaldera;
                    // Returning here leaves the domain and tag-name labels with their template
                    // text.
                    if (fGaldera == null)
                        return;

                    // The one label variable is reused for each of the three Galdera labels.
                    lblType = e.Row.FindControl("LblBaseDomain") as Label;
                    if (lblType != null)
                        lblType.Text = fGaldera.BaseDomain;

                    lblType = e.Row.FindControl("LblDomain") as Label;
                    if (lblType != null)
                        lblType.Text = fGaldera.GalderaDomain;

                    lblType = e.Row.FindControl("LblTagName") as Label;
                    if (lblType != null)
                        lblType.Text = fGaldera.GalderaTagName;
                }
            }
        }
    }

    protected void DgArguments_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
        {
            var lblType = e.Row.FindControl("LblType") as Label;
            if (lblType != null)
            {
                var a = e.Row.DataItem as IArgumentDefinition;
                if (a != null)
                {
                    // Same order as for fields: business object, set, composition, else primitive.
                    // Each return stops at the first reference found.
                    if (a.ReferenceBusinessObjectDefinition != null)
                    {
                        lblType.Text = a.ReferenceBusinessObjectDefinition.Name;
                        return;
                    }
                    if (a.ReferenceBusinessObjectSetDefinition != null)
                    {
                        lblType.Text = a.ReferenceBusinessObjectSetDefinition.Name;
                        return;
                    }
                    if (a.ReferenceCompositionDefinition != null)
                    {
                        lblType.Text = a.ReferenceCompositionDefinition.Name;
                        return;
                    }
                    lblType.Text = a.PrimitiveType.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Shows the referenced business object and the Galdera main table for each set. If the set has no
    /// Galdera implementation, or no area implementation was found, the table stays empty.
    /// </summary>
    protected void DgBusinessObjectSet_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
        {
            var bos = e.Row.DataItem as IBusinessObjectSetDefinition;

            var bosGaldera = _businessAreaImplementationGaldera?.GetBusinessObjectSetImplementation(bos.Id) as BusinessObjectSetImplementationGaldera;

            var lblType = e.Row.FindControl("LblBusinessObject") as Label;
            // This label is filled whether or not a Galdera implementation exists for the set.
            if (lblType != null)
                lblType.Text = bos.ReferenceBusinessObjectDefinition.Name;

            lblType = e.Row.FindControl("LblTable") as Label;
            if (lblType != null && bosGaldera != null)
                lblType.Text = bosGaldera.MainTable;
        }
    }

    /// <summary>
    /// Loads the text into a document and writes its content through an indenting writer into a
    /// memory stream as UTF-16. It then rewinds and reads the stream back as a string. Any
    /// exception, such as text that is not well-formed XML, yields an empty string.
    /// </summary>
    private static string IndentXmlString(string xml)
    {
        var mStream = new MemoryStream();
        var writer = new XmlTextWriter(mStream, System.Text.Encoding.Unicode);
        var xmlDoc = new XmlDocument();

        try
        {
            xmlDoc.LoadXml(xml);
            writer.Formatting = Formatting.Indented;
            xmlDoc.WriteContentTo(writer);
            writer.Flush();
            // The writer leaves the position at the end, so without rewinding the read would
            // return nothing.
            mStream.Seek(0, SeekOrigin.Begin);
            var sReader = new StreamReader(mStream);
            return sReader.ReadToEnd();
        }
        catch (Exception ex)
        {
            return string.Empty;
        }
    }

    protected void DgElements_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        {
            if ((e.Row.RowType == DataControlRowType.DataRow) && (e.Row.DataItem != null))
            {
                var lblType = e.Row.FindControl("LblType") as Label;
                if (lblType != null)
                {
                    var elem = e.Row.DataItem as IElementDefinition;
                    if (elem != null)
                    {
                        // Element types follow the same order as fields and arguments, and the
                        // first reference found wins.
                        if (elem.ReferenceBusinessObjectDefinition != null)
                        {
                            lblType.Text = elem.ReferenceBusinessObjectDefinition.Name;
                            return;
                        }
                        if (elem.ReferenceBusinessObjectSetDefinition != null)
                        {
                            lblType.Text = elem.ReferenceBusinessObjectSetDefinition.Name;
                            return;
                        }
                        if (elem.ReferenceCompositionDefinition != null)
                        {
                            lblType.Text = elem.ReferenceCompositionDefinition.Name;
                            return;
                        }
                        lblType.Text = elem.PrimitiveType.ToString();
                    }
                }
            }
        }
    }
}
