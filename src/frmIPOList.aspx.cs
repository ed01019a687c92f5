/*
 * Lists IPO issues in a GridView and lets the user filter, page, export to Excel and open an issue
 * for viewing, editing or applying. The first request fills the dropdowns and loads the current
 * list; the Current, Past, Forthcoming and Search buttons store a mode letter (C, P, F or A) in
 * ViewState, and paging and export read that letter back to re-run the same query. Every bound row
 * passes through grdIPOList_RowDataBound, which turns coded cells into text, shifts end times for
 * non-admins by the offset SetIPOConfigurableTime stored, and decides whether the Apply link is
 * live. RowCommand turns a clicked row index into DataKeys values and redirects, while
 * GenericConfigManager.IsAdminUser switches column visibility and Apply rules throughout.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;


using FT;
using FTWebControl;
using FT.GenericBL;
using FT.IPOBL;

#pragma warning disable IDE1006 // Naming Styles

public partial class Admin_IPO_frmIPOList : BasePage, IRequiresSessionState
#pragma warning restore IDE1006 // Naming Styles
{
    /// <summary>
    /// Grid column positions used to show, hide and search cells: Edit is column 1 and View column
    /// 2. iApplyIdx has no initializer, so it is 0 and refers to the first column.
    /// </summary>
    public int iViewIdx = 2;
    public int iEditIdx = 1;
    public int iApplyIdx;
    public int iIPOId = -1;

    /// <summary>
    /// These match the literal command names that grdIPOList_RowCommand tests. Changing one here
    /// without changing the literal there stops that command's redirect.
    /// </summary>
    public string strApplyCol = "Apply";
    public string strEditCol = "Edit";
    public string strViewCol = "View";
    public string strIPONameCol = "IPO Name";
    /// <summary>
    /// These are kept in ViewState, so each user's page keeps the values that SetIPOConfigurableTime
    /// or SetACLRestrictions set on its first load; they are 0 until then.
    /// </summary>
    private int intHours { get { return Convert.ToInt32(ViewState["intHours"]); } set { ViewState["intHours"] = value; } }
    /// <summary>
    /// Both parts carry the same sign. For example, a configured 01:30 with flag "-" stores
    /// intHours -1 and intMinutes -30.
    /// </summary>
    private int intMinutes { get { return Convert.ToInt32(ViewState["intMinutes"]); } set { ViewState["intMinutes"] = value; } }
    /// <summary>
    /// This is set only on the admin path in SetACLRestrictions. Until then it is false.
    /// </summary>
    private bool isAllowedPostApplication { get { return Convert.ToBoolean(ViewState["isAllowedPostApplication"]); } set { ViewState["isAllowedPostApplication"] = value; } }


    #region PAGE EVENTS
    /// <summary>
    /// All loading happens on the first request only. Postbacks rely on ViewState for the grid
    /// rows, the mode letter and the time offsets.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any exception is logged and swallowed, so the page still renders with whatever was bound
        // before the failure.
        try
        {

            if (Page.IsPostBack == false)
            {
                BindOffers();
                BindIPOType();

                imgExcel.ImageUrl = IMAGESFolder + "excel.gif";

                this.ddlOfferType.Focus();
                // The mode is stored before loading so that later paging and export re-run this
                // same current-issues query.
                this.ViewState.Add("Mode", "C");
                this.GetPastPrFutureIPO("C");


                //----------------------------Code for Admin Login Access--------//
                if (!(GenericConfigManager.IsAdminUser))
                {

                    // The button is hidden by inline style rather than Visible, so it is still
                    // rendered in the markup.
                    this.btnAdd.Attributes.Add("Style", "display:none");

                    // To receive configurable time
                    SetIPOConfigurableTime();

                }
                else
                {
                    // Admins get column and button rights from the ACL checks instead of the time
                    // offset, so intHours and intMinutes stay 0 for them.
                    SetACLRestrictions();

                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region FUNCTIONS
    /// <summary>
    /// Appends OFS to whatever items the offer-type list already holds, but only when the setting
    /// is exactly "ON". The comparison is case-sensitive.
    /// </summary>
    private void BindOffers()
    {

        try
        {
            if (IPOConfigManager.OFS_ALLOWED == "ON")
            {
                this.ddlOfferType.Items.Add(new ListItem("OFS", ((int)IPOOfferTypeEnum.OFS).ToString()));
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx.cs", "BindOffers", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }
    /// <summary>
    /// Three ACL rights switch the Add button, the Edit column and the Apply column. The
    /// post-application right is kept in ViewState for grdIPOList_RowDataBound to read.
    /// </summary>
    private void SetACLRestrictions()
    {
        bool isAccessCreateIPOAllowed = ACLManager.IsACLAllowed(ACLManager.ListACL.CreateIPO);
        bool isAccessApplyIPOAllowed = ACLManager.IsACLAllowed(ACLManager.ListACL.IPOApplication);
        bool isAccessEditIPOAllowed = ACLManager.IsACLAllowed(ACLManager.ListACL.EditIPODetails);
        isAllowedPostApplication = ACLManager.IsACLAllowed(ACLManager.ListACL.PostApplicationFormEntry);
        btnAdd.Visible = isAccessCreateIPOAllowed;
        this.grdIPOList.Columns[this.iEditIdx].Visible = isAccessEditIPOAllowed;
        // Because iApplyIdx is 0, this switches the grid's first column.
        this.grdIPOList.Columns[this.iApplyIdx].Visible = isAccessApplyIPOAllowed;
    }

	/// <summary>
	/// To bind IPO Type 
	/// </summary>	
	protected void BindIPOType()
    {
        try
        {
            // "-1" is the no-selection value, and btnViewAll_Click passes the same "-1" as its
            // type argument.
            this.ddlIPOType.Items.Add(new ListItem("Select", "-1"));
            this.ddlIPOType.Items.Add(new ListItem("BookBuilding", ((int)IPOTypeEnum.BookBuilding).ToString()));
            this.ddlIPOType.Items.Add(new ListItem("Fixed", ((int)IPOTypeEnum.Fixed).ToString()));

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "BindIPOType", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

    }

    protected void btnCurrIPO_Click(object sender, EventArgs e)
    {
        try
        {
			//Resetting date values on click of current IPO button
			this.txtFromDate.Text = ""; 
			this.txtToDate.Text = "";
            this.ViewState["Mode"] = "C";
            // The page index is reset before binding, so a page number from the previous list is
            // not applied to the new one.
            grdIPOList.PageIndex = 0;
            GetPastPrFutureIPO("C");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnCurrIPO_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// To get Past, Current and ForthComing IPO list
    /// </summary>
    /// <param name="strMode"></param>
    public void GetPastPrFutureIPO(string strMode)
    {
        GenericResponse response = null;
        try
        {
            bool isAdmin = GenericConfigManager.IsAdminUser;
            response = IPO.GetPastPrFutureIPO(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strMode, isAdmin);
            if (response.ResponseDataset != null && response.ResponseStatus)
            {
                grdIPOList.DataSource = response.ResponseDataset.Tables[0];
                grdIPOList.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "GetPastPrFutureIPO", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void btnPastIPO_Click(object sender, EventArgs e)
    {
        try
        {
            //Resetting date values on click of Past IPO button.
			this.txtFromDate.Text = ""; 
			this.txtToDate.Text = "";

            // Same sequence as the current-issues button, with mode "P".
            this.ViewState["Mode"] = "P";
            grdIPOList.PageIndex = 0;
            GetPastPrFutureIPO("P");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnPastIPO_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    protected void btnForthComingIPO_Click(object sender, EventArgs e)
    {
        try
        {
            //Resetting date values on click of ForthComing IPO button. 
			this.txtFromDate.Text = ""; 
			this.txtToDate.Text = "";

            // Same sequence again, with mode "F".
            this.ViewState["Mode"] = "F";
            grdIPOList.PageIndex = 0;
            GetPastPrFutureIPO("F");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnForthComingIPO_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// To bind IPO List and display on grid view
    /// </summary>
    /// <param name="strIPOName"></param>
    /// <param name="strIPOCode"></param>
    /// <param name="iIPOType"></param>
    /// <param name="strFromDate"></param>
    /// <param name="strToDate"></param>
    private void BindData(string strIPOName, string strIPOCode, string iIPOType, string strFromDate, string strToDate, int iOfferType)
    {
        GenericResponse response = null;
        try
        {
            strIPOName = IPOCommonMethods.ReplaceApostrophe(strIPOName);
            response = IPO.ListIPOs(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strIPOName, strIPOCode, iIPOType, strFromDate, strToDate, iOfferType);

            if (response.ResponseDataset != null && response.ResponseStatus)
            {
                grdIPOList.DataSource = response.ResponseDataset.Tables[0];
                grdIPOList.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "BindData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GenericResponse response = null;
        try
        {

            // Page.IsValid reflects cvDateValidator_ServerValidate, so a From date later than the
            // To date, or a date that fails to parse, skips the whole search.
            if (Page.IsValid)
            {

                string strIPOCode = "";
                string strIPOName = "";
                string iIPOType = "";
                string strFromDate = "";
                string strToDate = "";
                int iOfferType = 0;

                // Mode "A" is stored even if ValidateDate fails below, so paging and export then
                // re-run the search from the text boxes.
                this.ViewState["Mode"] = "A";
                this.grdIPOList.PageIndex = 0;

                // The code is uppercased and trimmed and the name is only uppercased. Paging and
                // export pass the raw text-box values to BindData without this step.
                strIPOCode = this.txtIPOCode.Value.ToUpper().Trim();
                strIPOName = this.txtIPOName.Value.ToUpper();
                iIPOType = this.ddlIPOType.SelectedValue;
                // A non-numeric selected value throws here, and the catch logs it, so nothing is
                // bound.
                iOfferType = Convert.ToInt32(this.ddlOfferType.SelectedValue);

                strFromDate = IPOCommonMethods.ConvertToNormalDate(this.txtFromDate.Text);
                strToDate = IPOCommonMethods.ConvertToNormalDate(this.txtToDate.Text);

                response = IPO.ValidateDate(strFromDate, strToDate);

                // When ValidateDate rejects the pair, the grid is emptied by binding a null source
                // instead of keeping the previous results.
                if (response.ResponseStatus)
                {
                    BindData(strIPOName, strIPOCode, iIPOType, strFromDate, strToDate, iOfferType);
                }
                else
                {
                    grdIPOList.DataSource = null;
                    grdIPOList.DataBind();
                }

				// This runs after the search has already read ddlIPOType, so disabling it and
				// resetting it to "-1" only affects later requests.
				if(this.ddlOfferType.SelectedValue == (((int)IPOOfferTypeEnum.OFS).ToString()))
				{
					this.ddlIPOType.Enabled = false;
					this.ddlIPOType.SelectedValue = "-1";
				}

            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnSearch_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // The single-argument Redirect ends the response. Without a Mode query value the target
        // page gets no View or Edit mode.
        Response.Redirect("../Admin/IPO/frmIssueMaster.aspx");
    }
    protected void btnViewAll_Click(object sender, EventArgs e)
    {
        try
        {
            // Empty filters, type "-1" and offer type 0 are sent. Mode and PageIndex are left
            // unchanged, so later paging or export re-runs whatever query Mode names.
            BindData(String.Empty, String.Empty, "-1", String.Empty, String.Empty, 0);

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "btnViewAll_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    protected void imgExcel_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            // Action columns are hidden through Visible so they are left out of the exported HTML
            // entirely. Paging is turned off so every row renders, not just the current page.
            this.grdIPOList.Columns[this.iApplyIdx].Visible = false;
            this.grdIPOList.Columns[this.iEditIdx].Visible = false;
            // Column 4 holds the lnkView button and column 14 holds the raw link URL, which
            // grdIPOList_RowDataBound moves onto the View hyperlink.
            this.grdIPOList.Columns[4].Visible = false;
            this.grdIPOList.Columns[14].Visible = false;
            this.grdIPOList.AllowPaging = false;

            string strFromDate, strToDate;
            // The rebinding follows the same mode dispatch as grdIPOList_PageIndexChanging, so the
            // export contains the rows of the list the user was looking at.
            if (Convert.ToString(this.ViewState["Mode"]) == "A")
            {
                //To resolve issue of viewing and searching IPO in excel by date in dd/MM/yyyy format. 
                strFromDate = IPOCommonMethods.ConvertToNormalDate(this.txtFromDate.Text);
                strToDate = IPOCommonMethods.ConvertToNormalDate(this.txtToDate.Text);


                BindData(this.txtIPOName.Value, this.txtIPOCode.Value, this.ddlIPOType.SelectedValue, strFromDate, strToDate, Convert.ToInt32(this.ddlOfferType.SelectedValue));
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "C")
            {
                GetPastPrFutureIPO("C");
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "P")
            {
                GetPastPrFutureIPO("P");
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "F")
            {
                GetPastPrFutureIPO("F");
            }
            // The ddMMMyyyy format gives a two-digit day, an abbreviated month name and a
            // four-digit year. The file is HTML carrying an .xls name and an Excel content type.
            string strFileName = "IPOList_" + DateTime.Now.ToString("ddMMMyyyy") + ".xls";

            // Excel reads mso-number-format:\@ as the text format for any element with class text,
            // which stops values such as codes from being reformatted as numbers.
            string style = @"<style> .text { mso-number-format:\@; } </style>";

            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + strFileName);
            Response.ContentType = "application/excel";
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);

            // Rendering the grid outside the form tag works only because
            // VerifyRenderingInServerForm is overridden below.
            grdIPOList.RenderControl(htw);

            Response.Write(style);
            Response.Write(sw.ToString());
            // Paging is restored before Response.End, which stops the request here.
            grdIPOList.AllowPaging = true;
            Response.End();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "imgExcel_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region GRID METHODS
    /// <summary>
    /// Left empty so that exporting the grid with RenderControl outside a server form does not
    /// raise the framework's form-placement check.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }
    /// <summary>
    /// Rows are read by position: cell 3 holds the IPO name, 5 the offer type code, 6 and 7 the
    /// start and end date-times, 8 the electronic or physical code, 12 the status, 13 the IPO type
    /// and 14 the link URL. The View hyperlink in column 2 shows the IPO code.
    /// </summary>
    protected void grdIPOList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // An exception in one row is caught here, which ends that row's processing and leaves its
        // remaining cells raw. The following rows still bind.
        try
        {
            string strEndDateTime = string.Empty;
            string strStartDateTime = string.Empty;
            string strEndDate = string.Empty;
            string strStartDate = string.Empty;
            string strEndTime = string.Empty;
            string strLinkUrl = string.Empty;
            if (e.Row.RowType == DataControlRowType.Header)
            {
                // Each header text is passed through ResourceManager.GetCultureSpecificNames, so
                // headers appear in the user's culture.
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    string strHeader = ResourceManager.GetCultureSpecificNames(e.Row.Cells[i].Text);
                    e.Row.Cells[i].Text = strHeader;
                }
            }

            //Code to hide IPO Issue Manager
            if (!(e.Row.RowType == DataControlRowType.Pager || e.Row.RowType == DataControlRowType.EmptyDataRow))
            {
                //for Exchange Side
                if (GenericConfigManager.IsAdminUser)
                {
                    // Cells are hidden with display:none, so they still reach the browser. The
                    // Excel export removes columns 4 and 14 through Visible instead.
                    e.Row.Cells[3].Style.Add("display", "none");
                    e.Row.Cells[14].Style.Add("display", "none");
                }
                else
                {
                    e.Row.Cells[iEditIdx].Style.Add("display", "none");
                    e.Row.Cells[4].Style.Add("display", "none");
                    e.Row.Cells[14].Style.Add("display", "none");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // A TableCell is not a naming container, so FindControl on a cell searches the
                // whole row. lnkEdit and lnkApply are therefore found wherever they sit in the
                // row.
                LinkButton lLnkEditSym = (LinkButton)e.Row.Cells[iEditIdx].FindControl("lnkEdit");
                 
                // Column 2 must hold a HyperLink as its first control. Any other control makes the
                // cast throw and ends this row's processing.
                HyperLink lnkView = (HyperLink)e.Row.Cells[iViewIdx].Controls[0];

                strLinkUrl = e.Row.Cells[14].Text;
                // "1" maps to IPO and "2" to FPO. Any other text, including an empty cell, is
                // shown as OFS.
                string strOfferType = e.Row.Cells[5].Text;
                if (strOfferType == "1")
                {
                    e.Row.Cells[5].Text = "IPO";
                }
                else if (strOfferType == "2")
                {
                    e.Row.Cells[5].Text = "FPO";
                }
                else
                {
                    e.Row.Cells[5].Text = "OFS";
                }

                if (!(strLinkUrl == "&nbsp;"))
                {
                    if (!(strLinkUrl.StartsWith("https://")) && !(strLinkUrl.StartsWith("http://")))
                    {
                        strLinkUrl = "http://" + strLinkUrl;
                    }

                    lnkView.NavigateUrl = strLinkUrl;
                    // The onClick opens the URL in a new window and returns false, so the browser
                    // does not also follow NavigateUrl in the current window.
                    lnkView.Attributes.Add("onClick", "javascript:window.open('" + strLinkUrl + "'); return false;");

                }

                // The row index becomes the CommandArgument, and grdIPOList_RowCommand uses it as
                // an index into DataKeys for this page.
                lLnkEditSym.CommandName = strEditCol;
                lLnkEditSym.CommandArgument = e.Row.RowIndex.ToString();

                //For displaying  endtime for application after configurable time
                strEndDateTime = e.Row.Cells[7].Text.Trim();
                strStartDateTime = e.Row.Cells[6].Text.Trim();

                DateTime dtEnd;
                string strIPOCode = lnkView.Text;
                // TryParse uses the current culture. When parsing fails, dtEnd is
                // DateTime.MinValue, so any later use of its time gives 00:00.
                if (DateTime.TryParse(strEndDateTime, out dtEnd))
                {
                    if (GenericConfigManager.IsAdminUser)
                    {
                        // For admin whole day should be as open only date check should be applied
                        strEndTime = "23:59";
                    }
                    else
                    {
                        // Non-admins see the end moved by the configured offset, e.g. an end of
                        // 10:00 with an offset of -00:30 becomes 09:30. The shifted time then
                        // feeds the expiry check below.
                        dtEnd = dtEnd.AddHours(intHours);
                        dtEnd = dtEnd.AddMinutes(intMinutes);
                        strEndTime = dtEnd.ToString("HH:mm");
                    }
                    // The dd-MM-yyyy text is passed on to IsIPOExpired, which converts it back to
                    // a date through ConvertToNormalDate.
                    strEndDate = dtEnd.ToString("dd-MM-yyyy");

                }
                else
                {
                    // The raw cell text is kept, for example "&nbsp;", and is tested for that
                    // value below.
                    strEndDate = strEndDateTime;
                }

                DateTime dtStart;
                if (DateTime.TryParse(strStartDateTime, out dtStart))
                {
                    strStartDate = dtStart.ToString("dd-MM-yyyy");
                }
                else
                {
                    strStartDate = strStartDateTime;
                }

                //To display time without Sec
                string strStartTime = dtStart.ToString("HH:mm");


                // A cell bound to an empty value renders as "&nbsp;". Rows with either date blank
                // keep their raw text and never get an Apply link.
                if (!(strEndDate == "&nbsp;") && !(strStartDate == "&nbsp;"))
                {
                    // The cell shows the shifted dtEnd, so non-admins see the adjusted end
                    // time rather than the stored one.
                    e.Row.Cells[7].Text = strEndDate + " " + dtEnd.ToString("HH:mm:ss");
                    e.Row.Cells[6].Text = strStartDate + " " + dtStart.ToString("HH:mm:ss");
                }

                // For a blank date, "&nbsp;" fails to convert inside both checks, so each returns
                // false. Such rows are still kept from Apply by the "&nbsp;" tests in the
                // condition below.
                bool isIPOExpired = IsIPOExpired(strEndDate, strEndTime);
                bool isForthComing = IsIPOForthComing(strStartDate, strStartTime);

                // The status cell must hold an integer at this point, since it is only replaced
                // with text further down.
                int iStatus = Convert.ToInt32(e.Row.Cells[12].Text.Trim());

                //To Verify that client type of login user exists in IPO client type or not
                bool isCorrectUser = true;
                if (!GenericConfigManager.IsAdminUser)
                {
                    // Each non-admin row costs database calls here, one per bound row.
                    isCorrectUser = VerifyClientType(strIPOCode);
                }

                // Apply is offered only when the issue is neither expired nor upcoming, the status
                // is not InActive, both dates are present and, for non-admins, the client type
                // matches. Any failure blanks and disables the link.
                if (isIPOExpired == false && isForthComing == false && iStatus != (int)ActiveStatusEnum.InActive && strEndDate != "&nbsp;" && strStartDate != "&nbsp;" && isCorrectUser != false)
                {
                    LinkButton lLnkApplySym = (LinkButton)e.Row.Cells[iEditIdx].FindControl("lnkApply");
                    lLnkApplySym.CommandName = strApplyCol;
                    lLnkApplySym.CommandArgument = e.Row.RowIndex.ToString();
                    lLnkApplySym.Text = "Apply";

                }
                else
                {
                    // A LinkButton with empty text renders nothing clickable, and disabling it
                    // also stops any postback from it.
                    LinkButton lLnkApplySym = (LinkButton)e.Row.Cells[iEditIdx].FindControl("lnkApply");
                    lLnkApplySym.Text = "";
                    lLnkApplySym.Enabled = false;
                }

                // For admins this second check can re-enable Apply after it was blanked above. It
                // uses the unshifted end time, so it may answer differently from isIPOExpired,
                // which used 23:59.
                bool postApplfrmEntry = IsIPOExpiredForPostModification(strEndDate, dtEnd.ToString("HH:mm"));
                if (GenericConfigManager.IsAdminUser)
                {
                    // This is true only when the check with the unshifted end time says expired
                    // while the 23:59 check does not. In that case the link reads Apply and its
                    // Enabled state follows isAllowedPostApplication, overriding the choice made
                    // above, even for inactive rows.
                    if (postApplfrmEntry && isIPOExpired == false)
                    {
                        LinkButton lLnkApplySym = (LinkButton)e.Row.Cells[iEditIdx].FindControl("lnkApply");
                        lLnkApplySym.Text = "Apply";

                        // The two branches cover both values, so Enabled ends up equal to
                        // isAllowedPostApplication.
                        if (!isAllowedPostApplication)
                        {
                            lLnkApplySym.Enabled = false;
                        }
                        else if (isAllowedPostApplication)
                        {
                            lLnkApplySym.Enabled = true;
                        }
                    }
                }

                // Any code other than IPOTypeEnum.Electronic, including a non-numeric cell that
                // would throw first, is labelled Physical.
                if (Convert.ToInt32(e.Row.Cells[8].Text.Trim()) == (int)IPOTypeEnum.Electronic)
                {
                    e.Row.Cells[8].Text = "Electronic";

                }
                else
                {
                    e.Row.Cells[8].Text = "Physical";

                }
                // After this replacement, cell 12 holds text, and the check below compares that
                // text rather than the code.
                if (Convert.ToInt32(e.Row.Cells[12].Text.Trim()) == (int)ActiveStatusEnum.InActive)
                {
                    e.Row.Cells[12].Text = "InActive";

                }
                else
                {
                    e.Row.Cells[12].Text = "Active";

                }
                // The same cell is parsed twice. Codes other than Fixed and BookBuilding leave the
                // cell blank.
                if (Convert.ToInt32(e.Row.Cells[13].Text.Trim()) == (int)IPOTypeEnum.Fixed)
                {
                    e.Row.Cells[13].Text = "Fixed";

                }
                else if (Convert.ToInt32(e.Row.Cells[13].Text.Trim()) == (int)IPOTypeEnum.BookBuilding)
                {
                    e.Row.Cells[13].Text = "Book Building";
                }
                else
                {
                    e.Row.Cells[13].Text = "";
                }

                // The lnkView button shows the IPO name from cell 3 even for admins, who have that
                // cell hidden. Inactive issues keep the name visible but not clickable.
                if ((e.Row.Cells[12].Text.Trim() == "InActive"))
                {
                    LinkButton lnkViewSym = (LinkButton)e.Row.FindControl("lnkView");
                    lnkViewSym.Text = e.Row.Cells[3].Text;
                    lnkViewSym.Enabled = false;
                }
                else
                {
                    LinkButton lnkViewSym = (LinkButton)e.Row.FindControl("lnkView");
                    lnkViewSym.Text = e.Row.Cells[3].Text;
                    lnkViewSym.Enabled = true;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdIPOList_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// The new index is set before rebinding so the data source is bound at that page. A Mode value
    /// other than A, C, P or F leaves the grid unbound.
    /// </summary>
    protected void grdIPOList_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            this.grdIPOList.PageIndex = e.NewPageIndex;
            if (Convert.ToString(this.ViewState["Mode"]) == "A")
            {
                string strFromDateTime = string.Empty;
                string strToDateTime = string.Empty;

                //To resolve issue of viewing and searching IPO in excel by date in dd/MM/yyyy format. 
                strFromDateTime = IPOCommonMethods.ConvertToNormalDate(this.txtFromDate.Text);
                strToDateTime = IPOCommonMethods.ConvertToNormalDate(this.txtToDate.Text);

                // The text boxes are read as posted, so filter edits made without pressing Search
                // apply to the next page.
                BindData(this.txtIPOName.Value, this.txtIPOCode.Value, this.ddlIPOType.SelectedValue, strFromDateTime, strToDateTime, Convert.ToInt32(this.ddlOfferType.SelectedValue));
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "C")
            {
                GetPastPrFutureIPO("C");
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "P")
            {
                GetPastPrFutureIPO("P");
            }
            else if (Convert.ToString(this.ViewState["Mode"]) == "F")
            {
                GetPastPrFutureIPO("F");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdIPOList_PageIndexChanging", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// The grid's DataKeyNames must include sIPOCode and nOfferType, because both are read by name
    /// from the DataKey of the clicked row.
    /// </summary>
    protected void grdIPOList_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        GenericResponse response = null;

        try
        {
            // Pager clicks also raise RowCommand. A non-numeric page argument makes this
            // conversion throw, which the catch logs.
            int iIndex = Convert.ToInt32(e.CommandArgument);
            DataKey k = grdIPOList.DataKeys[iIndex];

            String strIPOCode = k["sIPOCode"].ToString().ToUpper();
            String strOfferType = k["nOfferType"].ToString().ToUpper();
            if (e.CommandName == "View")
            {
                // Passing false to Redirect lets the request finish normally. Only one of the
                // command-name tests can match, so only one redirect is issued.
                Response.Redirect("../Admin/IPO/frmIssueMaster.aspx?Mode=V" + "&IPOCode=" + strIPOCode + "&OfferType=" + strOfferType, false);
            }

            if (e.CommandName == "Edit")
            {


                // Because the command name is "Edit", the grid also raises RowEditing, which
                // grdIPOList_RowEditing cancels.
                Response.Redirect("../Admin/IPO/frmIssueMaster.aspx?Mode=E" + "&IPOCode=" + strIPOCode + "&OfferType=" + strOfferType, false);
            }
            if (e.CommandName == "Apply")
            {
                // Only non-admins applying to an OFS issue need UCC details. If those are missing,
                // message IPO33 is shown and the user stays on this page. Every other case goes
                // straight to the bid page with BidMode=1 and Revision=N.
                if (strOfferType == ((int)IPOOfferTypeEnum.OFS).ToString())
                {
                    if (GenericConfigManager.IsAdminUser == false)
                    {
                        UserDetails _userDetails = new UserDetails(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
                        response = _userDetails.GetClientUCCDetails(SessionManager.GetLoggedinUser.UserId, SessionManager.GetLoggedinUser.GroupId, SessionManager.GetLoggedinUser.UserInfo.WEBADMINConString);

                        if (response.ResponseStatus == false)
                        {
                            ShowCustomizedErrorMessage(MsgManager.GetMsgCodeValue("IPO33"), Page, GetType());
                        }
                        else
                            Response.Redirect("frmBidTransactionNew.aspx?IPOCode=" + strIPOCode + "&BidMode=1&OfferType=" + strOfferType + "&Revision=N", false);
                    }
                    else
                        Response.Redirect("frmBidTransactionNew.aspx?IPOCode=" + strIPOCode + "&BidMode=1&OfferType=" + strOfferType + "&Revision=N", false);
                }
                else
                    Response.Redirect("frmBidTransactionNew.aspx?IPOCode=" + strIPOCode + "&BidMode=1&OfferType=" + strOfferType + "&Revision=N", false);

            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdIPOList_RowCommand", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// RowCreated also runs when rows are rebuilt from ViewState on postback, so admin View and
    /// Edit buttons get their row index even when the grid is not rebound.
    /// </summary>
    protected void grdIPOList_RowCreated(Object sender, GridViewRowEventArgs e)
    {
        try
        {
            if ((GenericConfigManager.IsAdminUser) && (e.Row.RowType == DataControlRowType.DataRow))
            {

                // Associate the appropriate value with the two buttons.
                LinkButton ButtonView = (LinkButton)e.Row.Cells[4].FindControl("lnkView");
                ButtonView.CommandArgument = Convert.ToString(e.Row.RowIndex);

                LinkButton ButtonEdit = (LinkButton)e.Row.Cells[iEditIdx].FindControl("lnkEdit");
                ButtonEdit.CommandArgument = Convert.ToString(e.Row.RowIndex);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "grdIPOList_RowCreated", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    protected void grdIPOList_RowEditing(object sender, GridViewEditEventArgs e)
    {
        // Cancelling keeps the grid out of edit mode. The Edit command is handled as a redirect in
        // grdIPOList_RowCommand, and without this handler the GridView would raise an error.
        e.Cancel = true;
    }

    #endregion

    /// <summary>
    /// A blank date skips conversion and the comparison, so one-sided ranges pass. For example, a
    /// From date later than the To date adds the message and fails validation.
    /// </summary>
    protected void cvDateValidator_ServerValidate(object source, ServerValidateEventArgs args)
    {
        try
        {
            string fromDate = string.Empty;
            string toDate = string.Empty;
            string msg = string.Empty;

            fromDate = txtFromDate.Text;
            toDate = txtToDate.Text;

            if (fromDate.Length > 0)
            {
                fromDate = IPOCommonMethods.ConvertToNormalDate(txtFromDate.Text);
            }

            if (toDate.Length > 0)
            {
                toDate = IPOCommonMethods.ConvertToNormalDate(txtToDate.Text);
            }

            if (fromDate.Length > 0 && toDate.Length > 0 && (Convert.ToDateTime(fromDate) > Convert.ToDateTime(toDate)))
            {
                msg += "<br/><li>From date cannot be greater than To date";
            }

            if (msg.Length > 0)
            {
                args.IsValid = false;
                ShowCustomizedErrorMessage(msg, Page, GetType());
            }
            else
            {
                args.IsValid = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "cvDateValidator_ServerValidate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            // A date that ConvertToNormalDate or Convert.ToDateTime cannot handle ends up here,
            // which fails validation so btnSearch_Click does not search.
            args.IsValid = false;
        }
    }

    #region Check whether IPO is expired or not
    /// <summary>
    /// To check IPO is expired or not
    /// </summary>
    /// <param name="strEndDate"></param>
    /// <param name="strEndTime"></param>
    /// <returns></returns>
    public bool IsIPOExpired(string strEndDate, string strEndTime)
    {
        bool blnResult = false;

        try
        {
            GenericResponse response;
            string strCondition = string.Empty;
            strEndDate = IPOCommonMethods.ConvertToNormalDate(strEndDate);
            strCondition = Convert.ToDateTime(strEndDate).ToString("yyyy-MM-dd") + " " + strEndTime;
            //For IPO configurable time in bid Entry form
            response = IPO.IsIPOExpired(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strCondition);

            if (response != null)
            {
                blnResult = response.ResponseStatus;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOMaster.aspx", "IsIPOExist", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return blnResult;
    }

    /// <summary>
    /// The body is the same as IsIPOExpired, but this is called with the unshifted end time.
    /// </summary>
    public bool IsIPOExpiredForPostModification(string strEndDate, string strEndTime)
    {
        bool blnResult = false;

        try
        {
            GenericResponse response;
            string strCondition = string.Empty;
            strEndDate = IPOCommonMethods.ConvertToNormalDate(strEndDate);
            // Any conversion failure falls to the catch and returns false, as in IsIPOExpired.
            strCondition = Convert.ToDateTime(strEndDate).ToString("yyyy-MM-dd") + " " + strEndTime;
            //For IPO configurable time in bid Entry form
            response = IPO.IsIPOExpired(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strCondition);

            if (response != null)
            {
                blnResult = response.ResponseStatus;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOMaster.aspx", "IsIPOExist", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return blnResult;
    }

    #endregion

    #region Check whether IPO is FORTHCOMING or not
    /// <summary>
    /// To check IPO is FORTHCOMING or not
    /// </summary>
    /// <param name="strStartDate"></param>
    /// <param name="strStartTime"></param>
    /// <returns></returns>
    public bool IsIPOForthComing(string strStartDate, string strStartTime)
    {
        bool blnResult = false;

        try
        {
            GenericResponse response;

            string strCondition = string.Empty;
            strStartDate = IPOCommonMethods.ConvertToNormalDate(strStartDate);
            strCondition = Convert.ToDateTime(strStartDate).ToString("yyyy-MM-dd") + " " + strStartTime;

            //For IPO configurable time in bid Entry form
            response = IPO.IsIPOForthComing(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strCondition);

            if (response != null)
            {
                blnResult = response.ResponseStatus;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOMaster.aspx", "IsIPOForthComing", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return blnResult;
    }
    #endregion

    #region Set IPO Configurable Time

    /// <summary>
    /// Reads the first row's configured time and its add or subtract flag. For example, 02:15 with
    /// "+" stores +2 hours and +15 minutes. If the call fails or no row exists, the offsets keep
    /// their earlier values, which are 0 on a first load.
    /// </summary>
    private void SetIPOConfigurableTime()
    {
        try
        {
            GenericResponse response = IPOCommonMethods.GetBidEntryConfigurableTime(SessionManager.GetLoggedinUser.UserId, SessionManager.GetLoggedinUser.GroupId, SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            if (response.ResponseStatus)
            {
                DateTime dtTime = Convert.ToDateTime(response.ResponseDataset.Tables[0].Rows[0]["dtConfigureTime"].ToString());
                string strFlag = response.ResponseDataset.Tables[0].Rows[0]["sAddSubtract"].ToString();
                int iFlag = 1;
                // Only "-" negates the offset. Any other flag, including an empty one, is treated
                // as adding time.
                if (strFlag == "-")
                { iFlag = -1; }
                else { iFlag = +1; }
                intHours = dtTime.Hour * iFlag;
                intMinutes = dtTime.Minute * iFlag;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "SetIPOConfigurableTime", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    #endregion
    /// <summary>
    /// To verify client type
    /// </summary>
    /// <param name="strIPOCode"></param>
    /// <returns></returns>
    private bool VerifyClientType(string strIPOCode)
    {
        bool isCorrectClient = true;
        string strClientType = string.Empty;

        GenericResponse response = Transaction.GetClientTypeforIPO(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString, strIPOCode);
        if (response.ResponseDataset != null && response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0)
        {
            strClientType = response.ResponseDataset.Tables[0].Rows[0][0].ToString();

            string[] arrClientType = strClientType.Split(new char[] { ',' });

            //Verify whether login user client type exists in Saved Client Type for a particular IPO
            UserDetails _userDetails = new UserDetails(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            // After this call, ClientType is read from the same _userDetails object. The call's
            // return value is not checked.
            _userDetails.GetRegisteredClientDetails(SessionManager.GetLoggedinUser.UserId, SessionManager.GetLoggedinUser.GroupId, SessionManager.GetLoggedinUser.UserInfo.OMConString, SessionManager.GetLoggedinUser.UserInfo.PGWDBConString, string.Empty);

            bool isCorrectType = false;
            for (int i = 0; i < response.ResponseDataset.Tables[0].Rows.Count; i++)
            {
                strClientType = response.ResponseDataset.Tables[0].Rows[i][0].ToString();
                strClientType = "," + strClientType + ",";
                if (strClientType.Contains("," + (_userDetails.ClientType) + ","))
                {
                    isCorrectType = true;
                    break;
                }
            }

            if (isCorrectType == false)
            {
                isCorrectClient = false;
            }

        }
        else
        {
            isCorrectClient = false;
        }

        return isCorrectClient;
    }
}
