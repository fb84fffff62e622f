/*
 * Calls the Sales area through Site with a Galdera ContextInfo and checks how records travel to a
 * PCM server and back. The tests cover insert, change and delete through Update_Orders, reads kept
 * apart per company, the Original copy that AutoDelta adds, falling back to the configured host
 * and port, and how PCM errors become SOAP faults. Each test instance uses its own customer GUID,
 * so records other tests stored on the same server do not match its filters.
 */
using System;
using System.Linq;
using System.Xml;
using Xunit;

[Collection("site")]
public class GalderaTests
{
    readonly Site site;
    readonly string customer = Guid.NewGuid().ToString("N");

    public GalderaTests(Site site)
    {
        this.site = site;
    }

    /// <summary>Calls Sales with Galdera, at the stand-in named in the ContextInfo or, without a port, at the configured one.</summary>
    XmlDocument Call(string method, string arguments, int port = 0, string more = "")
    {
        // Selects the Galdera implementation; more appends further properties such as Company or
        // AutoDelta.
        string context = "<Property><Name>BusinessImplementation</Name><Value>Galdera</Value></Property>" + more;
        // With port 0, HostName and Port are left out, so the configured server is called.
        if (port > 0)
            context += "<Property><Name>HostName</Name><Value>127.0.0.1</Value></Property><Property><Name>Port</Name><Value>" + port + "</Value></Property>";
        XmlDocument reply = new XmlDocument();
        reply.LoadXml(site.Call("Sales", method, "<ContextInfo>" + context + "</ContextInfo>" + arguments));
        return reply;
    }

    static string[] Values(XmlDocument reply, string field)
    {
        // Only fields whose parent is an Order element count, so the same tag elsewhere in the
        // reply is ignored.
        return reply.GetElementsByTagName(field).Cast<XmlNode>().Where(n => n.ParentNode.LocalName == "Order").Select(n => n.InnerText).ToArray();
    }

    static string Order(string change, string id, string fields)
    {
        return "<Order><TypeOfChange>" + change + "</TypeOfChange><BusinessObjectId>" + id + "</BusinessObjectId>" + fields + "</Order>";
    }

    [Fact]
    public void UpdateStoresInsertedChangedAndDeletedRecordsAndMapsThemBack()
    {
        // Both inserts send id 0. The reply must give them distinct BusinessObjectIds and mark
        // each InSync.
        XmlDocument inserted = Call("Update_Orders", "<Orders>"
            + Order("Insert", "0", "<OrderId>A</OrderId><Customer>" + customer + "</Customer><OrderDate>2024-01-05</OrderDate><Delivered>true</Delivered><Remarks>one\ntwo</Remarks>")
            + Order("Insert", "0", "<OrderId>B</OrderId><Customer>" + customer + "</Customer><OrderDate>2024-02-06</OrderDate><Delivered>false</Delivered>")
            + "</Orders>", site.Port + 2);
        Assert.Equal(new[] { "InSync", "InSync" }, Values(inserted, "TypeOfChange"));
        Assert.Equal(new[] { "2024-01-05", "2024-02-06" }, Values(inserted, "OrderDate"));
        Assert.Equal(new[] { "true", "false" }, Values(inserted, "Delivered"));
        // A newline in Remarks survives the round trip, and an order sent without Remarks maps
        // back to an empty value.
        Assert.Equal(new[] { "one\ntwo", "" }, Values(inserted, "Remarks"));
        string[] ids = Values(inserted, "BusinessObjectId");
        Assert.NotEqual(ids[0], ids[1]);

        // The change sends no OrderId, yet A comes back, so unsent fields keep their stored
        // values. The deleted order is left out of the reply.
        XmlDocument changed = Call("Update_Orders", "<Orders>"
            + Order("Change", ids[0], "<OrderDate>2025-03-07</OrderDate><Delivered>false</Delivered><Remarks>three</Remarks>")
            + Order("Delete", ids[1], "")
            + "</Orders>", site.Port + 2);
        Assert.Equal(new[] { ids[0] }, Values(changed, "BusinessObjectId"));
        Assert.Equal(new[] { "A" }, Values(changed, "OrderId"));
        Assert.Equal(new[] { "2025-03-07" }, Values(changed, "OrderDate"));
        Assert.Equal(new[] { "three" }, Values(changed, "Remarks"));
    }

