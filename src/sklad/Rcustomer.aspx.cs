/*
 * Builds a customer list page and serves its client calls. On load it renders up to 100 customers,
 * ordered by registration date, as HTML table rows in the TableData literal. Three static web
 * methods do the rest: CreateNewCustomer inserts a customer whose phone number is not yet stored,
 * Enable sets one customer's IsActive flag, and Filter turns client filter rows into a
 * parameterized SQL query and returns rows as string arrays. The page and Filter share GetName for
 * the type label and the CheckBox template for the active toggle, and each call opens its own
 * NORDEVIKEntities context.
 */
using NORDEVIK.appClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace NORDEVIK.sklad
{
    public partial class Rcustomer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities ctx = new NORDEVIKEntities())
            {
                // The template is loaded once and reused for every row, filled with that row's
                // CustomerID and IsActive.
                string Chek = TemplateMng.LoadTemplate("CheckBox");

                // Ascending order, so the page shows the 100 earliest registrations, while
                // Filter's fallback shows the newest.
                List<Customers> lstCust = ctx.Customers.OrderBy(x => x.DateRgistration).Take(100).ToList();
                foreach (Customers itemCust in lstCust)
                {
                    // Each customer adds ten cells; latitude and longitude share one cell as
                    // "lat,lon". Text fields are HTML-encoded, but the type label and dates are
                    // not.
                    this.TableData.Text += "<tr>" +
                                             "<td>" + HttpUtility.HtmlEncode(itemCust.CustomerPhoneNumber) + "</td><td>" + 
                                             GetName(itemCust.CustomerType)
                                             + "</td><td>" + HttpUtility.HtmlEncode(itemCust.CustomerName)
                                             + "</td><td>" + HttpUtility.HtmlEncode(itemCust.SenderFIO) + "</td><td>" + HttpUtility.HtmlEncode(itemCust.Adress) + "</td><td>" + 
                                             HttpUtility.HtmlEncode(itemCust.latitude) + "," + HttpUtility.HtmlEncode(itemCust.Longitude) + "</td><td>" + itemCust.DateRgistration.ToString()  + "</td><td>"  + itemCust.LastActivityDate.ToString() +  "</td><td>" +
                                             TemplateMng.InitCheckbox(Chek,
                                                                      itemCust.CustomerID, "ch", "", itemCust.IsActive)
                                                                      + "</td><td></td></tr>";
                }

                ctx.Dispose();
            }
        }

        /// <summary>
        /// Maps 0 to the cafe/restaurant label and 1 to the shop label; any other value gives an
        /// empty cell.
        /// </summary>
        public static string  GetName(short CType)
        {
            switch (CType)
            {
                case 0:
                    return "Кафе(Ресторан)";
                case 1:
                    return "Магазин";
                default:
                    return "";
            }
        }


       

        /// <summary>
        /// Both branches write the Guid into the checkbox value attribute; only the checked
        /// attribute and the label text depend on Active.
        /// </summary>
        private string GetICheck(bool Active, Guid UserID)
        {
            if (Active)
                return "<label><input type=\"checkbox\" checked  class=\"flat tpch\" value=\"" + UserID.ToString() + "\" />Активный заказчик</label>";
            else
                return "<label><input type=\"checkbox\"   class=\"flat tpch\" value=\"" + UserID.ToString() + "\" />Разблокировать</label>";

        }

       
      

        
        [WebMethod]
        public static RespData CreateNewCustomer(string PhoneNumber, string SourceName, string FIO, string Adress,
            short CustomerType, string Lat, string Lon)
        {
            //корректирование номра телефона
            string PhonNumber = PhoneNumber.ToLower();

            // Disposal is handled in the finally block, so the context is released even when the
            // query or SaveChanges throws.
            NORDEVIKEntities ctx = new NORDEVIKEntities();
            try
            {
                // A match returns IsDone false with a "number already added" message instead of
                // throwing, so the client can show the text.
                if (ctx.Customers.Where(x => x.CustomerPhoneNumber == PhoneNumber).Count() > 0)
                {
                    ctx.Dispose();
                    return new RespData() { IsDone = false, Message = "Указанный номер был добавлен ранее" };
                }
                else
                {
                    Customers customer = new Customers();
                    customer.Adress = Adress;
                    // The key is generated here, not by the caller.
                    customer.CustomerID = Guid.NewGuid();
                    customer.CustomerName = SourceName;
                    customer.CustomerPhoneNumber = PhonNumber;
                    customer.CustomerType = CustomerType;
                    // Registration and last-activity dates start equal; both use server local
                    // time.
                    customer.DateRgistration = DateTime.Now;
                    customer.LastActivityDate = DateTime.Now;
                    customer.latitude = Lat;
                    customer.Longitude = Lon;
                    customer.SenderFIO = FIO;
                    // New customers start active, so the page's checkbox renders checked for them.
                    customer.IsActive = true;

                    ctx.Customers.Add(customer);

                    ctx.SaveChanges();

                    ctx.Dispose();

                    return new RespData() { IsDone = true, Message = "ok" };
                }
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }
        }



        [WebMethod]
        public static RespData Enable(Guid CustomerID, bool Value)
        {
            NORDEVIKEntities ctx = new NORDEVIKEntities();

            try
            {
                // First throws when no customer has this ID, so the exception reaches the caller
                // and the ok response below is not returned.
                Customers item = ctx.Customers.Where(x => x.CustomerID == CustomerID).First();
                item.IsActive = Value;
                ctx.SaveChanges();
                ctx.Dispose();
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }

            // Reached only after SaveChanges succeeds.
            return new RespData() { IsDone = true, Message = "ok" };
        }






        [WebMethod]
        public static List<string[]> Filter(FilterParams[] FilterData)
        {
            List<string[]> Resp = new List<string[]>();
            string Chek = TemplateMng.LoadTemplate("CheckBox");

            string sql = "SELECT * FROM [skladban_nordevik].[dbo].[Customers] WHERE ";
            bool isFirst = true;
            string opt = "AND";
            string val = "";
            List<object> sqlParams = new List<object>();

            foreach (var item in FilterData)
            {
                // A row yields a column only if it is enabled, names a public Customers property
                // (brackets trimmed, case ignored) and uses an allowed operator. The SQL then uses
                // field.Name, the property's own spelling, not the client text.
                PropertyInfo field = !item.Enabled || string.IsNullOrEmpty(item.FieldName) ? null : typeof(Customers).GetProperty(item.FieldName.Trim('[', ']'), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field == null || !closed.AllowedOperators.Contains(item.Option.Trim().ToLower()))
                    continue;
                if (item.Enabled)
                {
                    opt = " AND ";
                    // The first accepted row gets a plain space instead of AND, so the clause
                    // reads "WHERE [A] ... @p0 AND [B] ... @p1".
                    if (isFirst)
                    {
                        isFirst = false;
                        opt = " ";
                    }
                    // Params must be non-null; ToString on null throws here.
                    val = item.Params.ToString();
                    string paramName = "@p" + sqlParams.Count;
                    // SwithOption returns the operator text and may rewrite val through ref before
                    // val is bound, so the bound value can differ from the client input.
                    sql += opt + "[" + field.Name + "] " + closed.SwithOption(item.Option, ref val) + " " + paramName;
                    sqlParams.Add(new Npgsql.NpgsqlParameter(paramName, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = val });
                }
            }

            using (NORDEVIKEntities ctx = new NORDEVIKEntities())
            {


                IEnumerable<Customers> DataList = null; 
                // When no row was accepted, isFirst stays true and sql still ends in "WHERE ", so
                // the newest 100 customers are returned instead of running that text.
                if (FilterData.Length == 0 || isFirst)
                {
                    DataList = ctx.Customers.OrderByDescending(x => x.DateRgistration).Take(100).ToList();
                }
                else
                {
                    // SqlQuery and Cast are lazy: the query runs during the foreach below, which
                    // therefore must stay inside the using block.
                    DataList = ctx.Database.SqlQuery(typeof(Customers), sql, sqlParams.ToArray()).Cast<Customers>();
                }
                
                foreach (Customers item in DataList)
                {
                    // Eleven entries per customer, one more than the page rows, because latitude
                    // and longitude are separate here; dates go through TemplateMng.FormatDate,
                    // and the last entry is empty.
                    Resp.Add(new string[] { 
                                                  HttpUtility.HtmlEncode(item.CustomerPhoneNumber), 
                                                  GetName(item.CustomerType),
                                                  HttpUtility.HtmlEncode(item.CustomerName),
                                                  HttpUtility.HtmlEncode(item.SenderFIO),
                                                  HttpUtility.HtmlEncode(item.Adress),
                                                  HttpUtility.HtmlEncode(item.latitude),
                                                   HttpUtility.HtmlEncode(item.Longitude),                
                                                   TemplateMng.FormatDate(item.DateRgistration),
                                                   TemplateMng.FormatDate(item.LastActivityDate),
                                                   TemplateMng.InitCheckbox(Chek,
                                                                           item.CustomerID, "ch", "", item.IsActive),
                                                                           ""});                                                                              

                }
                ctx.Dispose();
            }
            return Resp;
        }
    }

    
}
