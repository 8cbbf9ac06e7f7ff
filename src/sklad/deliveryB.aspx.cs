/*
 * Shows one request's dry-warehouse items to a user in the "sklad" role and marks that request as
 * being in delivery. Two page methods close requests by copying the request, its item rows, its
 * depot rows and its comments into history tables, then deleting the live rows with raw SQL.
 * Page_Load lets only one request be in "delivery" at a time and renders its items as table rows.
 * The public CloseRequest marks one warehouse's items as issued and archives the request once no
 * item in either item table is still "-". PCloseRequest and that archive path both hand off to the
 * private CloseRequest, which also queues a notification to the request's sender.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Services;


namespace NORDEVIK.sklad
{
    public partial class deliveryB : System.Web.UI.Page
    {
        /// <summary>
        /// Checks access first, then takes the request ID from the "rid" query or form value,
        /// claims that request for delivery and renders its dry-warehouse items.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Unauthenticated users and users outside the "sklad" role both go to the login page,
            // and the return stops the rest of the handler.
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

            // A missing or unparsable "rid" sends the user back to the request list instead of
            // reaching the database.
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
                // Only one request may be in "delivery" at a time. If any other request already
                // has that status the page bounces to the list, while reopening the same request
                // passes because of x.ID != rqid.
                if (con.Requests.Where(x => x.SkladStatus == "delivery" & x.ID != rqid).Count() > 0)
                {
                    con.Dispose();
                    Response.Redirect("default.aspx");
                    return;
                }

                // First throws if no request has this ID. Include loads the item collection with
                // the request, so the loop below reads rv.DWValuesinRequest without another query
                // per row.
                Requests rv = con.Requests.Include("DWValuesinRequest").Where(x => x.ID == rqid).First();

                // The status is saved right away, so the check above now blocks other requests
                // from entering delivery until this one leaves that status.
                rv.SkladStatus = "delivery";
                con.SaveChanges();

                // The hidden div carries the request ID in data-r, where page script can read it
                // for the page-method calls.
                RQID.Text = "<div id=\"RQID\" data-r=\"" + rv.ID + "\" style=\"display:none\"></div>";
                foreach(DWValuesinRequest dwvr in rv.DWValuesinRequest)
                {
                    // Each item becomes one row appended to the literal. Value and edIzm are
                    // HTML-encoded, while Count, the item ID in the "vd" link's data-r and the
                    // status label are appended as they are.
                    ZTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(dwvr.Value) + "</td><td>" + dwvr.Count + "</td><td>" + HttpUtility.HtmlEncode(dwvr.edIzm) + "</td><td><a class=\"vd\" data-r=\"" + dwvr.ID + "\">" + DescStatus(dwvr.Status) + "</a></td></tr>";

                }
                con.Dispose();
            }

        }


        /// <summary>
        /// Returns the issued label only for the exact string "+". Every other value, including
        /// "-", an empty string or null, gets the not-issued label.
        /// </summary>
        private string DescStatus(string StatusText)
        {
            if (StatusText == "+")
            {
                return "Выдано";
            }
            else
            {

                return "Не выдано";
            }
        }



        /// <summary>
        /// Marks every item of RequestID that belongs to warehouse DepID as "+". If no row matched,
        /// it returns IsDone false with a message and changes nothing else. Otherwise it archives
        /// and deletes the request once neither DepotValueinRequest nor DWValuesinRequest has a "-"
        /// row left for it.
        /// </summary>
        [WebMethod]
        public static RespData CloseRequest(string Message, Guid RequestID, Guid DepID)
        {

            /*
             по идее надо доверять тому, что в скалад оборудование, которое помечено как выданое закрывают независимо от того что они не проверили не удовлетворяющие товары
             */

            using (NORDEVIKEntities con = new NORDEVIKEntities())
            {
                 
                // ExecuteSqlCommand runs immediately and returns the affected row count, so 0
                // means this request has no items from this warehouse.
                if (con.Database.ExecuteSqlCommand("UPDATE [dbo].[DWValuesinRequest]  SET [Status] = '+' WHERE [refRequest]={0} AND [refDryWarehouse]={1}", RequestID, DepID) == 0)
                {
                    con.Dispose();
                    return (new RespData() { IsDone = false, Message = "Нет заявок для закрытия" });
                }
               
                // если больше нет непомеченных актуальных позиций делаем запись в историю
                if (con.DepotValueinRequest.Where(x => x.Status == "-" & x.refRequest == RequestID).Count() == 0)
                {
                  
                        // Both item tables must be free of "-" rows. For example, a request with
                        // two items from warehouse A and one from B stays open after A is closed,
                        // because B's item is still "-". The method then skips archiving and still
                        // returns IsDone true with "close".
                        if (con.DWValuesinRequest.Where(x => x.Status == "-" & x.refRequest == RequestID).Count() == 0)
                    {
                        // If a history row with this ID already exists, the private CloseRequest
                        // is called with "close_+". Its existing-history branch refreshes the
                        // history rows instead of adding a duplicate RequestsHistory row.
                        if (con.RequestsHistory.Where(x => x.ID == RequestID).Count() > 0)
                        {
                            CloseRequest(con, RequestID, "close_+", Message);
                            con.Dispose();
                            return new RespData() { IsDone = true, Message = "close" };
                        }
                        // First throws if the request row no longer exists.
                        Requests Xrequets = con.Requests.Where(x => x.ID == RequestID).First();

                        // Depots and warehouses are loaded once so the copy loops can resolve
                        // names in memory. First inside those loops throws if an item points at an
                        // ID missing from these lists.
                        List<RefregeratorDepots> Depots = con.RefregeratorDepots.ToList();
                        DryWarehouse[] dws = con.DryWarehouse.ToArray();




                        string pmessage = TypesMessages.GetMessageByType("RequestClose");
                        // The history row copies the request's own RequestStatus and SkladStatus.
                        // The private CloseRequest instead writes the status argument into
                        // RequestStatus.
                        RequestsHistory nh = new RequestsHistory();
                        nh.CloseComment = Message;
                        nh.ClosedDate = DateTime.Now;
                        nh.Comment = Xrequets.Comment;
                        nh.ID = Xrequets.ID;
                        nh.RequestSendDate = Xrequets.RequestSendDate;
                        nh.RequestSender = Xrequets.RequestSender;
                        nh.RequestStatus = Xrequets.RequestStatus;
                        nh.SenderIpAdress = Xrequets.SenderIpAdress;
                        nh.SenderUserName = Xrequets.SenderUserName;
                        nh.SkladStatus = Xrequets.SkladStatus;
                        con.RequestsHistory.Add(nh);


                        // копируем DWValuesinRequest

                        List<DWValuesinRequest> dwvrs = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        // Each live item becomes a history item with the same ID, plus the
                        // warehouse name stored as text alongside refDryWarehouse.
                        foreach (DWValuesinRequest dwvr in dwvrs)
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
                        // конец копирования

                        var comments = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                        // Comments are copied with their IDs kept, so each history comment matches
                        // its live comment one to one.
                        foreach (RequestsComments rc in comments)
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
                        // копируем DepotValueinRequest
                        var dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        // Depot rows are copied the same way, with DepotName resolved from the
                        // preloaded list.
                        foreach (DepotValueinRequest dvr in dvrs)
                        {
                            MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                            mrh.Count = dvr.Count;
                            mrh.DepotName = Depots.Where(x => x.ID == dvr.refDepot).First().DepotName;
                            mrh.FlavorName = dvr.FlavorName;
                            mrh.ID = dvr.ID;
                            mrh.refCellValue = dvr.refCellValue;
                            mrh.refDepot = dvr.refDepot;
                            mrh.refRequest = dvr.refRequest;
                            mrh.Status = dvr.Status;
                            con.MorojoneRequestsHistory.Add(mrh);

                        }



                        // One SaveChanges writes every history row before any live row is deleted.
                        // If this save throws, the deletes below never run and the live request
                        // stays intact.
                        con.SaveChanges();



                        // удаляем отработанное
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                        // The raw deletes run outside the change tracker. Child rows that point at
                        // the request through refRequest are removed before the Requests row
                        // itself.
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


                    }
                }
                con.Dispose();
            }
            



            // Reached both after archiving and when "-" items remain, so IsDone true alone does
            // not tell the caller whether the request was archived.
            return new RespData() { IsDone = true, Message = "close" };
            
        }


        /// <summary>
        /// Обработчик закрытия позиции из зартабночной заявки по полному перемещению|поставке
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="RequestID"></param>
        [WebMethod]
        public static RespData PCloseRequest(string Message,  Guid RequestID)
        {
            // Closes the request with status "close_-" whatever its items' statuses are, then
            // reports success. Any exception from the private method propagates to the caller.
            using (NORDEVIKEntities con = new NORDEVIKEntities())
            {
                CloseRequest(con, RequestID, "close_-", Message);
                con.Dispose();
            }

            return new RespData() { IsDone = true, Message = "close" };
        }


        /// <summary>
        /// обработчик закрытия позиции
        /// </summary>
        /// <param name="con"></param>
        /// <param name="RequestID"></param>
        /// <param name="RequestStatus"></param>
        /// <param name="ErrorCloseText"></param>
        private static void CloseRequest(NORDEVIKEntities con,Guid RequestID, string RequestStatus, string ErrorCloseText)
        {
            /*
             метод запускаемый из под самой заявки
             */

            Requests Xrequets = con.Requests.Where(x => x.ID == RequestID).First();
            // The request's SkladStatus is set to the passed status and saved first, so the new
            // history row below copies that value.
            Xrequets.SkladStatus = RequestStatus;
            con.SaveChanges();

            List<RefregeratorDepots> Depots = con.RefregeratorDepots.ToList();
            DryWarehouse[] dws = con.DryWarehouse.ToArray();



            // The sender's account is looked up by user name. The notification at the end is
            // queued only if such an account exists and the "RequestClose" message text is not
            // empty.
            List<aspnet_Users> sendMessageUser = con.aspnet_Users.Where(x => x.UserName == Xrequets.SenderUserName).ToList();
            string pmessage = TypesMessages.GetMessageByType("RequestClose");
            // Chooses between creating history for a request that has none and refreshing history
            // that already exists.
            if (con.RequestsHistory.Where(x => x.ID == Xrequets.ID).Count() == 0)
            {

                RequestsHistory nh = new RequestsHistory();
                nh.CloseComment = ErrorCloseText;
                nh.ClosedDate = DateTime.Now;
                nh.Comment = Xrequets.Comment;
                nh.ID = Xrequets.ID;
                nh.RequestSendDate = Xrequets.RequestSendDate;
                nh.RequestSender = Xrequets.RequestSender;
                // Unlike the public method's copy, RequestStatus here takes the argument
                // ("close_+" or "close_-") rather than the request's stored value.
                nh.RequestStatus = RequestStatus;
                nh.SenderIpAdress = Xrequets.SenderIpAdress;
                nh.SenderUserName = Xrequets.SenderUserName;
                nh.SkladStatus = Xrequets.SkladStatus;
                con.RequestsHistory.Add(nh);

                
                // The history header is saved before its items are added.
                con.SaveChanges();                
                // копируем DWValuesinRequest

                List<DWValuesinRequest> dwvrs = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                foreach (DWValuesinRequest dwvr in dwvrs)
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
                // конец копирования


                // удаляем историю и позиции
                if (Xrequets.RequestStatus == "close_+" || Xrequets.RequestStatus == "close_-" || con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).Count() == 0)
                {
                    // Deletion and notification happen only if the request's stored RequestStatus
                    // is "close_+" or "close_-", or it has no depot rows. Otherwise its items are
                    // written to history but the live request stays in place. Old depot history
                    // for this request is cleared first, so the re-copy keeps one history row per
                    // live row.
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[MorojoneRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                    // копируем DepotValueinRequest
                    var dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                    foreach (DepotValueinRequest dvr in dvrs)
                    {
                        MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                        mrh.Count = dvr.Count;
                        mrh.DepotName = Depots.Where(x => x.ID == dvr.refDepot).First().DepotName;
                        mrh.FlavorName = dvr.FlavorName;
                        mrh.ID = dvr.ID;
                        mrh.refCellValue = dvr.refCellValue;
                        mrh.refDepot = dvr.refDepot;
                        mrh.refRequest = dvr.refRequest;
                        mrh.Status = dvr.Status;
                        con.MorojoneRequestsHistory.Add(mrh);
                    }
                    // Depot history is saved before the comment history is rebuilt.
                    con.SaveChanges();

                    // Comment history is cleared and rebuilt from the live comments, in the same
                    // way as the depot rows above.
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                    var comments = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                    foreach (RequestsComments rc in comments)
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

                    // Every history table is saved before the live rows are removed.
                    con.SaveChanges();
                    // удаляем отработанное
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


                    



                    // The message goes to the first matching account, keyed by its UserId as a
                    // string, with Status 0 and the current time.
                    if (sendMessageUser.Count > 0 && pmessage.Length > 0)
                    {
                        TPMessages nm = new TPMessages();
                        nm.DateMessage = DateTime.Now;
                        nm.ID = Guid.NewGuid();
                        nm.MessageText = pmessage;
                        nm.Status = 0;
                        nm.TokenID = sendMessageUser[0].UserId.ToString();
                        nm.UserName = sendMessageUser[0].UserName;
                        con.TPMessages.Add(nm);
                        con.SaveChanges();

                    }

                }





            }
            else
            {
                // будем считать что склад закрыл заявку и отправил нам ее и мы получили вслед за закрытием

                RequestsHistory nh = con.RequestsHistory.Where(x => x.ID == Xrequets.ID).First();
                // History already exists, so its SkladStatus is set to "close_+" whatever
                // RequestStatus was passed in, and no new header row is added.
                nh.SkladStatus = "close_+";



                con.SaveChanges();
                // Depot history is replaced: the raw delete runs at once, and the new rows are
                // added to the context and written by the next SaveChanges.
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[MorojoneRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                var dvrs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                foreach (DepotValueinRequest dvr in dvrs)
                {
                    MorojoneRequestsHistory mrh = new MorojoneRequestsHistory();
                    mrh.Count = dvr.Count;
                    mrh.DepotName = Depots.Where(x => x.ID == dvr.refDepot).First().DepotName;
                    mrh.FlavorName = dvr.FlavorName;
                    mrh.ID = dvr.ID;
                    mrh.refCellValue = dvr.refCellValue;
                    mrh.refDepot = dvr.refDepot;
                    mrh.refRequest = dvr.refRequest;
                    mrh.Status = dvr.Status;
                    con.MorojoneRequestsHistory.Add(mrh);
                }

                // Item history is replaced the same way. The delete runs before the pending depot
                // and item adds are saved, so those new rows are not removed.
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RaznoeRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                foreach (DWValuesinRequest dwvr in con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList())
                    con.RaznoeRequestsHistory.Add(new RaznoeRequestsHistory() { Count = dwvr.Count, DryWareHouseName = dws.Where(x => x.ID == dwvr.refDryWarehouse).First().Name, edIzm = dwvr.edIzm, ID = dwvr.ID, refCell = dwvr.refCell,
                        refCellinfo = dwvr.refCellinfo, refDryWarehouse = dwvr.refDryWarehouse, refRequest = dwvr.refRequest, Status = dwvr.Status, Value = dwvr.Value });

                // Writes both rebuilt depot and item histories in one save.
                con.SaveChanges();

                // Comment history is rebuilt from the live comments before those comments are
                // deleted below.
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                var comments = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                foreach (RequestsComments rc in comments)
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

                // All history is saved before the live rows are deleted.
                con.SaveChanges();
                // удаляем отработанное
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                // In this branch the live rows are always deleted, children first and the Requests
                // row last.
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


              
                // Same notification rule as the first branch: the sender account must exist and
                // the message text must not be empty.
                if (sendMessageUser.Count > 0 && pmessage.Length > 0)
                {
                    TPMessages nm = new TPMessages();
                    nm.DateMessage = DateTime.Now;
                    nm.ID = Guid.NewGuid();
                    nm.MessageText = pmessage;
                    nm.Status = 0;
                    nm.TokenID = sendMessageUser[0].UserId.ToString();
                    nm.UserName = sendMessageUser[0].UserName;
                    con.TPMessages.Add(nm);
                    con.SaveChanges();

                }
            }




        }



    }
}
