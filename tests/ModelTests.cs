using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using dortezo.model;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;
using Xunit;

public class ModelTests
{
    static Model LoadShippedModel()
    {
        XmlDocument document = new XmlDocument();
        document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repository", "Model.xml"));
        return new Model(document);
    }

    static string Outline(Model model)
    {
        return string.Join(";", model.Definition.RuntimeBusinessAreaDefinitions.Values
                   .OrderBy(a => a.Name)
                   .Select(a => a.Name + ":" + string.Join(",", a.Methods.Values.Select(m => m.Name).OrderBy(n => n))))
            + "|" + string.Join(",", model.Definition.Processes.Values.Select(p => p.Name))
            + "|" + string.Join(",", model.VisualDefinition.ScreenDefinitions.Values.Select(s => s.Name));
    }

    [Fact]
    public void ShippedModelSavesAndLoadsBackTheSame()
    {
        Model model = LoadShippedModel();
        string outline = Outline(model);
        Assert.Contains("Sales:CountOrders,GetOrder,GetOrders,GetOrderSummary,Update_Orders", outline);
        Assert.Contains("|Order intake|Order entry", outline);

        Model reloaded = new Model(model.SaveSolutionModel());
        Assert.Equal(outline, Outline(reloaded));
        Assert.Equal("Dortezo", reloaded.Name);
        Assert.NotNull(reloaded.Implementation.GetBusinessAreaByNameAndImplementation("Sales", BusinessImplementationType.Galdera));

        reloaded.SaveSolutionModelInMemoryAndReparse();
        Assert.Equal(outline.Substring(0, outline.IndexOf('|')), Outline(reloaded).Substring(0, outline.IndexOf('|')));
        Assert.Equal(2, reloaded.Implementation.BusinessAreaImplementations.Values.Count(a => a.Name == "Sales"));
    }

    [Fact]
    public void AreaAddedInCodeIsSavedWithItsDemoImplementation()
    {
        Model model = LoadShippedModel();
        IBusinessAreaDefinition area = model.Definition.AddBusinessAreaDefinition("Stock");
        IBusinessObjectDefinition bin = area.AddBusinessObjectDefinition("Bin");
        bin.AddFieldDefinition("Location").PrimitiveType = PrimitiveTypes.String;
        IMethodDefinition method = area.AddMethodDefinition("GetBin");
        method.AddArgumentDefinition("Location").PrimitiveType = PrimitiveTypes.String;
        method.SetReturnTypeDefinition("Bin").ReferenceBusinessObjectDefinition = bin;
        Assert.NotNull(model.Implementation.AddBusinessAreaImplementation(area, BusinessImplementationType.Demo));

        Model reloaded = new Model(model.SaveSolutionModel());
        IBusinessAreaDefinition stock = reloaded.Definition.RuntimeBusinessAreaDefinitions["Stock"];
        Assert.Equal("Location", stock.BusinessObjects.Values.Single().Fields.Values.Single().Name);
        IMethodDefinition getBin = stock.GetMethodDefinitionByName("GetBin");
        Assert.Equal(bin.Id, getBin.ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Id);
        var demo = reloaded.Implementation.GetBusinessAreaByNameAndImplementation("Stock", BusinessImplementationType.Demo);
        Assert.NotNull(demo.GetMethodImplementationByName("GetBin"));
        Assert.NotNull(demo.GetBusinessObjectImplementation(bin.Id));
    }

    [Fact]
    public void WsdlHoldsEveryMethodAndRequestsAreEnvelopes()
    {
        IBusinessAreaDefinition sales = LoadShippedModel().Definition.RuntimeBusinessAreaDefinitions["Sales"];
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        new WsdlGenerator("Sales", sales, folder).GetWsdl();

        XmlDocument wsdl = new XmlDocument();
        wsdl.LoadXml(File.ReadAllText(folder + "\\Sales.wsdl"));
        XmlNamespaceManager ns = new XmlNamespaceManager(wsdl.NameTable);
        ns.AddNamespace("w", "http://schemas.xmlsoap.org/wsdl/");
        var operations = wsdl.SelectNodes("//w:portType/w:operation", ns).Cast<XmlNode>().Select(o => o.Attributes["name"].Value);
        Assert.Equal(sales.Methods.Values.Select(m => m.Name).OrderBy(n => n), operations.OrderBy(n => n));

        var ownTypes = wsdl.SelectNodes("//*[local-name()='complexType' or local-name()='simpleType']/@name").Cast<XmlNode>().Select(n => n.Value).ToList();
        foreach (XmlElement element in wsdl.SelectNodes("//*[local-name()='element'][@type]"))
        {
            string[] type = element.GetAttribute("type").Split(':');
            if (element.GetNamespaceOfPrefix(type[0]) == XmlSchema.Namespace)
                Assert.True(XmlSchemaType.GetBuiltInSimpleType(new XmlQualifiedName(type[1], XmlSchema.Namespace)) != null, element.GetAttribute("name") + " is typed " + type[1]);
            else
                Assert.Contains(type[1], ownTypes);
        }
        Assert.Equal("s:string", ((XmlElement)wsdl.SelectSingleNode("//*[local-name()='element'][@name='Remarks']")).GetAttribute("type"));

        XmlDocument request = sales.GetMethodDefinitionByName("GetOrderSummary").CreateRequest();
        Assert.Equal("Envelope", request.DocumentElement.LocalName);
        XmlNode call = request.DocumentElement.FirstChild.FirstChild;
        Assert.Equal("GetOrderSummary", call.LocalName);
        Assert.NotNull(call.SelectSingleNode("*[local-name()='Order']/*[local-name()='OrderDate']"));
    }
}
