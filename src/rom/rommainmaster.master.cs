/*
 * Master page code-behind whose Page_Load does nothing.
 */
using System;
using System.Data.SqlClient;

namespace NORDEVIK.rom
{
    public partial class rommainmaster : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
