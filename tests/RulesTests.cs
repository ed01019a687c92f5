/*
 * Checks who may do what on the IPO list: which links and buttons each user gets, where they
 * redirect, and which errors are logged. Admins are limited by their group's rows in GroupRights.
 * Clients are limited by the client types allowed for each IPO and, for OFS, by a registered UCC
 * code. The expected results depend on the test data and on the current local time.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

/// <summary>
/// Who may do what on the IPO list: admins by their group's rights, clients by their type and UCC details.
/// Users and rights: tests/testdata.sql.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// An Apply cell counts only when it posts back and its text is exactly "Apply"; a disabled
    /// Apply keeps the text but no postback.
    /// </summary>
    private static bool HasApply(string[] row)
    {
        return row[0].Contains("__doPostBack") && Site.Text(row[0]) == "Apply";
    }

    [Fact]
    public void ClientsSeeNamesAsTextAndAdminsWhatTheirRightsAllow()
    {
        Site client = Site.SignIn("CIND", 3, false);
        // Clients get the Add button hidden, an admin with rights gets it shown, and a group with
        // no rights gets no button at all.
        Assert.Contains("id=\"btnAdd\" style=\"display:none\"", client.Html);
        string[] open = client.Row("OPEN1");
        Assert.Contains("display:none", open[1]);
        Assert.Contains("display:none", open[4]);
        // For clients the IPO name is plain text in cell 3, while the admin row hides that cell
        // and gives cell 4 a postback link.
        Assert.Equal("O'Neil Foods", Site.Text(open[3]));

        Site admin = Site.SignIn("ADMIN1", 1, true);
        Assert.Contains("id=\"btnAdd\" />", admin.Html);
        open = admin.Row("OPEN1");
        Assert.True(HasApply(open));
        Assert.Contains("lnkEdit", open[1]);
        Assert.Contains("display:none", open[3]);
        Assert.Contains("__doPostBack", open[4]);
        // The inactive row gets no postback in cell 4 even for an admin.
        Assert.DoesNotContain("__doPostBack", admin.Row("INACT1")[4]);

        Site noRights = Site.SignIn("ADMIN2", 2, true);
        Assert.DoesNotContain("btnAdd", noRights.Html);
        Assert.DoesNotContain("lnkEdit", noRights.Html);
        Assert.DoesNotContain("lnkApply", noRights.Html);
    }

    [Fact]
    public void ClientsApplyOnlyOnOpenActiveIPOsOfTheirType()
    {
        Site client = Site.SignIn("CIND", 3, false);
        client.Click("btnViewAll");
        Assert.True(HasApply(client.Row("OPEN1")));
        Assert.False(HasApply(client.Row("INACT1")));
        Assert.False(HasApply(client.Row("FUTURE1")));
        // INACT1 is inactive, FUTURE1 has not started and ENDTODAY has already ended.
        Assert.False(HasApply(client.Row("ENDTODAY")));
        // CLOSING1 ends in 20 minutes: the group's configurable time moves its end 30 minutes earlier.
        Assert.False(HasApply(client.Row("CLOSING1")));
        Site admin = Site.SignIn("ADMIN1", 1, true);
        Assert.True(HasApply(admin.Row("CLOSING1")));
        Assert.Equal(DateTime.ParseExact(Site.Text(admin.Row("CLOSING1")[7]), "dd-MM-yyyy HH:mm:ss", null).AddMinutes(-30),
            DateTime.ParseExact(Site.Text(client.Row("CLOSING1")[7]), "dd-MM-yyyy HH:mm:ss", null));

        Site otherType = Site.SignIn("CHU", 3, false);
        // CHU is of another client type: OPEN1 does not allow that type, OFS1 does.
        Assert.False(HasApply(otherType.Row("OPEN1")));
        Assert.True(HasApply(otherType.Row("OFS1")));
    }

    [Fact]
    public void AdminsApplyAfterTheEndTimeOnlyWithPostApplicationRight()
    {
        Site noPostApplication = Site.SignIn("ADMIN4", 4, true);
        Site admin = Site.SignIn("ADMIN1", 1, true);
        admin.Click("btnPastIPO");
        // An admin whose group has the right can still apply on an IPO that ended earlier today,
        // but not on one that ended on an earlier day.
        Assert.True(HasApply(admin.Row("ENDTODAY")));
        Assert.False(HasApply(admin.Row("PAST01")));

        // Signed in before ADMIN1, ADMIN4 still lists by its own group's rights.
        noPostApplication.Click("btnPastIPO");
        string[] endToday = noPostApplication.Row("ENDTODAY");
        Assert.Equal("Apply", Site.Text(endToday[0]));
        // Without the right, the Apply text remains but no postback is attached.
        Assert.DoesNotContain("__doPostBack", endToday[0]);
    }

    [Fact]
    public void RowLinksAndAddRedirectToTheIssuePages()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        Assert.EndsWith("/Admin/IPO/frmIssueMaster.aspx?Mode=V&IPOCode=OPEN1&OfferType=1", Location(admin.ClickLink("OPEN1", "lnkView")));
        Assert.EndsWith("/Admin/IPO/frmIssueMaster.aspx?Mode=E&IPOCode=OPEN1&OfferType=1", Location(admin.ClickLink("OPEN1", "lnkEdit")));
        // Apply passes the IPO's code and offer type, with BidMode=1 and Revision=N.
        Assert.EndsWith("/src/frmBidTransactionNew.aspx?IPOCode=OPEN1&BidMode=1&OfferType=1&Revision=N", Location(admin.ClickLink("OPEN1", "lnkApply")));
        Assert.EndsWith("/Admin/IPO/frmIssueMaster.aspx", Location(admin.Click("btnAdd")));
    }

    [Fact]
    public void OFSApplyNeedsTheClientsUCCDetails()
    {
        Site noUCC = Site.SignIn("CHU", 3, false);
        // A client with no UCC code stays on the page (200) and sees a message instead of being
        // redirected.
        Assert.Equal(HttpStatusCode.OK, noUCC.ClickLink("OFS1", "lnkApply").StatusCode);
        Assert.Contains("Your UCC details are not registered", noUCC.Html);

        Site withUCC = Site.SignIn("CIND", 3, false);
        Assert.EndsWith("/src/frmBidTransactionNew.aspx?IPOCode=OFS1&BidMode=1&OfferType=3&Revision=N", Location(withUCC.ClickLink("OFS1", "lnkApply")));
    }

    [Fact]
    public void HandlerErrorsGoToTheErrorLogWithTheirStackTrace()
    {
        Site admin = Site.SignIn("ADMIN1", 1, true);
        // Only the text added after this point is checked, so earlier entries cannot match.
        int logged = Site.ErrorLog().Length;
        admin.Post("btnSearch", "x", "txtFromDate", "31/02/2026", "txtToDate", "01/03/2026");
        string entry = Site.ErrorLog().Substring(logged);
        Assert.Contains("frmIPOList.aspx cvDateValidator_ServerValidate: System.FormatException", entry);
        // The trace is present because ErrorLog adds it only when EXCEPTION_STACKTRACE_STATUS is
        // "ON".
        Assert.Contains("at Admin_IPO_frmIPOList.cvDateValidator_ServerValidate", entry);
    }

    private static string Location(HttpResponseMessage response)
    {
        // Every redirect checked must be a 302, and the Location header is returned as sent.
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        return response.Headers.Location.OriginalString;
    }
}
