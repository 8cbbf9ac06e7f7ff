/*
 * Lists vehicles by make and registration number in an admin table, and lets client script add or
 * delete them. Rows are rendered into TSDataRows only on the initial request. AddNewCar and
 * DeleteCar each open their own entity context and answer with RespData.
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
    
    public partial class cars : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Literal TSDataRows;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A postback returns before querying, so rows are built only on the first GET.
            if (IsPostBack)
                return;


            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Ordered by make. Each row's delete link carries the car ID in data-r, which is
                // the value DeleteCar expects.
                var _Cars = db.JALSAVEL_CarNumbers.OrderBy(x => x.Marka).ToList();
                foreach (var _row in _Cars)
                {
                    TSDataRows.Text += "<tr><td>" + HttpUtility.HtmlEncode(_row.Marka) + "</td><td>" + HttpUtility.HtmlEncode(_row.GosNumber) + "</td><td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + _row.ID.ToString() + "\" >Удалить</a></td></tr>";
                }
                db.Dispose();
            }
           
        }

        [WebMethod]
        public static RespData AddNewCar(string Marka,string GosNumber)
        {
            using (NORDEVIKEntities db = new  NORDEVIKEntities())
            {
                JALSAVEL_CarNumbers _Car = new JALSAVEL_CarNumbers();
                _Car.GosNumber = GosNumber;
                _Car.ID = Guid.NewGuid();
                _Car.Marka = Marka;
                db.JALSAVEL_CarNumbers.Add(_Car);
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
        public static RespData DeleteCar(Guid RowID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {


                // Zero affected rows means no car had that ID, which yields IsDone false.
                // Otherwise the result is "ok".
                var _Del = db.Database.ExecuteSqlCommand("DELETE FROM [dalridor_nordevik].[dbo].[JALSAVEL_CarNumbers]    WHERE [ID]={0}", RowID);
                if (_Del == 0)
                {
                    db.Dispose();
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Не найдена указанная строка"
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
