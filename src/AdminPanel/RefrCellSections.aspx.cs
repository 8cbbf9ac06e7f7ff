/*
 * Shows and edits the grid of sections in a refrigerated depot. On the first request, Page_Load
 * fills the depot, flavor and cell type dropdowns and the trade point checkboxes. It also renders
 * an HTML table of section buttons for the first depot by name, and GetDepotSectionInfo rebuilds
 * the same markup for any depot ID. Each button carries its position as "Row_Cell" in data-pos,
 * the same format that GetCellInformation and SaveCellsInfo parse to find one section by depot,
 * row and cell. TestSignal queues a device job for the depot's assigned device instead of changing
 * sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public partial class RefrCellSections : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Controls are filled only on the first GET, because on postback the dropdown items
            // and literal text come back from view state and adding them again would duplicate
            // them.
            if (IsPostBack) return;

            using (var db = new NORDEVIKEntities())
            {
                var RDepots = db.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                var TradePoints = db.TradePoints.OrderBy(x => x.TradePointName).ToArray();

                var CTypes = db.CellsTypes.OrderBy(x => x.Value).ToArray();

                // The first option has an empty value, so no cell type is chosen by default;
                // SaveCellsInfo turns this placeholder text back into an empty string.
                CellTypeSelector.Items.Add(new ListItem("Не указано", ""));
                foreach (var cType in CTypes)
                {
                    CellTypeSelector.Items.Add(new ListItem(cType.Value, cType.ID.ToString()));
                }

                foreach (var TP in TradePoints)
                {
                    // Each trade point becomes raw checkbox markup whose value is the trade point
                    // ID; only the name is HTML-encoded.
                    TradePointContainer.Text += "<label><input type=\"checkbox\" class=\"flat tpch\" value=\"" + TP.ID + "\" />" + HttpUtility.HtmlEncode(TP.TradePointName) + "</label>";
                }

                var IceCreamFlovors = db.IceCreamFlovors.OrderBy(x => x.FlovorName).ToArray();
                FlavorSelector.Items.Add(new ListItem("Не указано", ""));

                foreach (var IceCreamFlovor in IceCreamFlovors)
                {
                    FlavorSelector.Items.Add(new ListItem(IceCreamFlovor.FlovorName, IceCreamFlovor.ID.ToString()));
                }

                foreach (var refregeratorDepot in RDepots)
                {
                    DepotSelector.Items.Add(new ListItem(refregeratorDepot.DepotName, refregeratorDepot.ID.ToString()));
                }

                // The section grid is built only when at least one depot exists, so with no depots
                // SectionsPresenter keeps its markup default.
                if (RDepots.Count() > 0)
                {
                    // The first depot in name order is the one whose grid appears on first load;
                    // grids for other depots come from GetDepotSectionInfo.
                    var defaultDepot = RDepots.First().ID;
                    string table = "";

                    string row_buttons = "";

                    // Include loads every section's TradePointsInCell in the same query, so the
                    // per-button trade point count needs no extra query per section.
                    var rds = db.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == defaultDepot).OrderBy(x => x.Row).ToList();
                    if (rds.Count > 0)
                    {
                        // Rows run from 0 up to the largest stored Row, so a missing row index
                        // still gives an empty row; for example, sections in rows 0 and 2 give
                        // three rows, with the middle one as <tr></tr>.
                        for (int row = 0; row <= rds.Max(x => x.Row); row++)
                        {
                            table += "<tr>";
                            row_buttons = "";

                            var rowSections = rds.Where(x => x.Row == row).OrderBy(x => x.Cell).ToArray();
                            foreach (var refregeratorDepoSectionsInfo in rowSections)
                            {
                                // Each button shows the section count as a badge, the number of
                                // linked trade points, and Да/Нет for whether a flavor is set;
                                // data-pos is Row_Cell, e.g. row 1, cell 3 gives "1_3".
                                row_buttons += "<td><a data-pos=\"" + refregeratorDepoSectionsInfo.Row + "_" + refregeratorDepoSectionsInfo.Cell + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + refregeratorDepoSectionsInfo.Count + "</span> <i class=\"fa fa-inbox\"></i> " + refregeratorDepoSectionsInfo.TradePointsInCell.Count + ":" + GetFlavor(refregeratorDepoSectionsInfo.FlavorName) + "</a></td>";
                            }

                            table += row_buttons + "</tr>";
                        }

                        // When the depot has no sections, the presenter text is left unset.
                        SectionsPresenter.Text = table;
                    }
                }
            }
        }



        /// <summary>
        /// Returns "Да" (yes) when a flavor name is non-empty and "Нет" (no) when it is empty;
        /// Value must be non-null because Length is read directly.
        /// </summary>
        private string GetFlavor(string Value)
        {
            if (Value.Length > 0)
                return "Да";
            return "Нет";
        }

        /// <summary>
        /// Static copy of GetFlavor for the static page method, which has no page instance to call
        /// the instance helper on.
        /// </summary>
        private static string FlavorSetYesNo(string Value)
        {
            if (Value.Length > 0)
                return "Да";
            return "Нет";
        }

        /// <summary>
        /// Returns the same section-button rows as Page_Load for the given depot, or an empty
        /// string when no sections match DepotID or the depot table is empty.
        /// </summary>
        [WebMethod]
        public static string GetDepotSectionInfo(Guid DepotID)
        {
            string result = "";
            NORDEVIK.NORDEVIKEntities db = new NORDEVIK.NORDEVIKEntities();
            try
            {
                var RDs = db.RefregeratorDepots.OrderBy(x => x.ID == DepotID).ToArray();

                if (RDs.Count() > 0)
                {
                    string table = "";
                    string row_buttons = "";

                    var rds = db.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == DepotID).OrderBy(x => x.Row).ToList();
                    if (rds.Count > 0)
                    {
                        // The loop runs up to the highest stored Row, as in Page_Load, so gaps in
                        // row numbers become empty table rows.
                        for (int row = 0; row <= rds.Max(x => x.Row); row++)
                        {
                            table += "<tr>";
                            row_buttons = "";

                            var rowSections = rds.Where(x => x.Row == row).OrderBy(x => x.Cell).ToArray();
                            foreach (var refregeratorDepoSectionsInfo in rowSections)
                            {
                                row_buttons += "<td><a data-pos=\"" + refregeratorDepoSectionsInfo.Row + "_" + refregeratorDepoSectionsInfo.Cell + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + refregeratorDepoSectionsInfo.Count + "</span> <i class=\"fa fa-inbox\"></i> " + refregeratorDepoSectionsInfo.TradePointsInCell.Count + ":" + FlavorSetYesNo(refregeratorDepoSectionsInfo.FlavorName) + "</a></td>";
                            }

                            table += row_buttons + "</tr>";
                        }

                        result = table;
                    }
                }
            }
            finally
            {
                // The finally block disposes the context even when a query throws.
                db.Dispose();
            }
            return result;
        }


        /// <summary>
        /// Overwrites the stored fields of one existing section and replaces its trade point links.
        /// It returns IsDone false only for an unknown depot, and throws when CellPosition is not
        /// two integers joined by '_' or no section has that row and cell.
        /// </summary>
        [WebMethod]
        public static RespData SaveCellsInfo(Guid RefDepot, CellsInfoData CD)
        {
            using (var db = new NORDEVIKEntities())
            {
                if (db.RefregeratorDepots.Where(x => x.ID == RefDepot).Count() == 0)
                {
                    var errr = new RespData();
                    errr.IsDone = false;
                    errr.Message = "Не найден указанный склад";
                    return errr;
                }

                // The dropdowns' "Не указано" (not specified) text is stored as an empty string,
                // the same empty value that CreateNewDepot gives new sections.
                if (CD.FlavorName == "Не указано")
                {
                    CD.FlavorName = "";
                }

                if (CD.CellTypeName == "Не указано")
                {
                    CD.CellTypeName = "";
                }

                // The first part is the row and the second the cell; e.g. "2_5" selects Row 2,
                // Cell 5.
                var posX = int.Parse(CD.CellPosition.Split('_')[0]);
                var posY = int.Parse(CD.CellPosition.Split('_')[1]);

                var section = db.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == RefDepot && x.Row == posX && x.Cell == posY).First();

                section.FlavorName = CD.FlavorName;
                section.Row = posX;
                section.Cell = posY;
                section.refDepot = RefDepot;
                section.Count = CD.Count;
                section.CellType = CD.CellTypeName;
                // The section fields are committed in their own SaveChanges before the trade point
                // links are rewritten.
                db.SaveChanges();

                if (CD.CellsTPs == null)
                {
                    // A null list clears every link for the section.
                    db.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[TradePointsInCell] WHERE [refRefregeratorDepoSectionsInfo]=@p0", section.ID);
                }
                else
                {
                    // Old links are deleted by raw SQL, then each posted trade point is inserted
                    // as a new row with a fresh ID and saved one at a time; Guid.Parse throws if a
                    // TPID is not a GUID.
                    db.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[TradePointsInCell] WHERE [refRefregeratorDepoSectionsInfo]=@p0", section.ID);
                    foreach (var cellsTP in CD.CellsTPs)
                    {
                        var newTP = new NORDEVIK.TradePointsInCell();
                        newTP.ID = Guid.NewGuid();
                        newTP.refRefregeratorDepoSectionsInfo = section.ID;
                        newTP.RefTrafePoint = Guid.Parse(cellsTP.TPID);
                        newTP.TradePointName = cellsTP.TargetPointName;
                        db.TradePointsInCell.Add(newTP);
                        db.SaveChanges();
                    }
                }
                db.Dispose();
            }


            var resp = new RespData();
            resp.IsDone = true;
            resp.Message = "";

            return resp;
        }

        /// <summary>
        /// Reads one section by depot and Row_Cell position. It returns null when the position does
        /// not parse or no section matches.
        /// </summary>
        [WebMethod]
        public static CellsInfoData GetCellInformation(Guid DepotID, string CellPosition)
        {
            int Row;
            int Cell;
            var resp = new CellsInfoData();
            try
            {
                Row = int.Parse(CellPosition.Split('_')[0]);
                Cell = int.Parse(CellPosition.Split('_')[1]);
            }
            catch
            {
                return null;
            }

            var db = new NORDEVIKEntities();
            try
            {
                var rds = db.RefregeratorDepoSectionsInfo.Include("TradePointsInCell").Where(x => x.refDepot == DepotID && x.Row == Row && x.Cell == Cell).ToList();

                if (rds.Count == 0)
                {
                    db.Dispose();
                    return null;
                }

                resp.CellPosition = CellPosition;
                // A section with no trade points reports CellsTPs as null rather than an empty
                // list.
                if (rds.First().TradePointsInCell.Count == 0)
                {
                    resp.CellsTPs = null;
                }
                else
                {
                    var listTPs = new List<TPInCell>();
                    // Each link row is copied into a TPInCell, with the trade point ID turned into
                    // its string form.
                    foreach (var trade in rds[0].TradePointsInCell)
                    {
                        var n = new TPInCell();
                        n.TargetPointName = trade.TradePointName;
                        n.TPID = trade.RefTrafePoint.ToString();
                        listTPs.Add(n);
                    }
                    resp.CellsTPs = listTPs;
                }

                resp.CellTypeName = rds[0].CellType;
                resp.Count = rds[0].Count;
                resp.FlavorName = rds[0].FlavorName;
            }
            finally
            {
                db.Dispose();
            }
            return resp;
        }

        /// <summary>
        /// Queues a DevJobs row with status "New" for the depot's device, with message "Test{" +
        /// CellInfo + "};"; e.g. CellInfo "X" gives "Test{X};". It returns IsDone false when the
        /// depot is missing or has no DeviceID.
        /// </summary>
        [WebMethod]
        public static RespData TestSignal(string CellInfo, Guid SID)
        {
            var db = new NORDEVIKEntities();

            try
            {
                var Depot = db.RefregeratorDepots.Where(x => x.ID == SID).ToList();
                if (Depot.Count == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найден указанный склад" };
                }

                if (Depot[0].DeviceID == null)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Назначьте устройство " };
                }

                var job = new NORDEVIK.DevJobs();
                job.DateAdd = DateTime.Now;
                job.DeviceID = Depot[0].DeviceID;
                job.ID = Guid.NewGuid();
                job.MessageData = "Test{" + CellInfo + "};";
                job.Status = "New";
                db.DevJobs.Add(job);
                db.SaveChanges();
                db.Dispose();
            }
            finally
            {
                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "ok" };
        }
    }
}
