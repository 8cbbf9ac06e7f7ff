/*
 * Code-behind for a page whose load handler does nothing. Its server code adds nothing to the
 * RqItemsContainer literal declared here.
 */
namespace NORDEVIK.jalsavel
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    public partial class _default : System.Web.UI.Page
    {
		protected System.Web.UI.WebControls.Literal RqItemsContainer;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
