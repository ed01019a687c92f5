using System;
using System.Web.UI;

namespace FTWebControl
{
    /// <summary>
    /// Base of the site's pages.
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// URL of the site's images folder.
        /// </summary>
        public string IMAGESFolder
        {
            get { return ResolveUrl("~/images/"); }
        }

        /// <summary>
        /// Shows msg, which may hold HTML, at the end of the page's form.
        /// </summary>
        public void ShowCustomizedErrorMessage(string msg, Page page, Type type)
        {
            page.ClientScript.RegisterStartupScript(type, "CustomizedErrorMessage", "<div class=\"errormessage\">" + msg + "</div>", false);
        }
    }
}
