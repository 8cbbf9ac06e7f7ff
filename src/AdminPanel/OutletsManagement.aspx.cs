/*
 * Admin page that lists, creates and deletes trade points. Page_Load builds table rows sorted by
 * trade point name, each with a delete link holding the trade point ID. CreateNewTradePoint checks
 * the name length and saves a new trade point under a fresh GUID. DeleteTradePoint removes a trade
 * point by ID with raw SQL and reports not found when no row was affected.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public class OutletsManagement : System.Web.UI.Page
    {
        protected Literal Trp;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip both queries and the row building.
            if (IsPostBack)
                return;
            using (var db = new NORDEVIKEntities())
            {
                var users = db.aspnet_Users.Where(x=>x.DType==1&&x.DTypeID==null).OrderBy(x => x.UserName).ToArray();
                var trp = db.TradePoints.OrderBy(x => x.TradePointName).ToArray();
                foreach (var Tr in trp)
                {
                    // The name is HTML-encoded, and the ID in data-val identifies the row for the
                    // delete link.
                    Trp.Text += "<tr><td>" + HttpUtility.HtmlEncode(Tr.TradePointName) + "</td><td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteTradePoint\" data-val=\"" + Tr.ID.ToString() + "\">Удалить</a></td></tr>";
                }
                db.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData CreateNewTradePoint(string TradePointName)
        {
            // The empty check comes first, then the 256-character limit; either failure returns
            // IsDone false with nothing saved.
            if (TradePointName.Length==0)
                return new RespData() { IsDone = false, Message = "Укажите название торговой точки" };
            if (TradePointName.Length>256)
                return new RespData() { IsDone = false, Message = "Слишком длинное название торговой точки" };

            using (var db = new NORDEVIKEntities())
            {
                var ntr = new TradePoints();
                ntr.ID = Guid.NewGuid();
                ntr.TradePointName = TradePointName;
                db.TradePoints.Add(ntr);
                db.SaveChanges();
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }

        [System.Web.Services.WebMethod]
        public static RespData DeleteTradePoint(Guid RowID)
        {
            int Cnt = 0;
            using (var db = new NORDEVIKEntities())
            {
               // ExecuteSqlCommand returns the number of affected rows, and the GUID is passed as
               // a SQL parameter.
               Cnt = db.Database.ExecuteSqlCommand(@"DELETE FROM [dalridor_nordevik].[dbo].[TradePoints]      WHERE ID={0}", RowID);
                // A count of zero means no trade point had this ID, so the not-found message is
                // returned.
                if (Cnt==0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдена указанная торговая точка" };
                }
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }
    }
}
