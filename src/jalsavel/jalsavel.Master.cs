/*
 * Master page that redirects to ../login.aspx any visitor who is not signed in or lacks the
 * jalsavel_manager role. Pages built on this master get the check in their load cycle.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.jalsavel
{
    public partial class jalsavel : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!HttpContext.Current.User.Identity.IsAuthenticated)
                this.Context.Response.Redirect("../login.aspx");
            if (!HttpContext.Current.User.IsInRole("jalsavel_manager"))
                this.Context.Response.Redirect("../login.aspx");
        }
    }
}
