/*
 * Builds a dashboard of logged SOAP request errors in two grids, functional and communication, and
 * lets a user resend a logged request. On the first visit, Scan asks Scanner for both lists, sorts
 * them newest-first with RequestErrorComparer, stores them in Session and binds the grids. On a
 * postback the lists are read back from Session, so every row handler indexes the same order the
 * grids show. A row command resends the logged request through Execute to this application's own
 * .ashx handler. A successful resend leaves a "resubmitted" marker file and rescans. Sorting flips
 * one shared Session flag and rebinds.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using App_Code;

public partial class ErrorDashBoard : System.Web.UI.Page
{
    /// <summary>
    /// Holds RequestError items, indexed by grid row, for the functional and communication grids;
    /// Scan refills both fields, and each postback reloads them from Session.
    /// </summary>
    private ArrayList _communicationLines;
    private ArrayList _functionalLines;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // The shared sort flag starts at Descending to match the order Scan applies.
            Scan();
            Session["Sort"] = SortDirection.Descending;
        }
        else
        {
            // Postbacks reuse the lists Scan saved instead of rescanning; the data sources are set
            // again without DataBind, so the rendered rows stay and handlers index these lists.
            _communicationLines = (ArrayList) Session["_communicationLines"];
            _functionalLines = (ArrayList)Session["_functionalLines"];

            DgFunctional.DataSource = _functionalLines;
            DgCommunication.DataSource = _communicationLines;
        }
    }

    protected void Scan()
    {
        var scanner = new Scanner();

        scanner.ScanSoapServiceLogging();

        _communicationLines = scanner.CommunicationLines;
        _functionalLines = scanner.FunctionalLines;

        // Sorting before storing gives the session lists and the bound rows one order, which the
        // row index lookups depend on.
        _functionalLines.Sort(new RequestErrorComparer(SortDirection.Descending));
        _communicationLines.Sort(new RequestErrorComparer(SortDirection.Descending));

        Session["_communicationLines"] = _communicationLines;
        Session["_functionalLines"] = _functionalLines;

        DgFunctional.DataSource = _functionalLines;
        DgFunctional.DataBind();

        DgCommunication.DataSource = _communicationLines;
        DgCommunication.DataBind();
    }

    protected void DgFunctional_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            if (_functionalLines.Count > 0)
            {
                var hl = e.Row.FindControl("HlRequest") as HyperLink;
                var hlIntern = e.Row.FindControl("HlRequestIntern") as HyperLink;

                if (hl != null && hlIntern != null)
                {
                    // The row index is used directly as the list position, so grid rows and list
                    // entries must be in the same order.
                    var requestError = (RequestError) _functionalLines[e.Row.RowIndex];
                    var url = HttpContext.Current.Application["Url"] as string;
                    var urlTest = HttpContext.Current.Application["TestUrl"] as string;

                    hl.NavigateUrl = url + "/" + requestError.PathToSoapRequest.Substring(requestError.PathToSoapRequest.IndexOf("Logging")).Replace(@"\", @"/");
                    hlIntern.NavigateUrl = urlTest + "/" + requestError.PathToSoapRequest.Substring(requestError.PathToSoapRequest.IndexOf("Logging")).Replace(@"\", @"/");
                }
            }
        }
    }

    protected void DgCommunication_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            if (_communicationLines.Count > 0)
            {
                var hl = e.Row.FindControl("HlRequest") as HyperLink;
                var hlIntern = e.Row.FindControl("HlRequestIntern") as HyperLink;

                if (hl != null && hlIntern != null)
                {
                    // Same link building as the functional grid, applied to the communication
                    // list.
                    var requestError = (RequestError) _communicationLines[e.Row.RowIndex];
                    var url = HttpContext.Current.Application["Url"] as string;
                    var urlTest = HttpContext.Current.Application["TestUrl"] as string;

                    hl.NavigateUrl = url + "/" + requestError.PathToSoapRequest.Substring(requestError.PathToSoapRequest.IndexOf("Logging")).Replace(@"\", @"/");
                    hlIntern.NavigateUrl = urlTest + "/" + requestError.PathToSoapRequest.Substring(requestError.PathToSoapRequest.IndexOf("Logging")).Replace(@"\", @"/");
                }
            }
        }
    }

    protected void DgFunctional_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // A TimeStamp argument is ignored; any other argument must parse as an integer row index
        // into the functional list.
        if (((string) e.CommandArgument) == "TimeStamp")
        {
            return;
        }
        
        var commandIndex = Convert.ToInt32(e.CommandArgument);
        var requestError = (RequestError)_functionalLines[commandIndex];

        // A resubmission that fails again is not marked as resubmitted.
        if (e.CommandName == "Select" && Execute(requestError.BusinessArea, requestError.PathToSoapRequest) != string.Empty)
            return;

        // Writes a zero-length file named resubmitted next to the request file as a marker.
        // Commands other than Select reach this point without calling Execute. Scan then rereads
        // the logs and rebinds both grids.
        var resubmitted = File.Create(Path.GetDirectoryName(requestError.PathToSoapRequest) +
                                              @"\resubmitted");
        resubmitted.Close();

        Scan();
    }

    protected void DgCommunication_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // Mirrors the functional handler against the communication list.
        if (((string)e.CommandArgument) == "TimeStamp")
        {
            return;
        }

        var commandIndex = Convert.ToInt32(e.CommandArgument);
        var requestError = (RequestError)_communicationLines[commandIndex];

        // A resubmission that fails again is not marked as resubmitted.
        if (e.CommandName == "Select" && Execute(requestError.BusinessArea, requestError.PathToSoapRequest) != string.Empty)
            return;

        var resubmitted = File.Create(Path.GetDirectoryName(requestError.PathToSoapRequest) +
                                              @"\resubmitted");
        resubmitted.Close();

        Scan();
    }

    /// <summary>
    /// Returns an empty string when the resend succeeds. On failure it returns the collected fault
    /// and processing text, or an exception message.
    /// </summary>
    protected string Execute(string businessArea, string requestUrl)
    {
        var request = new System.Xml.XmlDocument();
        request.XmlResolver = null;
        // The request is loaded before the try block, so an error while reading the file reaches
        // the caller instead of becoming a returned message.
        request.Load(requestUrl);

        var completeAddress = Request.Url.Scheme + "://" + Request.Url.Host + ":" + Request.Url.Port +
                           System.Web.HttpContext.Current.Request.ApplicationPath + @"/" + businessArea + ".ashx";
        var wsRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(completeAddress);

        // Timeout is in milliseconds, so 180000 is three minutes. The body is sent as SOAP 1.2
        // with the current security context's default credentials.
        wsRequest.Timeout = 180000;
        wsRequest.Method = "POST";
        wsRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
        wsRequest.ContentType = "application/soap+xml; charset=utf-8";

        var utf8Encoding = new System.Text.UTF8Encoding();
        var requestBytes = utf8Encoding.GetBytes(request.OuterXml);
        // ContentLength is the UTF-8 byte count. The writer uses UTF-8 without a byte order mark
        // for the same text, so the declared and written lengths agree.
        wsRequest.ContentLength = requestBytes.Length;
        try
        {
            var streamWriter = new StreamWriter(wsRequest.GetRequestStream());
            streamWriter.Write(utf8Encoding.GetString(requestBytes));
            streamWriter.Flush();
            streamWriter.Close();

            var wsResponse = (System.Net.HttpWebResponse)wsRequest.GetResponse();

            var responseDocument = new System.Xml.XmlDocument();
            responseDocument.XmlResolver = null;
            responseDocument.Load(wsResponse.GetResponseStream());
            wsResponse.Close();

            var toReturn = string.Empty;
            // A client fault is recognised only at the document element's last child's last child,
            // that is Body then Fault in a usual SOAP reply. Its first child's text must be
            // soap:Client; the fault's inner XML is then appended.
            if (responseDocument.DocumentElement != null && responseDocument.DocumentElement.LastChild != null && responseDocument.DocumentElement.LastChild.LastChild != null &&
                responseDocument.DocumentElement.LastChild.LastChild.LocalName == "Fault" && responseDocument.DocumentElement.LastChild.LastChild.FirstChild != null &&
                responseDocument.DocumentElement.LastChild.LastChild.FirstChild.InnerText == "soap:Client")
            {
                toReturn += responseDocument.DocumentElement.LastChild.LastChild.InnerXml + Environment.NewLine;
            }

            foreach (System.Xml.XmlNode node in responseDocument.DocumentElement.GetElementsByTagName("ProcessingInformation"))
            {
                // From each ProcessingInformation element, the third child of its first child is
                // appended when its inner XML has more than 10 characters. Shorter entries are
                // skipped.
                if (node.FirstChild != null && node.FirstChild.ChildNodes.Count > 2 && node.FirstChild.ChildNodes[2].InnerXml.Length > 10)
                {
                    toReturn += node.FirstChild.ChildNodes[2].InnerXml + Environment.NewLine;
                }
            }

            return toReturn;
        }
        catch(Exception ex)
        {
            // An error while sending or reading the reply, including an HTTP error status from
            // GetResponse, returns its message, which callers treat as a failed resend.
            return ex.Message;
        }
    }

    protected void DgFunctional_OnSorting(object sender, GridViewSortEventArgs e)
    {
        // Session["Sort"] is one flag shared by both grids, so each click flips it whichever grid
        // last used it. The sort expression in e is not consulted.
        var sort = ((SortDirection)Session["Sort"]);
        sort = sort == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
        Session["Sort"] = sort;

        // The list is sorted in place, and the session entry refers to this list, so later
        // postbacks index the new order.
        _functionalLines.Sort(new RequestErrorComparer(sort));

        DgFunctional.DataSource = _functionalLines;
        DgFunctional.DataBind();
    }

    protected void DgCommunication_OnSorting(object sender, GridViewSortEventArgs e)
    {
        // Same toggle as the functional grid, on the same shared flag.
        var sort = ((SortDirection)Session["Sort"]);
        sort = sort == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
        Session["Sort"] = sort;

        _communicationLines.Sort(new RequestErrorComparer(sort));

        DgCommunication.DataSource = _communicationLines;
        DgCommunication.DataBind();
    }
}
