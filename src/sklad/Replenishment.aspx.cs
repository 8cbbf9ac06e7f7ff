/*
 * Lets sklad users pick a depot and book a scanned item into one of its sections. Page_Load fills
 * refrSelector with depots sorted by name. GetFlavorByCode takes a 13-digit barcode and a depot
 * ID. It reads the flavor code from the barcode, finds the depot's sections assigned to that
 * flavor's name, and adds one unit to the first section whose net count from GetFullCount is not
 * the depot's VCount. The barcode is also recorded against that section. The result goes back in a
 * FlavorData, including the value GetFlavorMass reads from the barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace NORDEVIK.sklad
{
    public class ReplenishmentA : System.Web.UI.Page
    {
        protected HtmlSelect refrSelector;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated) { Response.Redirect("../login.aspx"); return; }
            if (!User.IsInRole("sklad")) { Response.Redirect("../login.aspx"); return; }
            if (IsPostBack) { return; }
            using (NORDEVIKEntities EDM = new NORDEVIKEntities())
            {
                List<RefregeratorDepots> depots = EDM.RefregeratorDepots.OrderBy(x=>x.DepotName).ToList();
                foreach (RefregeratorDepots depot in depots)
                {
                    // The item value is the depot Guid as a string, which the page method takes
                    // back as DI.
                    refrSelector.Items.Add(new ListItem(depot.DepotName, depot.ID.ToString()));
                }
                EDM.Dispose();
            }
        }

        [WebMethod]
        public static FlavorData GetFlavorByCode(string BarCode, Guid DI)
        {
            FlavorData DL = new FlavorData();

            // Only 13-character strings that long.TryParse accepts go on, so the fixed index
            // ranges in GetFlavorId and GetFlavorMass stay within the string.
            if (BarCode.Length!=13)
            {
                DL.Message = "Укажите верный код вкуса";
                DL.IsDone = false;
                return DL;
            }

            long res = 0;
            if (!long.TryParse(BarCode,out res))
            {
                DL.Message = "Укажите верный код вкуса";
                DL.IsDone = false;
                return DL;
            }

            using (NORDEVIKEntities EDM=new NORDEVIKEntities())
            {
                string flCode = GetFlavorId(BarCode);

                List<IceCreamFlovors> flavors = EDM.IceCreamFlovors.Where(x=>x.FlavorCode==flCode).ToList();

                if (flavors.Count==0)
                {
                    DL.IsDone = false;
                    DL.Message = "Не найден указанный вкус";
                    return DL;
                }
                // When several flavors share the code, the first one returned is used. Sections
                // are matched by this name, not by the code.
                string FlavorName = flavors[0].FlovorName;

                // First throws when no depot has ID DI. VCount is the value each section's net
                // count is compared against.
                int Count = EDM.RefregeratorDepots.Where(x => x.ID == DI).Select(x => x.VCount).First();

                // Sections are ordered by their Guid ID, so the section chosen depends on that
                // ordering, not on its row or cell.
                List<RefregeratorDepoSectionsInfo> RDSIs = EDM.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == DI && x.FlavorName==FlavorName).OrderBy(x => x.ID).ToList();

                bool WasSet = false;
                Guid RowId = Guid.Empty;

                if (RDSIs.Count>0)
                {
                    foreach(RefregeratorDepoSectionsInfo RDSI in RDSIs)
                    {
                        // A section is skipped only when its net count equals VCount exactly. The
                        // first other section gets Count+1, computed from the value loaded above,
                        // and a BarCodesData row that links the barcode to that section.
                        if (GetFullCount(RDSI.ID,RDSI.Count,EDM)!=Count && WasSet==false)
                        {
                            EDM.Database.ExecuteSqlCommand("UPDATE [dalridor_nordevik].[dbo].[RefregeratorDepoSectionsInfo] SET [Count] = @p0 WHERE [ID]=@p1", RDSI.Count + 1, RDSI.ID);
                            EDM.Database.ExecuteSqlCommand("INSERT INTO [dalridor_nordevik].[dbo].[BarCodesData] ([ID] ,[refCell],[BarCode])  VALUES (@p0, @p1, @p2)", Guid.NewGuid(), RDSI.ID, BarCode);
                            WasSet = true;
                            RowId = RDSI.ID;
                            break;
                        }
                    }

                    if (WasSet)
                    {
                        DL.IsDone = true;
                        DL.Message = "ok";
                        DL.Code = flCode;
                        DL.FlavorName = flavors[0].FlovorName;
                        DL.Mass = GetFlavorMass(BarCode).ToString();
                        DL.RowID = RowId;
                        return DL;
                    }
                    else
                    {
                        DL.IsDone = false;
                        DL.Message = "Все ячейки заполнены";
                        return DL;
                    }

                    
                }
                else
                {
                    DL.IsDone = false;
                    DL.Message = "Назначьте вкусы для ячеек";
                    return DL;
                }
            }
                          
        }

        /// <summary>
        /// Returns the stored count plus the sum of "-" request entries minus the sum of "+"
        /// entries for the section. For example, Count 10 with "-" entries summing to 3 and "+"
        /// entries summing to 2 gives 11. Sum over an empty list is 0, so with no entries the
        /// stored count is returned.
        /// </summary>
        private static int GetFullCount(Guid RefCell, int CountInCell, NORDEVIKEntities con)
        {
            
            int CountFull = 0;
            int CountReservedInPlus = 0;
            int CountReservedInMinus = 0;

            List<DepotValueinRequest> DVR = con.DepotValueinRequest.Where(x => x.refCellValue == RefCell && x.Status == "+").ToList();

            CountReservedInPlus = DVR.Sum(x => x.Count);

            List<DepotValueinRequest> DVRR = con.DepotValueinRequest.Where(x => x.refCellValue == RefCell && x.Status == "-").ToList();

            CountReservedInMinus = DVRR.Sum(x => x.Count);


            CountFull = CountInCell + CountReservedInMinus - CountReservedInPlus;

            return CountFull;

        }

        /// <summary>
        /// Parses the characters from index 7 to the end and divides by 10000. For a 13-digit code
        /// whose last six digits are 012345, that gives 12345 / 10000 = 1.2345.
        /// </summary>
        private static double GetFlavorMass(string Code)
        {

            string res = "";
            for (int i=7;i<Code.Length;i++)
            {
                res += Code[i];
            }

            return double.Parse(res)/10000;
        }

        /// <summary>
        /// Returns the six characters at indexes 1 to 6, skipping the first character.
        /// </summary>
        private static string GetFlavorId(string BarCode)
        {
            string res = "";
            for (int i = 1; i < 7; i++)
            {
                res += BarCode[i];
            }

            return res;
        }

    }
}