    [Fact]
    public void LoadByKeyReturnsWhatTheCompanyStored()
    {
        string company = "<Property><Name>Company</Name><Value>300</Value></Property>";
        Call("Update_Orders", "<Orders>" + Order("Insert", "0", "<OrderId>" + customer + "</OrderId><Customer>C</Customer><Quantity>7</Quantity>") + "</Orders>", site.Port + 2, company);

        // Stored and loaded under Company 300, using the unique customer as OrderId.
        XmlDocument loaded = Call("GetOrder", "<OrderId>" + customer + "</OrderId>", site.Port + 2, company);
        Assert.Equal(new[] { customer }, Values(loaded, "OrderId"));
        Assert.Equal(new[] { "C" }, Values(loaded, "Customer"));
        Assert.Equal(new[] { "7" }, Values(loaded, "Quantity"));
        // Without the Company property the same key finds nothing, because records are kept per
        // company.
        Assert.Empty(Values(Call("GetOrder", "<OrderId>" + customer + "</OrderId>", site.Port + 2), "OrderId"));
    }

    [Fact]
    public void AutoDeltaAddsAnOriginalToEachRecord()
    {
        Call("Update_Orders", "<Orders>" + Order("Insert", "0", "<OrderId>D</OrderId><Customer>" + customer + "</Customer>") + "</Orders>", site.Port + 2);
        // AutoDelta adds exactly one Original under the loaded Order, a copy of it in the InSync
        // state.
        XmlDocument loaded = Call("GetOrders", "<Customer>" + customer + "</Customer>", site.Port + 2, "<Property><Name>AutoDelta</Name><Value>true</Value></Property>");
        XmlNode original = loaded.GetElementsByTagName("Original").Cast<XmlNode>().Single();
        Assert.Equal("Order", original.ParentNode.LocalName);
        Assert.Equal("InSync", original["TypeOfChange"].InnerText);
        Assert.Equal("D", original["OrderId"].InnerText);

        // A change to an id that was never stored is refused: the server's text becomes the
        // Description, and Original still carries the fields that were sent.
        XmlDocument refused = Call("Update_Orders", "<Orders>" + Order("Change", "987654", "<OrderId>E</OrderId>") + "</Orders>", site.Port + 2, "<Property><Name>AutoDelta</Name><Value>true</Value></Property>");
        Assert.Equal("Record 987654 of orders not found", refused.GetElementsByTagName("Description").Cast<XmlNode>().Single().InnerText);
        Assert.Equal("E", refused.GetElementsByTagName("Original").Cast<XmlNode>().Single()["OrderId"].InnerText);
    }

    [Theory]
    [InlineData("")]
    [InlineData("<Property><Name>Port</Name><Value></Value></Property>")]
    public void WithoutHostAndPortTheConfiguredPcmServerIsCalled(string context)
    {
        // Both an absent Port and an empty Port value count as no port.
        XmlDocument inserted = Call("Update_Orders", "<Orders>" + Order("Insert", "0", "<OrderId>P</OrderId><Customer>" + customer + "</Customer>") + "</Orders>", 0, context);
        Assert.Equal(new[] { "P" }, Values(inserted, "OrderId"));
    }

    [Theory]
    [InlineData("GetOrders", "<Customer>x</Customer>", 3, "soap:Server", "An exception occurred in the communication thread")]
    [InlineData("GetOrderSummary", "<Order><OrderId>x</OrderId></Order>", 2, "soap:Server", "Function otdsl.sdll4100.get.summary cannot be served")]
    [InlineData("GetOrder", "<OrderId>nowhere</OrderId>", 2, "soap:Client", "No order found")]
    public void PcmErrorsBecomeFaultsWithTheirText(string method, string arguments, int portOffset, string code, string text)
    {
        // At offset 3 the communication thread fails. At offset 2, a function the server cannot
        // serve becomes soap:Server, while a record not found becomes soap:Client carrying the
        // server's message.
        XmlNode fault = Call(method, arguments, site.Port + portOffset).GetElementsByTagName("Fault", "http://schemas.xmlsoap.org/soap/envelope/")[0];
        Assert.Equal(code, fault["faultcode"].InnerText);
        Assert.Equal(text, fault["faultstring"].InnerText);
    }
}
