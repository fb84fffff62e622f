/*
 * Drives ErrorDashBoard.aspx end to end. It clears logging, makes one Sales call that shows up in
 * the functional grid and two that show up in the communication grid about a second apart. It then
 * checks the default row order, the order after sorting by TimeStamp, that a request link serves
 * the logged SOAP input, and that selecting a row resubmits a communication error but not a
 * functional one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[Collection("site")]
public class DashboardTests
{
    /// <summary>
    /// Postback name of the communication grid, sent as __EVENTTARGET to sort or select.
    /// </summary>
    const string Grid = "ctl00$ContentPlaceHolder1$DgCommunication";
    readonly Site site;

    public DashboardTests(Site site)
    {
        this.site = site;
    }

    /// <summary>Method and request link of each row of a grid, in the order shown.</summary>
    static string[][] Rows(string page, string grid)
    {
        // Takes the HTML of the grid's table by its client id. Only rows whose first cell is Sales
        // are matched, pairing the method cell with the next _HlRequest_ link.
        string table = Regex.Match(page, "id=\"ctl00_ContentPlaceHolder1_" + grid + "\"(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
        return Regex.Matches(table, "<td>Sales</td><td>([^<]*)</td>.*?_HlRequest_\\d+\" href=\"([^\"]*)\"", RegexOptions.Singleline)
            .Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToArray();
    }

    string[] Logged(string method)
    {
        return site.LogFolders("Communication", "Sales", method);
    }

    [Fact]
    public void DashboardListsSortsOpensAndResubmitsLoggedErrors()
    {
        site.Get("default.aspx?CLEANUPLOGGING");
        site.Call("Sales", "GetOrder", "");
        site.Call("Sales", "GetNothing", "");
        Site.WaitFor(() => Logged("GetNothing").Length == 1);
        // Waits over a second so the two communication errors get different timestamps, which both
        // order assertions depend on.
        Thread.Sleep(1100);
        site.Call("Sales", "GetNowhere", "");
        Site.WaitFor(() => Logged("GetNowhere").Length == 1);

        Browser browser = new Browser();
        browser.Open(site.Url + "ErrorDashBoard.aspx");
        Assert.Equal(new[] { "GetOrder" }, Rows(browser.Page, "DgFunctional").Select(r => r[0]));
        // Before sorting, the later error comes first.
        Assert.Equal(new[] { "GetNowhere", "GetNothing" }, Rows(browser.Page, "DgCommunication").Select(r => r[0]));

        browser.Submit("__EVENTTARGET", Grid, "__EVENTARGUMENT", "Sort$TimeStamp");
        string[][] rows = Rows(browser.Page, "DgCommunication");
        Assert.Equal(new[] { "GetNothing", "GetNowhere" }, rows.Select(r => r[0]));
        Assert.Contains("<GetNothing xmlns=\"http://portals.soap.example/\"", site.Get(rows[0][1].Substring(site.Url.Length)));

        browser.Submit("__EVENTTARGET", Grid, "__EVENTARGUMENT", "Select$0");
        // After Select$0, the resubmitted error's link is gone from the grid while the other error
        // remains.
        Assert.DoesNotContain(rows[0][1], browser.Page);
        Assert.Contains(rows[1][1], browser.Page);
        string folder = Path.Combine(site.Folder, rows[0][1].Substring(site.Url.Length)).Replace("/SoapInput.xml", "");
        Assert.True(File.Exists(Path.Combine(folder, "resubmitted")));
        // The resubmission calls GetNothing again and fails again, so a second log folder appears.
        Site.WaitFor(() => Logged("GetNothing").Length == 2);
        Assert.Equal(2, Logged("GetNothing").Length);

        string functional = Rows(browser.Page, "DgFunctional")[0][1];
        browser.Submit("__EVENTTARGET", "ctl00$ContentPlaceHolder1$DgFunctional", "__EVENTARGUMENT", "Select$0");
        Assert.Contains(functional, browser.Page);
        // A functional error is not resubmitted, so no resubmitted marker exists beside its
        // SoapInput.xml.
        Assert.False(File.Exists(Path.Combine(site.Folder, functional.Substring(site.Url.Length)).Replace("SoapInput.xml", "resubmitted")));
    }
}
