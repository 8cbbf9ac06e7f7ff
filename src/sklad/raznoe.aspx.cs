/*
 * Serves the stock-side view of one request for users in the sklad role. Page_Load resolves the
 * request from rid and the warehouse from dp or the user's first SkladAccess entry, then marks a
 * new request as opened. It renders three things as HTML into literals: the request's rows, every
 * stock cell of that warehouse, and the warehouse's comment thread. The static web methods take
 * row and cell IDs that the page writes into data-r attributes. Item rows and cell counts in
 * DryWarehouseCellsDetails move together: adding to a request lowers a cell's count, and removing
 * or reducing a row returns the difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml.Serialization;
using System.Data.Entity;
using System.Web.Security;
using System.Web.Services;

namespace NORDEVIK.sklad
{
    public partial class raznoe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Unauthenticated users and users without the sklad role are sent to the login page
            // before anything is read.
            if (User.Identity.IsAuthenticated != true) { Response.Redirect("../login.aspx"); return; }
            if (!User.IsInRole("sklad")) { Response.Redirect("../login.aspx"); return; }
            if (Request["rid"] == null) { Response.Redirect("default.aspx"); return; }
            Guid rqid;
            rqid = Guid.Empty;
            if (!Guid.TryParse(Request["rid"], out rqid)) { Response.Redirect("default.aspx"); return; }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {

                string UserName = User.Identity.Name;
                List<SkladAccess> lSkladAccess = db.SkladAccess.Where(x => x.userName == UserName).ToList();
                Guid DepId;
                // With no SkladAccess rows there is no default warehouse, so a request without dp
                // is redirected. The single & evaluates both bool operands, which is harmless
                // here.
                if (lSkladAccess.Count == 0 & Request["dp"] == null) { db.Dispose(); Response.Redirect("default.aspx"); return; }
                // Without dp, the first access entry decides the warehouse; with dp, the Guid must
                // also appear among the user's own entries.
                if (Request["dp"] == null) { DepId = lSkladAccess[0].SkladID; }
                else
                {
                    if (!Guid.TryParse(Request["dp"], out DepId) || lSkladAccess.Where(x => x.SkladID == DepId).Count() == 0) { db.Dispose(); Response.Redirect("default.aspx"); return; }
                }

                List<Requests> CurReq = db.Requests.Where(x => x.ID == rqid).ToList();
                if (CurReq.Count == 0) { db.Dispose(); Response.Redirect("default.aspx"); return; }

                // The first stock-side view moves the status from new to opened; later loads see
                // opened and skip the save.
                if (CurReq[0].SkladStatus == "new")
                {
                    CurReq[0].SkladStatus = "opened";
                    db.SaveChanges();
                }
                // The hidden div carries the warehouse and request IDs as data-dp and data-rq for
                // the page's script.
                RQIDLiteral.Text = "<div style=\"display:none\"  id=\"RQID\" runat=\"server\" data-dp=\"" + DepId
                        + "\" data-rq=\"" + rqid + "\"></div>";
                // Only rows belonging to this request and this warehouse are shown, so one request
                // can hold separate row sets per warehouse.
                DWValuesinRequest[] DWVinR = db.DWValuesinRequest.Where(x => x.refRequest == rqid && x.refDryWarehouse == DepId).ToArray();
                DryWarehouseCellsDetails[] AllDVal = db.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == DepId).ToArray();

                RequestSender.InnerText = CurReq[0].RequestSender;
                RequestSendDate.InnerText = CurReq[0].RequestSendDate.ToString();

                foreach (DWValuesinRequest vr in DWVinR)
                {
                    // Each row's number input is capped at the cell's remaining count, looked up
                    // in AllDVal by refCell. First throws if the cell is not in this warehouse's
                    // list.
                    RaznoeShowData.Text = RaznoeShowData.Text + "<tr>" +
                        "<td>" + HttpUtility.HtmlEncode(vr.Value) + "</td>" + 
                        "<td> <input type=\"number\" min=\"1\" max=\"" + 
                        AllDVal.Where(x=>x.ID==vr.refCell).First().Count + 
                        "\" value=\"" + vr.Count + "\" class=\"num\" data-r=\"" + vr.ID + "\"></input>" +
                        " </td><td>" 
                        + HttpUtility.HtmlEncode(vr.edIzm) +
                        "</td><td>" +
                        "<input type=\"button\" value=\"Удалить\"  data-r=\"" + vr.ID + "\"" +
                        " data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"delRec btn  btn-danger\"/>" +
                        " </td></tr>";
                }
                foreach (DryWarehouseCellsDetails dvl in AllDVal)
                {
                    // The add inputs start at 0 with max equal to the stock left, so
                    // AddToRequest's positive-count filter ignores untouched rows.
                    RaznoeRows.Text = RaznoeRows.Text + "<tr><td>" + HttpUtility.HtmlEncode(dvl.Value) + "</td>" + 
                        "<td> <input type=\"number\" min=\"0\" max=\"" + dvl.Count +
                        "\" value=\"0\" class=\"addR\" data-r=\"" + dvl.ID + "\"></input>" +
                        " </td><td>" + HttpUtility.HtmlEncode(dvl.EdIzm) + "</td></tr>";
                }



                RequestsComments[] CMMlist = db.RequestsComments.Where(x => x.refRequest == rqid && x.SkladID==DepId).OrderBy(x=>x.SendDate).ToArray();
                // The comment template is read from the Templates folder beside the page on every
                // load. Each comment gets its own copy with the placeholders replaced.
                string commentTemplate = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath(".")+"\\Templates\\DiscusControl.html");
                foreach (RequestsComments item in CMMlist)
                {
                    string commentHtml = commentTemplate;
                    commentHtml= commentHtml.Replace("{Sender}", HttpUtility.HtmlEncode(item.Sender));
                    // The header slot is always emptied for stock-side comments.
                    commentHtml = commentHtml.Replace("{Header}", "");
                    // The date placeholder is filled with the short date and short time on two
                    // lines, using the server culture.
                    commentHtml = commentHtml.Replace("{SendDate}", item.SendDate.ToShortDateString() + "<br/>" + item.SendDate.ToShortTimeString());
                    commentHtml = commentHtml.Replace("{Content}", HttpUtility.HtmlEncode(item.CommentText));
                    DiscusControl.Text = DiscusControl.Text + commentHtml;
                }
                db.Dispose();
            }

        }
        /// <summary>
        /// Receives a request row ID, returns its count to the source cell, then deletes the row.
        /// </summary>
        [WebMethod]
        public static RespData Remove(Guid RID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // An unknown RID makes First throw instead of returning a RespData.
                DWValuesinRequest Xrow = db.DWValuesinRequest.Where(x => x.ID == RID).First();
                DryWarehouseCellsDetails drWCD = db.DryWarehouseCellsDetails.Where(x => x.ID == Xrow.refCell).First();
                // Example: a row holding 3 from a cell with 7 left brings the cell to 10. The
                // count is saved first, then the row is deleted with direct SQL outside the
                // context's change tracking.
                drWCD.Count = drWCD.Count + Xrow.Count;
                db.SaveChanges();
                db.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest]   WHERE [ID]={0}", Xrow.ID);
            }
                return new RespData() { IsDone = true, Message = "ok" };

        }
        /// <summary>
        /// Adds a stock-side comment to a request, limited to 1 to 500 characters.
        /// </summary>
        [WebMethod]
        public static RespData AddComment(string CommentText, Guid RequestID)
        {
            if (CommentText.Length > 500) { return new RespData() { IsDone = false, Message = "Слишком длинное сообщение" }; }
            if (CommentText.Length == 0) { return new RespData() { IsDone = false, Message = "Коментарий не может быть пустым" }; }
            using (NORDEVIKEntities BD = new NORDEVIKEntities())
            {
                string UserName = HttpContext.Current.User.Identity.Name;
                // First throws if the authenticated name has no aspnet_Users record.
                aspnet_Users senderUser =  BD.aspnet_Users.Where(x => x.UserName == UserName).First();
                
                List<SkladAccess> lSkladAccess = BD.SkladAccess.Where(x => x.userName == UserName).ToList();

                if (lSkladAccess.Count == 0) { BD.Dispose(); return new RespData() { IsDone = false, Message = "Отказано в доступе" }; }
                RequestsComments newComment = new RequestsComments();
                newComment.CommentText = CommentText;
                newComment.ID = Guid.NewGuid();
                newComment.refRequest = RequestID;
                newComment.SendDate = DateTime.Now;
                // The sender is a fixed label rather than the user's name, and the real user name
                // and host address are kept in separate fields.
                newComment.Sender = "Склад";
                // The comment is filed under the user's first warehouse, which matches the
                // warehouse Page_Load picks when dp is absent.
                newComment.SkladID = lSkladAccess[0].SkladID;
                newComment.SkladType = 1;
                newComment.SenderAdress = HttpContext.Current.Request.UserHostAddress;
                newComment.SenderUserName = senderUser.UserName;

                BD.RequestsComments.Add(newComment);
                BD.SaveChanges();

                BD.Dispose();
                return new RespData() { IsDone = true, Message = "ok" };
            }

        }
        /// <summary>
        /// Applies edited counts from the page to existing request rows and shifts the difference
        /// into or out of the matching cell.
        /// </summary>
        [WebMethod]
        public static RespData SaveChanges(Guid refRequest, DataMod[] Data)
        {
            using (NORDEVIKEntities BD = new NORDEVIKEntities())
            {
                string UserName = HttpContext.Current.User.Identity.Name;
                List<SkladAccess> lSkladAccess = BD.SkladAccess.Where(x => x.userName == UserName).ToList();
                if (lSkladAccess.Count == 0) { BD.Dispose(); return new RespData() { IsDone = false, Message = "Отказано в доступе" }; }
                // Negative counts are rejected before any row or cell is touched.
                if (Data.Where(x => x.Count < 0).Count() > 0) { BD.Dispose(); return new RespData() { IsDone = false, Message = "Количество не может быть отрицательным" }; }
                Guid SklID = lSkladAccess[0].SkladID;
                // Only rows of the user's first warehouse are loaded, and each submitted RowID
                // must be among them or First throws.
                List<DWValuesinRequest> requestValues = BD.DWValuesinRequest.Where(x => x.refRequest == refRequest & x.refDryWarehouse == SklID).ToList();
                if (requestValues.Count == 0) { BD.Dispose(); return new RespData() { IsDone = false, Message = "Нет данных для обновления" }; }

                foreach(DataMod mi in Data)
                {
                    DWValuesinRequest dvr = requestValues.Where(x => x.ID == mi.RowID).First();
                    if (mi.Count > dvr.Count)
                    {
                        DryWarehouseCellsDetails DCD = BD.DryWarehouseCellsDetails.Where(x => x.ID == dvr.refCell).First();
                        // Example of the raise branch: the cell has 10 left, the row held 3 and
                        // the new value is 5. Because 10 > 5, the row becomes 5 and the cell
                        // becomes 10 - 5 + 3 = 8.
                        if (DCD.Count > mi.Count)
                        {
                            BD.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DWValuesinRequest] " +
                                "SET [Count] = {0} WHERE [ID]={1}", mi.Count, dvr.ID);
                            DCD.Count = DCD.Count - mi.Count + dvr.Count;
                            BD.SaveChanges();
                        }

                        else if (DCD.Count < mi.Count)
                        {
                            BD.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DWValuesinRequest] " +
                                "SET [Count] = {0} WHERE [ID]={1}", DCD.Count, dvr.ID);
                            DCD.Count = 0;
                            BD.SaveChanges();
                        }
                    }
                    // Lowering a row returns the freed amount. For example, a row held 5, the new
                    // value is 2 and the cell had 4, so the cell becomes 4 + 5 - 2 = 7. The cell
                    // is saved before the row update.
                    if (mi.Count < dvr.Count)
                    {
                        DryWarehouseCellsDetails DCD = BD.DryWarehouseCellsDetails.Where(x => x.ID == dvr.refCell).First();
                        DCD.Count =  DCD.Count +  (int)dvr.Count - mi.Count;
                        BD.SaveChanges();
                        BD.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DWValuesinRequest] " +
                            "SET [Count] = {0} WHERE [ID]={1}", mi.Count, dvr.ID);
                        

                    }

                }
                BD.Dispose();
                return new RespData() { IsDone = true, Message = "ok" }; ;
                

            }


        }

        /// <summary>
        /// Creates one request row per cell with a positive count and takes that amount out of the
        /// cell.
        /// </summary>
        [WebMethod]
        public static RespData AddToRequest(Guid refRequest, DrWinRequestData[] DWIR)
        {
            // Refuses the call when every submitted count is zero or below, before any database
            // work is done.
            if (DWIR.Where(x => x.Count > 0).Count() == 0) { return new RespData() { IsDone = false, Message = "Заявка не отправлена." }; }


            using (NORDEVIKEntities BD = new NORDEVIKEntities())
            {
                string UserName = HttpContext.Current.User.Identity.Name;
                aspnet_Users senderUser = BD.aspnet_Users.Where(x => x.UserName == UserName).First();

                List<SkladAccess> lSkladAccess = BD.SkladAccess.Where(x => x.userName == UserName).ToList();

                if (lSkladAccess.Count == 0) { BD.Dispose(); return new RespData() { IsDone = false, Message = "Отказано в достпуе" }; }

                // Zero entries are dropped, so only cells the user actually filled in produce
                // rows.
                var DVLs = DWIR.Where(x => x.Count > 0);

                foreach (var i in DVLs)
                {
                    // ValueID is a cell ID, and an unknown one makes First throw partway through,
                    // after earlier rows have been saved.
                    DryWarehouseCellsDetails CurDCD = BD.DryWarehouseCellsDetails.Where(x => x.ID == i.ValueID).First();
                    CurDCD.Count = CurDCD.Count - i.Count;
                    // The new row copies the cell's value text, unit and cell-info reference, so
                    // it still displays after the cell's count changes. The warehouse is taken
                    // from the cell, not from the caller.
                    DWValuesinRequest DWIRel = new DWValuesinRequest();
                    DWIRel.Count = i.Count;
                    DWIRel.ID = Guid.NewGuid();
                    DWIRel.refCell = i.ValueID;
                    DWIRel.refDryWarehouse = CurDCD.refDryWareHouse;
                    DWIRel.refRequest = refRequest;
                    DWIRel.Value = CurDCD.Value;
                    DWIRel.edIzm = CurDCD.EdIzm;
                    DWIRel.refCellinfo = CurDCD.refDryWareHouseCellsInfo;
                    DWIRel.Status = "-";
                    BD.DWValuesinRequest.Add(DWIRel);
                    // Each row is saved inside the loop together with its cell decrement.
                    BD.SaveChanges();
                }
                BD.Dispose();
                return new RespData() { IsDone = true, Message = "ok" }; ;
                
            }

        }



    }

}
