/*
 * Exercises the model layer without the web site. It loads the shipped Repository/Model.xml, saves
 * it and loads the saved document back, adds areas, objects and methods in code, generates a WSDL,
 * loads a Galdera area whose references name nothing in the model, and checks DoubleKeyDictionary
 * equality. Outline condenses a model into one string so that a round trip can be checked by
 * comparing two strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using dortezo.model;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.model.interfaces.imp;
using dortezo.model.implementations.imp.Galdera;
using dortezo.runtime;
using Xunit;

public class ModelTests
{
    /// <summary>
    /// A fresh document on each call, so a test can alter it without affecting the others.
    /// </summary>
    static XmlDocument ShippedModelDocument()
    {
        XmlDocument document = new XmlDocument();
        document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repository", "Model.xml"));
        return document;
    }

    static Model LoadShippedModel()
    {
        return new Model(ShippedModelDocument());
    }

    static string Outline(Model model)
    {
        // Areas sorted by name, each with its method names sorted, then '|' and the process names,
        // then '|' and the screen names, e.g. "Sales:CountOrders,GetOrder,...|Order intake|Order
        // entry".
        return string.Join(";", model.Definition.RuntimeBusinessAreaDefinitions.Values
                   .OrderBy(a => a.Name)
                   .Select(a => a.Name + ":" + string.Join(",", a.Methods.Values.Select(m => m.Name).OrderBy(n => n))))
            + "|" + string.Join(",", model.Definition.Processes.Values.Select(p => p.Name))
            + "|" + string.Join(",", model.VisualDefinition.ScreenDefinitions.Values.Select(s => s.Name));
    }

    [Fact]
    public void ShippedModelSavesAndLoadsBackTheSame()
    {
        XmlDocument document = ShippedModelDocument();
        // Puts a comment node among the implementation nodes; the load and outline below must
        // still succeed with it there.
        document.SelectSingleNode("//Implementation/BusinessAreaImplementations").PrependChild(document.CreateComment("implementations"));
        Model model = new Model(document);
        string outline = Outline(model);
        Assert.Contains("Sales:CountOrders,GetOrder,GetOrders,GetOrderSummary,Update_Orders", outline);
        Assert.Contains("|Order intake|Order entry", outline);

        Model reloaded = new Model(model.SaveSolutionModel());
        Assert.Equal(outline, Outline(reloaded));
        Assert.Equal("Dortezo", reloaded.Name);
        Assert.NotNull(reloaded.Implementation.GetBusinessAreaByNameAndImplementation("Sales", BusinessImplementationType.Galdera));

        // Adds a Returns subarea under Sales with its Galdera implementation and sets a field's
        // set reference, then checks that Library and that reference survive another save and
        // load.
        var galdera = (BusinessAreaImplementationGaldera)model.Implementation.GetBusinessAreaByNameAndImplementation("Sales", BusinessImplementationType.Galdera);
        IBusinessAreaDefinition returns = model.Definition.RuntimeBusinessAreaDefinitions["Sales"].AddBusinessAreaDefinition("Returns");
        Assert.Same(model.Definition.RuntimeBusinessAreaDefinitions["Sales"], returns.ParentBusinessArea);
        galdera.AddBusinessAreaImplementation(returns);
        ((FieldImplementationGaldera)galdera.GetBusinessObjectImplementation("order").GetFieldImplementation("orderId")).ReferenceBusinessObjectSetImplementationId = "orders";
        var galderaReloaded = (BusinessAreaImplementationGaldera)new Model(model.SaveSolutionModel()).Implementation.GetBusinessAreaByNameAndImplementation("Sales", BusinessImplementationType.Galdera);
        Assert.Equal("otdslsdll4100", galderaReloaded.Library);
        Assert.Equal("orders", ((FieldImplementationGaldera)galderaReloaded.GetBusinessObjectImplementation("order").GetFieldImplementation("orderId")).ReferenceBusinessObjectSetImplementationId);

        reloaded.SaveSolutionModelInMemoryAndReparse();
        // Only the area part is compared, cut at the first '|' of the original outline.
        Assert.Equal(outline.Substring(0, outline.IndexOf('|')), Outline(reloaded).Substring(0, outline.IndexOf('|')));
        // After the in-memory reparse, two business area implementations named Sales are expected.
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
        IBusinessObjectDefinition shelf = area.AddBusinessObjectDefinition("Shelf");
        shelf.AddFieldDefinition("Bin").ReferenceBusinessObjectDefinition = bin;
        // GetReferences lists each place bin is used, as "Method:<name> - Return:<name>" or
        // "BusinessObject:<name> - Field:<name>".
        Assert.Equal(new[] { "Method:GetBin - Return:Bin", "BusinessObject:Shelf - Field:Bin" }, area.GetReferences(bin));
        // This return is linked by id only; after the reload it must resolve to shelf.
        area.AddMethodDefinition("GetShelf").SetReturnTypeDefinition("Shelf").ReferenceBusinessObjectDefinitionId = shelf.Id;
        // A method without arguments prints with empty parentheses.
        Assert.Equal("(Method)  Ping( )", area.AddMethodDefinition("Ping").ToString());
        IBusinessAreaImplementation added = model.Implementation.AddBusinessAreaImplementation(area, BusinessImplementationType.Demo);

        string demoData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DemoData", "Stock");
        // Removes DemoData/Stock left by an earlier run before GetBin is executed.
        if (Directory.Exists(demoData)) Directory.Delete(demoData, true);
        XmlDocument request = method.CreateRequest();
        XmlDocument response = new XmlDocument();
        // An envelope with an empty Body for Execute to fill.
        response.LoadXml("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body/></soap:Envelope>");
        added.GetMethodImplementationByName("GetBin").Execute(request, response, added, null, null);
        // The String field Location of record 0 is expected to read Location_0 inside Bin, under
        // the first element of the Body.
        Assert.Equal("Location_0", response.DocumentElement.FirstChild.FirstChild["Bin"]["Location"].InnerText);

        // The area, its objects, the method linked by id and the Demo implementation must all come
        // back after a save and load.
        Model reloaded = new Model(model.SaveSolutionModel());
        Assert.Equal(shelf.Id, reloaded.Definition.RuntimeBusinessAreaDefinitions["Stock"].GetMethodDefinitionByName("GetShelf").ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Id);
        IBusinessAreaDefinition stock = reloaded.Definition.RuntimeBusinessAreaDefinitions["Stock"];
        Assert.Equal("Location", stock.GetBusinessObjectDefinition(bin.Id).Fields.Values.Single().Name);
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
        // A unique temp folder, so runs do not share WSDL files.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        new WsdlGenerator("Sales", sales, folder).GetWsdl();

        XmlDocument wsdl = new XmlDocument();
        wsdl.LoadXml(File.ReadAllText(folder + "\\Sales.wsdl"));
        XmlNamespaceManager ns = new XmlNamespaceManager(wsdl.NameTable);
        ns.AddNamespace("w", "http://schemas.xmlsoap.org/wsdl/");
        var operations = wsdl.SelectNodes("//w:portType/w:operation", ns).Cast<XmlNode>().Select(o => o.Attributes["name"].Value);
        // The portType holds exactly one operation per method of Sales.
        Assert.Equal(sales.Methods.Values.Select(m => m.Name).OrderBy(n => n), operations.OrderBy(n => n));

        var ownTypes = wsdl.SelectNodes("//*[local-name()='complexType' or local-name()='simpleType']/@name").Cast<XmlNode>().Select(n => n.Value).ToList();
        // Every typed element must use a built-in XML Schema type when its prefix maps to the XSD
        // namespace, or otherwise a complex or simple type declared in the WSDL itself.
        foreach (XmlElement element in wsdl.SelectNodes("//*[local-name()='element'][@type]"))
        {
            string[] type = element.GetAttribute("type").Split(':');
            if (element.GetNamespaceOfPrefix(type[0]) == XmlSchema.Namespace)
                Assert.True(XmlSchemaType.GetBuiltInSimpleType(new XmlQualifiedName(type[1], XmlSchema.Namespace)) != null, element.GetAttribute("name") + " is typed " + type[1]);
            else
                Assert.Contains(type[1], ownTypes);
        }
        // Remarks in particular must be typed s:string.
        Assert.Equal("s:string", ((XmlElement)wsdl.SelectSingleNode("//*[local-name()='element'][@name='Remarks']")).GetAttribute("type"));

        // CreateRequest yields a SOAP envelope whose Body's first child is the call, in the WSDL's
        // target namespace, with an Order argument holding OrderDate.
        XmlDocument request = sales.GetMethodDefinitionByName("GetOrderSummary").CreateRequest();
        Assert.Equal("Envelope", request.DocumentElement.LocalName);
        XmlNode call = request.DocumentElement.FirstChild.FirstChild;
        Assert.Equal("GetOrderSummary", call.LocalName);
        Assert.Equal(wsdl.DocumentElement.GetAttribute("targetNamespace"), call.NamespaceURI);
        Assert.NotNull(call.SelectSingleNode("*[local-name()='Order']/*[local-name()='OrderDate']"));
    }

    [Fact]
    public void GalderaAreaLoadsPastDefinitionsThatAreNotFound()
    {
        Model model = LoadShippedModel();
        XmlDocument document = new XmlDocument();
        // Every reference prefixed gone names nothing in the model, while sales, order, orderId
        // and summary do.
        document.LoadXml("<BusinessAreaImplementation ImplementationType=\"Galdera\" ReferenceBusinessAreaDefinition=\"sales\" Library=\"otdslsdll4100\">"
            + "<BusinessAreaImplementations><BusinessAreaImplementation ReferenceBusinessAreaDefinition=\"goneArea\"><BusinessObjectImplementations>"
            + "<BusinessObjectImplementation ReferenceBusinessObjectDefinition=\"order\"/></BusinessObjectImplementations></BusinessAreaImplementation></BusinessAreaImplementations>"
            + "<BusinessObjectImplementations><BusinessObjectImplementation ReferenceBusinessObjectDefinition=\"goneObject\"><FieldImplementations>"
            + "<FieldImplementation ReferenceFieldDefinition=\"orderId\" GalderaTagName=\"orno\"/></FieldImplementations></BusinessObjectImplementation></BusinessObjectImplementations>"
            + "<BusinessObjectSetImplementations><BusinessObjectSetImplementation ReferenceBusinessObjectSetDefinition=\"goneSet\"/></BusinessObjectSetImplementations>"
            + "<CompositionImplementations><CompositionImplementation ReferenceCompositionDefinition=\"goneComposition\"/>"
            + "<CompositionImplementation ReferenceCompositionDefinition=\"summary\"><ElementImplementations><ElementImplementation ReferenceElementDefinition=\"goneElement\"/>"
            + "</ElementImplementations></CompositionImplementation></CompositionImplementations></BusinessAreaImplementation>");

        // Loading must not fail on the missing definitions; each affected implementation keeps a
        // null reference instead.
        var area = new BusinessAreaImplementationGaldera(document.DocumentElement, model, null, new Logging());
        Assert.Null(area.BusinessAreas["goneArea"].ReferenceBusinessAreaDefinition);
        Assert.Null(area.GetBusinessObjectImplementation("goneObject").ReferenceBusinessObjectDefinition);
        Assert.Null(area.GetBusinessObjectImplementation("goneObject").GetFieldImplementation("orderId").ReferenceFieldDefinition);
        Assert.Null(area.GetBusinessObjectSetImplementation("goneSet").ReferenceBusinessObjectSetDefinition);
        Assert.Null(area.GetCompositionImplementation("goneComposition").ReferenceCompositionDefinition);
        Assert.Null(area.GetCompositionImplementation("summary").Elements["goneElement"].ReferenceElementDefinition);
    }

    [Fact]
    public void DoubleKeyDictionariesAreEqualOnlyWithTheSamePairs()
    {
        var first = new DoubleKeyDictionary<string, string, int>();
        var swapped = new DoubleKeyDictionary<string, string, int>();
        var longer = new DoubleKeyDictionary<string, string, int>();
        foreach (var dictionary in new[] { first, swapped, longer })
        {
            // swapped holds the same keys as first but with the two values exchanged; longer gets
            // one extra pair below.
            dictionary.Add("a", "x", dictionary == swapped ? 2 : 1);
            dictionary.Add("a", "y", dictionary == swapped ? 1 : 2);
        }
        longer.Add("a", "z", 3);
        Assert.False(first.Equals(swapped));
        // Equality is checked in both directions, so an extra pair on either side breaks it.
        Assert.False(first.Equals(longer));
        Assert.False(longer.Equals(first));
        // The test expects Add on an existing key pair to replace its value, after which swapped
        // holds exactly first's pairs.
        swapped.Add("a", "x", 1);
        swapped.Add("a", "y", 2);
        Assert.True(first.Equals(swapped));
    }
}
