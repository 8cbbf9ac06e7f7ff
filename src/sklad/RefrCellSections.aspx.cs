/*
 * Serves a warehouse page that shows each refrigerator depot's sections as an HTML table of
 * buttons and lets the browser read and edit one cell through static page methods. Page_Load
 * checks the user, fills the depot, flavor, cell type and trade point pickers, and renders the
 * table for the first depot by name. GetDepotSectionInfo renders the same table markup for another
 * depot. Each button carries a "row_cell" position, which GetCellInformation and SaveCellsInfo
 * split on '_' to find the cell. TestSignal adds a device job row for the depot's assigned device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class RefrCellSections : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both checks redirect to the login page, and the return stops any data loading for
            // users who are anonymous or not in the sklad role.
            if (!User.Identity.IsAuthenticated) { Response.Redirect("../login.aspx"); return; }
            if (!User.IsInRole("sklad")) { Response.Redirect("../login.aspx"); return; }
            // The lists and table are built only on the first GET, so a postback does not add
            // every option a second time.
            if (IsPostBack) { return; }
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                RefregeratorDepots[] Depots = DB.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                TradePoints[] TPs = DB.TradePoints.OrderBy(x => x.TradePointName).ToArray();
                CellsTypes[] CTypes = DB.CellsTypes.OrderBy(x => x.Value).ToArray();
                // The placeholder option has an empty value, so the list can send back "no cell
                // type chosen".
                CellTypeSelector.Items.Add(new ListItem("Не указано", ""));
                foreach (CellsTypes C in CTypes) { CellTypeSelector.Items.Add(new ListItem(C.Value, C.ID.ToString())); };
                foreach (TradePoints TP in TPs)
                {
                    // Only the name is HTML-encoded; the checkbox value carries the trade point ID
                    // for client script to collect.
                    TradePointContainer.Text += "<label><input type=\"checkbox\" class=\"flat tpch\" value=\"" + TP.ID + "\" />" + HttpUtility.HtmlEncode(TP.TradePointName) + "</label>";
                }
                IceCreamFlovors[] Flovors = DB.IceCreamFlovors.OrderBy(x => x.FlovorName).ToArray();
                FlavorSelector.Items.Add(new ListItem("Не указано", ""));
                foreach (IceCreamFlovors F in Flovors)
                {
                    FlavorSelector.Items.Add(new ListItem(F.FlovorName, F.ID.ToString()));
                }
                // The option order matches the array order, so the depot rendered below is also
                // the first entry in DepotSelector.
                foreach (RefregeratorDepots RD in Depots) { DepotSelector.Items.Add(new ListItem(RD.DepotName, RD.ID.ToString())); };

                if (Depots.Count() > 0)
                {
                    Guid FirstDepotInSystem = Depots.First().ID;
                    var depot = new { ID = FirstDepotInSystem };
                    string TableContent = "";
                    string RowCells = "";
                    // Sorting by Row and then filtering each row again below groups the cells into
                    // table rows.
                    List<RefregeratorDepoSectionsInfo> Cells = DB.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == depot.ID).OrderBy(x => x.Row).ToList();
                    if (Cells.Count > 0)
                    {
                        var maxrow = Cells.Max(x => x.Row);
                        // Rows run from 0 to the largest Row. If only rows 0 and 2 exist, row 1 is
                        // still emitted as an empty <tr></tr>.
                        for (int pos = 0; pos < Cells.Max(x => x.Row) + 1; pos++)
                        {
                            TableContent += "<tr>";
                            RowCells = "";
                            RefregeratorDepoSectionsInfo[] rs = Cells.Where(x => x.Row == pos).OrderBy(x => x.Cell).ToArray();
                            foreach (RefregeratorDepoSectionsInfo r in rs)
                            {
                                // The data-pos value such as "2_5" is the CellPosition format the
                                // page methods parse. The button text shows the cell's Count, the
                                // number of linked trade points and the flavor label.
                                RowCells += "<td><a data-pos=\"" + r.Row + "_" + r.Cell + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + r.Count + "</span> <i class=\"fa fa-inbox\"></i> " + r.TradePointsInCell.Count + ":" + GetFlavor(r.FlavorName) +"</a></td>";
                            }
                            TableContent += RowCells + "</tr>";
                        }
                        SectionsPresenter.Text = TableContent;
                    }
                }
                DB.Dispose();
            }
        }

        /// <summary>
        /// Returns one label when a flavor name is set and another when it is empty.
        /// </summary>
        private string GetFlavor(string Value)
        {
            if (Value.Length > 0) { return "Да"; } else { return "Нет"; }
        }

        /// <summary>
        /// The result is only the &lt;tr&gt; rows, with no table tag, ready to replace the table
        /// body on the client.
        /// </summary>
        [WebMethod]
        public static string GetDepotSectionInfo(Guid DepotID)
        {
            string TableContent = "";
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                RefregeratorDepots[] Depots = DB.RefregeratorDepots.OrderBy(x => x.ID == DepotID).ToArray();

                if (Depots.Count() > 0)
                {
                    Guid FirstDepotInSystem = Depots.First().ID;
                    string RowCells = "";
                    // Cells are filtered by the DepotID argument, so a depot with no sections
                    // gives an empty string.
                    List<RefregeratorDepoSectionsInfo> Cells = DB.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == DepotID).OrderBy(x => x.Row).ToList();
                    if (Cells.Count > 0)
                    {
                        var maxrow = Cells.Max(x => x.Row);
                        for (int pos = 0; pos < Cells.Max(x => x.Row) + 1; pos++)
                        {
                            TableContent += "<tr>";
                            RowCells = "";
                            RefregeratorDepoSectionsInfo[] rs = Cells.Where(x => x.Row == pos).OrderBy(x => x.Cell).ToArray();
                            foreach (RefregeratorDepoSectionsInfo r in rs)
                            {
                                // The markup matches Page_Load's, so both code paths produce the
                                // same buttons.
                                RowCells += "<td><a data-pos=\"" + r.Row + "_" + r.Cell + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + r.Count + "</span> <i class=\"fa fa-inbox\"></i> " + r.TradePointsInCell.Count + ":" + FlavorSetYesNo(r.FlavorName) + "</a></td>";
                            }
                            TableContent += RowCells + "</tr>";
                        }
                    }
                }
                DB.Dispose();
            }
            return TableContent;
        }

        /// <summary>
        /// This copies GetFlavor because a static page method cannot call the instance method
        /// without a page object.
        /// </summary>
        private static string FlavorSetYesNo(string Value)
        {
            if (Value.Length > 0) { return "Да"; } else { return "Нет"; }
        }

        [WebMethod]
        public static RespData SaveCellsInfo(Guid RefDepot, CellsInfoData CD)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // An unknown depot returns a failure result before anything is parsed or changed.
                if (DB.RefregeratorDepots.Where(x => x.ID == RefDepot).Count() == 0) { return new RespData { IsDone = false, Message = "Не найден указанный склад" }; }
                // The placeholder text is stored as an empty string, which the flavor label code
                // then reads as "not set".
                if (CD.FlavorName == "Не указано") { CD.FlavorName = ""; }
                if (CD.CellTypeName == "Не указано") { CD.CellTypeName = ""; }
                // For "3_7", posX is 3 (Row) and posY is 7 (Cell). Malformed input throws here
                // because this method has no try/catch.
                int posX = Int32.Parse(CD.CellPosition.Split('_')[0]);
                int posY = Int32.Parse(CD.CellPosition.Split('_')[1]);
                // First throws if no section matches, so the method only edits existing cells and
                // never creates one.
                RefregeratorDepoSectionsInfo curCell = DB.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == RefDepot && x.Row == posX && x.Cell == posY).First();
                curCell.FlavorName = CD.FlavorName;
                curCell.Row = posX;
                curCell.Cell = posY;
                curCell.refDepot = RefDepot;
                curCell.Count = CD.Count;
                curCell.CellType = CD.CellTypeName;
                // Cell fields are saved before the links are replaced, so a failure later still
                // leaves the new field values in place.
                DB.SaveChanges();
                // A null list means "no trade points": the existing links are deleted and none are
                // added.
                if (CD.CellsTPs == null)
                {
                    DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[TradePointsInCell] WHERE [refRefregeratorDepoSectionsInfo]={0}", curCell.ID);
                }
                else
                {
                    // Existing links are deleted first, so the saved set is exactly the list sent
                    // by the client.
                    DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[TradePointsInCell] WHERE [refRefregeratorDepoSectionsInfo]={0}", curCell.ID);
                    foreach (TPInCell TPC in CD.CellsTPs)
                    {
                        TradePointsInCell Point = new TradePointsInCell();
                        Point.ID = Guid.NewGuid();
                        Point.refRefregeratorDepoSectionsInfo = curCell.ID;
                        // Guid.Parse throws on a bad TPID, after the delete and any points already
                        // saved in earlier passes.
                        Point.RefTrafePoint = Guid.Parse(TPC.TPID);
                        Point.TradePointName = TPC.TargetPointName;
                        DB.TradePointsInCell.Add(Point);
                        // Each point is saved inside the loop, one SaveChanges call per link.
                        DB.SaveChanges();
                    }
                }
                DB.Dispose();
            }
            return new RespData { IsDone = true, Message = "" };
        }

        [WebMethod]
        public static CellsInfoData GetCellInformation(Guid DepotID, string CellPosition)
        {
            int Row;
            int Cell;
            CellsInfoData RetData = new CellsInfoData();
            try
            {
                // A position with no underscore or a non-numeric part is caught below and returns
                // null.
                Row = Int32.Parse(CellPosition.Split('_')[0]);
                Cell = Int32.Parse(CellPosition.Split('_')[1]);
            }
            catch
            {
                return null;
            }
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                List<RefregeratorDepoSectionsInfo> QRes = DB.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == DepotID && x.Row == Row && x.Cell == Cell).ToList();
                // Null also means no cell exists at that position in the depot.
                if (QRes.Count == 0) { DB.Dispose(); return null; }
                RetData.CellPosition = CellPosition;
                if (QRes.First().TradePointsInCell.Count == 0)
                {
                    // No links give a null list instead of an empty one, the same meaning
                    // SaveCellsInfo gives to null.
                    RetData.CellsTPs = null;
                }
                else
                {
                    List<TPInCell> TPList = new List<TPInCell>();
                    foreach (TradePointsInCell CTP in QRes[0].TradePointsInCell)
                    {
                        TPInCell CTPI = new TPInCell();
                        CTPI.TargetPointName = CTP.TradePointName;
                        // The ID is sent as a string because SaveCellsInfo reads it back with
                        // Guid.Parse.
                        CTPI.TPID = CTP.RefTrafePoint.ToString();
                        TPList.Add(CTPI);
                    }
                    RetData.CellsTPs = TPList;
                }
                RetData.CellTypeName = QRes[0].CellType;
                RetData.Count = QRes[0].Count;
                RetData.FlavorName = QRes[0].FlavorName;
            }
            return RetData;
        }

        [WebMethod]
        public static RespData TestSignal(string CellInfo, Guid SID)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                List<RefregeratorDepots> Depots = DB.RefregeratorDepots.Where(x => x.ID == SID).ToList();
                if (Depots.Count == 0) { DB.Dispose(); return new RespData { IsDone = false, Message = "Не найден указанный склад" }; }
                // A depot with no assigned device returns a failure and adds no job.
                if (Depots[0].DeviceID == null) { DB.Dispose(); return new RespData { IsDone = false, Message = "Назначьте устройство " }; }
                DevJobs NewTask = new DevJobs();
                NewTask.DateAdd = DateTime.Now;
                NewTask.DeviceID = Depots[0].DeviceID;
                NewTask.ID = Guid.NewGuid();
                // For CellInfo "abc", MessageData becomes "Test{abc};".
                NewTask.MessageData = "Test{" + CellInfo + "};";
                // The job row is inserted with the "New" status and the current local time; the
                // device itself is not contacted here.
                NewTask.Status = "New";
                DB.DevJobs.Add(NewTask);
                DB.SaveChanges();
                DB.Dispose();
            }
            return new RespData { IsDone = true, Message = "ok" };
        }
    }
}
