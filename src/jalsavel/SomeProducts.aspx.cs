/*
 * Admin page for linking flavors to a main flavor. Page_Load loads every flavor with its link
 * rows, ordered by OrderCode. Flavors with ShowInPage true go into the RSelector dropdown. Each
 * flavor with ShowInPage false becomes a table row with a checkbox, checked when the first flavor
 * in that order links to it. The client uses GetCheckedProducts to read the links of the flavor
 * chosen in the dropdown, and UpdateSomeProductData to add or remove one link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.jalsavel
{
    public partial class SomeProducts : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // Include loads each flavor's link rows in the same query, so the checks against
                // mainRow below work from the loaded list.
                var list = DB.JALSAVEL_Flavors.Include("JALSAVEL_SomeProduscts").OrderBy(x => x.OrderCode).ToList();
                if (list.Count == 0) return;

                // mainRow is the flavor with the lowest OrderCode. With OrderCode values 1, 4 and
                // 7, the flavor with 1 decides which checkboxes start checked.
                var mainRow = list[0];

                var template = System.IO.File.ReadAllText(Server.MapPath(".") + "\\jalsavelTemplates\\switch.html");
                string checkBox = "";
                foreach (var item in list.Where(x => x.ShowInPage == true))
                {
                    RSelector.Items.Add(new ListItem() { Text = item.FlavorName, Value = item.ID.ToString() });
                }

                foreach (var item in list.Where(x => x.ShowInPage == false))
                {
                    // The template is rebuilt on each pass because the Replace calls consume its
                    // placeholders. data-r carries the flavor Guid that the client sends back.
                    checkBox = " <input type=\"checkbox\" {IsCheck} name=\"hobbies[]\" data-r=\"{IDRow}\"  class=\"flat ch\" />";
                    checkBox = checkBox.Replace("{IDRow}", item.ID.ToString());
                    //Если этот товар есть среди тех что показывается, то выделяем его
                    if (mainRow.JALSAVEL_SomeProduscts.Where(x => x.reftoSomeFlavor == item.ID).Count() > 0)
                    {
                        // Checked and unchecked rows differ only in the {IsCheck} replacement. The
                        // flavor name is HTML-encoded, while the price is written as is.
                        checkBox = checkBox.Replace("{IsCheck}", "checked");
                        TableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(item.FlavorName) + "</td><td>" + item.Prise + "</td><td>" + checkBox + "</td></tr>";
                    }
                    else
                    {
                        checkBox = checkBox.Replace("{IsCheck}", "");
                        TableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(item.FlavorName) + "</td><td>" + item.Prise + "</td><td>" + checkBox + "</td></tr>";
                    }
                }
                DB.Dispose();
            }

        }

        [System.Web.Services.WebMethod]
        public static List<Guid> GetCheckedProducts(Guid ID)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // Returns the reftoSomeFlavor Guid of every link whose main flavor is ID, or an
                // empty list when ID has no links.
                var list = DB.JALSAVEL_SomeProduscts.Include("JALSAVEL_Flavors").Where(x => x.reftoMainFl == ID).ToList();
                return list.Select(x => x.reftoSomeFlavor).ToList();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData UpdateSomeProductData(Guid FromProduct, Guid Product, bool Operation)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // true inserts a link with a fresh Guid and does not look for an existing pair;
                // false removes the pair.
                if (Operation)
                {
                    //истинка: Добавлям                
                    DB.JALSAVEL_SomeProduscts.Add(new JALSAVEL_SomeProduscts() { ID = Guid.NewGuid(), reftoMainFl = FromProduct, reftoSomeFlavor = Product });
                    DB.SaveChanges();
                }
                else
                {
                    // The Guids go in as SQL parameters {0} and {1}. The statement removes every
                    // row for this pair, and it also succeeds when no row matches.
                    DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_SomeProduscts]  WHERE [reftoSomeFlavor]={0} AND [reftoMainFl]={1}", Product, FromProduct);
                }
                DB.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

    }
}
