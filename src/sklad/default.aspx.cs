/*
 * Serves a warehouse staff page, with server-side page events and AJAX web methods. Page_Load
 * admits only authenticated users in the "sklad" role. On first load it fills DepotSelector with
 * refrigerator depots and dry warehouses, each value encoded as "ID|type". The browser sends that
 * value back to GetRequestsbyDepotID to list requests that are not yet fulfilled for the chosen
 * location. GetNewRequests reports whether the user's first access record points at a location
 * with any request still marked "new".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public class _default : System.Web.UI.Page
    {
        /// <summary>
        /// Both checks redirect to the login page. The postback return fills the selector only on
        /// the first GET. A user with no SkladAccess rows gets an empty selector rather than an
        /// error.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
            {
                this.Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("sklad"))
            {
                this.Response.Redirect("../login.aspx");
                return;
            }
            if (IsPostBack) return;
            var userName = Context.User.Identity.Name;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var accounts = db.SkladAccess.Where(x => x.userName == userName).ToList();
                if (accounts.Count == 0)
                {
                    db.Dispose();
                    return;
                }
                var refreg = db.RefregeratorDepots.OrderBy(x => x.DepotName).ToList();
                foreach (var item in refreg)
                {
                    // The suffix 1 marks a refrigerator depot; GetRequestsbyDepotID reads it back
                    // as Type. Example value: "<guid>|1".
                    DepotSelector.Items.Add(new ListItem() { Text = item.DepotName + " (Холодильник)", Value = item.ID.ToString() + "|" + "1"  });
                }

                var dwares = db.DryWarehouse.OrderBy(x => x.Name).ToList();
                foreach (var item in dwares)
                {
                    // The suffix 0 marks a dry warehouse, so the same selector mixes both kinds.
                    DepotSelector.Items.Add(new ListItem() { Text = item.Name + " (Теплый склад)", Value = item.ID.ToString() + "|" + "0" });
                }

                db.Dispose();
            }

        }

        /// <summary>
        /// Returns IsDone false with Message "ACD" when not authenticated, or "ErSACD" when the
        /// user has no access rows. Otherwise IsDone is true only if a linked request is "new".
        /// Only the first access row is checked, even if the user has several.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData GetNewRequests()
        {
          
            if(!System.Web.HttpContext.Current.User.Identity.IsAuthenticated)
            {
                return new RespData() { IsDone = false, Message = "ACD" };
            }
            var userName = System.Web.HttpContext.Current.User.Identity.Name;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var accounts = db.SkladAccess.Where(x => x.userName == userName).ToList();
                if (accounts.Count == 0)
                {
                    return new RespData() { IsDone = false, Message = "ErSACD" };
                }
                var SkladId = accounts[0].SkladID;

                List<Requests> reqs = null;
                // Refrigerator requests track progress in RequestStatus. Dry warehouse requests
                // use SkladStatus, so each branch tests a different column.
                if(accounts[0].SkladType == 1)
                {
                   reqs = db.DepotValueinRequest.Include("Requests").Where(x => x.refDepot == SkladId).OrderByDescending(x => x.Requests.RequestStatus).Select(x => x.Requests).Distinct().ToList();
                    if (reqs.Where(x => x.RequestStatus == "new").Count() > 0)
                    {
                        db.Dispose();
                        return new RespData() { IsDone = true, Message = "" };
                    }
                }
                if (accounts[0].SkladType == 0)
                {
                    reqs = db.DWValuesinRequest.Include("Requests").Where(x => x.refDryWarehouse == SkladId).OrderByDescending(x => x.Requests.SkladStatus).Select(x => x.Requests).Distinct().ToList();

                    if (reqs.Where(x => x.SkladStatus == "new").Count() > 0)
                    {
                        db.Dispose();
                        return new RespData() { IsDone = true, Message = "" };
                    }
                }

                db.Dispose();
            }
            return new RespData() { IsDone = false, Message = "" };
        }

        protected HtmlSelect DepotSelector;
        protected Literal RqItemsContainer;

        /// <summary>
        /// Builds one table cell of HTML. A null status yields an "open request" button carrying
        /// data-m="0". Any other status yields a "fulfil request" button. Both carry the row GUID
        /// in data-r.
        /// </summary>
        private string CreateButton(string Status, Guid Rowid)
        {
            if (Status == null)
            {
                return "<td><button type=\"button\" data-m=\"0\"  data-r=\"" + Rowid.ToString() + "\" class=\"btn btn-danger\">Открыть заявку</button></td>";
            }
            else
                return "<td><button type=\"button\"  data-r=\"" + Rowid.ToString() + "\" class=\"btn btn-danger\">Выполнить заявку</button></td>";
        }
        /// <summary>
        /// Value must have the form "guid|type". Guid.Parse or int.Parse throws on a malformed
        /// part, and a value without "|" fails on items[1].
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<RequestItem> GetRequestsbyDepotID(string Value)
        {
            var items = Value.Split('|');
            if (items.Length == 0) return null;
            var Id = Guid.Parse(items[0]);
            int Type = int.Parse(items[1]);

            var returnitems = new List<RequestItem>();
            List<Requests> reqs = null;
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var userName = System.Web.HttpContext.Current.User.Identity.Name;
                // Access is checked against this exact location ID, not just the user. Without
                // access the method returns null instead of an empty list.
                if (db.SkladAccess.Where(x => x.userName == userName && x.SkladID == Id).Count() == 0)
                {
                    db.Dispose();
                    return null;
                }
                if (Type == 1)
                {
                    reqs = db.DepotValueinRequest.Include("Requests").Where(x => x.refDepot == Id).OrderByDescending(x => x.Requests.RequestStatus).Select(x => x.Requests).Distinct().ToList();
                }
                if (Type == 0)
                {
                    reqs = db.DWValuesinRequest.Include("Requests").Where(x => x.refDryWarehouse == Id).OrderByDescending(x => x.Requests.SkladStatus).Select(x => x.Requests).Distinct().ToList();
                }

                foreach (var item in reqs)
                {
                    if (Type == 1)
                    {
                        // A request is skipped if any of its lines for this depot has Status "+".
                        // For example, a request with two lines here, one marked "+", is left out
                        // entirely.
                        if (item.DepotValueinRequest.Where(x => x.Status == "+" && x.refDepot == Id).Count() > 0)
                            continue;
                        returnitems.Add(new RequestItem()
                        {
                            RequestID = item.ID,
                            SendDate = item.RequestSendDate.ToString(),
                            Sender = item.RequestSender,
                            SkladType = Type,
                            Status = item.RequestStatus
                        });
                    }
                    if (Type == 0)
                    {
                        // Same exclusion rule for dry warehouses, written as a positive test. The
                        // reported status comes from SkladStatus instead of RequestStatus.
                        if (item.DWValuesinRequest.Where(x => x.Status == "+" && x.refDryWarehouse == Id).Count() <= 0)
                            returnitems.Add(new RequestItem()
                            {
                                RequestID = item.ID,
                                SendDate = item.RequestSendDate.ToString(),
                                Sender = item.RequestSender,
                                SkladType = Type,
                                Status = item.SkladStatus
                            });
                    }
                }


                db.Dispose();
            }
            // The list is empty when every linked request already has a "+" line for this
            // location.
            return returnitems;
        }
    }
}
