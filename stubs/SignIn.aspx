<%-- Stand-in for the sign-in service: /stubs/SignIn.aspx?UserId=<id>&GroupId=<n>&Admin=<0|1> puts that user
     into the session as the signed-in user and goes on to the IPO list. It checks no password. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session[FT.SessionManager.LOGGEDIN_USER] = new FT.LoggedinUser
        {
            UserId = Request.QueryString["UserId"],
            GroupId = Convert.ToInt32(Request.QueryString["GroupId"]),
            IsAdmin = Request.QueryString["Admin"] == "1"
        };
        Response.Redirect("~/src/frmIPOList.aspx");
    }
</script>
