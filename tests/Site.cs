/*
 * Provides the shared xUnit fixture that runs site.sh with PORT and SITE_DIR set, helpers for GET,
 * POST, SOAP calls, log folders and polling, and a Browser that replays Web Forms postbacks. Site
 * looks for four consecutive free ports and derives its folder from the first; Dispose stops the
 * site and deletes that folder and its .run sibling. Browser keeps a cookie container and the last
 * page returned, so each Click builds its form from that page; Open must come first because it
 * sets the URL every postback goes to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Starts the site as the README does (bash site.sh start) on free ports and in a folder of its
/// own, and stops it when the tests are done.
/// </summary>
public sealed class Site : IDisposable
{
    public readonly int Port;
    public readonly string Folder;
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

    public Site()
    {
        // Four ports in a row are checked while only the first becomes Port; if 31234 to 31237 are
        // free, Port is 31234 and the folder ends in dortezo-site-31234.
        Port = FreePorts(4);
        Folder = Path.Combine(Path.GetTempPath(), "dortezo-site-" + Port);
        Run("start");
    }

    public void Dispose()
    {
        Run("stop");
        Directory.Delete(Folder, true);
        Directory.Delete(Folder + ".run", true);
    }

    void Run(string command)
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries to the first folder holding site.sh; trimming the
        // trailing slash makes GetDirectoryName return the parent rather than the same folder.
        while (!File.Exists(Path.Combine(root, "site.sh")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        ProcessStartInfo info = new ProcessStartInfo("bash", "site.sh " + command) { WorkingDirectory = root, UseShellExecute = false };
        info.EnvironmentVariables["PORT"] = Port.ToString();
        info.EnvironmentVariables["SITE_DIR"] = Folder;
        using (Process process = Process.Start(info))
        {
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, "site.sh " + command + " failed");
        }
    }

    static int FreePorts(int count)
    {
        // Starts at a random port from 20000 to 39999 and steps by count so tried blocks never
        // overlap: start 25000 with count 4 tries 25000 to 25003, then 25004 to 25007.
        for (int port = 20000 + new Random().Next(20000); ; port += count)
        {
            if (Enumerable.Range(port, count).All(IsFree))
                return port;
        }
    }

    static bool IsFree(int port)
    {
        try
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            // Start throws SocketException when the port is in use; stopping right away releases
            // it for the site.
            listener.Start();
            listener.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public string Get(string path)
    {
        using (WebClient client = new WebClient())
            return client.DownloadString(Url + path);
    }

    /// <summary>The folders that logging left under Logging/kind/area for calls of a method.</summary>
    public string[] LogFolders(string kind, string area, string method)
    {
        string folder = Path.Combine(Folder, "Logging", kind, area);
        // Folders are named after the method plus an underscore and a suffix; a missing area
        // folder gives an empty array rather than an exception.
        return Directory.Exists(folder) ? Directory.GetDirectories(folder, method + "_*") : new string[0];
    }

    /// <summary>Waits up to ten seconds for what the site does after it has answered.</summary>
    public static bool WaitFor(Func<bool> condition)
    {
        // Up to 100 checks 100 ms apart, then one last check whose result is returned.
        for (int i = 0; i < 100 && !condition(); i++)
            System.Threading.Thread.Sleep(100);
        return condition();
    }

    /// <summary>Calls a method of an area over SOAP and returns the reply.</summary>
    public string Call(string area, string method, string arguments)
    {
        return Post(area + ".ashx", "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method
            + " xmlns=\"http://portals.soap.example/\">" + arguments + "</" + method + "></soap:Body></soap:Envelope>");
    }

    public string Post(string path, string body)
    {
        using (WebClient client = new WebClient())
        {
            // The body goes out as UTF-8, matching the declared charset.
            client.Encoding = Encoding.UTF8;
            client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
            return client.UploadString(Url + path, body);
        }
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site>
{
}

/// <summary>
/// Posts a Web Forms page back the way a browser does: every hidden field, text area and
/// select goes with the button that is clicked.
/// </summary>
public sealed class Browser
{
    readonly CookieContainer cookies = new CookieContainer();
    string url;
    public string Page;

    public string Open(string address)
    {
        url = address;
        return Page = Send(address, null);
    }

    public string Click(string button, params string[] nameValues)
    {
        // The clicked button is posted with a dummy value x after the given pairs, which alternate
        // name and value.
        return Submit(nameValues.Concat(new[] { button, "x" }).ToArray());
    }

    /// <summary>Posts the page back with these fields set, as a button or a postback link does.</summary>
    public string Submit(params string[] nameValues)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // Matches hidden inputs only when written in name, id, value order; values are
        // HTML-decoded here and URL-escaped again when sent.
        foreach (Match m in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        // Skips the one optional line break after the opening tag, which HTML drops from a text
        // area's value.
        foreach (Match m in Regex.Matches(Page, "<textarea[^>]* name=\"([^\"]+)\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        foreach (Match m in Regex.Matches(Page, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // A select posts its selected option, or else its first option; a select with no
            // options is left out of the form.
            Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
            if (option.Success) form[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        // Given pairs are applied last, so they override what was read from the page.
        for (int i = 0; i < nameValues.Length; i += 2)
            form[nameValues[i]] = nameValues[i + 1];
        return Page = Send(url, string.Join("&", form.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))));
    }

    public string Field(string name)
    {
        // Yields an empty string when the page has no such text area.
        return WebUtility.HtmlDecode(Regex.Match(Page, "<textarea[^>]* name=\"" + name + "\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value);
    }

    public string[] Options(string name)
    {
        string select = Regex.Match(Page, "<select name=\"" + name + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
        // Option values in page order, HTML-decoded; a missing select gives an empty array.
        return Regex.Matches(select, "<option[^>]* value=\"([^\"]*)\"").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
    }

    string Send(string address, string form)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
        // The shared container carries the session cookie from one request to the next.
        request.CookieContainer = cookies;
        // A null form means a plain GET.
        if (form != null)
        {
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] bytes = Encoding.UTF8.GetBytes(form);
            using (Stream stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
        }
        using (WebResponse response = request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            return reader.ReadToEnd();
    }
}
