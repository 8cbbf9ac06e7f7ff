/*
 * Fills the trade point drop-down for authenticated users in the SalesManager role, and redirects
 * anyone else to acd.aspx before the database is touched.
 */
using System;

using System.Linq;

using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TestAndroid
{
    public partial class SelectTradePoint : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("acd.aspx");
                return;
            }
            if (!User.IsInRole("SalesManager"))
            {
                Response.Redirect("acd.aspx");
                return;
            }
            

            using (var db = new NORDEVIKEntities())
            {
                var data = db.TradePoints.OrderBy(x => x.TradePointName).ToList();
                // The "-" placeholder is added first, so no real trade point is chosen by default,
                // and its value cannot match a numeric ID.
                TradePointSelector.Items.Add(new ListItem("Не выбрано", "-"));
                foreach (var i in data)
                {

                    // Items keep the name order from the query, and each item's value is its ID as
                    // text.
                    TradePointSelector.Items.Add(new ListItem(i.TradePointName, i.ID.ToString()));
                }
                db.Dispose(); 
            }

        }
    }
}
