/*
 * Fills TradePointSelector with every trade point, sorted by name, for sklad users; anyone else is
 * redirected to login.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Web.Services;

namespace NORDEVIK.sklad
{
    public class SelectTradepoint : System.Web.UI.Page
    {
        protected HtmlSelect TradePointSelector;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!User.Identity.IsAuthenticated) { Response.Redirect("../login.aspx"); return; }
            if (!User.IsInRole("sklad")) { Response.Redirect("../login.aspx"); return; }

            // There is no IsPostBack check, so this runs on every request, postbacks included.
            using (NORDEVIKEntities EDM = new NORDEVIKEntities())
            {
                TradePoints[] tradePoints = EDM.TradePoints.OrderBy(x=>x.TradePointName).ToArray();
                foreach (TradePoints tradePoint in tradePoints)
                {
                    // Each item's value is the trade point Guid as a string.
                    TradePointSelector.Items.Add(new ListItem(tradePoint.TradePointName, tradePoint.ID.ToString()));
                }
                EDM.Dispose();
            }
        }
    }
}
