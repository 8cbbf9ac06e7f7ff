/*
 * Admin page for the single integer kept in JALSAVEL_MinForDeliv. Page_Load shows the first row's
 * Count in the MinSumm input. The UpdateValue page method replaces every row with one new row
 * holding the posted value.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.jalsavel
{
    public partial class MinForDeliv : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                var list = DB.JALSAVEL_MinForDeliv.ToList();
                // An empty table shows 0 and returns before list[0] is read, so a first visit does
                // not throw.
                if (list.Count == 0) { MinSumm.Value = "0"; return; }
                MinSumm.Value = list[0].Count.ToString();
                DB.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData UpdateValue(int Value)
        {
            // Negative values are rejected before the database is opened; 0 is accepted.
            if (Value < 0)
                return new RespData() { IsDone = false, Message = "Значение не может быть меньше 0" };

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // All rows are deleted before the insert, so after this call the new row is the
                // only one and Page_Load reads it as list[0].
                DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_MinForDeliv]");
                JALSAVEL_MinForDeliv row = new JALSAVEL_MinForDeliv();
                row.Count = Value;
                row.ID = Guid.NewGuid();
                DB.JALSAVEL_MinForDeliv.Add(row);
                DB.SaveChanges();
                DB.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }


    }
}
