/*
 * Backs a warehouse delivery page for a single request, plus the AJAX web methods that its client
 * script calls while items are issued. Page_Load checks the user's login and the "sklad" role,
 * then marks the request as "delivery" and renders its depot items into two literals.
 * ChangeBarCode takes each scan and lowers item counts. PCloseRequest and the public CloseRequest
 * close a request by hand. Closing copies the request, its item rows and its comments into history
 * tables, then deletes the live rows with raw SQL. It can also queue a TPMessages notice for the
 * user who sent the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BarcodeLib;
using System.Drawing.Printing;
using System.Data.Entity;
using DevData;
namespace NORDEVIK
{
    namespace sklad
    {
        /// <summary>
        /// Page state is limited to two literals filled during Page_Load. The web methods are
        /// static, so they see no page state and each opens its own NORDEVIKEntities context.
        /// </summary>
        public class deliveryA : System.Web.UI.Page
        {
     
            /// <summary>
            /// Receives a hidden div whose data-r attribute carries the request ID, so client
            /// script can pass it back to the web methods.
            /// </summary>
            protected Literal RQID;
            /// <summary>
            /// Receives the table rows, one per depot item of the request, appended in collection
            /// order.
            /// </summary>
            protected Literal ZTableContent;
        
            /// <summary>
            /// Each guard redirects and returns before any database work. Unauthenticated users and
            /// users outside "sklad" go to the login page. A missing or unparsable rid goes to
            /// default.aspx.
            /// </summary>
            protected void Page_Load(object sender, EventArgs e)
            {
     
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
                if (Request["rid"] == null)
                {
                    Response.Redirect("default.aspx");
                    return;
                }

                Guid rqid;
                if (!Guid.TryParse(Request["rid"], out rqid))
                {
                    Response.Redirect("default.aspx");
                    return;
                }
                using (NORDEVIKEntities con = new NORDEVIKEntities())
                {
                    // Only one request may be in delivery at a time. Any other request already in
                    // "delivery" sends the user back to default.aspx. Reloading the same request
                    // passes, because its own ID is excluded from the count.
                    if (con.Requests.Where(x => x.RequestStatus == "delivery" && x.ID != rqid).Count() > 0)
                    {
                        con.Dispose();
                        Response.Redirect("default.aspx");
                        return;
                    }
                    else
                    {

                        // First() throws when no request has this ID. Include loads the items
                        // eagerly for the loop below. The "delivery" status is saved before
                        // rendering, so a second user opening another request is then turned away
                        // by the check above.
                        Requests Xrequets = con.Requests.Include("DepotValueinRequest").Where(x => x.ID == rqid).First();
                        Xrequets.RequestStatus = "delivery";
                        con.SaveChanges();

                        RQID.Text = "<div id=\"RQID\" data-r=\"" + Xrequets.ID + "\" style=\"display:none\"></div>";
                        foreach (DepotValueinRequest dvr in Xrequets.DepotValueinRequest)
                        {
                            // Each row shows the flavor, the remaining count and a link with class
                            // "vd". The link's data-r holds the item ID and its text is the status
                            // from DescStatus.
                            ZTableContent.Text += "<tr><td>" + dvr.FlavorName + "</td><td>" + dvr.Count + "</td><td><a class=\"vd\" data-r=\"" + dvr.ID + "\">" + DescStatus(dvr.Status) + "</a></td></tr>";
                        }
                        con.Dispose();
                    }
                }
            }

            /// <summary>
            /// Maps the item status to display text. Only "+" counts as issued; "-", null or any
            /// other value shows the not-issued text.
            /// </summary>
            private string DescStatus(string StatusText)
            {
                if (StatusText == "+") return "Выдано";
                else return "Не выдано";
            }

            /// <summary>
            /// Manual close with a required reason. An empty comment returns IsDone false with a
            /// prompt. Otherwise it calls the private four-argument CloseRequest overload with
            /// status "close_-" and the comment as close text, then reports "ok".
            /// </summary>
            [System.Web.Services.WebMethod]
            public static RespData PCloseRequest(Guid RequestID, string Comment)
            {
                if (Comment.Length == 0) return new RespData() { IsDone = false, Message = "Укажите причину закрытия" };
                using (NORDEVIKEntities con = new NORDEVIKEntities())
                {
                    CloseRequest(con, RequestID, "close_-", Comment);
                    con.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }

            /// <summary>
            /// Marks every item of the request held in depot DID as issued, then archives the whole
            /// request once nothing is left open. Unlike the private overload, this path does not
            /// check for an existing history row. It stores the request's current status, for
            /// example "delivery", as the history status.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static RespData CloseRequest(Guid RequestID, string Comment, Guid DID)
            {
                if (Comment.Length == 0) return new RespData() { IsDone = false, Message = "Укажите причину закрытия" };

                using (NORDEVIKEntities con = new NORDEVIKEntities())
                {
         

                    // ExecuteSqlCommand returns the number of affected rows. Zero means the
                    // request has no items in that depot, so the method reports failure and
                    // archives nothing.
                    if (con.Database.ExecuteSqlCommand("UPDATE [dbo].[DepotValueinRequest]  SET [Status] ='+'  WHERE  [refRequest]={0} AND [refDepot]={1}", RequestID, DID) == 0)
                    {
                        con.Dispose();
                        return new RespData() { IsDone = false, Message = "Нет заявок для закрытия" };
                    }

                    // Archiving needs both item tables to be free of "-" rows for this request.
                    // Depot items and dry-warehouse items are checked separately.
                    if (con.DepotValueinRequest.Where(x => x.Status == "-" && x.refRequest == RequestID).Count() == 0 && con.DWValuesinRequest.Where(x => x.Status == "-" && x.refRequest == RequestID).Count() == 0)
                    {

                        // Warehouse and depot lists are loaded once so the loops can resolve names
                        // in memory. First() throws if an item refers to a warehouse or depot that
                        // is not in the list.
                        DryWarehouse[] dws = con.DryWarehouse.ToArray();
                        Requests Xrequets = con.Requests.Where(x => x.ID == RequestID).First();
                        List<RefregeratorDepots> dpts = con.RefregeratorDepots.ToList();

                  
                        string RequestSkladStatusName = TypesMessages.GetMessageByType("RequestClose");

                        // The history row keeps the request's own ID, so later lookups by request
                        // ID also find the archived copy.
                        RequestsHistory rh = new RequestsHistory();
                        rh.CloseComment = Comment;
                        rh.ClosedDate = DateTime.Now;
                        rh.Comment = Xrequets.Comment;
                        rh.ID = Xrequets.ID;
                        rh.RequestSendDate = Xrequets.RequestSendDate;
                        rh.RequestSender = Xrequets.RequestSender;
                        rh.RequestStatus = Xrequets.RequestStatus;
                        rh.SenderIpAdress = Xrequets.SenderIpAdress;
                        rh.SenderUserName = Xrequets.SenderUserName;
                        rh.SkladStatus = Xrequets.SkladStatus;
                        con.RequestsHistory.Add(rh);
                        // Each dry-warehouse item is copied with its ID and status, and the
                        // warehouse name is resolved from dws.
                        List<DWValuesinRequest> odws = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        foreach (DWValuesinRequest dwvr in odws)
                        {
                            RaznoeRequestsHistory rrh = new RaznoeRequestsHistory();
                            rrh.Count = dwvr.Count;
                            rrh.DryWareHouseName = dws.Where(x => x.ID == dwvr.refDryWarehouse).First().Name;
                            rrh.edIzm = dwvr.edIzm;
                            rrh.ID = dwvr.ID;
                            rrh.refCell = dwvr.refCell;
                            rrh.refCellinfo = dwvr.refCellinfo;
                            rrh.refDryWarehouse = dwvr.refDryWarehouse;
                            rrh.refRequest = dwvr.refRequest;
                            rrh.Status = dwvr.Status;
                            rrh.Value = dwvr.Value;
                            con.RaznoeRequestsHistory.Add(rrh);
                        }

                        // The comment query is enumerated once here, and each comment is copied
                        // with its original ID.
                        IQueryable<RequestsComments> RequestsCommentsX = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                        foreach (RequestsComments rc in RequestsCommentsX)
                        {
                            RequestsHistoryComments rhc = new RequestsHistoryComments();
                            rhc.CommentText = rc.CommentText;
                            rhc.ID = rc.ID;
                            rhc.refRequest = rc.refRequest;
                            rhc.SendDate = rc.SendDate;
                            rhc.Sender = rc.Sender;
                            rhc.SenderAdress = rc.SenderAdress;
                            rhc.SenderUserName = rc.SenderUserName;
                            rhc.SkladID = rc.SkladID;
                            rhc.SkladType = rc.SkladType;
                            con.RequestsHistoryComments.Add(rhc);
                        }
                        // Depot items are re-read from the database rather than taken from a
                        // loaded collection, so the '+' status written by the UPDATE above is what
                        // gets archived.
                        List<DepotValueinRequest> dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();

                        foreach (DepotValueinRequest dvr in dvrs)
                        {
                            MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                            mrh.Count = dvr.Count;
                            mrh.DepotName = dpts.Where(x => x.ID == dvr.refDepot).First().DepotName;
                            mrh.FlavorName = dvr.FlavorName;
                            mrh.ID = dvr.ID;
                            mrh.refCellValue = dvr.refCellValue;
                            mrh.refDepot = dvr.refDepot;
                            mrh.refRequest = dvr.refRequest;
                            mrh.Status = dvr.Status;
                            con.MorojoneRequestsHistory.Add(mrh);

                        }

                        // A single SaveChanges writes all history rows before any delete runs. If
                        // it throws, the live rows stay untouched.
                        con.SaveChanges();

                        // Child rows for the request are removed first and the Requests row last.
                        // Each statement runs immediately, outside SaveChanges.
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


                    }
                    con.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }

            /// <summary>
            /// Handles one scan. It first looks for a stored barcode record in the cell of any item
            /// of the request. Failing that, it matches by the flavor code embedded in the barcode.
            /// When no depot item stays open, it closes the request and returns "close".
            /// </summary>
            [System.Web.Services.WebMethod]
            public static RespData ChangeBarCode(string BarCode, Guid RequestID)
            {
                bool FoundBC = false;

                using (var con = new NORDEVIKEntities())
                {
                    Requests Xrequets = con.Requests.Include("DepotValueinRequest").Where(x => x.ID == RequestID).First();
                    foreach (DepotValueinRequest dvr in Xrequets.DepotValueinRequest)
                    {
                        // A match against an item's cell sets FoundBC even when that item's count
                        // is already 0. In that case nothing changes and no error is returned.
                        List<BarCodesData> BCS = con.BarCodesData.Where(x => x.BarCode == BarCode && x.refCell == dvr.refCellValue).ToList();

                        if (BCS.Count > 0)
                        {
                            FoundBC = true;

                            // Example: a count of 3 becomes 2 and the status stays "-". A count of
                            // 1 becomes 0 and the status turns '+'. The loop does not stop after a
                            // match, so every item whose cell holds a record with this code is
                            // lowered in the same scan.
                            if (dvr.Count > 0)
                            {
                                if (dvr.Count - 1 == 0)
                                {
                                    con.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET  [Count] = 0 ,[Status] = '+' WHERE [ID]={0}", dvr.ID);
                                }
                                else
                                {
                                    con.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET  [Count] = {0}  WHERE [ID]={1}", dvr.Count - 1, dvr.ID);

                                }
                                // Only the first matching barcode record is deleted. Scanning the
                                // same code again matches only if another record with that code
                                // remains in the cell.
                                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[BarCodesData]   WHERE [ID]={0}", BCS[0].ID);
                            }

                        }
                    }

                    if (!FoundBC)
                    {

                        // Fallback when no stored record matched. "-" is the sentinel from
                        // GetFlavorByBarCode for an unknown flavor code.
                        string flname = GetFlavorByBarCode(BarCode, con);
                        if (flname == "-") {
                            con.Dispose();
                            return new RespData() { IsDone = false, Message = "Указан не верный бар-код" }; ;
                        }

                        // The flavor is known but no item of the request has that flavor, so the
                        // user is told the ice cream came from the wrong cell.
                        List<DepotValueinRequest> flavorValues = Xrequets.DepotValueinRequest.Where(x => x.FlavorName == flname).ToList();
                        if (flavorValues.Count == 0)
                        {
                            con.Dispose();
                            return new RespData() { IsDone = false, Message = "Мороженное взято из не верной ячейки" }; ;
                        }

                        // The first item of that flavor with stock left is lowered by one, with
                        // the same 0 → '+' rule. No barcode record is deleted on this path. If
                        // every item of that flavor is already at 0, FoundBC stays false.
                        List<DepotValueinRequest> flavorValuesLeft = flavorValues.Where(x => x.Count >= 1).ToList();
                        if (flavorValuesLeft.Count > 0)
                        {
                            FoundBC = true;
                            if (flavorValuesLeft[0].Count - 1 == 0)
                            {
                                con.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET  [Count] = 0 ,[Status] = '+' WHERE [ID]={0}", flavorValuesLeft[0].ID);
                            }
                            else
                            {
                                con.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET  [Count] = {0}  WHERE [ID]={1}", flavorValuesLeft[0].Count - 1, flavorValuesLeft[0].ID);
                            }
                        }
                    }

                    con.Dispose();
                }

                // A fresh context means the entities that CloseRequest loads carry the counts and
                // statuses written by the raw SQL above, not values tracked by the first context.
                using (var con = new NORDEVIKEntities())
                {

                    // The close check runs before the FoundBC check, so "close" is returned even
                    // for an unmatched scan once every depot item is '+'. Only depot items are
                    // checked here, not dry-warehouse items.
                    if (con.DepotValueinRequest.Where(x => x.refRequest == RequestID && x.Status == "-").Count() == 0)
                    {
                        CloseRequest(con, RequestID, "close_+", "");
                        con.Dispose();
                        return new RespData() { IsDone = true, Message = "close" };
                    }
                    else
                    {
                        con.Dispose();
                    }


                }

                // Reached when neither a stored record nor a flavor with remaining stock matched,
                // and the request is still open.
                if (!FoundBC)
                {
                    return new RespData() { IsDone = false, Message = "Не верный код, повторите сканирование снова" }; ;
                }

                return new RespData() { IsDone = true, Message = "ok" };

            }





            /// <summary>
            /// Turns the barcode into a flavor code, then returns the name of the first
            /// IceCreamFlovors row with that code. It returns "-" when none matches; a short
            /// barcode gives an empty code, which is looked up as is.
            /// </summary>
            private static string GetFlavorByBarCode(string Barcode, NORDEVIKEntities con)
            {
                string FlavorID = GetFlavorId(Barcode);
                List<IceCreamFlovors> Flavors = con.IceCreamFlovors.Where(x => x.FlavorCode == FlavorID).ToList();
                if (Flavors.Count == 0) return "-";
                return Flavors[0].FlovorName;
            }
            /// <summary>
            /// Takes the six characters at indexes 1 through 6 and skips the first one. Example:
            /// "A123456789" gives "123456". A null barcode, or one shorter than 7 characters, gives
            /// an empty string.
            /// </summary>
            private static string GetFlavorId(string BarCode)
            {

                string flavorId = "";
                if (BarCode == null || BarCode.Length < 7) return flavorId;
                for (int i = 1; i < 7; i++)
                {
                    flavorId += BarCode[i];
                }
                return flavorId;
            }


            /// <summary>
            /// Sets and saves the new status, then branches on whether a RequestsHistory row with
            /// this ID already exists. On the first close, depot items are always archived. The
            /// rest of the archive, the deletes and the notice happen only when SkladStatus is a
            /// close status or the request has no dry-warehouse items; otherwise the live request
            /// stays, with its new status. On a later call the existing history is completed and
            /// the request is deleted.
            /// </summary>
            private static void CloseRequest(NORDEVIKEntities con, Guid RequestID, string RequestStatus, string ErrorCloseText)
            {

                Requests Xrequets = con.Requests.Include("DepotValueinRequest").Where(x => x.ID == RequestID).First();
                Xrequets.RequestStatus = RequestStatus;
                con.SaveChanges();



                List<RefregeratorDepots> dpts = con.RefregeratorDepots.ToList();

                DryWarehouse[] dws = con.DryWarehouse.ToArray();

                // The sender account and the message text are read before any live rows are
                // removed. The notice at the end depends on both.
                List<aspnet_Users> senderUsers = con.aspnet_Users.Where(x => x.UserName == Xrequets.SenderUserName).ToList();
                string RequestSkladStatusName = TypesMessages.GetMessageByType("RequestClose");

                // No history yet, so this is the first close: a history row is created with the
                // given status and close text.
                if (con.RequestsHistory.Where(x => x.ID == Xrequets.ID).Count() == 0)
                {
                    RequestsHistory rh = new RequestsHistory();
                    rh.CloseComment = ErrorCloseText;
                    rh.ClosedDate = DateTime.Now;
                    rh.Comment = Xrequets.Comment;
                    rh.ID = Xrequets.ID;
                    rh.RequestSendDate = Xrequets.RequestSendDate;
                    rh.RequestSender = Xrequets.RequestSender;
                    rh.RequestStatus = RequestStatus;
                    rh.SenderIpAdress = Xrequets.SenderIpAdress;
                    rh.SenderUserName = Xrequets.SenderUserName;
                    rh.SkladStatus = Xrequets.SkladStatus;
                    con.RequestsHistory.Add(rh);
                    con.SaveChanges();

                    List<DepotValueinRequest> dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();

                    // Copies the items from the eagerly loaded collection, so counts and statuses
                    // are those read at the start of this method.
                    foreach (DepotValueinRequest dvr in Xrequets.DepotValueinRequest)
                    {
                        MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                        mrh.Count = dvr.Count;
                        mrh.DepotName = dpts.Where(x => x.ID == dvr.refDepot).First().DepotName;
                        mrh.FlavorName = dvr.FlavorName;
                        mrh.ID = dvr.ID;
                        mrh.refCellValue = dvr.refCellValue;
                        mrh.refDepot = dvr.refDepot;
                        mrh.refRequest = dvr.refRequest;
                        mrh.Status = dvr.Status;
                        con.MorojoneRequestsHistory.Add(mrh);

                    }

                    con.SaveChanges();


                    // Archiving finishes only when the request is already marked closed on the
                    // warehouse side, or when it has no dry-warehouse items to wait for.
                    if (Xrequets.SkladStatus == "close_+" || Xrequets.SkladStatus == "close_-"
                        || (con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).Count() == 0))
                    {
                        // Existing dry-warehouse history for this request is removed first, so the
                        // copies below replace it rather than add to it.
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RaznoeRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);

                        List<DWValuesinRequest> odws = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        foreach (DWValuesinRequest dwvr in odws)
                        {
                            RaznoeRequestsHistory rrh = new RaznoeRequestsHistory();
                            rrh.Count = dwvr.Count;
                            rrh.DryWareHouseName = dws.Where(x => x.ID == dwvr.refDryWarehouse).First().Name;
                            rrh.edIzm = dwvr.edIzm;
                            rrh.ID = dwvr.ID;
                            rrh.refCell = dwvr.refCell;
                            rrh.refCellinfo = dwvr.refCellinfo;
                            rrh.refDryWarehouse = dwvr.refDryWarehouse;
                            rrh.refRequest = dwvr.refRequest;
                            rrh.Status = dwvr.Status;
                            rrh.Value = dwvr.Value;
                            con.RaznoeRequestsHistory.Add(rrh);
                        }
                        con.SaveChanges();
                        // The same replace-then-copy order is used for comment history.
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                        IQueryable<RequestsComments> RequestsCommentsX = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                        foreach (RequestsComments rc in RequestsCommentsX)
                        {
                            RequestsHistoryComments rhc = new RequestsHistoryComments();
                            rhc.CommentText = rc.CommentText;
                            rhc.ID = rc.ID;
                            rhc.refRequest = rc.refRequest;
                            rhc.SendDate = rc.SendDate;
                            rhc.Sender = rc.Sender;
                            rhc.SenderAdress = rc.SenderAdress;
                            rhc.SenderUserName = rc.SenderUserName;
                            rhc.SkladID = rc.SkladID;
                            rhc.SkladType = rc.SkladType;
                            con.RequestsHistoryComments.Add(rhc);
                        }

                        con.SaveChanges();

                        // The live rows are deleted with children first and the Requests row last.
                        // This happens only after every history SaveChanges above has succeeded.
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);

                        // A notice is queued only when the sender's account exists and the
                        // "RequestClose" message text is non-empty. TokenID holds the user's ID as
                        // a string, and Status starts at 0.
                        if (senderUsers.Count > 0 && RequestSkladStatusName.Length > 0)
                        {
                            TPMessages tpm = new TPMessages();
                            tpm.DateMessage = DateTime.Now;
                            tpm.ID = Guid.NewGuid();
                            tpm.MessageText = RequestSkladStatusName;
                            tpm.Status = 0;
                            tpm.TokenID = senderUsers[0].UserId.ToString();
                            tpm.UserName = senderUsers[0].UserName;
                            con.TPMessages.Add(tpm);
                            con.SaveChanges();
                        }

                    }

                }
                else
                {
                    // This row exists because of the count check above. Its status becomes
                    // "close_+" whatever RequestStatus was passed in.
                    RequestsHistory rh = con.RequestsHistory.Where(x => x.ID == Xrequets.ID).First();

                    rh.RequestStatus = "close_+";
                    con.SaveChanges();

                    // Depot history written on the first close is replaced with the current item
                    // rows, so final counts and statuses win.
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[MorojoneRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                    List<DepotValueinRequest> dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();

                    foreach (DepotValueinRequest dvr in dvrs)
                    {
                        MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                        mrh.Count = dvr.Count;
                        mrh.DepotName = dpts.Where(x => x.ID == dvr.refDepot).First().DepotName;
                        mrh.FlavorName = dvr.FlavorName;
                        mrh.ID = dvr.ID;
                        mrh.refCellValue = dvr.refCellValue;
                        mrh.refDepot = dvr.refDepot;
                        mrh.refRequest = dvr.refRequest;
                        mrh.Status = dvr.Status;
                        con.MorojoneRequestsHistory.Add(mrh);

                    }
                    con.SaveChanges();


                    // Comment history is replaced in the same way. Dry-warehouse history from an
                    // earlier close is kept as it is.
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                    IQueryable<RequestsComments> RequestsCommentsX = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                    foreach (RequestsComments rc in RequestsCommentsX)
                    {
                        RequestsHistoryComments rhc = new RequestsHistoryComments();
                        rhc.CommentText = rc.CommentText;
                        rhc.ID = rc.ID;
                        rhc.refRequest = rc.refRequest;
                        rhc.SendDate = rc.SendDate;
                        rhc.Sender = rc.Sender;
                        rhc.SenderAdress = rc.SenderAdress;
                        rhc.SenderUserName = rc.SenderUserName;
                        rhc.SkladID = rc.SkladID;
                        rhc.SkladType = rc.SkladType;
                        con.RequestsHistoryComments.Add(rhc);
                    }
                    con.SaveChanges();


                    // Every live row of the request is deleted here unconditionally, the same way
                    // as in the first-close branch.
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);

                    // The notice uses the same rules as in the first-close branch.
                    if (senderUsers.Count > 0 && RequestSkladStatusName.Length > 0)
                    {
                        TPMessages tpm = new TPMessages();
                        tpm.DateMessage = DateTime.Now;
                        tpm.ID = Guid.NewGuid();
                        tpm.MessageText = RequestSkladStatusName;
                        tpm.Status = 0;
                        tpm.TokenID = senderUsers[0].UserId.ToString();
                        tpm.UserName = senderUsers[0].UserName;
                        con.TPMessages.Add(tpm);
                        con.SaveChanges();
                    }


                }
            }
        }
    }
}
