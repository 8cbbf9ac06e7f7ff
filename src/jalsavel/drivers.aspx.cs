/*
 * Lists drivers by full name in an admin table and lets client script add or delete them. Rows are
 * rendered only on the initial request. AddNewDriver and DeleteDriver each open their own entity
 * context and answer with RespData.
 */
namespace NORDEVIK.jalsavel
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    public partial class drivers : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Literal DriversDataRows;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A postback returns before querying, so the list is built only on the first GET.
            if (IsPostBack)
                return;


            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Ordered by FIO. Each delete link carries the driver ID in data-r, which is what
                // DeleteDriver expects.
                var _Drivers = db.JALSAVEL_Dirvers.OrderBy(x => x.FIO).ToList();
                foreach (var _row in _Drivers)
                {
                    DriversDataRows.Text += "<tr><td>" + HttpUtility.HtmlEncode(_row.FIO) + "</td><td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + _row.ID.ToString() + "\" >Удалить</a></td></tr>";
                }
            }

        }

        [WebMethod]
        public static RespData AddNewDriver(string DriverFIO, string GosNumber)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                JALSAVEL_Dirvers _Driver = new JALSAVEL_Dirvers();
                _Driver.FIO = DriverFIO;
                _Driver.ID = Guid.NewGuid();
               
                db.JALSAVEL_Dirvers.Add(_Driver);
                db.SaveChanges();
                db.Dispose();
            }

            return new RespData()
            {
                IsDone = true,
                Message = "ok"
            };

        }

        [WebMethod]
        public static RespData DeleteDriver(Guid RowID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {


                // Zero affected rows means no driver had that ID, which yields IsDone false.
                var _Del = db.Database.ExecuteSqlCommand("DELETE FROM [dalridor_nordevik].[dbo].[JALSAVEL_Dirvers]  WHERE [ID]={0}", RowID);
                if (_Del == 0)
                {
                    db.Dispose();
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Не найден указанный водитель"
                    };
                }
                db.Dispose();
            }
           
            return new RespData()
            {
                IsDone = true,
                Message = "ok"
            };

        }
    }
}
