/*
 * Edits the list of cell type names for signed-in users in the "sklad" role. Page_Load renders the
 * names sorted by Value into STTable, each with a delete link carrying the ID in data-val.
 * CreateNewCellType checks the length and inserts a row with a new ID, and DeleteCellType first
 * clears the type's name from section records that use it and then deletes the type row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class CellsTypesEditor : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both checks run before the postback check, so postbacks are refused to the same
            // users.
            if (User.Identity.IsAuthenticated == false)
            {
                Response.Redirect("../login.aspx");
                return;
            }

            if (User.IsInRole("sklad") == false)
            {
                Response.Redirect("../login.aspx");
                return;
            }



             
            // The table is built only on the first request, not on postbacks.
            if (IsPostBack == true) return;


            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                CellsTypes[] cellTypes = bs.CellsTypes.OrderBy(x=>x.Value).ToArray();

                foreach (CellsTypes cellType in cellTypes)
                {

                    STTable.Text = STTable.Text + "<tr><td>" + HttpUtility.HtmlEncode(cellType.Value) + "</td><td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteST\" data-val=\"" + cellType.ID+"\">Удалить</a></td></tr>";                    
                }
                bs.Dispose();
            }
        }

        [WebMethod]
        public static RespData CreateNewCellType(string CellType)
        {
            // A name must be 1 to 256 characters long, e.g. a 257-character name gets the too-long
            // message and nothing is stored.
            if (CellType.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите название ячейки" };
            }

            if (CellType.Length > 256)
            {
                return new RespData() { IsDone = false, Message = "Слишком длинное название ячейки" };
            }


            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                CellsTypes NewRow = new CellsTypes();
                NewRow.ID = Guid.NewGuid();
                NewRow.Value = CellType;

                bs.CellsTypes.Add(NewRow);
                bs.SaveChanges();

                bs.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }

        [WebMethod]
        public static RespData DeleteCellType(Guid CellID)
        {
            try
            {
                int Resp = 0;
                using (NORDEVIKEntities bs = new NORDEVIKEntities())
                {
                    // The type's text is read first because sections store the type by its Value,
                    // not by ID; First throws for an unknown ID, which the catch below turns into
                    // a failure message.
                    string TypeValue = bs.CellsTypes.Where(x => x.ID == CellID).First().Value;

                    // Every section holding this type's name gets an empty CellType before the
                    // type row is deleted, so no section keeps a removed name.
                    bs.Database.ExecuteSqlCommand("UPDATE [NORDEVIK].[dbo].[RefregeratorDepoSectionsInfo]  SET [CellType] = '' WHERE [CellType]=@p0", TypeValue);


                     // Resp is the count of deleted rows; zero is reported as not deleted.
                     Resp = bs.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[CellsTypes]   WHERE [ID]=@p0", CellID);

                     bs.Dispose();
                }

                if (Resp == 0)
                {
                    return new RespData() { IsDone = false, Message = "Название типа ячейки не было удалено" };
                }

                return new RespData() { IsDone = true, Message = "" };
            }
            catch
            {
                // Any exception gives one generic failure message; if it comes after the UPDATE,
                // the cleared section values stay cleared.
                return new RespData() { IsDone = false, Message = "Ошибка при удалени строки" };                
            }
         }
    }
}
