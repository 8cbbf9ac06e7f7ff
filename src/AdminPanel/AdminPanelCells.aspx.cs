/*
 * Maintains the list of cell type names. On the first request, the page renders each CellsTypes
 * value, sorted by value, into STTable. Each row has a delete link that carries its ID.
 * CreateNewCellType inserts a name of 1 to 256 characters. DeleteCellType first blanks CellType in
 * RefregeratorDepoSectionsInfo rows that use that name, then deletes the type row. It reports
 * failure when no row was deleted or when an exception occurs.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace NORDEVIK.AdminPanel
{
    public partial class CellsTypesEditor : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The table is built only on the first request, so a postback does not append the same
            // rows twice.
            if (IsPostBack) return;
            using (NORDEVIKEntities DB=new NORDEVIKEntities())
            {
                CellsTypes[] Types = DB.CellsTypes.OrderBy(x => x.Value).ToArray();
                foreach (CellsTypes ct in Types)
                {
                    STTable.Text += "<tr><td>" + HttpUtility.HtmlEncode(ct.Value) + "</td><td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteST\" data-val=\""+ct.ID.ToString()+"\">Удалить</a></td></tr>";
                }
                DB.Dispose();
            }
        }
        [WebMethod]
        public static RespData CreateNewCellType(string CellType)
        {
            // Only length is checked and duplicates are not looked up, so the same name can be
            // stored more than once.
            if (CellType.Length == 0) return new RespData() { IsDone = false, Message = "Укажите название ячейки" };
            if (CellType.Length > 256) return new RespData() { IsDone = false, Message = "Слишком длинное название ячейки" };
            using(NORDEVIKEntities DB=new NORDEVIKEntities())
            {
                CellsTypes st = new CellsTypes();
                st.ID = Guid.NewGuid();
                st.Value = CellType;
                DB.CellsTypes.Add(st);
                DB.SaveChanges();
                DB.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }
        [WebMethod]
        public static RespData DeleteCellType(Guid CellID)
        {
            try
            {
                int dNum=0;
                using(NORDEVIKEntities DB=new NORDEVIKEntities())
                {
                    // Sections refer to a cell type by its text, not its ID, so the text is read
                    // before the type row is deleted. First() throws for an unknown ID, and the
                    // catch below turns that into a failure response.
                    string ctype = DB.CellsTypes.Where(x => x.ID == CellID).First().Value;
                    DB.Database.ExecuteSqlCommand("UPDATE [NORDEVIK].[dbo].[RefregeratorDepoSectionsInfo]  SET [CellType] = '' WHERE [CellType]={0}", ctype);
                    // dNum is the number of rows affected; 0 means the type row was not found at
                    // delete time.
                    dNum=DB.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[CellsTypes]   WHERE [ID]='" + CellID + "'");
                    DB.Dispose();
                }
                if (dNum == 0) return new RespData() { IsDone = false, Message = "Название типа ячейки не было удалено" };
                return new RespData() { IsDone = true, Message = "" };
            }catch(Exception Oops)
            {
                // Every exception gives the same generic message, and the exception details are
                // not returned.
                return new RespData() { IsDone = false, Message = "Ошибка при удалени строки" };
            }
        }
    }
}
