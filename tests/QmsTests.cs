/*
 * Posts SOAP envelopes in the Qms namespace to Quality.ashx through Call, which puts company 100
 * ahead of each operation's content, and inspects the parsed reply. The tests cover a select
 * answered as one tuple holding its rows, an update whose converted request is afterwards found in
 * a SoapInput.xml under Logging/Data/Quality, and an operation without a definition coming back as
 * InfoType and InfoDescription in the body.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

[Collection("site")]
public class QmsTests
{
    const string Qms = "http://schemas.cordys.com/QnSeWcpGaldeRa";
    readonly Site site;

    public QmsTests(Site site)
    {
        this.site = site;
    }

    XmlDocument Call(string operation, string content)
    {
        XmlDocument reply = new XmlDocument();
        reply.LoadXml(site.Post("Quality.ashx", "<SOAP:Envelope xmlns:SOAP=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP:Body><" + operation
            + " xmlns=\"" + Qms + "\"><company>100</company>" + content + "</" + operation + "></SOAP:Body></SOAP:Envelope>"));
        return reply;
    }

    [Fact]
    public void SelectItemLoadsItemsAndAnswersOneTuplePerRecord()
    {
        // DocumentElement.FirstChild is the Body and its first child the response element; the
        // rows are the children of tuple/old.
        XmlNode response = Call("SelectItem", "<FromItem>A</FromItem><ToItem>Z</ToItem><cursor numRows=\"5\"/>").DocumentElement.FirstChild.FirstChild;
        Assert.Equal("SelectItemResponse", response.LocalName);
        Assert.Equal(Qms, response.NamespaceURI);
        XmlNode[] rows = response["tuple"]["old"].ChildNodes.Cast<XmlNode>().ToArray();
        Assert.Equal(new[] { "tcibd001", "tcibd001", "tcibd001" }, rows.Select(r => r.LocalName));
        Assert.Equal("Item_2", rows[1]["item"].InnerText);
        Assert.Equal("Description_2", rows[1]["dsca"].InnerText);
        Assert.Equal("2.2", rows[1]["wght"].InnerText);
    }

    [Fact]
    public void UpdateTestDataRunsUpdateTestDataRecords()
    {
        // A fresh GUID makes this call's logged input distinguishable from any other in the shared
        // Logging folder.
        string order = Guid.NewGuid().ToString("N");
        XmlNode response = Call("UpdateTestData", "<tuple><new><qmptc115><iorn>" + order + "</iorn><saml>3</saml></qmptc115></new></tuple>").DocumentElement.FirstChild.FirstChild;
        Assert.Equal("UpdateTestDataResponse", response.LocalName);
        XmlNode row = response["tuple"]["old"]["qmptc115"];
        Assert.Equal("InspectionOrder_1", row["iorn"].InnerText);
        Assert.Equal("Instrument_1", row["inst"].InnerText);

        string input = null;
        // Logs are written after the reply, so this polls every Update_TestDataRecords folder for
        // a SoapInput.xml holding the GUID; the lambda stores the match in input.
        Assert.True(Site.WaitFor(() => (input = site.LogFolders("Data", "Quality", "Update_TestDataRecords").Select(f => Path.Combine(f, "SoapInput.xml"))
            .Where(File.Exists).Select(File.ReadAllText).FirstOrDefault(t => t.Contains(order))) != null), "no SoapInput.xml holds the sent record");
        XmlDocument converted = new XmlDocument();
        converted.LoadXml(input);
        // local-name() ignores the namespaces of the converted request; the tuple's new row shows
        // up as an Insert with iorn as InspectionOrder and saml as Sample.
        XmlNode record = converted.SelectSingleNode("//*[local-name()='Update_TestDataRecords']/*[local-name()='Delta']/*[local-name()='TestDataRecord']");
        Assert.Equal("Insert", record["TypeOfChange"].InnerText);
        Assert.Equal(order, record["InspectionOrder"].InnerText);
        Assert.Equal("3", record["Sample"].InnerText);
    }

    [Fact]
    public void FaultComesBackAsInfoTypeAndDescription()
    {
        // Here the fault fields sit directly in the Body, not inside a response element.
        XmlNode body = Call("SelectItemGroup", "<cursor numRows=\"5\"/>").DocumentElement.FirstChild;
        Assert.Equal("soap:Server", body["InfoType"].InnerText);
        Assert.Equal("Business Area or Method definition not found", body["InfoDescription"].InnerText);
    }
}
