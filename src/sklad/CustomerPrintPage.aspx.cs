/*
 * Shows a printable view of one customer request, chosen by the ID request value. The header
 * fields come from the request and its customer. The body has one table row for each requested
 * item, sorted by depot name. Status wording comes from the list page's static DecodeStatus, and
 * the yes/no flags go through ConvertBoolToText.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public class CustomerPrintPage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Sender;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PhoneNumber;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Adress;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DelivDAte;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SchetFact;
        protected System.Web.UI.HtmlControls.HtmlGenericControl TimeDEliv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MngSender;
        protected System.Web.UI.HtmlControls.HtmlGenericControl RDAteTime;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Status;
        protected System.Web.UI.HtmlControls.HtmlGenericControl FiskalCheck;
        protected System.Web.UI.WebControls.Literal ContentData;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without an ID the user is sent back to the request list. A malformed ID makes
            // Guid.Parse throw, and an unknown one makes First throw.
            if (Request["ID"] == null)
            {
                Response.Redirect("CustomersRequests.aspx");
                return;
            }
            Guid ID = Guid.Parse(Request["ID"]);
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // The Include calls load the customer and the item lines together with the
                // request, so both are ready when the fields below are filled.
                NORDEVIK.CustomersRequests request = db.CustomersRequests.Include("Customers").Include("CustomerRequestsInfo").Where(x => x.ID == ID).First();
                Sender.InnerText = request.Customers.CustomerName;
                PhoneNumber.InnerText = request.Customers.CustomerPhoneNumber;
                Adress.InnerText = request.Customers.Adress;
                DelivDAte.InnerText = request.DelivDate.ToShortDateString();
                TimeDEliv.InnerText = request.DelivPeriod;
                // This is the only field set through InnerHtml, so it is encoded by hand. The
                // InnerText assignments are encoded by the control itself.
                MngSender.InnerHtml = HttpUtility.HtmlEncode(request.SendUserFIO);
                RDAteTime.InnerText = request.SendDate.ToShortDateString() + " " + request.SendTime.ToString();
                FiskalCheck.InnerText = ConvertBoolToText(request.HaveCheck);
                SchetFact.InnerText = ConvertBoolToText(request.HaveFacture);
                // Uses the list page's mapping, so both pages show the same status text, with
                // "Неизвестно" for any unknown code.
                Status.InnerText = CustomersRequests.DecodeStatus(request.Status);



                foreach (CustomerRequestsInfo info in request.CustomerRequestsInfo.OrderBy(x=>x.DepotName))
                {
                    // The image path is built from ProductInfo, for example a value X gives
                    // /sklad/DWCodesImages/X.jpg. Count is written as its plain ToString form
                    // without encoding.
                    ContentData.Text += "<tr><td>" + HttpUtility.HtmlEncode(info.ProductName) + "</td><td>" + info.Count + "</td><td>" + HttpUtility.HtmlEncode(info.EdIzm) + "</td><td>" + HttpUtility.HtmlEncode(info.DepotName) + @"</td><td><img src=""/sklad/DWCodesImages/" + HttpUtility.HtmlEncode(info.ProductInfo) + @".jpg"" alt=""" + HttpUtility.HtmlEncode(info.ProductInfo) + @"""/></td></tr>";
                }


                db.Dispose();
            }
        }
        /// <summary>
        /// Returns "Да" for true and "Нет" for false.
        /// </summary>
        public static string ConvertBoolToText(bool Value)
        {
            if (Value)
                return "Да";
            return "Нет";
        }
    }
}
