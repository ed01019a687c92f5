/*
 * Holds the signed-in user stored in the session, reads connection strings and app settings from
 * web.config, appends exceptions to a text log, checks group rights in the database and looks up
 * resource texts. SessionManager reads the user from the current request's session, and
 * GenericConfigManager and ACLManager both go through it, so they work only during a request whose
 * session already holds a LoggedinUser. ACLManager reaches the WEBADMIN database through
 * DataAccess.FillDataSet using that user's UserInfo.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Web;
using FT.GenericBL;

namespace FT
{
    /// <summary>
    /// The signed-in user, kept in the session under SessionManager.LOGGEDIN_USER.
    /// </summary>
    public class LoggedinUser
    {
        public string UserId { get; set; }
        public int GroupId { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Get-only and created with the user, but UserInfo keeps no state: each of its properties
        /// reads web.config again on every access.
        /// </summary>
        public UserInfo UserInfo { get; } = new UserInfo();
    }

    /// <summary>
    /// The signed-in user's database connections, from web.config's connection strings.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// A connection string name missing from web.config makes the indexer return null, so
        /// reading ConnectionString then throws NullReferenceException.
        /// </summary>
        public string IPOWEBConString { get { return ConfigurationManager.ConnectionStrings["IPOWEB"].ConnectionString; } }
        public string WEBADMINConString { get { return ConfigurationManager.ConnectionStrings["WEBADMIN"].ConnectionString; } }
        public string OMConString { get { return ConfigurationManager.ConnectionStrings["OM"].ConnectionString; } }
        public string PGWDBConString { get { return ConfigurationManager.ConnectionStrings["PGWDB"].ConnectionString; } }
    }

    public static class SessionManager
    {
        public const string LOGGEDIN_USER = "LoggedinUser";

        public static LoggedinUser GetLoggedinUser
        {
            // Returns null when nothing is stored under the key, and callers such as IsAdminUser
            // and IsACLAllowed then throw NullReferenceException on the member access.
            get { return (LoggedinUser)HttpContext.Current.Session[LOGGEDIN_USER]; }
        }
    }

    public static class GenericConfigManager
    {
        public static bool IsAdminUser
        {
            get { return SessionManager.GetLoggedinUser.IsAdmin; }
        }

        /// <summary>
        /// "ON" when ErrorLog writes stack traces.
        /// </summary>
        public static string EXCEPTION_STACKTRACE_STATUS
        {
            // Null when the key is absent; ErrorLog compares with "ON" exactly, so null or "on"
            // leaves out stack traces.
            get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]; }
        }
    }

    public static class ErrorLog
    {
        /// <summary>
        /// One lock for the whole app domain, so concurrent requests append whole entries one after
        /// another instead of writing to the file at the same time.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// Appends the exception to App_Data/ErrorLog.txt.
        /// </summary>
        public static void WriteLog(string strPage, string strMethod, string strStackTraceStatus, Exception ex)
        {
            // Entries use server local time, e.g. "… frmIPOList.aspx
            // cvDateValidator_ServerValidate: System.FormatException: <message>", which RulesTests
            // checks for.
            string strEntry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPage + " " + strMethod + ": "
                + ex.GetType().FullName + ": " + ex.Message + Environment.NewLine;
            if (strStackTraceStatus == "ON")
            {
                strEntry += ex.StackTrace + Environment.NewLine;
            }
            lock (objLock)
            {
                // AppendAllText creates ErrorLog.txt when missing, but the App_Data folder must
                // already exist.
                File.AppendAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "ErrorLog.txt"), strEntry);
            }
        }
    }

    /// <summary>
    /// Rights of the signed-in user's group, from the GroupRights table.
    /// </summary>
    public static class ACLManager
    {
        /// <summary>
        /// Rights are matched by enum name: acl.ToString() gives e.g. "EditIPODetails", compared
        /// with GroupRights.sRight.
        /// </summary>
        public enum ListACL { CreateIPO, IPOApplication, EditIPODetails, PostApplicationFormEntry }

        public static bool IsACLAllowed(ListACL acl)
        {
            LoggedinUser user = SessionManager.GetLoggedinUser;
            // Queries the database on every call. Any matching row grants the right, so duplicate
            // rows change nothing, and a group with no rows is denied every right.
            return DataAccess.FillDataSet(user.UserInfo.WEBADMINConString,
                "SELECT 1 FROM GroupRights WHERE nGroupId = @GroupId AND sRight = @Right",
                "@GroupId", user.GroupId, "@Right", acl.ToString()).Tables[0].Rows.Count > 0;
        }
    }

    public static class ResourceManager
    {
        /// <summary>
        /// The current UI culture's text for name from App_GlobalResources/Names.resx, else name.
        /// </summary>
        public static string GetCultureSpecificNames(string name)
        {
            object text = HttpContext.GetGlobalResourceObject("Names", name, CultureInfo.CurrentUICulture);
            return text == null ? name : text.ToString();
        }
    }

    public static class MsgManager
    {
        /// <summary>
        /// The message text for code from App_GlobalResources/Messages.resx, else code.
        /// </summary>
        public static string GetMsgCodeValue(string code)
        {
            // Unlike GetCultureSpecificNames, no culture is passed, so the current UI culture is
            // used; a missing entry shows the code itself.
            object text = HttpContext.GetGlobalResourceObject("Messages", code);
            return text == null ? code : text.ToString();
        }
    }
}
