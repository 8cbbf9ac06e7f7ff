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
                if (con.Requests.Where(x => x.SkladStatus == "delivery" & x.ID != rqid).Count() > 0)
                {
                    con.Dispose();
                    Response.Redirect("default.aspx");
                    return;
                }

                Requests rv = con.Requests.Include("DWValuesinRequest").Where(x => x.ID == rqid).First();

                rv.SkladStatus = "delivery";
                con.SaveChanges();

                RQID.Text = "<div id=\"RQID\" data-r=\"" + rv.ID + "\" style=\"display:none\"></div>";
                foreach(DWValuesinRequest dr in rv.DWValuesinRequest)
                {
                    ZTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(dr.Value) + "</td><td>" + dr.Count + "</td><td>" + HttpUtility.HtmlEncode(dr.edIzm) + "</td><td><a class=\"vd\" data-r=\"" + dr.ID + "\">" + DescStatus(dr.Status) + "</a></td></tr>";

                }
                con.Dispose();
            }

        }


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



        [WebMethod]
        public static RespData CloseRequest(string Message, Guid RequestID, Guid DepID)
        {

            /*
             по идее надо доверять тому, что в скалад оборудование, которое помечено как выданое закрывают независимо от того что они не проверили не удовлетворяющие товары
             */

            using (NORDEVIKEntities con = new NORDEVIKEntities())
            {
                 
                if (con.Database.ExecuteSqlCommand("UPDATE [dbo].[DWValuesinRequest]  SET [Status] = '+' WHERE [refRequest]={0} AND [refDryWarehouse]={1}", RequestID, DepID) == 0)
                {
                    con.Dispose();
                    return (new RespData() { IsDone = false, Message = "Нет заявок для закрытия" });
                }
               
                // если больше нет непомеченных актуальных позиций делаем запись в историю
                if (con.DepotValueinRequest.Where(x => x.Status == "-" & x.refRequest == RequestID).Count() == 0)
                {
                  
                        if (con.DWValuesinRequest.Where(x => x.Status == "-" & x.refRequest == RequestID).Count() == 0)
                    {
                        if (con.RequestsHistory.Where(x => x.ID == RequestID).Count() > 0)
                        {
                            CloseRequest(con, RequestID, "close_+", Message);
                            con.Dispose();
                            return new RespData() { IsDone = true, Message = "close" };
                        }
                        Requests Xrequets = con.Requests.Where(x => x.ID == RequestID).First();

                        List<RefregeratorDepots> Depots = con.RefregeratorDepots.ToList();
                        DryWarehouse[] Dh = con.DryWarehouse.ToArray();




                        string pmessage = TypesMessages.GetMessageByType("RequestClose");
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

                        List<DWValuesinRequest> drvx = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        foreach (DWValuesinRequest dr in drvx)
                        {
                            RaznoeRequestsHistory dv = new RaznoeRequestsHistory();
                            dv.Count = dr.Count;
                            dv.DryWareHouseName = Dh.Where(x => x.ID == dr.refDryWarehouse).First().Name;
                            dv.edIzm = dr.edIzm;
                            dv.ID = dr.ID;
                            dv.refCell = dr.refCell;
                            dv.refCellinfo = dr.refCellinfo;
                            dv.refDryWarehouse = dr.refDryWarehouse;
                            dv.refRequest = dr.refRequest;
                            dv.Status = dr.Status;
                            dv.Value = dr.Value;
                            con.RaznoeRequestsHistory.Add(dv);
                        }
                        // конец копирования

                        var dwcs = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                        foreach (RequestsComments dr in dwcs)
                        {
                            RequestsHistoryComments dv = new RequestsHistoryComments();

                            dv.CommentText = dr.CommentText;
                            dv.ID = dr.ID;
                            dv.refRequest = dr.refRequest;
                            dv.SendDate = dr.SendDate;
                            dv.Sender = dr.Sender;
                            dv.SenderAdress = dr.SenderAdress;
                            dv.SenderUserName = dr.SenderUserName;
                            dv.SkladID = dr.SkladID;
                            dv.SkladType = dr.SkladType;
                            con.RequestsHistoryComments.Add(dv);

                        }
                        // копируем DepotValueinRequest
                        var drvs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                        foreach (DepotValueinRequest dr in drvs)
                        {
                            MorojoneRequestsHistory dv = new MorojoneRequestsHistory();
                            dv.Count = dr.Count;
                            dv.DepotName = Depots.Where(x => x.ID == dr.refDepot).First().DepotName;
                            dv.FlavorName = dr.FlavorName;
                            dv.ID = dr.ID;
                            dv.refCellValue = dr.refCellValue;
                            dv.refDepot = dr.refDepot;
                            dv.refRequest = dr.refRequest;
                            dv.Status = dr.Status;
                            con.MorojoneRequestsHistory.Add(dv);

                        }



                        con.SaveChanges();



                        // удаляем отработанное
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                        con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


                    }
                }
                con.Dispose();
            }
            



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
            Xrequets.SkladStatus = RequestStatus;
            con.SaveChanges();

            List<RefregeratorDepots> Depots = con.RefregeratorDepots.ToList();
            DryWarehouse[] Dh = con.DryWarehouse.ToArray();



            List<aspnet_Users> sendMessageUser = con.aspnet_Users.Where(x => x.UserName == Xrequets.SenderUserName).ToList();
            string pmessage = TypesMessages.GetMessageByType("RequestClose");
            if (con.RequestsHistory.Where(x => x.ID == Xrequets.ID).Count() == 0)
            {

                RequestsHistory nh = new RequestsHistory();
                nh.CloseComment = ErrorCloseText;
                nh.ClosedDate = DateTime.Now;
                nh.Comment = Xrequets.Comment;
                nh.ID = Xrequets.ID;
                nh.RequestSendDate = Xrequets.RequestSendDate;
                nh.RequestSender = Xrequets.RequestSender;
                nh.RequestStatus = RequestStatus;
                nh.SenderIpAdress = Xrequets.SenderIpAdress;
                nh.SenderUserName = Xrequets.SenderUserName;
                nh.SkladStatus = Xrequets.SkladStatus;
                con.RequestsHistory.Add(nh);

                
                con.SaveChanges();                
                // копируем DWValuesinRequest

                List<DWValuesinRequest> drvx = con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                foreach (DWValuesinRequest dr in drvx)
                {
                    RaznoeRequestsHistory dv = new RaznoeRequestsHistory();
                    dv.Count = dr.Count;
                    dv.DryWareHouseName = Dh.Where(x => x.ID == dr.refDryWarehouse).First().Name;
                    dv.edIzm = dr.edIzm;
                    dv.ID = dr.ID;
                    dv.refCell = dr.refCell;
                    dv.refCellinfo = dr.refCellinfo;
                    dv.refDryWarehouse = dr.refDryWarehouse;
                    dv.refRequest = dr.refRequest;
                    dv.Status = dr.Status;
                    dv.Value = dr.Value;
                    con.RaznoeRequestsHistory.Add(dv);
                }

                con.SaveChanges();                
                // конец копирования


                // удаляем историю и позиции
                if (Xrequets.RequestStatus == "close_+" || Xrequets.RequestStatus == "close_-" || con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).Count() == 0)
                {
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[MorojoneRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                    // копируем DepotValueinRequest
                    var drvs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                    foreach (DepotValueinRequest dr in drvs)
                    {
                        MorojoneRequestsHistory dv = new MorojoneRequestsHistory();
                        dv.Count = dr.Count;
                        dv.DepotName = Depots.Where(x => x.ID == dr.refDepot).First().DepotName;
                        dv.FlavorName = dr.FlavorName;
                        dv.ID = dr.ID;
                        dv.refCellValue = dr.refCellValue;
                        dv.refDepot = dr.refDepot;
                        dv.refRequest = dr.refRequest;
                        dv.Status = dr.Status;
                        con.MorojoneRequestsHistory.Add(dv);
                    }
                    con.SaveChanges();

                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                    var dwcs = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                    foreach (RequestsComments dr in dwcs)
                    {
                        RequestsHistoryComments dv = new RequestsHistoryComments();

                        dv.CommentText = dr.CommentText;
                        dv.ID = dr.ID;
                        dv.refRequest = dr.refRequest;
                        dv.SendDate = dr.SendDate;
                        dv.Sender = dr.Sender;
                        dv.SenderAdress = dr.SenderAdress;
                        dv.SenderUserName = dr.SenderUserName;
                        dv.SkladID = dr.SkladID;
                        dv.SkladType = dr.SkladType;
                        con.RequestsHistoryComments.Add(dv);
                    }

                    con.SaveChanges();
                    // удаляем отработанное
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                    con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


                    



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
                nh.SkladStatus = "close_+";



                con.SaveChanges();
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[MorojoneRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                var drvs = con.DepotValueinRequest.Where(x => x.refRequest == Xrequets.ID).ToList();
                foreach (DepotValueinRequest dr in drvs)
                {
                    MorojoneRequestsHistory dv = new MorojoneRequestsHistory();
                    dv.Count = dr.Count;
                    dv.DepotName = Depots.Where(x => x.ID == dr.refDepot).First().DepotName;
                    dv.FlavorName = dr.FlavorName;
                    dv.ID = dr.ID;
                    dv.refCellValue = dr.refCellValue;
                    dv.refDepot = dr.refDepot;
                    dv.refRequest = dr.refRequest;
                    dv.Status = dr.Status;
                    con.MorojoneRequestsHistory.Add(dv);
                }

                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RaznoeRequestsHistory] WHERE [refRequest]={0}", Xrequets.ID);
                foreach (DWValuesinRequest dr in con.DWValuesinRequest.Where(x => x.refRequest == Xrequets.ID).ToList())
                    con.RaznoeRequestsHistory.Add(new RaznoeRequestsHistory() { Count = dr.Count, DryWareHouseName = Dh.Where(x => x.ID == dr.refDryWarehouse).First().Name, edIzm = dr.edIzm, ID = dr.ID, refCell = dr.refCell,
                        refCellinfo = dr.refCellinfo, refDryWarehouse = dr.refDryWarehouse, refRequest = dr.refRequest, Status = dr.Status, Value = dr.Value });

                con.SaveChanges();

                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsHistoryComments] WHERE [refRequest]={0}", Xrequets.ID);
                var dwcs = con.RequestsComments.Where(x => x.refRequest == Xrequets.ID);
                foreach (RequestsComments dr in dwcs)
                {
                    RequestsHistoryComments dv = new RequestsHistoryComments();

                    dv.CommentText = dr.CommentText;
                    dv.ID = dr.ID;
                    dv.refRequest = dr.refRequest;
                    dv.SendDate = dr.SendDate;
                    dv.Sender = dr.Sender;
                    dv.SenderAdress = dr.SenderAdress;
                    dv.SenderUserName = dr.SenderUserName;
                    dv.SkladID = dr.SkladID;
                    dv.SkladType = dr.SkladType;
                    con.RequestsHistoryComments.Add(dv);
                }

                con.SaveChanges();
                // удаляем отработанное
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest]  WHERE [refRequest]={0}", Xrequets.ID);
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [refRequest]={0}", Xrequets.ID);
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[RequestsComments] WHERE [refRequest]={0}", Xrequets.ID);
                con.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[Requests] WHERE [ID]={0}", Xrequets.ID);


              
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
