/*
 * Builds the admin view of dry warehouses, their cells and their linked trade points, and serves
 * the page's web methods that change that data. On first load it fills the depot selector, renders
 * one checkbox per trade point (checked when linked to the first depot by name) and renders a
 * table of that depot's cells. GetDepotSectionInfo rebuilds the same table markup for another
 * depot, so both builders must stay in step. AddToCellData, GetCellValues and RemoveCellValue
 * manage the detail rows of one cell, each identified by the cell ID carried in the table's
 * data-pos attribute. AddTradepoints and GetTradepointsinDW write and read the depot's trade point
 * links, and TestSignal queues a device job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Web.Configuration;

namespace NORDEVIK.AdminPanel
{
    public partial class ContentShelves : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Postbacks skip all loading, so the selector, checkboxes and table are built only on
            // the initial request.
            if (IsPostBack)
                return;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {

                // Sorted by Name, so depots[0] is the depot whose links and cells the page shows
                // first.
                var depots = db.DryWarehouse.OrderBy(x => x.Name).ToArray();
                this.DepotSelector.DataSource = depots;
                this.DepotSelector.DataBind();

                var tradepoints = db.TradePoints.OrderBy(x => x.TradePointName).ToArray();

             
                // Stays null when there are no depots, which selects the all-unchecked branch
                // below.
                TradepointsinDrywarehouse[] TPINDW=null;

                if (depots.Length > 0)
                {
                    Guid firstDepotID = depots[0].ID;

                    TPINDW = db.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == firstDepotID).ToArray();
                }


                // The else pairs with this if, because the foreach is this if's whole body.
                if (TPINDW == null)
                    foreach (var tp in tradepoints)
                    {
                        // The checkbox value is the trade point's Guid, and only the name is
                        // HTML-encoded.
                        TradePointContainer.Text += "<label><input type=\"checkbox\"  class=\"flat tpch\" value=\""+tp.ID+"\" />"+HttpUtility.HtmlEncode(tp.TradePointName)+"</label>";
                    }
                else
                {
                    foreach (var tp in tradepoints)
                    {
                        // Checked when any link row of the first depot refers to this trade point,
                        // found by a scan of the whole link array for each trade point.
                        if (TPINDW.Where(x => x.TradePointID == tp.ID).Count() > 0)
                            TradePointContainer.Text += "<label><input type=\"checkbox\" checked  class=\"flat tpch\" value=\"" + tp.ID + "\" />" + HttpUtility.HtmlEncode(tp.TradePointName) + "</label>";
                           else
                            TradePointContainer.Text += "<label><input type=\"checkbox\"  class=\"flat tpch\" value=\"" + tp.ID + "\" />" + HttpUtility.HtmlEncode(tp.TradePointName) + "</label>";

                    }
                }

                if (depots.Count() > 0)
                {
                    var firstDepot = new { ID = depots.First().ID };

                    string row = "", td = "";

                    // Include loads each cell's detail rows together with the cell, so the Sum on
                    // each badge reads rows that are already loaded.
                    var sections = db.DryWarehouseCellsInfo.Include("DryWarehouseCellsDetails").Where(x => x.refDryWareHouse == firstDepot.ID).OrderBy(x=>x.Row).ToList();

                    if (sections.Count > 0)
                    {

                        // Rows run from 0 up to the highest Row inclusive, and a missing row
                        // number still yields an empty tr. For example, cells in rows 0 and 2 give
                        // three tr elements, and the middle one is empty.
                        for (int i = 0; i < sections.Max(x => x.Row) + 1; i++)
                        {

                            row += "<tr>";
                            // td is reset for each row so that cells from the previous row are not
                            // repeated.
                            td = "";

                            foreach (var item in sections.Where(x => x.Row == i).OrderBy(x => x.Cell).ToArray())
                            {
                                // data-pos holds the cell ID, and the badge shows the total Count
                                // of the cell's detail rows. For example, rows of 3 and 2.5 show
                                // 5.5, and a cell with no detail rows shows 0.
                                td += "<td><a data-pos=\"" + item.ID + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + item.DryWarehouseCellsDetails.Sum(g => g.Count) + "</span> <i class=\"fa fa-dropbox\"></i></a></td>";
                            }

                            row += td + "</tr>";

                        }

                        // Set only when the depot has cells. Otherwise the literal keeps its
                        // markup content.
                        this.SectionsPresenter.Text = row;


                    }



                }



                db.Dispose();
            }
        }

        /// <summary>
        /// Adds one detail row to a cell and returns every row now in that cell, so the client can
        /// redraw the whole list from one response.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static DryWarehouceCellDataInfo AddToCellData(Guid DryWarehouseID, Guid CellID, String Name, String EdIzm, Double Count)
        {
            DryWarehouceCellDataInfo resp = new DryWarehouceCellDataInfo();
            List<WarehouseCellData> data = new List<WarehouseCellData>();

           // Runs before any database work. A Count of 0.5 is rejected while 1 or 1.5 is accepted,
           // and a rejection returns no CellData.
           if(Count<1)
            return new DryWarehouceCellDataInfo() { IsDone = false, Message = "Поле количество не может быть меньше 1" };
             


            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {

                DryWarehouseCellsDetails rec = new DryWarehouseCellsDetails();
                rec.Count = Count;
                rec.EdIzm = EdIzm;
                rec.ID = Guid.NewGuid();
                rec.refDryWareHouse = DryWarehouseID;
                rec.refDryWareHouseCellsInfo = CellID;
                // The item name is stored in the Value column, which GetCellValues later maps back
                // to Name.
                rec.Value = Name;

                db.DryWarehouseCellsDetails.Add(rec);
                // Saved before the query below, so the new row appears in the returned list.
                db.SaveChanges();

                var cellDatas = db.DryWarehouseCellsDetails.Where(x => x.refDryWareHouseCellsInfo == CellID).ToArray();

                foreach (var cellData in cellDatas)
                {
                    data.Add(new WarehouseCellData() { Count = cellData.Count, Edizm = cellData.EdIzm, Name = cellData.Value, RefCell = cellData.refDryWareHouseCellsInfo, RowID = cellData.ID });
                }
                
                resp.IsDone = true;
                resp.CellData = data;
                
                db.Dispose();

            }


            return resp;


        }

        /// <summary>
        /// Returns the cell table markup for the chosen depot, built the same way as in Page_Load,
        /// together with the Guids of its linked trade points. A depot with no cells leaves both
        /// TableContent and TPsInfo at their DWInfo defaults.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static DWInfo GetDepotSectionInfo(Guid DepotID)
        {
            DWInfo resp = new DWInfo();

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
               
                var depots = db.DryWarehouse.OrderBy(x => x.ID == DepotID).ToArray();

                if (depots.Count() > 0)
                {
                    string row = "", td = "";

                    var sections = db.DryWarehouseCellsInfo.Include("DryWarehouseCellsDetails").Where(x => x.refDryWareHouse == DepotID).OrderBy(x=>x.Row).ToList();

                    if (sections.Count > 0)
                    {

                        for (int i = 0; i < sections.Max(x => x.Row) + 1; i++)
                        {

                            row += "<tr>";
                            td = "";

                            foreach (var item in sections.Where(x => x.Row == i).OrderBy(x => x.Cell).ToArray())
                            {
                                td += "<td><a data-pos=\"" + item.ID.ToString() + "\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">" + item.DryWarehouseCellsDetails.Sum(x => x.Count).ToString() + "</span> <i class=\"fa fa-dropbox\"></i> </a></td>";

                            }

                            row += td + "</tr>";

                        }

                        // Filled only inside the branch for a depot that has cells, so a depot
                        // without cells returns no trade point IDs.
                        resp.TPsInfo = db.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == DepotID).Select(x => x.TradePointID).ToArray(); ;
                        resp.TableContent = row;


                    }



                }



                db.Dispose();
            }




            return resp;
        }

        /// <summary>
        /// Deletes one detail row by its ID. ExecuteSqlCommand sends {0} as a parameter, and a
        /// result of zero affected rows means no row had that ID.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData RemoveCellValue(Guid RowID)
        {
            RespData resp = new RespData();

            int affectedrows = 0;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                affectedrows = db.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[DryWarehouseCellsDetails] WHERE [ID]={0};", RowID);
                db.Dispose();
            }


            if (affectedrows == 0)
            {
                resp.IsDone = false;
                resp.Message = "Не найдена указанная строка";
                return resp;
            }

            resp.IsDone = true;
            return resp;
        }


        /// <summary>
        /// Returns the cell's detail rows mapped to WarehouseCellData, or an empty list for an
        /// unknown cell.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<WarehouseCellData> GetCellValues(Guid CellID)
        {
            List<WarehouseCellData> resp = new List<WarehouseCellData>();

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var vals = db.DryWarehouseCellsDetails.Where(x => x.refDryWareHouseCellsInfo == CellID).ToArray();

                foreach (var val in vals)
                {
                    resp.Add(new WarehouseCellData() 
                    { Count = val.Count, Edizm = val.EdIzm, Name = val.Value, RefCell = val.refDryWareHouseCellsInfo, RowID = val.ID });
                }
                db.Dispose();
            }

            return resp;
        }


        /// <summary>
        /// Queues a test job for the warehouse's device instead of sending anything itself. It
        /// fails when the warehouse is missing or when its DeviceID is null.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData TestSignal(String CellInfo, Guid SID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var warhouse = db.DryWarehouse.Where(x => x.ID == SID).ToList();

                if (warhouse.Count == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найден указанный склад" };
                }
                if (warhouse[0].DeviceID == null)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Назначте устройство " };
                }

                DevJobs job = new DevJobs();
                job.DateAdd = DateTime.Now;
                job.DeviceID = warhouse[0].DeviceID;
                job.ID = Guid.NewGuid();
                // CellInfo is placed between the braces exactly as the caller sent it.
                job.MessageData = "Test{" + CellInfo + "};";
                job.Status = "New";

                db.DevJobs.Add(job);
                db.SaveChanges();

                db.Dispose();

                
            }
         

            return new RespData() { IsDone = true, Message = "ok" };
        }


        /// <summary>
        /// Replaces the depot's whole set of trade point links: every existing link is deleted,
        /// then one link is inserted per item, so an empty array clears them all.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData AddTradepoints(Guid SID, TPInCell[] TradePointsData)
        {
            

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // The delete runs on its own, before the inserts and outside any shared
                // transaction.
                db.Database.ExecuteSqlCommand("DELETE FROM [NORDEVIK].[dbo].[TradepointsinDrywarehouse] WHERE [refDryWarehouse]={0}", SID);

                foreach (var item in TradePointsData)
                {
                    TradepointsinDrywarehouse tpinDw = new TradepointsinDrywarehouse();
                    tpinDw.ID = Guid.NewGuid();
                    tpinDw.refDryWarehouse = SID;
                    // Guid.Parse throws on a malformed TPID. The links saved before that item, and
                    // the earlier delete, remain in place.
                    tpinDw.TradePointID = Guid.Parse(item.TPID);
                    tpinDw.TradePointName = item.TargetPointName;

                    db.TradepointsinDrywarehouse.Add(tpinDw);
                    // Saves each link separately, one round trip per item.
                    db.SaveChanges();
                }



                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "ok" };
        }


        /// <summary>
        /// Returns the Guids of the trade points linked to the depot, with no ordering applied.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<Guid> GetTradepointsinDW(Guid SID)
        {
            List<Guid> resp;

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                resp = db.TradepointsinDrywarehouse.Where(x => x.refDryWarehouse == SID).Select(x=>x.TradePointID).ToList();
                db.Dispose();
            }

            return resp;
        }

    }

  
}
