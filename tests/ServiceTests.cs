/*
 * Calls Sales, the quotation area and unknown areas through Site.Call, Site.Post and the JSON,
 * gateway and double-base64 entry points, then checks replies and what the site logs. xUnit builds
 * a new instance per test, so the constructor's CLEANUPLOGGING request clears Logging before each
 * test, and LogFolder can demand exactly one folder for the call. Logging happens after the reply,
 * so LogFolder waits until that folder holds at least three files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

[Collection("site")]
public class ServiceTests
{
    const string Envelope = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>{0}</soap:Body></soap:Envelope>";
    const string Ns = "http://portals.soap.example/";
    readonly Site site;

    public ServiceTests(Site site)
    {
        this.site = site;
        site.Get("default.aspx?CLEANUPLOGGING");
    }

    static string ContextInfo(string name, string value)
    {
        return "<ContextInfo><Property><Name>" + name + "</Name><Value>" + value + "</Value></Property></ContextInfo>";
    }

    /// <summary>The call's folder under Logging/kind/area, once the site has written it after answering.</summary>
    string LogFolder(string kind, string area, string method)
    {
        string[] found = null;
        // Exactly one folder is required, which holds only because Logging was cleared first; at
        // least three files is taken as the write being done.
        Assert.True(Site.WaitFor(() => (found = site.LogFolders(kind, area, method)).Length == 1 && Directory.GetFiles(found[0]).Length >= 3),
            "no log folder for " + kind + "/" + area + "/" + method);
        return found[0];
    }

    [Fact]
    public void SoapCallsAnswerEachReturnKindFromTheModelAndKeepTheAnswer()
    {
        string demoData = Path.Combine(site.Folder, "DemoData", "Sales");
        // Removing the Sales demo data makes the site generate fresh answers, so the count is 0
        // and generated values carry the suffix _0.
        if (Directory.Exists(demoData)) Directory.Delete(demoData, true);

        Assert.Contains("<CountOrdersResponse>0</CountOrdersResponse>", site.Call("Sales", "CountOrders", "<Customer>C1</Customer>"));
        Assert.Contains("<Order><TypeOfChange>InSync</TypeOfChange><BusinessObjectId>0</BusinessObjectId><OrderId>OrderId_0</OrderId><Customer>Customer_0</Customer><OrderDate>1968-01-12T06:12:00</OrderDate><Quantity>0</Quantity><Price>0.0</Price><Delivered>false</Delivered>", site.Call("Sales", "GetOrder", "<OrderId>1</OrderId>"));
        XmlDocument orders = new XmlDocument();
        orders.LoadXml(site.Call("Sales", "GetOrders", "<Customer>C1</Customer>"));
        // GetOrders answers three orders numbered 1 to 3, each with its own ProcessingInformation.
        Assert.Equal(new[] { "1", "2", "3" }, orders.GetElementsByTagName("BusinessObjectId").Cast<XmlNode>().Select(n => n.InnerText));
        Assert.Equal(3, orders.GetElementsByTagName("ProcessingInformation").Count);
        string summary = site.Call("Sales", "GetOrderSummary", "<Order><OrderId>1</OrderId></Order>");
        Assert.Matches("(?s)<OrderSummary><Customer>Customer_0</Customer><MainOrder><TypeOfChange>InSync</TypeOfChange>.*</MainOrder><OrderList><Order>.*</OrderList><ProcessingInformation>", summary);

        // The generated answer is kept as DemoData/Sales/GetOrder.xml; editing it and calling
        // again shows the site replays the kept file instead of generating anew.
        string kept = Path.Combine(demoData, "GetOrder.xml");
        File.WriteAllText(kept, File.ReadAllText(kept).Replace("OrderId_0", "KeptOrder"));
        Assert.Contains("<OrderId>KeptOrder</OrderId>", site.Call("Sales", "GetOrder", "<OrderId>1</OrderId>"));
    }

    [Fact]
    public void ContextInfoChoosesTheImplementationOrFallsBackToTheDefault()
    {
        // Naming Galdera yields that implementation's fault, while Company 200 falls back to the
        // default implementation, which answers.
        Assert.Contains("<faultstring>No order found</faultstring>", site.Call("Sales", "GetOrder", ContextInfo("BusinessImplementation", "Galdera") + "<OrderId>1</OrderId>"));
        Assert.Contains("<GetOrderResponse", site.Call("Sales", "GetOrder", ContextInfo("Company", "200") + "<OrderId>1</OrderId>"));
    }

    [Fact]
    public void JsonCallReturnsTheResponseElementAsJson()
    {
        string json = site.Post("Sales_json.ashx", "{\"GetOrder\":{\"ContextInfo\":{\"Property\":{\"Name\":\"BusinessImplementation\",\"Value\":\"Demo\"}},\"OrderId\":\"1\"}}");
        Assert.StartsWith("{\"GetOrderResponse\":{", json);
        Assert.Contains("\"ProcessingInformation\":{\"Info\":{", json);
    }

    [Fact]
    public void GatewayRunsARawBodyAsUpdateOfItsRootElement()
    {
        string reply = site.Post("Gateway_Sales.ashx", "<Orders><Order><OrderId>1</OrderId></Order></Orders>");
        Assert.Contains("<soap:Body><Update_OrdersResponse", reply);
        Assert.Contains("<Orders><Order><TypeOfChange>InSync</TypeOfChange>", reply);
    }

    [Fact]
    public void DoubleBase64BodyGetsADoubleBase64Reply()
    {
        string call = "<GetOrder xmlns=\"" + Ns + "\"><OrderId>1</OrderId></GetOrder>";
        // The body is the call encoded to base64 twice; the envelope's last child holds the reply
        // encoded the same way, so it is decoded twice.
        string reply = site.Post("Sales.ashx", string.Format(Envelope, Twice(Convert.ToBase64String, call)));
        XmlDocument document = new XmlDocument();
        document.LoadXml(reply);
        string decoded = Twice(s => Encoding.ASCII.GetString(Convert.FromBase64String(s)), document.DocumentElement.LastChild.InnerText);
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><GetOrderResponse", decoded);
    }

    /// <summary>
    /// Encodes twice: text to base64, then that base64's ASCII bytes to base64 again; for example
    /// "a" becomes YQ== and then WVE9PQ==.
    /// </summary>
    static string Twice(Func<byte[], string> encode, string text)
    {
        return encode(Encoding.ASCII.GetBytes(encode(Encoding.ASCII.GetBytes(text))));
    }

    /// <summary>
    /// Overload for decoding; the caller's lambda turns base64 back into ASCII text, and applying
    /// it twice undoes the encoder above.
    /// </summary>
    static string Twice(Func<string, string> decode, string text)
    {
        return decode(decode(text));
    }

    [Fact]
    public void AhrendQuotationConvertsTheDescriptionTextsBeforeTheCall()
    {
        // The quotation travels base64-encoded in Data; the logged SoapInput shows the long
        // description's text turned into rec/line markup while the short one stays plain text.
        string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("<quotation><description type=\"long\"><text>Zeile1</text></description><description type=\"short\"><text>Kurz</text></description></quotation>"));
        Assert.Contains("<SaveQuotationResponse", site.Call("AhrendQuotation", "SaveQuotation", "<Data>" + data + "</Data>"));
        XmlDocument input = new XmlDocument();
        input.Load(Path.Combine(LogFolder("Data", "AhrendQuotation", "SaveQuotation"), "SoapInput.xml"));
        XmlNodeList descriptions = input.GetElementsByTagName("description");
        // The namespace declaration is stripped because the converted elements carry the service
        // namespace.
        Assert.Equal("<rec><line>Zeile1</line></rec>", descriptions[0].FirstChild.InnerXml.Replace(" xmlns=\"" + Ns + "\"", ""));
        Assert.Equal("Kurz", descriptions[1].FirstChild.InnerXml);
    }

    [Fact]
    public void CharactersAboveTheCutoffAreDroppedFromTheRequest()
    {
        // The ü survives while the euro sign and the CJK character are dropped from the logged
        // input.
        site.Call("Sales", "CountOrders", "<Customer>M\u00fcller\u20ac\u6f22</Customer>");
        XmlDocument input = new XmlDocument();
        input.Load(Path.Combine(LogFolder("Data", "Sales", "CountOrders"), "SoapInput.xml"));
        Assert.Equal("M\u00fcller", input.DocumentElement.InnerText);
    }

    [Theory]
    [InlineData("Nowhere", "GetOrder", "", "BusinessArea Not found:Nowhere")]
    [InlineData("Sales", "GetNothing", "", "Business Area or Method definition not found")]
    [InlineData("Sales", "GetOrder", "<ContextInfo><Property><Name>BusinessImplementation</Name><Value>Elsewhere</Value></Property></ContextInfo>", "BusinessImplementation unknown")]
    public void FaultsNameWhatWasNotFound(string area, string method, string arguments, string message)
    {
        // Each case checks the fault up to its message: unknown area, unknown method, unknown
        // implementation name.
        Assert.Contains("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + message + "</faultstring>", site.Call(area, method, arguments));
    }

    [Fact]
    public void CallsAreLoggedAndErrorsLandWhereTheDashboardLooks()
    {
        site.Call("Sales", "GetOrders", "<Customer>C1</Customer>");
        string data = LogFolder("Data", "Sales", "GetOrders");
        // The sorted file names must match exactly, so no other file may appear in the Data
        // folder.
        Assert.Equal(new[] { "SoapInput.xml", "SoapOutput.xml", "trace.txt" }, Directory.GetFiles(data).Select(Path.GetFileName).OrderBy(n => n));
        string functional = LogFolder("Functional", "Sales", "GetOrders");
        // A successful call also leaves a Functional log whose Errors.txt holds Description A.
        Assert.Contains("Description A", File.ReadAllText(Path.Combine(functional, "Errors.txt")));

        site.Call("Sales", "GetNothing", "");
        string communication = LogFolder("Communication", "Sales", "GetNothing");
        // An unknown method is logged under Communication, with the fault text alone in Errors.txt
        // beside the request.
        Assert.Equal("Business Area or Method definition not found", File.ReadAllText(Path.Combine(communication, "Errors.txt")));
        Assert.True(File.Exists(Path.Combine(communication, "SoapInput.xml")));
    }
}
