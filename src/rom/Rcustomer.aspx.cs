/*
 * Lists customers as HTML table rows and offers page methods to add a customer, set its active
 * flag and filter the list. Page_Load writes up to 100 rows into the TableData literal, while
 * Filter returns the same columns as string arrays for the client to render. Both use GetName for
 * the type column and TemplateMng.InitCheckbox with the "CheckBox" template for the active flag.
 * Each method opens and disposes its own entity context, so calls share no state.
 */
using NORDEVIK.appClasses;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace NORDEVIK.rom
{
    public partial class Rcustomer : System.Web.UI.Page
    {
               /// <summary>
               /// Builds all rows by string concatenation; text fields are HTML-encoded, the type
               /// goes through GetName, dates use ToString, and latitude and longitude share one
               /// cell joined by a comma.
               /// </summary>
               protected void Page_Load(object sender, EventArgs e)
        {

            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                // The checkbox template is loaded once and reused for every row.
                string TpCheck = TemplateMng.LoadTemplate("CheckBox");
                // Takes the 100 earliest registrations in ascending order, so customers registered
                // after those 100 are not rendered here.
                List<Customers> CSList = bs.Customers.OrderBy(x => x.DateRgistration).Take(100).ToList();
                foreach (Customers CT in CSList)
                {                    
                    TableData.Text = TableData.Text + "<tr><td>" + HttpUtility.HtmlEncode(CT.CustomerPhoneNumber) + "</td><td>" + GetName(CT.CustomerType) + "</td><td>" + HttpUtility.HtmlEncode(CT.CustomerName) + "</td><td>" + HttpUtility.HtmlEncode(CT.SenderFIO) + "</td><td>" + HttpUtility.HtmlEncode(CT.Adress) + "</td><td>" + HttpUtility.HtmlEncode(CT.latitude) +","+HttpUtility.HtmlEncode(CT.Longitude)+ "</td><td>" + CT.DateRgistration.ToString() + "</td><td>" + CT.LastActivityDate.ToString() + "</td><td>" + TemplateMng.InitCheckbox(TpCheck, CT.CustomerID, "ch", "", CT.IsActive) + "</td><td></td></tr>";
                }
            }
        }

        /// <summary>
        /// Maps the type code to a display label: 0 and 1 each have a label, and any other code,
        /// such as 5, gives an empty string and so a blank cell.
        /// </summary>
        public static string GetName(short CType)
        {
            switch (CType)
            {
                case 0: return "Кафе(Ресторан)";
                case 1: return "Магазин";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Builds checkbox markup with the ID in the value attribute, checked and labelled one way
        /// when Active is true and unchecked with the other label otherwise.
        /// </summary>
        private string GetICheck(bool Active, Guid UserID)
        {
            if (Active)
            {
                return "<label><input type=\"checkbox\" checked  class=\"flat tpch\" value=\"" + UserID + "\" />Активный заказчик</label>";
            }
            else
            {
                return "<label><input type=\"checkbox\"   class=\"flat tpch\" value=\"" + UserID + "\" />Разблокировать</label>";               
            }
        }

        [WebMethod]
        public static RespData CreateNewCustomer(string PhoneNumber, string SourceName, string FIO, string Adress, short CustomerType, string Lat, string Lon)
        {
            // The number is lowercased before both the duplicate check and the insert, so the
            // check compares values in the same form they are stored in.
            string CustomerPhoneNumber = PhoneNumber.ToLower();
            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                // A row with the same normalized number rejects the request and nothing is
                // written.
                if (bs.Customers.Where(x => x.CustomerPhoneNumber == CustomerPhoneNumber).Count() > 0)
                {
                    return new RespData() { IsDone = false, Message = "Указанный номер был добавлен ранее" };
                }
                else
                {
                    // A new customer starts active, with registration and last-activity both set
                    // to the current local time and the coordinates stored as the given strings.
                    Customers Customer = new Customers();
                    Customer.Adress = Adress;
                    Customer.CustomerID = Guid.NewGuid();
                    Customer.CustomerName = SourceName;
                    Customer.CustomerPhoneNumber = CustomerPhoneNumber;
                    Customer.CustomerType = CustomerType;
                    Customer.DateRgistration = DateTime.Now;
                    Customer.LastActivityDate = DateTime.Now;
                    Customer.latitude = Lat;
                    Customer.Longitude = Lon;
                    Customer.SenderFIO = FIO;
                    Customer.IsActive = true;
                    bs.Customers.Add(Customer);
                    bs.SaveChanges();

                    return new RespData() { IsDone = true, Message = "ok" };
                }
            }
        }
        /// <summary>
        /// Для блокировки пользователей
        /// </summary>        
        [WebMethod]
        public static RespData Enable(Guid CustomerID, bool Value)
        {
            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                // First throws when no customer has this ID, and nothing here catches it, so the
                // exception reaches the caller.
                Customers Customer = bs.Customers.Where(x => x.CustomerID == CustomerID).First();
                // Sets the flag to the given value rather than toggling it, so repeating a call
                // with the same value changes nothing further.
                Customer.IsActive = Value;

                bs.SaveChanges();

                return new RespData() { IsDone = true, Message = "ok" };
            }
        }
        [WebMethod]
        public static List<string[]> Filter(NORDEVIK.sklad.FilterParams[] FilterData)
        {
             List<string[]> Output = new List<string[]>();

             string TpCheck = TemplateMng.LoadTemplate("CheckBox");

            // The WHERE clause is extended only by filters that pass the checks below; the values
            // themselves are bound as parameters.
            string SQLData = "SELECT * FROM [skladban_nordevik].[dbo].[Customers] WHERE ";
            List<object> SQLParams = new List<object>();
            bool first = true;
            string prfx = "AND";
            string ParamValue = "";
            foreach(NORDEVIK.sklad.FilterParams v in FilterData)
            {
                // A filter is used only if it is enabled, its FieldName with brackets stripped
                // matches a public property of Customers ignoring case, and its trimmed,
                // lowercased operator is in AllowedOperators; otherwise it is skipped.
                PropertyInfo Field = !v.Enabled || string.IsNullOrEmpty(v.FieldName) ? null : typeof(Customers).GetProperty(v.FieldName.Trim('[', ']'), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (Field == null || !sklad.closed.AllowedOperators.Contains(v.Option.Trim().ToLower()))
                    continue;
                prfx = " AND ";
                // The first accepted condition gets a single space and later ones " AND ", e.g.
                // two accepted filters give "WHERE [CustomerName] <op> @p0 AND [Adress] <op> @p1".
                if (first && v.Enabled)
                {
                    first = false;
                    prfx = " ";
                }
                if (v.Enabled)
                {
                    ParamValue = v.Params.ToString();
                    // The column name comes from Field.Name, the property's own name, not the
                    // client string; SwithOption takes ParamValue by ref, so it can rewrite the
                    // value before it is bound.
                    SQLData = SQLData + prfx + "[" + Field.Name + "] " + sklad.closed.SwithOption(v.Option, ref ParamValue) + " @p" + SQLParams.Count;
                    // The placeholder name is built from SQLParams.Count before the Add, so @p0,
                    // @p1 and so on stay matched to their parameters.
                    SQLParams.Add(new Npgsql.NpgsqlParameter("@p" + SQLParams.Count, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = ParamValue });
                }
            }

            using (NORDEVIKEntities bs = new NORDEVIKEntities())
            {
                IEnumerable<Customers> DataInfo = null;
                // When no filter was accepted, first is still true and the clause would end after
                // WHERE, so the 100 newest customers are returned instead.
                if (FilterData.Length == 0 || first)
                {
                    DataInfo = bs.Customers.OrderByDescending(x => x.DateRgistration).Take(100).ToList();
                }
                else
                {
                    // The query result is enumerated in the loop below, inside the using block and
                    // before the context is disposed.
                    DataInfo = bs.Database.SqlQuery(typeof(Customers), SQLData, SQLParams.ToArray()).Cast<Customers>();
                }

                
                foreach (Customers CT in DataInfo)
                {
                    // Eleven columns: unlike Page_Load, latitude and longitude are separate, dates
                    // go through TemplateMng.FormatDate, and the last column is empty.
                    Output.Add(new string[] {
                        HttpUtility.HtmlEncode(CT.CustomerPhoneNumber),
                        GetName(CT.CustomerType),
                        HttpUtility.HtmlEncode(CT.CustomerName),
                        HttpUtility.HtmlEncode(CT.SenderFIO),
                        HttpUtility.HtmlEncode(CT.Adress),
                        HttpUtility.HtmlEncode(CT.latitude),
                        HttpUtility.HtmlEncode(CT.Longitude),                        
                        TemplateMng.FormatDate( CT.DateRgistration),
                        TemplateMng.FormatDate( CT.LastActivityDate),
                        TemplateMng.InitCheckbox(TpCheck,  CT.CustomerID, "ch", "", CT.IsActive),
                        "" });
                }
            }
                return Output;
        }
     }
}    
