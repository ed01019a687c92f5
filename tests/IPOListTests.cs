/*
 * Drives the IPO list page through Site and checks which IPO codes the grid shows, what the rows
 * display and what the Excel export holds. Every test signs in anew, and the expected lists depend
 * on the rows in the test data and on the current local time, because open, ended and forthcoming
 * are judged against the time of the run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

/// <summary>
/// What the IPO list does for every user: the lists by mode, search, View All, paging, Excel export and row display.
/// Test data: tests/testdata.sql.
/// </summary>
public class IPOListTests
{
    [Fact]
    public void FirstLoadListsTheIPOsOpenNow()
    {
        // The log is read before and after so that the assertion at the end proves the first load
        // appends no error entry.
        string log = Site.ErrorLog();
        Site client = Site.SignIn("CIND", 3, false);
        Assert.Contains("OPEN1", client.Codes);
        Assert.DoesNotContain("ENDED1", client.Codes);
        Assert.Equal(log, Site.ErrorLog());
    }

    [Fact]
    public void ModeButtonsListOpenEndedAndForthcomingIPOs()
    {
        Site client = Site.SignIn("CIND", 3, false);
        // The date boxes are filled but the ended list does not apply them, and the page clears
        // them, as the next assertions show.
        client.Post("btnPastIPO", "x", "txtFromDate", "01/01/2026", "txtToDate", "31/12/2026");
        Assert.Contains("PAST01", client.Codes);
        Assert.DoesNotContain("OPEN1", client.Codes);
        Assert.DoesNotContain("value=\"01/01/2026\"", client.Html);
        client.Click("btnForthComingIPO");
        Assert.Equal(new[] { "FUTURE1" }, client.Codes);
        client.Click("btnCurrIPO");
        // Sorted here so the check does not depend on their start times; INACT1 is missing because
        // the list hides inactive IPOs from non-admins, while the admin list on the next line
        // includes it.
        Assert.Equal(new[] { "CLOSING1", "OFS1", "OPEN1" }, client.Codes.OrderBy(c => c));
        Assert.Contains("INACT1", Site.SignIn("ADMIN1", 1, true).Codes);
    }

    [Fact]
    public void SearchFiltersByCodeNameTypeOfferAndDates()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        // Matches OPEN1 because the search trims the code and compares it case-insensitively.
        admin.Post("btnSearch", "x", "txtIPOCode", " open1 ");
        Assert.Equal(new[] { "OPEN1" }, admin.Codes);
        // The code box is emptied so that only the name filter applies. "o'neil" finds "O'Neil
        // Foods" because SQLite's LIKE ignores ASCII case.
        admin.Post("btnSearch", "x", "txtIPOCode", "", "txtIPOName", "o'neil");
        Assert.Equal(new[] { "OPEN1" }, admin.Codes);
        admin.Post("btnSearch", "x", "txtIPOName", "", "ddlIPOType", "2");
        // Type 2 is Fixed in IPOTypeEnum.
        Assert.Equal(new[] { "CLOSING1" }, admin.Codes);
        admin.Post("btnSearch", "x", "ddlIPOType", "-1", "ddlOfferType", "2");
        // Results come in descending start time, so INACT1, which starts later, comes before
        // ENDED1.
        Assert.Equal(new[] { "INACT1", "ENDED1" }, admin.Codes);
        // Both day-first forms are accepted, with slashes or dashes; the offer-type filter of the
        // previous post still applies. The From date bounds the start date and the To date bounds
        // the end date.
        admin.Post("btnSearch", "x", "txtFromDate", "05/01/2026", "txtToDate", "09-01-2026");
        Assert.Equal(new[] { "ENDED1" }, admin.Codes);
        // With To empty only the From bound remains, which ENDED1, starting before the 6th, fails.
        admin.Post("btnSearch", "x", "txtFromDate", "06/01/2026", "txtToDate", "");
        Assert.Equal(new[] { "INACT1" }, admin.Codes);
    }

    [Fact]
    public void SearchRejectsBadDatesAndLocksTheTypeForOFS()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        var firstList = admin.Codes;
        // From after To is rejected with a message, and the list stays as it was on the first
        // load.
        admin.Post("btnSearch", "x", "txtFromDate", "10/01/2026", "txtToDate", "01/01/2026");
        Assert.Contains("From date cannot be greater than To date", admin.Html);
        Assert.Equal(firstList, admin.Codes);
        // An impossible date gives an empty list rather than keeping the earlier one.
        admin.Post("btnSearch", "x", "txtFromDate", "31/02/2026", "txtToDate", "");
        Assert.Empty(admin.Codes);
        admin.Post("btnSearch", "x", "txtFromDate", "", "ddlOfferType", "3", "ddlIPOType", "1");
        Assert.Empty(admin.Codes);
        // After choosing OFS the type list is disabled and reset to "-1", yet the search just made
        // still used type 1 and found nothing.
        Assert.Matches("<select name=\"ddlIPOType\" disabled=\"disabled\"[^>]*>\\s*<option selected=\"selected\" value=\"-1\">", admin.Html);
        // Searching again with the reset type finds the OFS issue.
        admin.Click("btnSearch");
        Assert.Equal(new[] { "OFS1" }, admin.Codes);
    }

    [Fact]
    public void ViewAllListsEveryKindOfIPO()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        admin.Click("btnViewAll");
        // Admins see all ten IPOs, inactive ones included.
        Assert.Equal(10, admin.Codes.Count);
        // Ordered by start time, latest first, with the code breaking ties.
        Assert.Equal(new[] { "FUTURE1", "CLOSING1", "INACT1", "OFS1", "OPEN1", "ENDTODAY", "PAST01" }, admin.Codes.Take(7));
    }

    [Fact]
    public void PagingShowsTheNextRowsOfTheSameList()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        admin.Click("btnPastIPO");
        Assert.Equal("ENDTODAY", admin.Codes[0]);
        // A grid postback with "Page$2" asks for the second page of the list on show.
        admin.Post("__EVENTTARGET", "grdIPOList", "__EVENTARGUMENT", "Page$2");
        Assert.Equal(new[] { "PAST10", "PAST11", "ENDED1" }, admin.Codes);
        // Pressing the mode button again starts over from the first page.
        admin.Click("btnPastIPO");
        Assert.Equal("ENDTODAY", admin.Codes[0]);
        admin.Post("btnSearch", "x", "txtIPOName", "past issue");
        // After a search, paging moves through the search result and not through the mode list.
        admin.Post("__EVENTTARGET", "grdIPOList", "__EVENTARGUMENT", "Page$2");
        Assert.Equal(new[] { "PAST11" }, admin.Codes);
    }

    [Fact]
    public void ExcelExportHoldsEveryRowWithoutTheLinkColumns()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        admin.Click("btnPastIPO");
        // An image button posts its click coordinates as imgExcel.x and imgExcel.y, and these
        // count as the click.
        HttpResponseMessage export = admin.Post("imgExcel.x", "3", "imgExcel.y", "4");
        Assert.Equal(HttpStatusCode.OK, export.StatusCode);
        // The file name carries the run day as day, English month abbreviation and year.
        Assert.Equal("attachment; filename=IPOList_" + DateTime.Now.ToString("ddMMMyyyy", new CultureInfo("en-GB")) + ".xls",
            export.Content.Headers.GetValues("content-disposition").Single());
        string body = export.Content.ReadAsStringAsync().Result;
        Assert.Contains("PAST09", body);
        // ENDED1 is on grid page 2, so the export holds every row and not only the page on show.
        Assert.Contains("ENDED1", body);
        // Link columns, the Apply column, the web-address column and the pager links are all left
        // out of the export.
        Assert.DoesNotContain("lnk", body);
        Assert.DoesNotContain("Apply", body);
        Assert.DoesNotContain("Web Address", body);
        Assert.DoesNotContain("Page$", body);
    }

    [Fact]
    public void RowsShowTextsDatesAndWebAddresses()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        admin.Click("btnViewAll");
        Assert.Contains("<th scope=\"col\">Start Date/Time</th>", admin.Html);
        string[] open = admin.Row("OPEN1");
        // Cells 5, 8, 12 and 13 show the offer type, issue mode, status and IPO type as text
        // instead of numbers.
        Assert.Equal(new[] { "IPO", "Electronic", "Active", "Book Building" }, new[] { 5, 8, 12, 13 }.Select(i => Site.Text(open[i])));
        // Times are shown as dd-MM-yyyy HH:mm:ss; the test data sets OPEN1 to have started one day
        // before the run and to end two days after it.
        Assert.Matches("^" + DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy") + @" \d\d:\d\d:\d\d$", Site.Text(open[6]));
        Assert.Matches("^" + DateTime.Now.AddDays(2).ToString("dd-MM-yyyy") + @" \d\d:\d\d:\d\d$", Site.Text(open[7]));
        Assert.Contains("href=\"http://www.open1.example\"", open[2]);
        Assert.Contains("href=\"https://future1.example\"", admin.Row("FUTURE1")[2]);
        Assert.Equal(new[] { "FPO", "InActive" }, new[] { 5, 12 }.Select(i => Site.Text(admin.Row("INACT1")[i])));
        // An OFS row shows no IPO type.
        Assert.Equal(new[] { "OFS", "" }, new[] { 5, 13 }.Select(i => Site.Text(admin.Row("OFS1")[i])));
        // Any issue mode other than Electronic is shown as Physical.
        Assert.Equal("Physical", Site.Text(admin.Row("PAST01")[8]));
        Assert.Equal("Fixed", Site.Text(admin.Row("CLOSING1")[13]));
    }
}
