/*
 * Serves a warehouse user's view of one request and lets them edit the stock set aside for it.
 * Page_Load checks that the user may access the depot, then renders three parts: flavours already
 * in the request, flavours still available to add from the depot's cells for the request's trade
 * point, and the comment thread. The static web methods do the edits: AddToRequest, SaveChanges
 * and RemoveFlavor. Each moves units between a request row (DepotValueinRequest) and its section's
 * Count (RefregeratorDepoSectionsInfo), so the two stay balanced. AddComment appends to the
 * thread.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class ViewRequest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated) Response.Redirect("../login.aspx");
            if(!User.IsInRole("sklad")) Response.Redirect("../login.aspx");
            if (!IsPostBack)
            {
                Guid rqid;
                // The request id comes from the "rid" query value, and any unparsable value sends
                // the user back to the list.
                if (!Guid.TryParse(Request.QueryString["rid"],out rqid))
                {
                    Response.Redirect("default.aspx");
                    return;
                }
                using (NORDEVIKEntities ctx = new NORDEVIKEntities())
                {
                    string UserName = User.Identity.Name;
                    var SkladAccesses = ctx.SkladAccess.Where(x => x.userName == UserName).ToList();
                    Guid DepId;
                    // The user must hold a SkladAccess entry for the depot given in "dp", so a
                    // valid id alone is not enough to open another depot's view.
                    if (!Guid.TryParse(Request["dp"], out DepId) || SkladAccesses.Where(x => x.SkladID == DepId).Count() == 0)
                    {
                        ctx.Dispose();
                        Response.Redirect("default.aspx");
                        return;
                    }
                    var rq = ctx.Requests.Where(x => x.ID == rqid).ToList();
                    if (rq.Count == 0)
                    {
                        ctx.Dispose();
                        Response.Redirect("default.aspx");
                        return;
                    }
                    // The first view by the warehouse moves a request from "new" to "opened".
                    // Later views leave any other status untouched.
                    if (rq[0].RequestStatus == "new")
                    {
                        rq[0].RequestStatus = "opened";
                        ctx.SaveChanges();
                    }
                    var refdepo = ctx.RefregeratorDepots.ToArray();
                    // First() throws if the "dp" id has no matching depot row, even though access
                    // was granted above.
                    string depotName = refdepo.Where(x => x.ID == DepId).Select(x=>x.DepotName).First();
                    Guid tpID = rq[0].TPID.Value;
                    // Only cells with a non-empty flavour name and stock above zero are listed,
                    // sorted by flavour. The depot filter is applied later in the loop, not in
                    // this query.
                    var tpCells = ctx.TradePointsInCell.Include("RefregeratorDepoSectionsInfo").Where(x => x.RefTrafePoint == tpID && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0 && x.RefregeratorDepoSectionsInfo.Count > 0).OrderBy(x => x.RefregeratorDepoSectionsInfo.FlavorName).ToList();
                    RequestSender.InnerText = rq[0].RequestSender;
                    RequestSendDate.InnerText = rq[0].RequestSendDate.ToString();
                    // Writes a hidden element that carries the depot id in data-dp and the request
                    // id as its text.
                    ParamContainer.Text = "<p style=\"display:none\" data-dp=\"" + DepId + "\" id=\"ParamContainer\">" + rqid.ToString() + "</p>";
                    var Present = ctx.DepotValueinRequest.Where(x => x.refRequest == rqid).ToArray();
                    // Rows already in the request are rendered as editable numbers. data-r holds
                    // the row id that RemoveFlavor and SaveChanges receive. The max attribute is
                    // the section's current remaining stock.
                    foreach(DepotValueinRequest dvr in Present)
                    {
                        // The section is loaded once per row, so each row costs one query.
                        var section=ctx.RefregeratorDepoSectionsInfo.Where(x => x.ID == dvr.refCellValue).First();
                        FlavorShowData.Text += "<tr><td>"+HttpUtility.HtmlEncode(dvr.FlavorName)+"</td><td><input class=\"num\" value=\""+dvr.Count+"\"  type=\"number\"  min=\"1\" data-r=\""+dvr.ID+"\" max=\""+section.Count+"\"/> </td><td><input type=\"button\" value=\"Удалить\"  data-r=\""+dvr.ID+"\" data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"delRec btn  btn-danger\"/> </td></tr>";
                    }

                    // A cell is offered for adding only if it belongs to the chosen depot and is
                    // not already in the request. This keeps one row per section in the list built
                    // here.
                    foreach (var tp in tpCells)
                    {
                        if (tp.RefregeratorDepoSectionsInfo.refDepot != DepId) continue;
                        // data-d holds the section id, which is the RID that AddToRequest looks
                        // up. min 0 lets the user leave a flavour empty.
                        if (Present.Where(x=>x.refCellValue==tp.RefregeratorDepoSectionsInfo.ID).Count()<=0)
                        FlavorRows.Text+="<tr><td>"+HttpUtility.HtmlEncode(tp.RefregeratorDepoSectionsInfo.FlavorName)+"</td><td><input data-d=\""+tp.RefregeratorDepoSectionsInfo.ID+ "\" max=\"" + tp.RefregeratorDepoSectionsInfo.Count + "\" min=\"0\" class=\"addFlavor\" type=\"number\"/></td><td>" + HttpUtility.HtmlEncode(depotName)+ "</td></tr>";
                    }
                    // Only comments tied to this depot are shown, in order of send time.
                    var Comments = ctx.RequestsComments.Where(x => x.refRequest == rqid && x.SkladID==DepId).OrderBy(x=>x.SendDate).ToArray();
                    // The template is read from disk on every page load. Each comment fills the
                    // {Sender}, {Header}, {SendDate} and {Content} placeholders. Sender and
                    // content are HTML-encoded, but the date is inserted with a literal line
                    // break.
                    var commentTemplate = System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath(".")+"\\Templates\\DiscusControl.html");
                    foreach (var comment in Comments)
                    {
                        var commentHtml = commentTemplate;
                        commentHtml = commentHtml.Replace("{Sender}", HttpUtility.HtmlEncode(comment.Sender));
                        commentHtml = commentHtml.Replace("{Header}", "");
                        commentHtml = commentHtml.Replace("{SendDate}", comment.SendDate.ToShortDateString() + "<br/>" + comment.SendDate.ToShortTimeString());
                        commentHtml = commentHtml.Replace("{Content}", HttpUtility.HtmlEncode(comment.CommentText));
                        DiscusControl.Text += commentHtml;
                    }
                    ctx.Dispose();
                }
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData AddComment(string CommentText,Guid RequestID)
        {
            // The text must be 1 to 500 characters long. The length checks run before any database
            // work.
            if (CommentText.Length > 500) return new RespData() { IsDone = false, Message = "Слишком длинное сообщение" };
            if (CommentText.Length==0) return new RespData() { IsDone = false, Message = "Коментарий не может быть пустым" };
             {
                using (NORDEVIKEntities ctx = new NORDEVIKEntities())
                {
                    string UserName = System.Web.HttpContext.Current.User.Identity.Name;
                    // First() throws if the current name has no aspnet_Users row.
                    var senderUser = ctx.aspnet_Users.Where(x => x.UserName == UserName).First();
                    var SkladAccesses = ctx.SkladAccess.Where(x => x.userName == UserName).ToList();
                    if (SkladAccesses.Count == 0)
                    {
                        ctx.Dispose();
                        return new RespData() { IsDone = false, Message = "Отказано в доступе" };
                    }
                    // The comment is tied to the user's first SkladAccess entry. The sender label
                    // is fixed to the warehouse, and the client address is stored with it.
                    RequestsComments rc = new RequestsComments()
                    {
                        CommentText = CommentText,
                        ID = Guid.NewGuid(),
                        refRequest = RequestID,
                        SendDate = DateTime.Now,
                        Sender = "Склад",
                        SkladID = SkladAccesses[0].SkladID,
                        SkladType = 1,
                        SenderAdress = System.Web.HttpContext.Current.Request.UserHostAddress,
                        SenderUserName = senderUser.UserName
                    };
                    ctx.RequestsComments.Add(rc);
                    ctx.SaveChanges();
                    ctx.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData RemoveFlavor(Guid FlID)
        {
            try
            {
                using (NORDEVIKEntities ctx = new NORDEVIKEntities())
                {
                    // First() throws when the id is unknown. The catch below turns that into a
                    // failed response carrying the exception text.
                    var Xrow = ctx.DepotValueinRequest.Where(x => x.ID == FlID).First();
                    var FlVal = ctx.RefregeratorDepoSectionsInfo.Where(x => x.ID == Xrow.refCellValue).First();
                    // The row's units go back to its section before the row is removed. For
                    // example, a section at 4 and a row of 3 leaves the section at 7.
                    FlVal.Count += Xrow.Count;
                    ctx.SaveChanges();
                    // The delete runs as raw SQL after SaveChanges. If it fails, the stock has
                    // already been returned.
                    ctx.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest] WHERE [ID]=@p0", FlID);
                    ctx.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
            catch (Exception ex)
            {
                return new RespData() { IsDone = false, Message = ex.ToString() };
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData SaveChanges(Guid refRequest, DataMod[] Data)
        {
            using (NORDEVIKEntities ctx = new NORDEVIKEntities())
            {
                string UserName = System.Web.HttpContext.Current.User.Identity.Name;
                var SkladAccesses = ctx.SkladAccess.Where(x => x.userName == UserName).ToList();
                if (SkladAccesses.Count == 0)
                {
                    ctx.Dispose();
                    return new RespData() { IsDone = false, Message = "Отказано в доступе" };
                }
                // A single negative count rejects the whole batch before anything is changed.
                if (Data.Where(x => x.Count < 0).Count() > 0)
                {
                    ctx.Dispose();
                    return new RespData() { IsDone = false, Message = "Количество не может быть отрицательным" };
                }
                Guid SkladID = SkladAccesses[0].SkladID;
                // Only rows of this request that belong to the user's first depot can be edited.
                var requestValues = ctx.DepotValueinRequest.Where(x => x.refRequest == refRequest && x.refDepot == SkladID).ToList();
                if (requestValues.Count == 0)
                {
                    ctx.Dispose();
                    return new RespData() { IsDone = false, Message = "Нет данных для обновления" };
                }
                foreach (DataMod i in Data)
                {
                    // First() throws if a RowID is not among those rows. Items handled earlier in
                    // the loop are already saved by then.
                    var dvr = requestValues.Where(x => x.ID == i.RowID).First();
                    if (i.Count > dvr.Count)
                    {
                        var cel = ctx.RefregeratorDepoSectionsInfo.Where(x => x.ID == dvr.refCellValue).First();
                        // Raising a count takes the difference from the section. For example, a
                        // row of 3 raised to 5 with 10 in stock sets the row to 5 and the section
                        // to 8.
                        if (cel.Count > i.Count)
                        {
                            ctx.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET [Count] = @p0 WHERE [ID]=@p1", i.Count, dvr.ID);
                            cel.Count -= (i.Count - dvr.Count);
                            ctx.SaveChanges();
                        }

                        else if (cel.Count < i.Count)
                        {
                            // When the request is larger than the section's stock, the row is set
                            // to the section's current count and the section to zero.
                            ctx.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET [Count] = @p0 WHERE [ID]=@p1", cel.Count, dvr.ID);
                            cel.Count = 0;
                            ctx.SaveChanges();
                        }

                    }
                    // Lowering a count returns the difference. For example, a row of 5 lowered to
                    // 2 adds 3 to the section before the row is rewritten.
                    if (i.Count < dvr.Count)
                    {
                        var cel = ctx.RefregeratorDepoSectionsInfo.Where(x => x.ID == dvr.refCellValue).First();
                        cel.Count += (dvr.Count - i.Count);
                        ctx.SaveChanges();
                        ctx.Database.ExecuteSqlCommand("UPDATE [skladban_nordevik].[dbo].[DepotValueinRequest] SET [Count] = @p0 WHERE [ID]=@p1", i.Count, dvr.ID);
                    }
                }
                ctx.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

        [System.Web.Services.WebMethod]
        public static RespData  AddToRequest(Guid refRequest, RDinRequestData[] RDRD)
        {
            // Only items with a positive count are used. A batch with none of them is refused
            // before the database is opened.
            if (RDRD.Where(x=>x.Count>0).Count()==0) return new RespData() { IsDone = false, Message = "Данные не были добавлены" };
             {
                using (NORDEVIKEntities ctx = new NORDEVIKEntities())
                {
                    string UserName = System.Web.HttpContext.Current.User.Identity.Name;
                    var SkladAccesses = ctx.SkladAccess.Where(x => x.userName == UserName).ToList();
                    if (SkladAccesses.Count == 0)
                    {
                        ctx.Dispose();
                        return new RespData() { IsDone = false, Message = "Отказано в достпуе" };
                    }
                    var EntryData = RDRD.Where(x => x.Count > 0);
                    foreach (var i in EntryData)
                    {
                        // First() throws for an unknown section id. Items saved in earlier
                        // iterations stay saved.
                        var RefSDI = ctx.RefregeratorDepoSectionsInfo.Where(x => x.ID == i.RID).First();
                        // The stock is reduced by the full requested amount, with no comparison
                        // against what the section holds.
                        RefSDI.Count -= i.Count;
                        // The new row takes its flavour name and depot from the section, so it
                        // shows up in this depot's list on the next page load. "-" is its initial
                        // status.
                        DepotValueinRequest newDVIR = new DepotValueinRequest() { 
                            Count=i.Count,
                            FlavorName = RefSDI.FlavorName,
                            ID=Guid.NewGuid(),
                            refCellValue=i.RID,
                            refDepot=RefSDI.refDepot,
                            refRequest=refRequest,
                            Status="-"
                        };
                        ctx.DepotValueinRequest.Add(newDVIR);
                        // Each item is saved separately, so the section change and the new row are
                        // committed together, one item at a time.
                        ctx.SaveChanges();
                    }
                    ctx.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }
    }
}
