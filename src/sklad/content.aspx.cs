/*
 * Backs the dry warehouse shelf page, where a user picks a warehouse, sees its cells as a grid
 * with item totals, edits what each cell holds and assigns trade points to the warehouse.
 * Page_Load fills the warehouse and barcode dropdowns, then renders the trade point checkboxes and
 * the cell grid for the first warehouse by name. When another warehouse is chosen,
 * GetDepotSectionInfo builds the same grid markup plus its linked trade point IDs. AddToCellData,
 * RemoveCellValue and GetCellValues write and read the DryWarehouseCellsDetails rows behind one
 * cell. AddTradepoints replaces a warehouse's trade point links, TestSignal queues a job for the
 * warehouse's device, and GetBarcodeData supplies defaults for a chosen barcode.
 */
using DevData;
using System;
using System.Web.UI;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web;

namespace NORDEVIK.sklad
{
    public class ContentShelves : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlSelect DepotSelector;
        protected System.Web.UI.WebControls.Literal TradePointContainer;
        protected System.Web.UI.HtmlControls.HtmlSelect BarCodeSelector;
        protected System.Web.UI.WebControls.Literal SectionsPresenter;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Users who are not signed in, and users without the sklad role, both go to the login
            // page; return stops any further work after the redirect.
            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("sklad"))
            {
                Response.Redirect("../login.aspx");
                return;
            }

            // Everything below runs only on the first request; postbacks leave the controls as
            // they are.
            if (IsPostBack)
                return;

            using (var Dbase = new NORDEVIKEntities())
            {
                // Sorted by name, so the first warehouse here is the one whose checkboxes and grid
                // Page_Load renders.
                var DepotList = Dbase.DryWarehouse.OrderBy(x => x.Name).ToArray();
                DepotSelector.DataSource = DepotList;
                DepotSelector.DataBind();
                // A placeholder with value 0 comes first so that no barcode is picked by default;
                // real entries show BarcodeValue as text and use Barcode as the value.
                BarCodeSelector.Items.Add(new System.Web.UI.WebControls.ListItem("---------------------------------------------------", "0"));
                foreach(var dwbc in Dbase.DWBarCodesData.ToList())
                {
                    BarCodeSelector.Items.Add(new System.Web.UI.WebControls.ListItem(dwbc.BarcodeValue, dwbc.Barcode));
                }
                var TradePoints  = Dbase.TradePoints.OrderBy(x => x.TradePointName).ToArray();
                // Stays null when there are no warehouses, and then every trade point is rendered
                // unchecked.
                TradepointsinDrywarehouse[] ThisWarehouseTradepoints = null;
                if (DepotList.Length > 0)
                {
                    var SID = DepotList[0].ID;
                    ThisWarehouseTradepoints = Dbase.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == SID).ToArray();
                }
                if (ThisWarehouseTradepoints == null)
                {
                    foreach (var tp in TradePoints)
                    {
                        TradePointContainer.Text = TradePointContainer.Text + "<label><input type=\"checkbox\"  class=\"flat tpch\" value=\"" + tp.ID + "\" />" + HttpUtility.HtmlEncode(tp.TradePointName) + "</label>";
                    }
                }
                else
                {
                    foreach (var tp in TradePoints)
                    {
                        // A trade point is checked when any link row of the first warehouse points
                        // to its ID.
                        if (ThisWarehouseTradepoints.Where(x => x.TradePointID == tp.ID).Count() > 0)
                        {
                            TradePointContainer.Text = TradePointContainer.Text + "<label><input type=\"checkbox\" checked  class=\"flat tpch\" value=\"" + tp.ID + "\" />" + HttpUtility.HtmlEncode(tp.TradePointName) + "</label>";
                        }
                        else
                        {
                            TradePointContainer.Text = TradePointContainer.Text + "<label><input type=\"checkbox\"  class=\"flat tpch\" value=\"" + tp.ID + "\" />" + HttpUtility.HtmlEncode(tp.TradePointName) + "</label>";
                        }
                    }
                }
                if (DepotList.Count() > 0)
                {
                    var DepotID = DepotList.First().ID;
                    string TableCOntent = "";
                    string Rows = "";
                    // Include loads each cell's detail rows in the same query, so the Sum in the
                    // loop below works on rows already loaded.
                    var Cells = Dbase.DryWarehouseCellsInfo.Include("DryWarehouseCellsDetails").Where(x => x.refDryWareHouse == DepotID).OrderBy(x => x.Row).ToList();
                    if (Cells.Count > 0)
                    {
                        var MaxPos = Cells.Max(x => x.Row);
                        // Row numbers run from 0 to the highest Row, and a number with no cells
                        // still yields an empty <tr>. Example: cells in rows 0 and 2 give three
                        // <tr> elements, the middle one empty. Within a row, cells are ordered by
                        // their Cell number.
                        for (int i = 0; i < Cells.Max(x => x.Row) + 1; i++)
                        {
                            TableCOntent += "<tr>";
                            Rows = "";
                            var CellsThisRow = Cells.Where(x => x.Row == i).OrderBy(x => x.Cell).ToArray();
                            foreach (var cell in CellsThisRow)
                            {
                                // data-pos holds the cell ID for the modal, and the badge shows
                                // the sum of Count over the cell's detail rows, 0 for an empty
                                // cell.
                                Rows += "<td><a data-pos=\"" + cell.ID + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + cell.DryWarehouseCellsDetails.Sum(g => g.Count) + "</span> <i class=\"fa fa-dropbox\"></i></a></td>";
                            }
                            TableCOntent += Rows + "</tr>";
                        }
                        // SectionsPresenter is set only when the first warehouse has cells;
                        // otherwise it keeps its markup text.
                        SectionsPresenter.Text = TableCOntent;
                    }
                }
                Dbase.Dispose();
            }
        }

        /// <summary>
        /// Adds one item row to a cell and returns the cell's whole list of items, so the client
        /// can redraw the cell in one round trip.
        /// </summary>
        [WebMethod]
        public static DryWarehouceCellDataInfo AddToCellData(Guid DryWarehouseID,Guid CellID,string Name,string EdIzm,double Count, string Barcode)
        {
            var Result = new DryWarehouceCellDataInfo();
            List<WarehouseCellData> Data = new List<WarehouseCellData>();
            // A Count below 1 is refused before the database is touched; for example 0.5 returns
            // IsDone false with the message.
            if (Count < 1)
            {
                return new DryWarehouceCellDataInfo()
                {
                    IsDone = false,
                    Message = "Поле количество не может быть меньше 1"
                };
            }
            using (var Dbase = new NORDEVIKEntities())
            {
                var RawData = new DryWarehouseCellsDetails()
                {
                    Count = Count,
                    EdIzm = EdIzm,
                    ID = Guid.NewGuid(),
                    refDryWareHouse = DryWarehouseID,
                    refDryWareHouseCellsInfo = CellID,
                    Value = Name
                };
                // With a null barcode the BarCode property is not set, so items entered by hand
                // need no barcode.
                if (Barcode != null)
                {
                    RawData.BarCode = Barcode;
                }
                Dbase.DryWarehouseCellsDetails.Add(RawData);
                // The save comes before the read below, so the returned list includes the new row.
                Dbase.SaveChanges();
                // Reads every detail row of the cell, not only the one just added.
                var TempData = Dbase.DryWarehouseCellsDetails.Where(x => x.refDryWareHouseCellsInfo == CellID).ToArray();
                foreach (var item in TempData)
                {
                    Data.Add(new WarehouseCellData()
                    {
                        Count = item.Count,
                        Edizm = item.EdIzm,
                        Name = item.Value,
                        RefCell = item.refDryWareHouseCellsInfo,
                        RowID = item.ID,
                    });
                }
                Result.IsDone = true;
                Result.CellData = Data;
                Dbase.Dispose();
            }
            return Result;
        }

        /// <summary>
        /// Returns grid markup built the same way as in Page_Load, plus the IDs of the trade points
        /// linked to the warehouse, so the client can swap in both when the warehouse selection
        /// changes.
        /// </summary>
        [WebMethod]
        public static DWInfo GetDepotSectionInfo(Guid DepotID)
        {
            DWInfo Result = new DWInfo();
            using (var Dbase = new NORDEVIKEntities())
            {
                var DepotList = Dbase.DryWarehouse.OrderBy(x => x.ID == DepotID).ToArray();
                if(DepotList.Count()>0)
                {
                    string TableCOntent = "";
                    string Rows = "";
                    var Cells = Dbase.DryWarehouseCellsInfo.Include("DryWarehouseCellsDetails").Where(x => x.refDryWareHouse == DepotID).OrderBy(x => x.Row).ToList();
                    // TPsInfo and TableContent are set only inside this branch; for a warehouse
                    // without cells the client gets the DWInfo defaults for both.
                    if (Cells.Count > 0)
                    {
                        var MaxPos = Cells.Max(x => x.Row);
                        for (int i = 0; i < Cells.Max(x => x.Row) + 1; i++)
                        {
                            TableCOntent += "<tr>";
                            Rows = "";
                            var CellsThisRow = Cells.Where(x => x.Row == i).OrderBy(x => x.Cell).ToArray();
                            foreach (var cell in CellsThisRow)
                            {
                                Rows += "<td><a data-pos=\"" + cell.ID.ToString() + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + cell.DryWarehouseCellsDetails.Sum(x=>x.Count).ToString() + "</span> <i class=\"fa fa-dropbox\"></i> </a></td>";
                            }
                            TableCOntent += Rows + "</tr>";
                        }
                        Result.TPsInfo = Dbase.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == DepotID).Select(x => x.TradePointID).ToArray();
                        Result.TableContent = TableCOntent;
                    }
                }
                Dbase.Dispose();
            }
            return Result;
        }

        /// <summary>
        /// Deletes one detail row by its ID with a direct SQL command and uses the affected-row
        /// count to tell whether that ID existed.
        /// </summary>
        [WebMethod]
        public static RespData RemoveCellValue(Guid RowID)
        {
            RespData Resp = new RespData();
            int NumberOfRowsAffected = 0;
            using (var Dbase = new NORDEVIKEntities())
            {
                 NumberOfRowsAffected = Dbase.Database.ExecuteSqlCommand(@"DELETE FROM [skladban_nordevik].[dbo].[DryWarehouseCellsDetails] WHERE [ID]=@RowID;", new Npgsql.NpgsqlParameter("@RowID", RowID));
                 Dbase.Dispose();
            }
            // A count of 0 means no row had that ID, which gives IsDone false with a not-found
            // message.
            if (NumberOfRowsAffected == 0)
            { 
                Resp.IsDone = false;
                Resp.Message = "Не найдена указанная строка";
            }
            else
             Resp.IsDone = true;
            return Resp;
        }

        /// <summary>
        /// Lists the detail rows of one cell in the same WarehouseCellData shape AddToCellData
        /// returns; a cell with no rows gives an empty list.
        /// </summary>
        [WebMethod]
        public static List<WarehouseCellData> GetCellValues(Guid CellID)
        {
            List<WarehouseCellData> Data = new List<WarehouseCellData>();
            using (var Dbase = new NORDEVIKEntities())
            {
                var TempData = Dbase.DryWarehouseCellsDetails.Where(x => x.refDryWareHouseCellsInfo == CellID).ToArray();
                foreach (var item in TempData)
                {
                    Data.Add(new WarehouseCellData()
                    {
                        Count = item.Count,
                        Edizm = item.EdIzm,
                        Name = item.Value,
                        RefCell = item.refDryWareHouseCellsInfo,
                        RowID = item.ID,
                    });
                }
                Dbase.Dispose();
            }
            return Data;
        }

        /// <summary>
        /// The device is not contacted here. The method adds a DevJobs row with status New for the
        /// warehouse's assigned device. It fails with a message when the warehouse does not exist
        /// or has no DeviceID.
        /// </summary>
        [WebMethod]
        public static RespData TestSignal(string CellInfo, Guid SID)
        {
            using (var Dbase = new NORDEVIKEntities())
            {
                List<DryWarehouse> warehouses = Dbase.DryWarehouse.Where(x => x.ID == SID).ToList();
                if (warehouses.Count == 0)
                {
                    Dbase.Dispose();
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Не найден указанный склад"
                    };
                }
                if (warehouses[0].DeviceID == null)
                {
                    Dbase.Dispose();
                    return new RespData()
                    {
                        IsDone = false,
                        Message = "Назначте устройство "
                    };
                }
                DevJobs newJob = new DevJobs();
                newJob.DateAdd = DateTime.Now;
                newJob.DeviceID = warehouses[0].DeviceID;
                newJob.ID = Guid.NewGuid();
                // CellInfo is inserted as sent; for example "A1" gives the message "Test{A1};".
                newJob.MessageData = "Test{" + CellInfo + "};";
                newJob.Status = "New";
                Dbase.DevJobs.Add(newJob);
                Dbase.SaveChanges();
                Dbase.Dispose();
            }
            return new RespData()
            {
                IsDone = true,
                Message = "ok"
            };
        }
        /// <summary>
        /// Replaces all trade point links of warehouse SID: it deletes the existing links, then
        /// adds one row per entry, so an empty array removes every link.
        /// </summary>
        [WebMethod]
        public static RespData AddTradepoints(Guid SID, TPInCell[] TradePointsData)
        {
            using (var Dbase = new NORDEVIKEntities())
            {
                // The delete runs as its own command, and each add below is saved on its own. If
                // an entry fails part way, for example a TPID that Guid.Parse rejects, the old
                // links are already gone and only the earlier new ones are stored.
                Dbase.Database.ExecuteSqlCommand(@"DELETE FROM [skladban_nordevik].[dbo].[TradepointsinDrywarehouse] WHERE [refDryWarehouse]=@SID", new Npgsql.NpgsqlParameter("@SID", SID));
                foreach (TPInCell Data in TradePointsData)
                {

                    TradepointsinDrywarehouse TDW = new TradepointsinDrywarehouse();
                    TDW.ID = Guid.NewGuid();
                    TDW.refDryWarehouse = SID;
                    TDW.TradePointID = Guid.Parse(Data.TPID);
                    // Stores the name sent by the client alongside the ID.
                    TDW.TradePointName = Data.TargetPointName;
                    Dbase.TradepointsinDrywarehouse.Add(TDW);
                    Dbase.SaveChanges();
                }
                Dbase.Dispose();
            }
            return new RespData()
            {
                IsDone = true,
                Message = "ok"
            };
        }

        /// <summary>
        /// Returns the same IDs GetDepotSectionInfo puts in TPsInfo, but also for warehouses that
        /// have no cells.
        /// </summary>
        [WebMethod]
        public static List<Guid> GetTradepointsinDW(Guid SID)
        {
            using (var Dbase = new NORDEVIKEntities())
            {
                var tradePointIds = Dbase.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == SID).Select(x=>x.TradePointID).ToList();
                Dbase.Dispose();
                return tradePointIds;
            }

        }

        [WebMethod]
        public static RespBarcodeData GetBarcodeData(string Barcode)
        {
            RespBarcodeData Resp = new RespBarcodeData();
            using (var Dbase = new NORDEVIKEntities())
            {
                // First throws when no row has this barcode, so an unknown barcode reaches the
                // client as an error, not as an empty result.
                var BC = Dbase.DWBarCodesData.Where(x => x.Barcode == Barcode).First();
                // With a null DefaultCount, Count keeps the RespBarcodeData default.
                if (BC.DefaultCount != null)
                {
                    Resp.Count = BC.DefaultCount.Value;
                }
                Resp.EdIzm = BC.DefaulEdIzm;
                Resp.Value = BC.BarcodeValue;
                Dbase.Dispose();
            }
            return Resp;
        }
    }
}
