/*
 * Drives the running site through its pages using the shared Site fixture: plain GETs for the home
 * page, the WSDL and the documentation pages, and a Browser session for the test page's postbacks.
 * Fetching default.aspx writes WSDL files into Repository/Model, so tests that read those files
 * request it first. One test edits Repository/Model.xml on disk, fetches the home page so the site
 * takes up the change, and in a finally block puts back the shipped text and fetches the home page
 * again so later tests see the shipped model.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

/// <summary>
/// Every class in the "site" collection shares one Site instance, and xUnit runs them one after
/// another, so files one test changes are seen by the next.
/// </summary>
[Collection("site")]
public class PageTests
{
    readonly Site site;

    public PageTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void HomePageListsAreasWritesWsdlAndCleansUpLogging()
    {
        string page = site.Get("default.aspx");
        Assert.Contains("Version: 3.0.4 = Build date: 2014.12.17 - Model: Dortezo(1.00.00)", page);
        Assert.Contains("<A href='TestBusinessArea.aspx?BA=Sales'>", page);
        Assert.Contains("<A href='TestBusinessArea.aspx?JSON=TRUE&BA=Sales'>", page);
        Assert.Contains("<A href='Quality.ashx?WSDL'>", page);
        Assert.True(File.Exists(Path.Combine(site.Folder, "Repository", "Model", "AhrendQuotation.wsdl")));
        Assert.True(Directory.Exists(Path.Combine(site.Folder, "TestData", "Quality")));

        // Creates both a nested folder and a loose file so the cleanup has a tree and a file to
        // remove; the assertion expects Logging to be empty, not gone.
        Directory.CreateDirectory(Path.Combine(site.Folder, "Logging", "Data", "Old"));
        File.WriteAllText(Path.Combine(site.Folder, "Logging", "old.txt"), "old");
        site.Get("default.aspx?CLEANUPLOGGING");
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(site.Folder, "Logging")));
    }

    [Fact]
    public void WsdlOfAnAreaIsTheOneTheHomePageWrote()
    {
        // Requested first because the home page writes Sales.wsdl, which the handler's reply must
        // then equal exactly.
        site.Get("default.aspx");
        string wsdl = site.Get("Sales.ashx?WSDL");
        Assert.Equal(File.ReadAllText(Path.Combine(site.Folder, "Repository", "Model", "Sales.wsdl")), wsdl);
        foreach (string method in new[] { "CountOrders", "GetOrder", "GetOrders", "GetOrderSummary", "Update_Orders" })
            Assert.Contains("<wsdl:operation name=\"" + method + "\">", wsdl);
    }

    [Fact]
    public void SolutionDocumentationListsAreasProcessesAuthorizationsTasksAndRoles()
    {
        string page = site.Get("SolutionDocumentation.aspx");
        Assert.Contains("<a href=\"BusinessAreaDocumentation.aspx?BusinessArea=sales\">Sales</a>", page);
        Assert.Contains("<a href=\"BusinessAreaDocumentation.aspx?BusinessArea=quality\">Quality</a>", page);
        foreach (string name in new[] { "Order intake", "Maintain orders", "Enter order", "Sales clerk" })
            Assert.Contains(name + "<p/>", page);
    }

    [Fact]
    public void BusinessAreaDocumentationShowsMethodsObjectsSetsAndCompositions()
    {
        string page = site.Get("BusinessAreaDocumentation.aspx?BusinessArea=sales");
        Assert.Contains(">Sales</span>", page);
        Assert.Contains(">Sales orders</span>", page);
        Assert.Contains("<td>GetOrderSummary</td>", page);
        Assert.Contains("&lt;GetOrderSummary xmlns=", page);
        // Each row pattern allows whitespace and span attributes between cells, so it checks cell
        // order (name, model type, then three mapped names) rather than formatting.
        Assert.Matches("<td>OrderDate</td><td>\\s*<span[^>]*>DateTime</span>\\s*</td><td>\\s*<span[^>]*>DATE</span>\\s*</td><td>\\s*<span[^>]*>tcdate</span>\\s*</td><td>\\s*<span[^>]*>odat</span>", page);
        Assert.Matches("<td>Orders</td><td>\\s*<span[^>]*>Order</span>\\s*</td><td>\\s*<span[^>]*>tdsls400</span>", page);
        Assert.Matches("<td>OrderList</td><td>\\s*<span[^>]*>Orders</span>", page);
    }

    [Fact]
    public void BusinessAreaDocumentationShowsAnAreaWithoutGalderaImplementation()
    {
        string modelFile = Path.Combine(site.Folder, "Repository", "Model.xml");
        string shipped = File.ReadAllText(modelFile);
        XmlDocument model = new XmlDocument();
        model.LoadXml(shipped);
        // SelectSingleNode returns null if no node has this Id, and the next line would then throw
        // before the try block starts.
        XmlNode galdera = model.SelectSingleNode("//BusinessAreaImplementation[@Id='qualityGaldera']");
        galdera.ParentNode.RemoveChild(galdera);
        model.Save(modelFile);
        try
        {
            site.Get("default.aspx");
            string page = site.Get("BusinessAreaDocumentation.aspx?BusinessArea=quality");
            Assert.Matches("<td>InspectionOrder</td><td>\\s*<span[^>]*>String</span>", page);
            Assert.Matches("<td>TestDataRecords</td><td>\\s*<span[^>]*>TestDataRecord</span>", page);
        }
        finally
        {
            // Writes back the shipped text itself, not the re-saved XmlDocument, so the file's
            // formatting is unchanged; the GET makes the site take up the restored model.
            File.WriteAllText(modelFile, shipped);
            site.Get("default.aspx");
        }
    }

    /// <summary>
    /// The second case appends &amp;JSON=TRUE to the BA value, so the same page runs in JSON mode
    /// and the expected texts are JSON keys instead of XML tags.
    /// </summary>
    [Theory]
    [InlineData("Sales", "GetOrder", "<GetOrder ", "<GetOrderResponse ")]
    [InlineData("Quality&JSON=TRUE", "Load_Items", "\"Load_Items\": {", "\"Load_ItemsResponse\": {")]
    public void TestPageCreatesLoadsSavesAndExecutesTestFiles(string area, string method, string request, string response)
    {
        Browser browser = new Browser();
        browser.Open(site.Url + "TestBusinessArea.aspx?BA=" + area);
        browser.Click("BtnCreateTestFile");
        // Single fails if no option, or more than one, ends with /method.xml.
        string testFile = browser.Options("DlRequests").Single(o => o.EndsWith("/" + method + ".xml"));

        browser.Click("BtnSelectTestFile", "DlRequests", testFile);
        Assert.Contains(request, browser.Field("TbSoapRequest"));

        // Taking the options before saving lets the saved file be found as the single new entry;
        // its name must contain the method followed by an underscore.
        string[] before = browser.Options("DlRequests");
        browser.Click("BtnSaveCurrentTestFile", "TbSoapRequest", browser.Field("TbSoapRequest").Replace("abc", "saved"));
        string saved = browser.Options("DlRequests").Except(before).Single();
        Assert.Contains(method + "_", saved);
        browser.Click("BtnSelectTestFile", "DlRequests", saved);
        Assert.Contains(request, browser.Field("TbSoapRequest"));
        Assert.Contains("saved", browser.Field("TbSoapRequest"));

        // Executes the request the page now shows, which is the reloaded saved one.
        browser.Click("BtnExecute");
        Assert.Contains(response, browser.Field("TbSoapResponse"));
    }
}
