/*
 * Fills the trade point dropdown for signed-in sales managers with every trade point, sorted by
 * name, and sends any other visitor to the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TradePointsPages
{
    public partial class SelectTradePoint : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with one argument ends the current response, so nothing below runs
            // for a rejected visitor.
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("../login.aspx");

            if (!User.IsInRole("SalesManager"))
                Response.Redirect("../login.aspx");

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                List<TradePoints> TPs = DB.TradePoints.OrderBy(x => x.TradePointName).ToList();

                foreach (TradePoints TP in TPs)
                {
                    // Each item shows the trade point name and carries its ID as a string value,
                    // which is what a selection returns.
                    TradePointSelector.Items.Add(new ListItem(TP.TradePointName, TP.ID.ToString()));
                }

                DB.Dispose();
            }


        }
    }
}
