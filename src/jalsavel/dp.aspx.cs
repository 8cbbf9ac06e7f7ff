/*
 * Manages a list of request parameter values. Page_Load renders each stored value with a delete
 * link. The two static page methods add a value or delete one by ID, each through its own entity
 * context, and report the outcome with RespData.
 */
namespace NORDEVIK.jalsavel
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    public partial class dp : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Literal ParamsDataRows;

        protected void Page_Load(object sender, EventArgs e)
        {

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Rendered on every load, postbacks included, with no ordering applied.
                var _Params = db.JALSAVEL_RequestDisParameters.ToList();
                foreach (var _row in _Params)
                {
                    // Values are HTML-encoded. The data-r attribute holds the row ID that
                    // RemoveParameter expects.
                    ParamsDataRows.Text += "<tr><td>" + HttpUtility.HtmlEncode(_row.Value) + "</td><td><a data-r=\"" + _row.ID + "\" class=\"delRow\">Удалить</a></td></tr>";
                }

                db.Dispose();
            }

        }

        [WebMethod]
        public static RespData RemoveParameter(Guid ID)
        {
            int _Count = 0;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
               // Zero affected rows means no parameter had that ID and yields IsDone false.
               // Success returns an empty Message.
               _Count =  db.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_RequestDisParameters]  WHERE [ID]={0}", ID);
                db.Dispose();
            }

            if (_Count == 0)
                return new RespData()
                {
                    IsDone = false,
                    Message = "Не найдена указанная строка"
                };


            return new RespData()
            {
                IsDone = true,
                Message = ""
            };
        }

        [WebMethod]
        public static RespData AddParameter(string Parameter)
        {
            // Only the empty string is refused, so a whitespace-only value is stored. A null
            // Parameter throws on Length.
            if (Parameter.Length == 0)
                return new RespData()
                {
                    IsDone = false,
                    Message = "Параметр не может быть пустым"
                };
            
            Guid _NewId = Guid.NewGuid();

                using (NORDEVIKEntities db = new NORDEVIKEntities())
                {
                    JALSAVEL_RequestDisParameters _par = new JALSAVEL_RequestDisParameters();
                    _par.ID = _NewId;
                    _par.Value = Parameter;
                    db.JALSAVEL_RequestDisParameters.Add(_par);
                    db.SaveChanges();
                    db.Dispose();
                }

            // Message carries the new row's ID.
            return new RespData()
            {
                IsDone = true,
                Message =  _NewId.ToString()
            };
        }


    }
}
