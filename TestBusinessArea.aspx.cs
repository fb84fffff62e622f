/*
 * Lets a user call one business area as a web service: the BA parameter picks the area, a
 * drop-down lists its stored test requests, and buttons load, save, generate and post them. Page
 * fields do not survive between requests, so the chosen area is kept in session and restored in
 * Page_Load before any button handler runs. The JSON parameter switches the request box, the
 * endpoint and the response formatting between SOAP XML and JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using dortezo.model;
using dortezo.model.interfaces.def;

public partial class TestBusinessArea : System.Web.UI.Page
{
    IBusinessAreaDefinition _currentBusinessAreaDefinition;
    bool _isJson;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Retrieve current Business area definition:
        var businessAreaName = Request.Params["BA"];
        var json = Request.Params["JSON"];
        // Only the exact text TRUE turns on JSON mode, and it is read on every request, postbacks
        // included.
        _isJson = json == "TRUE";

        if (!Page.IsPostBack)
        {
            var model = (Model)Application["SolutionModel"];
            if (businessAreaName != null)
            {
                // An unknown area name leaves the page without an area.
                IBusinessAreaDefinition businessAreaDefinition;
                model.Definition.RuntimeBusinessAreaDefinitions.TryGetValue(businessAreaName, out businessAreaDefinition);
                _currentBusinessAreaDefinition = businessAreaDefinition;
                // For an unknown name null is stored too, so on postbacks the field stays null and
                // the handlers return early.
                Session.Add("CurrentBusinessAreaDefinition", businessAreaDefinition);

                if (businessAreaDefinition != null)
                    GetFiles(businessAreaDefinition);
            }
        }
        else
        {
            if (Session["CurrentBusinessAreaDefinition"] != null)
                _currentBusinessAreaDefinition = (IBusinessAreaDefinition)Session["CurrentBusinessAreaDefinition"];
        }

        if (_currentBusinessAreaDefinition != null)
            LblTitle.Text = "Test Business Area '" + _currentBusinessAreaDefinition.Name + "' as a Web Service";
    }

    private void GetFiles(IObjectDefinition businessArea)
    {
        var td = new dortezo.runtime.TestData(businessArea.Name);
        var tFiles = td.GetTestFiles();
        DlRequests.Items.Clear();

        // Each key becomes the item text and each value the item value, which the select handler
        // passes back to GetTestFile.
        foreach (KeyValuePair<string, string> vp in tFiles)
            DlRequests.Items.Add(new ListItem(vp.Key, vp.Value));
    }

    protected void BtnSelectTestFileOnClick(object sender, EventArgs e)
    {
        if (DlRequests.Items.Count > 0 && DlRequests.SelectedValue != null)
        {
            var td = new dortezo.runtime.TestData(_currentBusinessAreaDefinition.Name);
            // JSON mode shows only the first child of the document element's first child, which
            // the save handler wraps back into an envelope body.
            if (_isJson)
                TbSoapRequest.Text = Newtonsoft.Json.JsonConvert.SerializeXmlNode(td.GetTestFile(DlRequests.SelectedValue).DocumentElement.FirstChild.FirstChild, Newtonsoft.Json.Formatting.Indented);
            else
                TbSoapRequest.Text = IndentXmlString(td.GetTestFile(DlRequests.SelectedValue).InnerXml);
        }
    }

    protected void BtnSaveCurrentTestFileOnClick(object sender, EventArgs e)
    {
        if (_currentBusinessAreaDefinition == null)
            return;
        // Text shorter than ten characters is ignored, the same limit Execute uses.
        if (TbSoapRequest.Text.Length >= 10)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            try
            {
                if (_isJson)
                {
                    // In JSON mode the whole document comes from the deserializer, replacing the
                    // prepared XmlDocument along with its null resolver. The box holds the method
                    // element only, so it is put back into a SOAP envelope as the test files store it.
                    xd = Newtonsoft.Json.JsonConvert.DeserializeXmlNode("{\"soap:Envelope\":{\"@xmlns:soap\":\"http://schemas.xmlsoap.org/soap/envelope/\",\"soap:Body\":" + TbSoapRequest.Text + "}}");
                }
                else
                    xd.LoadXml(TbSoapRequest.Text);
            }
            catch (Exception er)
            {
                // Text that does not parse is not saved; the error is shown as Execute shows its own.
                TbSoapResponse.Text = er.Message;
                return;
            }

            var td = new dortezo.runtime.TestData(_currentBusinessAreaDefinition.Name);
            // The file is named by CreateUniqueId, so two saves in the same millisecond get the
            // same id.
            td.CreateTestFile(xd, CreateUniqueId());
            // Reloading the list makes the new file selectable at once.
            GetFiles(_currentBusinessAreaDefinition);
        }
    }

    protected void BtnCreateTestFileOnClick(object sender, EventArgs e)
    {
        if (_currentBusinessAreaDefinition == null)
            return;
        // One generated request is saved per method of the area, and the list is refreshed once
        // afterwards.
        foreach (KeyValuePair<string, IMethodDefinition> m in _currentBusinessAreaDefinition.Methods)
        {
            var x = m.Value.CreateRequest();
            var td = new dortezo.runtime.TestData(_currentBusinessAreaDefinition.Name);
            td.SaveTestFile(x);
        }
        GetFiles(_currentBusinessAreaDefinition);
    }

    /// <summary>
    /// The id has one-millisecond resolution with unpadded parts, all read from one moment, for
    /// example 2024_3_5_9_7_2_815.
    /// </summary>
    protected string CreateUniqueId()
    {
        var now = System.DateTime.Now;
        return string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
    }

    protected void BtnExecuteOnClick(object sender, EventArgs e)
    {
        if (_currentBusinessAreaDefinition == null)
            return;
        if (TbSoapRequest.Text.Length < 10)
            return;

        // The URL is the TestUrl prefix followed by the area name and a handler suffix. For area
        // Orders it is the prefix plus Orders.ashx, or Orders_json.ashx in JSON mode.
        var url = HttpContext.Current.Application["TestUrl"] as string;
        if (_isJson)
            url += _currentBusinessAreaDefinition.Name + "_json.ashx";
        else
            url += _currentBusinessAreaDefinition.Name + ".ashx";


        var req = (HttpWebRequest)WebRequest.Create(url);
        // 180000 milliseconds lets one call run for up to three minutes.
        req.Timeout = 180000;
        req.Method = "POST";
        req.Credentials = CredentialCache.DefaultCredentials;
        req.ContentType = "application/soap+xml; charset=utf-8";

        var enc = new UTF8Encoding();
        var arr = enc.GetBytes(TbSoapRequest.Text);
        // ContentLength is the UTF-8 byte count, and a StreamWriter over a stream writes UTF-8
        // without a byte order mark, so the bytes sent match it.
        req.ContentLength = arr.Length;

        HttpWebResponse response = null;
        try
        {
            var postData = new StreamWriter(req.GetRequestStream());
            postData.Write(enc.GetString(arr));
            postData.Flush();
            postData.Close();

            response = (HttpWebResponse)req.GetResponse();
            if (_isJson)
            {
                TextReader reader = new StreamReader(response.GetResponseStream());
                // The JSON reply is parsed into XML and serialized back with indentation only to
                // reformat it. A reply that does not parse ends in the catch.
                var d=Newtonsoft.Json.JsonConvert.DeserializeXmlNode(reader.ReadToEnd());
                TbSoapResponse.Text = Newtonsoft.Json.JsonConvert.SerializeXmlNode(d, Newtonsoft.Json.Formatting.Indented);

                reader.Close();
            }
            else
            {
                TextReader reader = new StreamReader(response.GetResponseStream());
                TbSoapResponse.Text = reader.ReadToEnd();
                reader.Close();
            }
        }
        catch (Exception er)
        {
            // Any failure, including an error status raised by GetResponse, shows its message
            // followed by the URL tried.
            TbSoapResponse.Text = er.Message + "\n URL:" + url;
        }
        finally
        {
            // The response is closed also when reading it fails.
            if (response != null)
                response.Close();
        }
    }

    /// <summary>
    /// Same indenting helper as on the documentation page, except that the cleared resolver leaves
    /// external references unresolved while parsing; any failure gives an empty string.
    /// </summary>
    private static string IndentXmlString(string xml)
    {
        var mStream = new MemoryStream();
        var writer = new XmlTextWriter(mStream, System.Text.Encoding.Unicode);
        var xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;

        try
        {
            xmlDoc.LoadXml(xml);
            writer.Formatting = Formatting.Indented;
            xmlDoc.WriteContentTo(writer);
            writer.Flush();
            mStream.Seek(0, SeekOrigin.Begin);
            var sReader = new StreamReader(mStream);
            return sReader.ReadToEnd();
        }
        catch (Exception ex)
        {
            return string.Empty;
        }
    }
}
