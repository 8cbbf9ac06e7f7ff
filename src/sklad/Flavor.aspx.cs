/*
 * Maintains the list of ice cream flavors for the sklad role. The first page load renders each
 * flavor as a table row with a delete link. CreateNewFlovor validates a 13-character numeric code
 * and stores the flavor together with two values cut from that code. DeleteFlovor removes a flavor
 * by ID, returns the counts held in request lines for that flavor name to their refrigerator
 * sections, and then drops those lines. The flavor name, read before anything is deleted, is what
 * ties these steps together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class Flavor : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {

            }
            else
            {
                // Users who are not signed in, or are not in the sklad role, are redirected to the
                // login page before any data is read.
                if (!User.Identity.IsAuthenticated)
                {
                    this.Response.Redirect("../login.aspx");
                    return;
                }
                if (!User.IsInRole("sklad"))
                {
                    this.Response.Redirect("../login.aspx");
                    return;
                }
                using (NORDEVIKEntities dt = new NORDEVIKEntities())
                {
                    foreach (IceCreamFlovors ice in dt.IceCreamFlovors.OrderBy(x => x.FlovorName).ToArray())
                    {
                        // The flavor name is HTML-encoded. The data-val attribute holds the row ID
                        // for the client script behind the delete link.
                        FlovorTableContent.Text += "<tr>" +
                            "<td>" + HttpUtility.HtmlEncode(ice.FlovorName) + "</td>" +
                            "<td>" + ice.FlavorCode + "</td>" +
                            "<td>" + ice.FlavorMass + "</td>" +
                            "<td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteFlovor\" data-val=\""+ice.ID+"\">Удалить</a></td>"
                            + "</tr>";
                    }
                    dt.Dispose();
                }
            }
        }
        [System.Web.Services.WebMethod]
        public static RespData CreateNewFlovor(string FlavorName, string Code)
        {
            // Validation returns at the first failure: the name must be 1 to 500 characters, then
            // the code must be exactly 13 characters and parse as a long.
            if (FlavorName.Length==0)
            {
                return new RespData() {IsDone=false,Message="Укажите название вкуса" };
            }
            if (FlavorName.Length>500)
            {
                return new RespData() {IsDone = false, Message="Слишком длинное название вкуса" };
            }
            if (Code.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Числовой код не может быть пустым" };
            }
            if (Code.Length > 13|| Code.Length<13)
            {
                return new RespData() { IsDone = false, Message = "Указан не допустимый числовой код" };
            }
            else
            {
                long rez = -1;
                // TryParse rejects codes with non-numeric characters before the code is cut into
                // its parts.
                if (!long.TryParse(Code,out rez))
                {
                    return new RespData() { IsDone = false, Message = "Укажите число" };
                }
                using (NORDEVIKEntities dt = new NORDEVIKEntities())
                {

                    IceCreamFlovors newFlavor = new IceCreamFlovors();
                    newFlavor.FlovorName = FlavorName;
                    newFlavor.ID = Guid.NewGuid();
                    newFlavor.FlavorCode = GetFlavorId(Code);
                    newFlavor.FullCode = Code;
                    newFlavor.FlavorMass = GetFlavorMass(Code);
                    dt.IceCreamFlovors.Add(newFlavor);
                    dt.SaveChanges();
                    dt.Dispose();
                }
                return new RespData() { IsDone=true,Message=""};
            }
        }

        /// <summary>
        /// Takes the characters from position 7 to the end and divides their numeric value by
        /// 10000. For the code 4601234567890 this gives 567890 / 10000 = 56.789.
        /// </summary>
        private static double GetFlavorMass(string Code)
        {
            string rez = "";
            for(int i=7;i<Code.Length;i++)
            {
                rez += Code[i];
            }
            return double.Parse(rez) / 10000;
        }

        /// <summary>
        /// Returns the six characters at positions 1 to 6. For the code 4601234567890 this is
        /// 601234.
        /// </summary>
        private static string GetFlavorId(string BarCode)
        {
            string rez = "";
            for(int i=1;i<7;i++)
            {
                rez += BarCode[i];
            }
            return rez;
        }


        [System.Web.Services.WebMethod]
        public static RespData DeleteFlovor(Guid RowID)
        {
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    List<IceCreamFlovors> flavors = dt.IceCreamFlovors.Where(x => x.ID == RowID).ToList();
                    if (flavors.Count==0)
                    {
                        return new RespData() { IsDone = false, Message = "Не найдена указанная строка" };
                    }
                    // The name is read before the row is deleted, because the request lines below
                    // are matched by name rather than by flavor ID.
                    string FlName = flavors[0].FlovorName;

                    dt.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[RefregeratorDepoSectionsInfo]  SET [FlavorName] =@p0 WHERE [FlavorName]=@p1;", flavors.First().FlovorName, flavors.First().FlovorName);
                    dt.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[IceCreamFlovors] WHERE[ID]=@p0", RowID);

                    List<DepotValueinRequest> flavorValues = dt.DepotValueinRequest.Where(x => x.FlavorName == FlName).ToList();
                    RefregeratorDepoSectionsInfo section =null;
                    // Each request line's count is added back to the section it points to through
                    // refCellValue. First throws if that section does not exist.
                    foreach(DepotValueinRequest dv in flavorValues)
                    {
                        section = dt.RefregeratorDepoSectionsInfo.Where(x => x.ID == dv.refCellValue).First();
                        section.Count = section.Count+dv.Count;
                        dt.SaveChanges();
                    }
                    // The request lines are removed only after all their counts have been returned
                    // to the sections.
                    dt.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest] WHERE [FlavorName]=@p0", FlName);
                    dt.Dispose();
                }
                finally
                {
                    if (dt != null)
                        dt.Dispose();
                }
                return new RespData() { IsDone=true,Message=""};
            }
        }
    }
}
