// Stand-in for the ERP's PCM server, which can't be had here. It serves the Galdera functions of
// the model the way MethodImplementationGaldera calls them: one XML request per connection, ended
// by \r\n, answered by one XML reply ended by \n. It keeps the records that calls send, per company,
// library and container tag, and answers reads from them; a function it cannot serve gets <fatalerror>.
// Usage: PcmServer <address> <port> <Model.xml>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

static class PcmServer
{
    /// <summary>
    /// What a function returns, read off the model: set, object, primitive, none or composition;
    /// the tables it reads (all of its library's when null).
    /// </summary>
    class Function
    {
        public string Kind;
        public string Tag;
        public string Library;
        public string[] Tables;
    }

    static readonly Dictionary<string, Function> functions = new Dictionary<string, Function>();
    static readonly Dictionary<string, List<XElement>> tables = new Dictionary<string, List<XElement>>();
    static readonly Dictionary<string, int> lastIds = new Dictionary<string, int>();

    static void Main(string[] args)
    {
        ReadFunctions(XDocument.Load(args[2]));
        TcpListener listener = new TcpListener(IPAddress.Parse(args[0]), int.Parse(args[1]));
        listener.Start();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    /// <summary>
    /// Each method of a Galdera area is called as Library.Insert(5, ".") + "." + MethodName; its
    /// return definition says what the reply holds, and the implementation gives the tag.
    /// </summary>
    static void ReadFunctions(XDocument model)
    {
        foreach (XElement area in model.Descendants("BusinessAreaImplementation").Where(a => (string)a.Attribute("ImplementationType") == "Galdera"))
        {
            XElement definition = model.Descendants("BusinessAreaDefinition").Single(d => (string)d.Attribute("Id") == (string)area.Attribute("ReferenceBusinessAreaDefinition"));
            foreach (XElement method in area.Elements("MethodImplementations").Elements())
            {
                XElement returns = definition.Descendants("MethodDefinition")
                    .Single(m => (string)m.Attribute("Id") == (string)method.Attribute("ReferenceMethodDefinition")).Element("ReturnDefinition");
                Function function = new Function { Kind = "none", Library = (string)area.Attribute("Library") };
                if (returns != null && !string.IsNullOrEmpty((string)returns.Attribute("PrimitiveType")))
                    function.Kind = "primitive";
                else if (returns != null && returns.Attribute("ReferenceBusinessObjectDefinition") != null)
                {
                    // One object is read from the sets that hold it, where updates store their records.
                    string objectId = (string)returns.Attribute("ReferenceBusinessObjectDefinition");
                    function.Kind = "object";
                    function.Tag = Tag(area, "BusinessObject", objectId);
                    function.Tables = definition.Descendants("BusinessObjectSetDefinition").Where(s => (string)s.Attribute("ReferenceBusinessObjectDefinition") == objectId)
                        .Select(s => Tag(area, "BusinessObjectSet", (string)s.Attribute("Id"))).Concat(new[] { function.Tag }).ToArray();
                }
                else if (returns != null && returns.Attribute("ReferenceBusinessObjectSetDefinition") != null)
                {
                    function.Kind = "set";
                    function.Tag = Tag(area, "BusinessObjectSet", (string)returns.Attribute("ReferenceBusinessObjectSetDefinition"));
                    function.Tables = new[] { function.Tag };
                }
                else if (returns != null)
                    function.Kind = "composition";
                functions[function.Library.Insert(5, ".") + "." + (string)method.Attribute("MethodName")] = function;
            }
        }
    }

    static string Tag(XElement area, string kind, string definitionId)
    {
        return (string)area.Descendants(kind + "Implementation")
            .Single(i => (string)i.Attribute("Reference" + kind + "Definition") == definitionId).Attribute("GalderaTagName");
    }

    /// <summary>
    /// Reads until the bytes end in \r\n and parse as XML, answers, and closes. Any failure is
    /// answered as a fatal error.
    /// </summary>
    static void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            MemoryStream received = new MemoryStream();
            byte[] buffer = new byte[8192];
            XDocument request = null;
            while (request == null)
            {
                int count = stream.Read(buffer, 0, buffer.Length);
                if (count == 0)
                    return;
                received.Write(buffer, 0, count);
                string text = Encoding.UTF8.GetString(received.ToArray());
                if (text.EndsWith("\r\n"))
                {
                    try { request = XDocument.Parse(text); }
                    catch (XmlException) { }
                }
            }

            string reply;
            try
            {
                reply = Answer(request);
            }
            catch (Exception e)
            {
                reply = new XElement("pcm", new XElement("fatalerror", e.Message)).ToString(SaveOptions.DisableFormatting);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Replace("\r", "&#13;").Replace("\n", "&#10;") + "\n");
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// A call that sends records (an argument with a state, or a set of rec) writes them; a call
    /// with primitive arguments only reads the stored records whose fields equal them.
    /// </summary>
    static string Answer(XDocument request)
    {
        XElement call = request.Root.Element("requests").Element("baanfunction");
        string name = (string)call.Element("function");
        Function function;
        if (!functions.TryGetValue(name, out function) || function.Kind == "composition")
            throw new InvalidOperationException("Function " + name + " cannot be served");
        string owner = ((string)request.Root.Element("header").Element("baancompany") ?? "") + "/" + function.Library;
        XElement[] arguments = call.Element("arguments").Elements().ToArray();

        XElement messages = null;
        XElement result = new XElement("result");
        lock (tables)
        {
            if (arguments.Any(a => a.Attribute("state") != null || (a.HasElements && a.Elements().All(e => e.Name == "rec"))))
            {
                foreach (XElement argument in arguments.Where(a => a.Attribute("state") != null))
                    result.Add(Apply(owner, argument.Name.LocalName, argument));
                foreach (XElement set in arguments.Where(a => a.Attribute("state") == null && a.HasElements && a.Elements().All(e => e.Name == "rec")))
                    result.Add(new XElement(set.Name, set.Elements().Select(r => Apply(owner, set.Name.LocalName, r))));
            }
            else
            {
                IEnumerable<XElement> stored = function.Tables != null ? function.Tables.SelectMany(t => Table(owner, t))
                    : tables.Where(t => t.Key.StartsWith(owner + "/")).SelectMany(t => t.Value);
                List<XElement> found = stored.Where(r => arguments.All(a => r.Element(a.Name) == null || r.Element(a.Name).Value == a.Value)).ToList();
                if (function.Kind == "set")
                    result.Add(new XElement(function.Tag, found));
                else if (function.Kind == "object" && found.Count > 0)
                    result.Add(new XElement(function.Tag, found[0].Attributes(), found[0].Elements()));
                else if (function.Kind == "object")
                    messages = Messages("No " + function.Tag + " found");
                else if (function.Kind == "primitive")
                    result.Add(found.Count);
            }
        }
        return new XElement("pcm", new XElement("requests", new XElement("baanfunction", new XElement("arguments", messages, result))))
            .ToString(SaveOptions.DisableFormatting);
    }

    /// <summary>
    /// Insert stores the record under a new id, Change replaces the fields of the record with its
    /// id, Delete removes it. The reply holds the stored record, InSync; a deleted one is left out.
    /// </summary>
    static XElement Apply(string owner, string tag, XElement record)
    {
        List<XElement> table = Table(owner, tag);
        string id = (string)record.Attribute("id");
        XElement[] fields = record.Elements().Where(e => e.Name != "origRec").ToArray();
        XElement stored = table.FirstOrDefault(r => (string)r.Attribute("id") == id);
        switch ((string)record.Attribute("state"))
        {
            case "Insert":
                string key = owner + "/" + tag;
                lastIds[key] = lastIds.TryGetValue(key, out int last) ? last + 1 : 1;
                stored = new XElement("rec", new XAttribute("id", lastIds[key]), new XAttribute("state", "InSync"), fields);
                table.Add(stored);
                break;
            case "Change":
                if (stored == null)
                    return new XElement(record.Name, record.Attributes(), fields, Messages("Record " + id + " of " + tag + " not found"));
                foreach (XElement field in fields)
                {
                    if (stored.Element(field.Name) != null)
                        stored.Element(field.Name).ReplaceWith(field);
                    else
                        stored.Add(field);
                }
                break;
            case "Delete":
                table.Remove(stored);
                return null;
            default:
                if (stored == null)
                    return new XElement(record.Name, record.Attributes(), fields);
                break;
        }
        return new XElement(record.Name, stored.Attributes(), stored.Elements());
    }

    static List<XElement> Table(string owner, string tag)
    {
        List<XElement> table;
        if (!tables.TryGetValue(owner + "/" + tag, out table))
            tables[owner + "/" + tag] = table = new List<XElement>();
        return table;
    }

    static XElement Messages(string text)
    {
        return new XElement("messages", new XElement("message", new XAttribute("type", "Error"), new XAttribute("code", "1"), text));
    }
}
