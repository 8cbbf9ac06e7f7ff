/*
 * Renders a read-only report of one request, either a live request named by rid or an archived one
 * named by ridh, for authenticated users in the "sklad" role. Header data fills the Sender,
 * SendDate, SenderUserName and RequestText controls, each depot item becomes one row in
 * MorojnoeTable, and the other items are grouped by dry warehouse. Each group is a copy of
 * RaznoeTemplate.html with {SkladName} and {RaznoeContent} replaced, appended to RaznoeTable. The
 * live branch looks up warehouse and depot names in their tables, while the archive branch reads
 * names stored on the history rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using NORDEVIK.appClasses;

namespace NORDEVIK.sklad
{
    public partial class CellsReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both checks redirect to the login page and stop, so a signed-in user without the
            // "sklad" role is also sent there.
            if (User.Identity.IsAuthenticated == false)
            {
                Response.Redirect("../login.aspx");
                return;
            }

            if (User.IsInRole("sklad") == false)
            {
                Response.Redirect("../login.aspx");
                return;
            }


            //значение id (http://localhost/sklad/CellsReport.aspx?rid=12)
            Guid Rqid;

            // Passes if rid is in the query string or ridh is found by the Request indexer, which
            // also searches form fields, cookies and server variables.
            if(Request.QueryString["rid"]==null && Request["ridh"]==null)
            {
                Response.Redirect("default.aspx");
                return;
            }

            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                string Output = "";
                string BodTemplate = "";

                
                // The rid and ridh branches are independent ifs, so when both are present both run
                // and append to the same controls.
                if (Request["rid"] != null)
                {
                    //получаем ID заявки


                    if (Guid.TryParse(Request["rid"], out Rqid) == false)
                    {
                        Response.Redirect("default.aspx");
                        return;
                    }

                    //считываем заявку и данные по ней
                    var DryList = bs.DryWarehouse.ToArray();
                    // Both lookup tables are loaded in full once, so each row's name is found in
                    // memory rather than by a query per row.
                    var RefList = bs.RefregeratorDepots.ToArray();

                    // Include loads both child collections with the request, and only the first
                    // matching request is used below.
                    List<Requests> ActionRequest = bs.Requests.Include("DepotValueinRequest").Include("DWValuesinRequest").Where(x => x.ID == Rqid).ToList();

                    // An ID that parses but matches no request is sent back to default.aspx, the
                    // same as an unparsable one.
                    if (ActionRequest.Count == 0)
                    {
                        bs.Dispose();
                        Response.Redirect("default.aspx");
                        return;
                    }

                    //заполнение информции о запросе
                    Sender.InnerText = ActionRequest[0].RequestSender;
                    SendDate.InnerText = ActionRequest[0].RequestSendDate.ToString();
                    SenderUserName.InnerText = ActionRequest[0].SenderUserName;
                    RequestText.InnerText = ActionRequest[0].Comment;


                    // A live request has no close data, so the close-comment and close-date
                    // controls are removed from the form rather than left empty.
                    form1.Controls.Remove(CloseText);
                    form1.Controls.Remove(CloseDate);

                    // The template is read from the Templates folder under this page's directory
                    // on every request.
                    string RaznoeTemplate = System.IO.File.ReadAllText(Server.MapPath(".") + "\\Templates\\RaznoeTemplate.html");

                    //заполнение списка из морошки
                    foreach (DepotValueinRequest MorojnoeItem in ActionRequest[0].DepotValueinRequest)
                    {
                        // The depot name is found with First on RefList, which throws if an item
                        // refers to a depot ID missing from that table.
                        MorojnoeTable.Text = MorojnoeTable.Text +
                          "<tr><td>" + HttpUtility.HtmlEncode(MorojnoeItem.FlavorName) + "</td><td>" +
                            MorojnoeItem.Count + "</td><td>" +
                            DescStatus(MorojnoeItem.Status) + "</td><td>" +

                            HttpUtility.HtmlEncode(RefList.Where(x => x.ID == MorojnoeItem.refDepot).First().DepotName) + 
                        "</td></tr>";
                        
                    }


                    // Output collects the rows of one warehouse group at a time and is cleared
                    // after each group.
                    Output = "";

                    //получаем коллекцию склада, на который был выдан заказ
                    Guid[] SkladsIDs = ActionRequest[0].DWValuesinRequest.Select(x => x.refDryWarehouse).Distinct().ToArray();

                    //формируем таблицу
                    foreach (Guid SkID in SkladsIDs)
                    {
                        // Each group starts from the unmodified template text, so placeholders
                        // replaced for one warehouse are still present for the next.
                        BodTemplate = RaznoeTemplate;

                        // The warehouse name is found with First on DryList and HTML-encoded
                        // before going into the template.
                        BodTemplate = BodTemplate.Replace("{SkladName}", HttpUtility.HtmlEncode(DryList.Where(x => x.ID==SkID).First().Name));

                        //заполнение данных
                        foreach (DWValuesinRequest ValItem in ActionRequest[0].DWValuesinRequest.Where(x=>x.refDryWarehouse==SkID))
                        {
                            //если не имееет баркода будем вставлять пустое значение
                            if (ValItem.Barcode == null)
                            {
                                //базовая группи по строке склада, дабы результат не был случайным
                                Output = Output +
                           "<tr><td>" + HttpUtility.HtmlEncode(ValItem.Value) + "</td><td>" + ValItem.Count + "</td><td>" + HttpUtility.HtmlEncode(ValItem.edIzm) + "</td><td></td><td>" + HttpUtility.HtmlEncode(DryList.Where(x => x.ID == ValItem.refDryWarehouse).First().Name) +"</td></tr>";

                            }
                            else
                            {
                                //базовая группи по строке склада, дабы результат не был случайным
                                Output = Output +
                           "<tr><td>" + HttpUtility.HtmlEncode(ValItem.Value) + "</td><td>" + ValItem.Count + "</td><td>" + HttpUtility.HtmlEncode(ValItem.edIzm) + "</td><td><img src=\"/sklad/DWCodesImages/" + HttpUtility.HtmlEncode(ValItem.Barcode) + ".jpg\"/></td><td>" + HttpUtility.HtmlEncode(DryList.Where(x => x.ID == ValItem.refDryWarehouse).First().Name) + "</td></tr>";
                            }
                        }

                        // This group's rows fill {RaznoeContent}, then Output is cleared so the
                        // next group starts empty.
                        BodTemplate = BodTemplate.Replace("{RaznoeContent}", Output);
                        Output = "";

                        RaznoeTable.Text = RaznoeTable.Text + BodTemplate;
                    }


                   
                }



                // Archived branch: reads the history copies of the request and its items, which
                // carry their own close data and names.
                if(Request["ridh"] != null)
                {
                     //получаем ID заявки
                    if (Guid.TryParse(Request["ridh"], out Rqid) == false)
                    {
                        Response.Redirect("default.aspx");
                        return;
                    }

                    //считываем заявку и данные по ней                    
                    List<RequestsHistory> ActionRequest = bs.RequestsHistory.Include("MorojoneRequestsHistory").Include("RaznoeRequestsHistory").Where(x => x.ID == Rqid).ToList();

                    if (ActionRequest.Count == 0)
                    {
                        bs.Dispose();
                        Response.Redirect("default.aspx");
                        return;
                    }

                    //заполнение информции о запросе
                    Sender.InnerText = ActionRequest[0].RequestSender;
                    SendDate.InnerText = ActionRequest[0].RequestSendDate.ToString();
                    SenderUserName.InnerText = ActionRequest[0].SenderUserName;
                    RequestText.InnerText = ActionRequest[0].Comment;

                    // Close comment and date exist only on archived requests, so only this branch
                    // fills those controls.
                    CloseText.InnerText = ActionRequest[0].CloseComment;
                    CloseDate.InnerText = ActionRequest[0].ClosedDate.ToString();

                    //заполнение списка из морошки
                    foreach (MorojoneRequestsHistory MorojnoeItem in ActionRequest[0].MorojoneRequestsHistory)
                    {
                        // The depot name is read from the history row itself instead of being
                        // looked up in the depot table.
                        MorojnoeTable.Text = MorojnoeTable.Text +
                            "<tr><td>" + HttpUtility.HtmlEncode(MorojnoeItem.FlavorName) + "</td><td>" +
                            MorojnoeItem.Count + "</td><td>" +
                            DescStatus(MorojnoeItem.Status) + "</td><td>" +

                            HttpUtility.HtmlEncode(MorojnoeItem.DepotName) + "</td></tr>";
                    }

                    //заполнений остатка
                    string RaznoeTemplate = System.IO.File.ReadAllText(Server.MapPath(".") + "\\Templates\\RaznoeTemplate.html");

                    Output = "";


                    //формируем таблицу
                    Guid[] SkladsIDs = ActionRequest[0].RaznoeRequestsHistory.Select(x => x.refDryWarehouse).Distinct().ToArray();
                    // Groups history rows by refDryWarehouse, just as the live branch does.
                    foreach (Guid SkID in SkladsIDs)
                    {
                        BodTemplate = RaznoeTemplate;
                        // The group heading takes DryWareHouseName from the first history row of
                        // that warehouse, since each row stores its own copy of the name.
                        BodTemplate = BodTemplate.Replace("{SkladName}", HttpUtility.HtmlEncode(ActionRequest[0].RaznoeRequestsHistory.Where(x => x.refDryWarehouse == SkID).First().DryWareHouseName));
                        foreach (RaznoeRequestsHistory ValItem in ActionRequest[0].RaznoeRequestsHistory.Where(x => x.refDryWarehouse == SkID))
                        {
                            //если не имееет баркода будем вставлять пустое значение
                            if (ValItem.Barcode == null)
                            {
                                Output = Output +
                                "<tr><td>" + HttpUtility.HtmlEncode(ValItem.Value) + "</td><td>" + ValItem.Count + "</td><td>" + HttpUtility.HtmlEncode(ValItem.edIzm) + "</td><td></td><td>" + HttpUtility.HtmlEncode(ValItem.DryWareHouseName) + "</td></tr>";
                            }
                            else
                            {
                                Output = Output +
                                "<tr><td>" + HttpUtility.HtmlEncode(ValItem.Value) + "</td><td>" + ValItem.Count + "</td><td>" + HttpUtility.HtmlEncode(ValItem.edIzm) + "</td><td><img src=\"/sklad/DWCodesImages/" + HttpUtility.HtmlEncode(ValItem.Barcode) + ".jpg\"/></td><td>" + HttpUtility.HtmlEncode(ValItem.DryWareHouseName) + "</td></tr>";
                            }
                        }

                        BodTemplate = BodTemplate.Replace("{RaznoeContent}", Output);
                        Output = "";

                        RaznoeTable.Text = RaznoeTable.Text + BodTemplate;
                    }
                }


                bs.Dispose();
            }
        }


        /// <summary>
        /// Only the exact string "+" gets the first label; any other value, including null or
        /// empty, gets the second.
        /// </summary>
        private string DescStatus(string StatusText)
        {
            if(StatusText=="+")
            {
                return "Выдано";
            }else
            {
                return "Не выдано";
            }            
        }
    }
}
