/*
 * Drives the IPO list page over HTTP the way a browser would. SignIn calls the sign-in page,
 * expects a 302 redirect to the list page, then loads that page into Html. Post rebuilds the form
 * from Html, applies the caller's changes and posts it; an HTML reply replaces Html, so each call
 * builds on the previous page. Rows, Codes and Row read the grid out of Html, and ErrorLog reads
 * the site's log file from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A user of the running site (run.sh test): signs in through the stand-in, then posts the IPO list back
/// with the page's own fields, as a browser does.
/// </summary>
public sealed class Site
{
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
    private const string PageUrl = "/src/frmIPOList.aspx";
    /// <summary>
    /// Redirects are not followed, so SignIn can check the 302 and its Location itself; the
    /// handler's default cookie container carries the session into later requests.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(BaseUrl) };

    public string Html { get; private set; }

    public static Site SignIn(string userId, int groupId, bool admin)
    {
        Site site = new Site();
        HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Get, "/stubs/SignIn.aspx?UserId=" + userId + "&GroupId=" + groupId + "&Admin=" + (admin ? 1 : 0)));
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        Assert.EndsWith(PageUrl, response.Headers.Location.OriginalString);
        site.Html = site.Read(site.Send(new HttpRequestMessage(HttpMethod.Get, PageUrl)));
        return site;
    }

    /// <summary>
    /// Posts the page back with its current fields, changed by the given ones; a page that comes back
    /// becomes Html.
    /// </summary>
    public HttpResponseMessage Post(params string[] nameValues)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        // Only enabled hidden and text inputs are collected, as a browser would post them; an
        // input with no value attribute is sent as "".
        foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
        {
            string type = Attribute(input.Value, "type");
            if ((type == "hidden" || type == "text") && Attribute(input.Value, "disabled") == null)
            {
                fields[Attribute(input.Value, "name")] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
            }
        }
        foreach (Match select in Regex.Matches(Html, "(?s)<select[^>]*>.*?</select>"))
        {
            // The pattern only matches selected="selected" written before value; otherwise the
            // first option is sent, which is what a browser posts when nothing is selected.
            Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (Attribute(select.Value, "disabled") == null)
            {
                fields[Attribute(select.Value, "name")] = option.Success ? option.Groups[1].Value : Regex.Match(select.Value, "<option value=\"([^\"]*)\"").Groups[1].Value;
            }
        }
        // Overrides are applied last so they replace page values; the arguments are name, value
        // pairs, e.g. ("txtName", "abc").
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            fields[nameValues[i]] = nameValues[i + 1];
        }
        HttpResponseMessage response = Send(new HttpRequestMessage(HttpMethod.Post, PageUrl) { Content = new FormUrlEncodedContent(fields) });
        // Redirects and non-HTML replies leave Html unchanged, so the next post is still built
        // from the last page.
        if (response.StatusCode == HttpStatusCode.OK && response.Content.Headers.ContentType.MediaType == "text/html")
        {
            Html = Read(response);
        }
        return response;
    }

    public HttpResponseMessage Click(string button)
    {
        // Web Forms raises a button's click when the button's name is among the posted fields, so
        // any value works.
        return Post(button, "x");
    }

    /// <summary>
    /// Clicks a link of the grid row whose IPO code is code: lnkApply, lnkEdit or lnkView.
    /// </summary>
    public HttpResponseMessage ClickLink(string code, string link)
    {
        // The Apply link is in cell 0, Edit in cell 1 and View in cell 4. The postback target is
        // read from the link's encoded __doPostBack call.
        Match target = Regex.Match(Row(code)[link == "lnkApply" ? 0 : link == "lnkEdit" ? 1 : 4], "__doPostBack\\(&#39;([^&]*" + link + ")&#39;");
        Assert.True(target.Success, link + " of " + code + " is not a link");
        return Post("__EVENTTARGET", target.Groups[1].Value, "__EVENTARGUMENT", "");
    }

    /// <summary>
    /// The grid's data rows, each as the HTML of its 15 cells, td tags included.
    /// </summary>
    public List<string[]> Rows
    {
        get
        {
            // If the grid id is missing, IndexOf returns -1 and the whole page is searched.
            // Keeping only rows with 15 td cells drops header rows, which use th cells.
            string grid = Html.Substring(Math.Max(0, Html.IndexOf("id=\"grdIPOList\"")));
            return Regex.Matches(grid, "(?s)<tr[^>]*>(.*?)</tr>")
                .Select(row => Regex.Matches(row.Groups[1].Value, "(?s)<td[^>]*>.*?</td>").Select(cell => cell.Value).ToArray())
                .Where(cells => cells.Length == 15).ToList();
        }
    }

    public List<string> Codes
    {
        // Cell 2 holds the IPO code.
        get { return Rows.Select(cells => Text(cells[2])).ToList(); }
    }

    public string[] Row(string code)
    {
        // Single throws unless exactly one row has this code.
        return Rows.Single(cells => Text(cells[2]) == code);
    }

    public static string Text(string html)
    {
        return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", "")).Trim();
    }

    /// <summary>
    /// What the site has written to its error log so far.
    /// </summary>
    public static string ErrorLog()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "web.config")))
        {
            // BaseDirectory ends with a separator, and the trim makes GetDirectoryName go up one
            // level instead of just stripping that separator.
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        string path = Path.Combine(dir, "App_Data", "ErrorLog.txt");
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    private static string Attribute(string tag, string name)
    {
        // Only the opening tag is searched, so attributes of inner options are not read. The
        // leading \s keeps "name" from matching inside a longer attribute name.
        Match m = Regex.Match(tag.Substring(0, tag.IndexOf('>') + 1), "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    private HttpResponseMessage Send(HttpRequestMessage request)
    {
        return client.Send(request);
    }

    private string Read(HttpResponseMessage response)
    {
        // A non-200 reply fails the test here rather than returning an error page as Html.
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return response.Content.ReadAsStringAsync().Result;
    }
}
