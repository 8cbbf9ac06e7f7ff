/*
 * Runs a page where a signed-in manager picks one of their depots, sees its stock and builds a
 * customer request from it. Page_Load fills the depot selector with "ID|type" values and renders
 * the first depot's stock table. The static web methods then reload a depot's rows, list customers
 * and keep a per-manager temporary cart in CustomerTempRequestData. ADDTempData and SaveTempData
 * write that cart with counts capped at current stock, ShowTempData reads it back, and
 * CreateRequest turns it into a saved request and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.Services;
using System.Linq.Expressions;
using NORDEVIK.sklad;

namespace NORDEVIK.rom
{
    public partial class _default : System.Web.UI.Page
    {
        /// <summary>
        /// Builds the selector from the manager's access rows and preloads the table for the first
        /// listed depot. It runs on every request to the page, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var UserName = User.Identity.Name;
                // Access rows are matched by user name only. Their DepotType picks the table the
                // depot is checked against: 1 for refrigerator depots and 0 for dry warehouses.
                var ManagersDepot = E.CustomerManagersDepotAccess.Where(x => x.UserName == UserName).ToList();
                foreach (var item in ManagersDepot)
                {
                    if (item.DepotType == 1)
                    {

                        // An access row whose depot no longer exists in its table is left out of
                        // the selector.
                        var DepoExist = E.RefregeratorDepots.Where(x => x.ID == item.DepotID).Count() > 0;
                        if (DepoExist)
                        {
                            var Li = new ListItem();
                            // The option value packs the depot ID and its type code, for example
                            // "<guid>|1". The later Split on '|' and Guid.Parse depend on this
                            // exact format.
                            Li.Value = item.DepotID.ToString() + "|1";
                            Li.Text = item.DepotName;
                            DepotSelector.Items.Add(Li);
                        }


                    }
                    if (item.DepotType == 0)
                    {
                        var DepoExist = E.DryWarehouse.Where(x => x.ID == item.DepotID).Count() > 0;
                        if (DepoExist)
                        {
                            var Li = new ListItem();
                            Li.Value = item.DepotID.ToString() + "|0";
                            Li.Text = item.DepotName;
                            DepotSelector.Items.Add(Li);
                        }
                    }
                }
                // With no accessible depot the selector stays empty and no stock table is
                // rendered.
                if (DepotSelector.Items.Count == 0)
                {
                    E.Dispose();
                    return;
                }
                // Only the first option is preloaded. Other depots are fetched later through
                // DepotChange.
                var First = DepotSelector.Items[0].Value;
                var Parts = First.Split(new char[] { '|' });
                var depID = Guid.Parse(Parts[0]);
                switch (Parts[1])
                {
                    case "1":
                        // Refrigerator sections with a count of zero are hidden, and the rest are
                        // sorted by flavor name. The refrigerator branch passes an empty bar code.
                        var CellItems = E.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == depID && x.Count > 0).OrderBy(x => x.FlavorName).ToList();
                       
                        foreach (var s in CellItems)
                        {
                            AddRowInDepotTable(s.ID, Parts[1], s.FlavorName, s.Count, s.CellType, "");
                        }

                        break;
                    case "0":
                        // Dry warehouse cells are not filtered by count and are sorted by their
                        // Value text. The cast on Count.Value throws if a cell has no count.
                        var Items = E.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == depID).OrderBy(x => x.Value).ToList();
                        foreach (var s in Items)
                        {
                            AddRowInDepotTable(s.ID, Parts[1], s.Value, (int)s.Count.Value, s.EdIzm, s.BarCode);
                        }
                        break;
                }
                E.Dispose();
            }

        }

        /// <summary>
        /// Appends one stock row to the page literal. The numeric input starts at 0 and is bounded
        /// by min 0 and max MaxCount. data-r holds the cell ID and data-dtype holds the type code
        /// ("1" refrigerator, "0" dry). Text cells are HTML-encoded.
        /// </summary>
        private void AddRowInDepotTable(Guid rowID, string DepType, string NameValue, int MaxCount, string EdIzm, string BarCode)
        {
            TableContentDEPOT.Text += "<tr><td>" + HttpUtility.HtmlEncode(NameValue) + "</td><td><input value=\"0\" type=\"number\" min=\"0\" max=\"" + MaxCount + "\" data-dtype=\"" + DepType + "\" data-r=\"" + rowID + "\" class=\"form-control DepValues\"/></td><td>" + HttpUtility.HtmlEncode(EdIzm) + "</td><td>" + HttpUtility.HtmlEncode(BarCode) + "</td></tr>";
        }

        /// <summary>
        /// Returns the same row markup as AddRowInDepotTable as a string, so DepotChange can build
        /// a depot table without the page instance.
        /// </summary>
        private static string DepotTableRowHtml(Guid rowID, string DepType, string NameValue, int MaxCount, string EdIzm, string BarCode)
        {
            return "<tr><td>" + HttpUtility.HtmlEncode(NameValue) + "</td><td><input type=\"number\" value=\"0\" min=\"0\" max=\"" + MaxCount + "\" data-dtype=\"" + DepType + "\" data-r=\"" + rowID + "\" class=\"form-control DepValues\"/></td><td>" + HttpUtility.HtmlEncode(EdIzm) + "</td><td>" + HttpUtility.HtmlEncode(BarCode) + "</td></tr>";
        }

        /// <summary>
        /// Turns customers into six-cell rows: phone, type name, name, sender, address and a select
        /// button. The button carries the customer ID in data-r.
        /// </summary>
        private static List<string[]> FillTable(List<Customers> Data)
        {
            var RetList = new List<string[]>();
            foreach (var item in Data)
            {
                RetList.Add(new string[]{
                    HttpUtility.HtmlEncode(item.CustomerPhoneNumber),
                    Rcustomer.GetName(item.CustomerType),
                    HttpUtility.HtmlEncode(item.CustomerName),
                    HttpUtility.HtmlEncode(item.SenderFIO),
                    HttpUtility.HtmlEncode(item.Adress),
                    "<button type=\"Button\" class=\"btn btn-info seluser\"  data-r=\""+item.CustomerID+"\"><i class=\"fa fa-check\"></i></button>"});
            }
            return RetList;
        }

        /// <summary>
        /// Returns only active customers, ordered by phone number, as rows built by FillTable.
        /// </summary>
        [WebMethod]
        public static List<string[]> Show()
        {
            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                return FillTable(E.Customers.Where(x => x.IsActive == true).OrderBy(x => x.CustomerPhoneNumber).ToList());
            }
        }

        /// <summary>
        /// Returns the customer's fields in the fixed order ID, name, phone, address. First()
        /// throws when no customer has the given ID.
        /// </summary>
        [WebMethod]
        public static List<object> CustomerInfo(Guid ID)
        {
            List<object> Ret = new List<object>();
            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var cust = E.Customers.Where(x => x.CustomerID == ID).First();

                Ret.Add(cust.CustomerID);
                Ret.Add(cust.CustomerName);
                Ret.Add(cust.CustomerPhoneNumber);
                Ret.Add(cust.Adress);
                E.Dispose();
            }
            return Ret;
        }

        /// <summary>
        /// Renders cart rows with an editable count input whose data-r is the cart row's own ID,
        /// which is the ID SaveTempData looks up. min 0 allows zero, and SaveTempData treats zero
        /// as removal.
        /// </summary>
        private static List<string[]> FillTempTable(List<CustomerTempRequestData> Data)
        {
            var RetList = new List<string[]>();
            foreach (var item in Data)
            {
                RetList.Add(new string[]{                 
                    HttpUtility.HtmlEncode(item.ProductName),
                    "<input type=\"number\" data-r=\""+item.ID+"\" class=\"form-control pcount\" min=\"0\" value=\""+item.Count+"\"></input>",
                    HttpUtility.HtmlEncode(item.EdIzm),
                    HttpUtility.HtmlEncode(item.ProductInfo)});
            }
            return RetList;
        }

        /// <summary>
        /// Lists the current manager's cart. First() throws if the identity has no aspnet_Users
        /// row.
        /// </summary>
        [WebMethod]
        public static List<string[]> ShowTempData()
        {
            List<string[]> Ret;
            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var ThisName = System.Web.HttpContext.Current.User.Identity.Name;
                var UserID = E.aspnet_Users.Where(x => x.UserName == ThisName).First().UserId;

                Ret = FillTempTable(E.CustomerTempRequestData.Where(x => x.refManager == UserID).ToList());
            }
            return Ret;
        }

        /// <summary>
        /// Returns the stock-table HTML for a selector value of the form "ID|type". It returns an
        /// empty string when the current user has no access row for that depot ID. The type part
        /// must be "1" or "0"; any other value also yields an empty string.
        /// </summary>
        [WebMethod]
        public static string DepotChange(string Value)
        {
            string Response = "";
            var Param = Value.Split(new char[] { '|' });
            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                Guid depID = Guid.Parse(Param[0]);
                var ThisName = System.Web.HttpContext.Current.User.Identity.Name;
                if (E.CustomerManagersDepotAccess.Where(x => x.UserName == ThisName && x.DepotID == depID).Count() == 0)
                {
                    return Response;
                }
                switch (Param[1])
                {
                    case "1": var CellItems = E.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == depID && x.Count > 0).OrderBy(x => x.FlavorName).ToList();

                        foreach (var s in CellItems)
                        {
                            Response += DepotTableRowHtml(s.ID, Param[1], s.FlavorName, s.Count, s.CellType, "");
                        }

                        break;
                    case "0":

                        var Items = E.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == depID).OrderBy(x => x.Value).ToList();

                        foreach (var s in Items)
                        {
                            Response += DepotTableRowHtml(s.ID, Param[1], s.Value, (int)s.Count.Value, s.EdIzm, s.BarCode);
                        }
                        break;
                }
                E.Dispose();
            }

            return Response;
        }

        /// <summary>
        /// Client payload for both cart methods. In ADDTempData, ID is a depot cell ID and
        /// DepotType uses the selector codes. In SaveTempData, ID is a cart row ID and DepotType is
        /// not read.
        /// </summary>
        public class ClientSendTempData
        {
            public int Count { get; set; }
            public Guid ID { get; set; }
            public int DepotType { get; set; }
        }

        /// <summary>
        /// Adds or replaces cart lines for the current manager. Entries with a count of zero or
        /// less are skipped and leave any existing line for that product untouched.
        /// </summary>
        [WebMethod]
        public static RespData ADDTempData(List<ClientSendTempData> TempData)
        {

            if (TempData == null)
            {
                return new RespData { IsDone = false, Message = "Укажите количетсво наименования" };
            }

            if (TempData.Count == 0)
            {
                return new RespData { IsDone = false, Message = "Укажите количетсво наименования" };
            }

            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var ThisName = System.Web.HttpContext.Current.User.Identity.Name;
                var UserID = E.aspnet_Users.Where(x => x.UserName == ThisName).First().UserId;

                RefregeratorDepoSectionsInfo RDS = null;
                DryWarehouseCellsDetails DWarh = null;

                foreach (var item in TempData)
                {
                    if (item.Count > 0)
                    {
                        switch (item.DepotType)
                        {
                            case 1: RDS = E.RefregeratorDepoSectionsInfo.Include("RefregeratorDepots").Where(x => x.ID == item.ID).First();
                                var TempRecord = new CustomerTempRequestData();
                                // The raw DELETE runs immediately, while the new row is only added
                                // when SaveChanges runs. Together they keep at most one cart line
                                // per product per manager, and a repeat submission replaces the
                                // earlier count.
                                E.Database.ExecuteSqlCommand("DELETE FROM [dbo].[CustomerTempRequestData]      WHERE [refProduct]={0} AND [refManager]={1}", RDS.ID, UserID);
                                // Caps the request at the section's stock. For example, asking for
                                // 15 from a section holding 10 stores 10.
                                if (item.Count > RDS.Count)
                                {
                                    item.Count = RDS.Count;
                                }
                                TempRecord.Count = item.Count;
                                // In the cart, refrigerator lines are stored with DepotType 0, the
                                // reverse of the selector code. SaveTempData relies on this
                                // mapping when it looks up stock.
                                TempRecord.DepotType = 0;
                                TempRecord.EdIzm = RDS.CellType;
                                TempRecord.ID = Guid.NewGuid();
                                TempRecord.ProductName = RDS.FlavorName;
                                TempRecord.RefDepot = RDS.refDepot;
                                TempRecord.ProductInfo = "";
                                TempRecord.refManager = UserID;
                                TempRecord.refProduct = RDS.ID;
                                TempRecord.DepotName = RDS.RefregeratorDepots.DepotName + " (холодильник)";
                                E.CustomerTempRequestData.Add(TempRecord);
                                break;
                            case 0: DWarh = E.DryWarehouseCellsDetails.Include("DryWarehouse").Where(x => x.ID == item.ID).First();
                                var DryTempRecord = new CustomerTempRequestData();
                                E.Database.ExecuteSqlCommand("DELETE FROM [dbo].[CustomerTempRequestData]      WHERE [refProduct]={0} AND [refManager]={1}", DWarh.ID, UserID);
                                if (item.Count > DWarh.Count)
                                {
                                    // Dry stock is nullable, and Count.Value throws here when it
                                    // is null. A request above a stock of 7.9 stores (int)7.9 = 7.
                                    item.Count = (int)DWarh.Count.Value;
                                }
                                DryTempRecord.Count = item.Count;
                                // Dry warehouse lines are stored with DepotType 1 in the cart.
                                DryTempRecord.DepotType = 1;
                                DryTempRecord.EdIzm = DWarh.EdIzm;
                                DryTempRecord.ID = Guid.NewGuid();
                                DryTempRecord.ProductName = DWarh.Value;
                                DryTempRecord.RefDepot = DWarh.refDryWareHouse;
                                DryTempRecord.ProductInfo = DWarh.BarCode;
                                DryTempRecord.refManager = UserID;
                                DryTempRecord.refProduct = DWarh.ID;
                                DryTempRecord.DepotName = DWarh.DryWarehouse.Name  +" (склад)";
                                E.CustomerTempRequestData.Add(DryTempRecord);
                                break;
                        }
                    }





                }
                // Commits every queued cart row in one call. The DELETEs issued inside the loop
                // were already executed before this point.
                E.SaveChanges();
                E.Dispose();
            }
            return new RespData { IsDone = true };
        }

        /// <summary>
        /// Updates counts of existing cart lines. A count of zero or less deletes the line.
        /// </summary>
        [WebMethod]
        public static RespData SaveTempData(List<ClientSendTempData> Data)
        {
            if (Data == null)
            {
                return new RespData { IsDone = false, Message = "Укажите количетсво наименования" };
            }

            if (Data.Count == 0)
            {
                return new RespData { IsDone = false, Message = "Укажите количетсво наименования" };
            }

            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var ThisName = System.Web.HttpContext.Current.User.Identity.Name;
                var UserID = E.aspnet_Users.Where(x => x.UserName == ThisName).First().UserId;
                foreach (var item in Data)
                {
                    // The lookup is restricted to the manager's own rows. A missing row stops
                    // processing, but SQL already run for earlier items in the list stays applied.
                    var Temp = E.CustomerTempRequestData.Where(x => x.ID == item.ID && x.refManager == UserID).FirstOrDefault();
                    if (Temp == null)
                    {
                        return new RespData { IsDone = false, Message = "Не найдена указанная запись" };
                    }
                    if (item.Count <= 0)
                    {
                        E.Database.ExecuteSqlCommand("DELETE FROM [dbo].[CustomerTempRequestData]      WHERE [ID]={0}", item.ID);
                    }
                    else
                    {
                        
                        // ?? binds only to the dry branch, so a dry cell with a null count reads
                        // as 0. A missing refrigerator section yields the default 0 from
                        // FirstOrDefault.
                        double Stock = Temp.DepotType == 0 ? E.RefregeratorDepoSectionsInfo.Where(x => x.ID == Temp.refProduct).Select(x => x.Count).FirstOrDefault() : E.DryWarehouseCellsDetails.Where(x => x.ID == Temp.refProduct).Select(x => x.Count).FirstOrDefault() ?? 0;
                        // Caps at current stock. For example, 12 requested against a stock of 8 is
                        // stored as 8. A missing product caps the line at 0 without deleting it.
                        if (item.Count > Stock)
                        {
                            item.Count = (int)Stock;
                        }
                        // Counts are written through direct SQL, so no SaveChanges call is needed
                        // in this method.
                        E.Database.ExecuteSqlCommand("UPDATE [dbo].[CustomerTempRequestData]  SET  [Count]={0}   WHERE [ID]={1}", item.Count, item.ID);
                    }
                }
                E.Dispose();
            }

            return new RespData { IsDone = true };
        }

        /// <summary>
        /// Converts the manager's cart into a request for the given customer. It first requires a
        /// delivery date strictly later than the current date and time.
        /// </summary>
        [WebMethod]
        public static RespData CreateRequest(Guid CustomerID, DateTime DelivDate, bool HaveCheck, bool HaveFact, string TimePeriod)
        {
            // The comparison includes the time of day, so today's date at midnight is already
            // rejected.
            if (DelivDate <= DateTime.Now)
            {
                return new RespData { IsDone = false, Message = "Дата доставки должна бывть выше текущей даты" };
            }


            using (NORDEVIKEntities E = new NORDEVIKEntities())
            {
                var ThisName = System.Web.HttpContext.Current.User.Identity.Name;
                var Manager = E.aspnet_Users.Where(x => x.UserName == ThisName).First();


                var TempData = E.CustomerTempRequestData.Where(x => x.refManager == Manager.UserId).ToList();
                // An empty cart creates nothing.
                if (TempData.Count == 0)
                {
                    return new RespData { IsDone = false, Message = "Укажите количество наименования для заказа" };
                }


                var ToSaveH = new CustomersRequests();

                ToSaveH.DelivDate = DelivDate;
                ToSaveH.DelivPeriod = TimePeriod;
                ToSaveH.HaveCheck = HaveCheck;
                ToSaveH.HaveFacture = HaveFact;
                ToSaveH.ID = Guid.NewGuid();
                ToSaveH.refCustomer = CustomerID;
                // The send moment is split across two fields: SendDate holds the date only and
                // SendTime holds the time of day.
                ToSaveH.SendDate = DateTime.Now.Date;
                ToSaveH.SendFrom = "";
                ToSaveH.SendTime = DateTime.Now.TimeOfDay;
                ToSaveH.SendUserFIO = Manager.FIO;
                ToSaveH.SenededUserID = Manager.UserId;
                ToSaveH.Status = "new";

                E.CustomersRequests.Add(ToSaveH);

                foreach (var item in TempData)
                {
                    // Lines with a zero count are not copied into the request. Cart entries are
                    // otherwise copied field by field, including the swapped DepotType code.
                    if(item.Count != 0)
                    {
                        var ToSaveD = new CustomerRequestsInfo();
                        ToSaveD.Count = item.Count;
                        ToSaveD.DepotName = item.DepotName;
                        ToSaveD.DepotType = item.DepotType;
                        ToSaveD.EdIzm = item.EdIzm;
                        ToSaveD.ID = Guid.NewGuid();
                        ToSaveD.ProductInfo = item.ProductInfo;
                        ToSaveD.ProductName = item.ProductName;
                        ToSaveD.refDepot = item.RefDepot;
                        ToSaveD.refProduct = item.refProduct;
                        ToSaveD.refRequests = ToSaveH.ID;

                        E.CustomerRequestsInfo.Add(ToSaveD);
                    }
                    

                }

                // The header and all lines are saved together. If this call throws, the DELETE
                // below is not reached and the cart remains for another attempt.
                E.SaveChanges();

                // Clears every cart line of the manager, including zero-count lines that were not
                // copied into the request.
                E.Database.ExecuteSqlCommand("DELETE FROM [dbo].[CustomerTempRequestData]  WHERE [refManager]={0}", Manager.UserId);


                E.Dispose();
            }




            return new RespData { IsDone = true };
        }
    }
}
