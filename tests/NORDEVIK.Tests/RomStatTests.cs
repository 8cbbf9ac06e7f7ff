// Issue "Restaurant orders (rom) and statistics (Stat)": /rom/Rcustomer.aspx, /rom/default.aspx (an order becomes a
// request in /sklad/CustomersRequests.aspx), /Stat/default.aspx over requests closed in /sklad/deliveryA.aspx.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace NORDEVIK.Tests
{
    /// <summary>
    /// Every test makes its own users, depots and customers, so the counts they check concern only
    /// their own data. The statistics test compares before and after values because other requests
    /// can close in the same month.
    /// </summary>
    public class RomStatTests
    {
        const string Customers = "/rom/Rcustomer.aspx", Order = "/rom/default.aspx", Stat = "/Stat/default.aspx";
        // A refrigerated depot with one flavour (10 boxes) and a dry warehouse with one item (5 kg), made by the admin.
        class Depots { public string Refr, Dry, Flavor, Item; }

        /// <summary>
        /// The admin creates the depots by name only. Their ids are then read from the option list
        /// the sklad session sees on CustomerMngDepAc.aspx. If a name has no match, the id comes
        /// back empty rather than failing here, and the first later call that uses it fails
        /// instead.
        /// </summary>
        static Depots NewDepots(Site sklad)
        {
            Site admin = Site.Admin();
            var d = new Depots { Flavor = Site.Unique("fl"), Item = Site.Unique("it") };
            string refrName = Site.Unique("rd"), dryName = Site.Unique("dw");
            Assert.True(Site.Done(admin.Call("/AdminPanel/RefrigeratedWarehouse.aspx", "CreateNewDepot", new { DepotName = refrName, CellsInWidth = 1, CellsInHeight = 1, Vcount = 1 })));
            Assert.True(Site.Done(admin.Call("/AdminPanel/DryWarehouses.aspx", "CreateNewDepot", new { DepotName = dryName, CellsInWidth = 1, CellsInHeight = 1 })));
            string options = sklad.Html("/sklad/CustomerMngDepAc.aspx");
            d.Refr = Regex.Match(options, "value=\"([^\"]+)\">" + refrName).Groups[1].Value;
            d.Dry = Regex.Match(options, "value=\"([^\"]+)\">" + dryName).Groups[1].Value;
            // A 1x1 refrigerated depot has the single cell "0_0"; it gets 10 boxes of the flavour.
            Assert.True(Site.Done(admin.Call("/AdminPanel/RefrCellSections.aspx", "SaveCellsInfo", new { RefDepot = d.Refr, CD = new { CellPosition = "0_0", FlavorName = d.Flavor, CellTypeName = "box", Count = 10 } })));
            // A dry cell's position is known only from the section HTML, so it is read back from
            // there before stock can be added to it.
            string cells = (string)((Dictionary<string, object>)admin.Call("/AdminPanel/ContentShelves.aspx", "GetDepotSectionInfo", new { DepotID = d.Dry }))["TableContent"];
            string cell = Regex.Match(cells, "data-pos=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "AddToCellData", new { DryWarehouseID = d.Dry, CellID = cell, Name = d.Item, EdIzm = "kg", Count = 5 })));
            return d;
        }

        static string RowId(string html, string name)
        {
            return Regex.Match(html, name + "</td><td><input[^>]*data-r=\"([^\"]+)\"").Groups[1].Value;
        }

        static string NewCustomer(Site rom, string phone)
        {
            Assert.True(Site.Done(rom.Call(Customers, "CreateNewCustomer", new { PhoneNumber = phone, SourceName = "Cafe " + phone, FIO = "Ivanov", Adress = "Street 1", CustomerType = 0, Lat = "1.5", Lon = "2.5" })));
            return Regex.Match(string.Join(" ", Filter(rom, "=", phone).Single()), "data-id=\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Each row is a list of strings. Column 0 is the phone, 1 the type, 2 the source name, 3
        /// the FIO, 4 the address, 5 and 6 the coordinates, and 9 the enabled checkbox.
        /// </summary>
        static List<string[]> Filter(Site rom, string option, string phone, bool enabled = true)
        {
            var rows = (ArrayList)rom.Call(Customers, "Filter", new { FilterData = new[] { new { FieldName = "[CustomerPhoneNumber]", Option = option, Params = phone, Enabled = enabled } } });
            return rows.Cast<ArrayList>().Select(r => r.Cast<string>().ToArray()).ToList();
        }

        [Fact]
        public void CustomersAreCreatedOncePerPhoneAndListed()
        {
            Site rom = Site.NewSession("restorant_order_manager");
            string phone = Site.Unique("+7");
            NewCustomer(rom, phone);
            // The duplicate check must also catch the phone after ToUpper, even though the other
            // fields differ.
            object again = rom.Call(Customers, "CreateNewCustomer", new { PhoneNumber = phone.ToUpper(), SourceName = "x", FIO = "", Adress = "", CustomerType = 1, Lat = "", Lon = "" });
            Assert.False(Site.Done(again));
            Assert.Equal("Указанный номер был добавлен ранее", Site.Message(again));
            string[] row = Filter(rom, "=", phone).Single();
            // CustomerType 0 is listed as "Кафе(Ресторан)". Only the first 7 columns are compared,
            // because the later ones hold ids and controls.
            Assert.Equal(new[] { phone, "Кафе(Ресторан)", "Cafe " + phone, "Ivanov", "Street 1", "1.5", "2.5" }, row.Take(7));
            Assert.Contains(phone, rom.Html(Customers));

            string name = Site.Marked("c"), other = Site.Unique("+7");
            Assert.True(Site.Done(rom.Call(Customers, "CreateNewCustomer", new { PhoneNumber = other, SourceName = name, FIO = name, Adress = name, CustomerType = 1, Lat = "", Lon = "" })));
            string page = rom.Html(Customers);
            // The source name, FIO and address must each appear in the page in the form Site.Enc
            // gives, never raw.
            Assert.Matches("<td>" + Site.Enc(page, name) + "</td><td>" + Site.Enc(page, name) + "</td><td>" + Site.Enc(page, name) + "</td>", page);
            Assert.Equal(System.Net.WebUtility.HtmlEncode(name), Filter(rom, "=", other).Single()[2]);
        }

        [Fact]
        public void FilterFindsByLikeAndDisabledFiltersListTheLatest()
        {
            Site rom = Site.NewSession("restorant_order_manager");
            string phone = Site.Unique("+7");
            NewCustomer(rom, phone);
            // A "like" filter on six characters from the middle of the phone finds this customer.
            // The phone must be at least 9 characters long.
            Assert.Equal(phone, Filter(rom, "like", phone.Substring(3, 6)).Single()[0]);
            // "=" is an exact match, so one extra digit finds nothing.
            Assert.Empty(Filter(rom, "=", phone + "0"));
            // Both filters apply together: registered on or after the date, and having this phone.
            Func<string, int> since = date => ((ArrayList)rom.Call(Customers, "Filter", new { FilterData = new[] { new { FieldName = "[DateRgistration]", Option = ">=", Params = date, Enabled = true }, new { FieldName = "[CustomerPhoneNumber]", Option = "=", Params = phone, Enabled = true } } })).Count;
            // Yesterday matches and tomorrow does not, so the registration date is today.
            Assert.Equal(1, since(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
            Assert.Equal(0, since(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")));
            // A disabled filter is ignored, so the list falls back to the latest customers, which
            // include this one.
            Assert.Contains(Filter(rom, "=", "nobody", false), r => r[0] == phone);
        }

        [Fact]
        public void EnableBlocksACustomerFromOrders()
        {
            Site rom = Site.NewSession("restorant_order_manager");
            string phone = Site.Unique("+7");
            string id = NewCustomer(rom, phone);
            // A disabled customer loses "checked" in column 9 and drops out of the order page's
            // customer list until enabled again.
            Assert.True(Site.Done(rom.Call(Customers, "Enable", new { CustomerID = id, Value = false })));
            Assert.DoesNotContain("checked", Filter(rom, "=", phone).Single()[9]);
            Assert.DoesNotContain(phone, rom.CallRaw(Order, "Show", null));
            Assert.True(Site.Done(rom.Call(Customers, "Enable", new { CustomerID = id, Value = true })));
            Assert.Contains("checked", Filter(rom, "=", phone).Single()[9]);
            Assert.Contains(phone, rom.CallRaw(Order, "Show", null));
        }

        [Fact]
        public void AnOrderBecomesARequestTheWarehouseSees()
        {
            // A named user is needed because depot access is granted by user name.
            string romName = Site.NewUser("restorant_order_manager");
            Site rom = Site.As(romName, "pw"), sklad = Site.NewSession("sklad");
            Depots d = NewDepots(sklad);
            // SkladType 1 is refrigerated and 0 is dry. These match the "|1" and "|0" suffixes of
            // the depot values on the order page.
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "CreateAcces", new { DepID = d.Refr, SkladType = 1, UserName = romName })));
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "CreateAcces", new { DepID = d.Dry, SkladType = 0, UserName = romName })));
            string phone = Site.Unique("+7");
            string customer = NewCustomer(rom, phone);

            string page = rom.Html(Order);
            Assert.Contains("value=\"" + d.Refr + "|1\"", page);
            Assert.Contains("value=\"" + d.Dry + "|0\"", page);
            // CustomerInfo returns the id, source name, phone and address, in that order.
            var info = (ArrayList)rom.Call(Order, "CustomerInfo", new { ID = customer });
            Assert.Equal(new object[] { customer, "Cafe " + phone, phone, "Street 1" }, info.ToArray());
            string refrCell = RowId((string)rom.Call(Order, "DepotChange", new { Value = d.Refr + "|1" }), d.Flavor);
            string dryCell = RowId((string)rom.Call(Order, "DepotChange", new { Value = d.Dry + "|0" }), d.Item);

            Assert.True(Site.Done(rom.Call(Order, "ADDTempData", new { TempData = new[] { new { ID = refrCell, DepotType = 1, Count = 3 }, new { ID = dryCell, DepotType = 0, Count = 50 } } })));
            var temp = ((ArrayList)rom.Call(Order, "ShowTempData", null)).Cast<ArrayList>().ToList();
            Assert.Equal(2, temp.Count);
            string dryTemp = (string)temp.Single(r => (string)r[0] == d.Item)[1], refrTemp = (string)temp.Single(r => (string)r[0] == d.Flavor)[1];
            Assert.Contains("value=\"5\"", dryTemp);   // no more than the stock
            dryTemp = Regex.Match(dryTemp, "data-r=\"([^\"]+)\"").Groups[1].Value;
            refrTemp = Regex.Match(refrTemp, "data-r=\"([^\"]+)\"").Groups[1].Value;
            // Count 0 removes the dry line; the refrigerated line drops from 3 to 2.
            Assert.True(Site.Done(rom.Call(Order, "SaveTempData", new { Data = new[] { new { ID = dryTemp, Count = 0 }, new { ID = refrTemp, Count = 2 } } })));
            temp = ((ArrayList)rom.Call(Order, "ShowTempData", null)).Cast<ArrayList>().ToList();
            Assert.Equal(d.Flavor, (string)temp.Single()[0]);
            Assert.Contains("value=\"2\"", (string)temp.Single()[1]);

            Assert.True(Site.Done(rom.Call(Order, "CreateRequest", new { CustomerID = customer, DelivDate = DateTime.Now.AddDays(3).ToString("yyyy-MM-ddTHH:mm:ss"), HaveCheck = true, HaveFact = false, TimePeriod = "10-12" })));
            // Creating the request empties the manager's temporary lines.
            Assert.Empty((ArrayList)rom.Call(Order, "ShowTempData", null));
            // Singleline lets the row span lines in the HTML. The phone is escaped because "+" is
            // a regex operator.
            string row = Regex.Match(sklad.Html("/sklad/CustomersRequests.aspx"), "<tr><td><a[^>]*data-r=\"([^\"]+)\">[^<]*</a></td><td>" + Regex.Escape(phone) + "</td>.*?</td><tr>", RegexOptions.Singleline).Value;
            Assert.Contains("10-12", row);
            Assert.Contains("Новая", row);
            string request = Regex.Match(row, "data-r=\"([^\"]+)\"").Groups[1].Value;
            string lines = (string)sklad.Call("/sklad/CustomersRequests.aspx", "GetCustomerReuqetsInfo", new { requestID = request });
            // The request line carries the saved count (2) and the cell type (box) as its unit.
            Assert.Contains("<td>" + d.Flavor + "</td><td>2</td><td>box</td>", lines);
        }

        [Fact]
        public void AnOrderNeedsLinesAndALaterDate()
        {
            Site rom = Site.NewSession("restorant_order_manager");
            string customer = NewCustomer(rom, Site.Unique("+7"));
            // Empty line arrays are refused by both the add and the save call.
            Assert.False(Site.Done(rom.Call(Order, "ADDTempData", new { TempData = new object[0] })));
            Assert.False(Site.Done(rom.Call(Order, "SaveTempData", new { Data = new object[0] })));
            // The temporary lines are empty here, yet the message is about the date. So the date
            // is checked before the lines.
            object past = rom.Call(Order, "CreateRequest", new { CustomerID = customer, DelivDate = "2020-01-01T00:00:00", HaveCheck = false, HaveFact = false, TimePeriod = "" });
            Assert.Equal("Дата доставки должна бывть выше текущей даты", Site.Message(past));
            object empty = rom.Call(Order, "CreateRequest", new { CustomerID = customer, DelivDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss"), HaveCheck = false, HaveFact = false, TimePeriod = "" });
            Assert.Equal("Укажите количество наименования для заказа", Site.Message(empty));
        }

        [Fact]
        public void StatCountsClosedRequestsAndAFlavorsCounts()
        {
            string skladUser = Site.NewUser("sklad");
            Site sklad = Site.As(skladUser, "pw"), manager = Site.NewSession("manager");
            Depots d = NewDepots(sklad);
            string tpName = Site.Unique("tp");
            Assert.True(Site.Done(sklad.Call("/sklad/OutletsManagement.aspx", "Create", new { Name = tpName })));
            var outlet = ((ArrayList)sklad.Call("/sklad/OutletsManagement.aspx", "Show", null)).Cast<ArrayList>().Single(r => (string)r[0] == tpName);
            string tp = Regex.Match((string)outlet[1], "data-id=\"([^\"]+)\"").Groups[1].Value;
            string romName = Site.NewUser("restorant_order_manager");
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "CreateAcces", new { DepID = d.Refr, SkladType = 1, UserName = romName })));
            // The manager's access is used only to read the refrigerated cell's line id for the
            // request.
            string cell = RowId(Site.As(romName, "pw").Call(Order, "DepotChange", new { Value = d.Refr + "|1" }) as string, d.Flavor);
            var before = (Dictionary<string, object>)manager.Call(Stat, "GetSparklineData", null);
            // The year sparkline has one entry per month (index Month - 1), and the month
            // sparkline one per day (index Day - 1).
            int monthBefore = (int)((ArrayList)before["SparklineInYear"])[DateTime.Now.Month - 1];

            // The request holds one refrigerated line of 4 and no dry lines.
            Assert.True(Site.Done(sklad.Call("/sklad/Skladrequest.aspx", "CreateNewRequest", new { Comment = "c", DWIR = new object[0], RDRD = new[] { new { RID = cell, Count = 4 } }, TPID = tp })));
            // Access is granted after the request is made. The depot is new, so
            // GetRequestsbyDepotID returns exactly this one request.
            Assert.True(Site.Done(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = d.Refr, SkladType = 1, UserName = skladUser })));
            var requests = (ArrayList)sklad.Call("/sklad/default.aspx", "GetRequestsbyDepotID", new { Value = d.Refr + "|1" });
            string request = (string)((Dictionary<string, object>)requests.Cast<object>().Single())["RequestID"];
            Assert.True(Site.Done(sklad.Call("/sklad/deliveryA.aspx", "CloseRequest", new { RequestID = request, Comment = "done", DID = d.Refr })));

            var after = (Dictionary<string, object>)manager.Call(Stat, "GetSparklineData", null);
            Assert.Equal(monthBefore + 1, (int)((ArrayList)after["SparklineInYear"])[DateTime.Now.Month - 1]);
            // The day's count only has to be at least 1, because other closed requests can fall on
            // the same day.
            Assert.True((int)((ArrayList)after["SparklineInMonth"])[DateTime.Now.Day - 1] >= 1);
            string start = DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd"), end = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            var flavor = (Dictionary<string, object>)manager.Call(Stat, "GetFlavorData", new { FlavorName = d.Flavor, StartDate = start, EndDate = end });
            Assert.True((bool)flavor["IsDone"]);
            // The flavour's data is the single closed count of 4.
            Assert.Equal(new object[] { 4 }, ((ArrayList)flavor["Data"]).ToArray());
            Assert.Matches("id=\"ctl00_ContentPlaceHolder1_CountAllRequets\">[1-9]", manager.Html(Stat));
        }

        [Fact]
        public void StatIsForManagersOnlyAndPeriodsOfMoreThanAMonth()
        {
            // Item1 is the path the request finally lands on after redirects.
            Assert.Equal("/login.aspx", new Site().Get(Stat).Item1.ToLower());
            Site rom = Site.NewSession("restorant_order_manager");
            Assert.Equal(Order, rom.Get(Stat).Item1);   // sent to login, which sends it home
            Assert.Throws<Exception>(() => rom.Call(Stat, "GetSparklineData", null));
            Site manager = Site.NewSession("manager");
            // A start date later than the end date is refused.
            Assert.Equal("Укажите правельный диапозон дат", Site.Message(manager.Call(Stat, "GetFlavorData", new { FlavorName = "x", StartDate = "2026-03-01", EndDate = "2026-01-01" })));
            // A 19-day period is refused as shorter than a month.
            Assert.Equal("Укажите период более месяца", Site.Message(manager.Call(Stat, "GetFlavorData", new { FlavorName = "x", StartDate = "2026-01-01", EndDate = "2026-01-20" })));
        }

        [Fact]
        public void AnOrderKeepsToItsManagersDepotsLinesAndStock()
        {
            Site admin = Site.Admin(), sklad = Site.NewSession("sklad"), other = Site.NewSession("restorant_order_manager");
            Depots d = NewDepots(sklad);
            string romName = Site.Unique("u"), phone = Site.Unique("+7");
            Assert.True(Site.Done(admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "pw", ConfirmPassword = "pw", UserName = romName, RoleID = Site.RoleId(admin, "restorant_order_manager"), DType = 0, FIO = "<b>" + romName + "</b>", Citi = "" })));
            Site rom = Site.As(romName, "pw");
            string cells = (string)((Dictionary<string, object>)admin.Call("/AdminPanel/ContentShelves.aspx", "GetDepotSectionInfo", new { DepotID = d.Dry }))["TableContent"];
            // A second dry line of 1 kg, named in <b></b>, goes into the same cell as the 5 kg
            // line.
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "AddToCellData", new { DryWarehouseID = d.Dry, CellID = Regex.Match(cells, "data-pos=\"([^\"]+)\"").Groups[1].Value, Name = "<b>" + d.Item + "</b>", EdIzm = "kg", Count = 1 })));
            Assert.Equal("", other.Call(Order, "DepotChange", new { Value = d.Dry + "|0" }));   // no access, no stock
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "CreateAcces", new { DepID = d.Dry, SkladType = 0, UserName = romName })));
            // The row is looked up by the encoded name, as the page sends it.
            string dry = (string)rom.Call(Order, "DepotChange", new { Value = d.Dry + "|0" }), dryCell = RowId(dry, "&lt;b&gt;" + d.Item + "&lt;/b&gt;");
            foreach (string html in new[] { dry, rom.Html(Order) })
            {
                Assert.Contains("<td>&lt;b&gt;" + d.Item + "&lt;/b&gt;</td>", html);
                Assert.DoesNotContain("<b>" + d.Item, html);
            }
            // The access row's id is the data-r of the button in the row for this user.
            string access = Regex.Match(sklad.Html("/sklad/CustomerMngDepAc.aspx"), "<td>" + romName + "</td><td>[^<]*</td><td><button[^>]*data-r=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "DeleteAcces", new { RowID = access })));
            Assert.True(Site.Done(sklad.Call("/sklad/CustomerMngDepAc.aspx", "CreateAcces", new { DepID = d.Refr, SkladType = 1, UserName = romName })));
            string refrCell = RowId((string)rom.Call(Order, "DepotChange", new { Value = d.Refr + "|1" }), d.Flavor);

            // another manager's lines of the same product, and his changes, leave this manager's lines alone
            Assert.True(Site.Done(rom.Call(Order, "ADDTempData", new { TempData = new[] { new { ID = refrCell, DepotType = 1, Count = 3 }, new { ID = dryCell, DepotType = 0, Count = 1 } } })));
            Assert.True(Site.Done(other.Call(Order, "ADDTempData", new { TempData = new[] { new { ID = refrCell, DepotType = 1, Count = 1 } } })));
            Func<string> refrLine = () => (string)((ArrayList)rom.Call(Order, "ShowTempData", null)).Cast<ArrayList>().Single(r => (string)r[0] == d.Flavor)[1];
            string refrTemp = Regex.Match(refrLine(), "data-r=\"([^\"]+)\"").Groups[1].Value;
            // Another manager cannot save this manager's line.
            Assert.False(Site.Done(other.Call(Order, "SaveTempData", new { Data = new[] { new { ID = refrTemp, Count = 0 } } })));
            // The cap is the 10 in stock; the other manager's line of 1 does not lower it.
            Assert.True(Site.Done(rom.Call(Order, "SaveTempData", new { Data = new[] { new { ID = refrTemp, Count = 50 } } })));
            Assert.Contains("value=\"10\"", refrLine());   // no more than the stock

            // a filter on a field the customers don't have is left out
            string customer = NewCustomer(rom, phone);
            Assert.Contains(((ArrayList)rom.Call(Customers, "Filter", new { FilterData = new[] { new { FieldName = "Phone", Option = "=", Params = phone, Enabled = true } } })).Cast<ArrayList>(), r => (string)r[0] == phone);

            // the request's dry line keeps its warehouse from being removed while the request is open
            Assert.True(Site.Done(rom.Call(Order, "CreateRequest", new { CustomerID = customer, DelivDate = DateTime.Now.AddDays(3).ToString("yyyy-MM-ddTHH:mm:ss"), HaveCheck = false, HaveFact = false, TimePeriod = "" })));
            Assert.Equal("Закройте заявки от поставщиков на указанный склад", Site.Message(sklad.Call("/sklad/DryWarehouses.aspx", "Remove", new { ID = d.Dry })));
            // The request is found by its link text, "Cafe " plus the phone.
            string request = Regex.Match(sklad.Html("/sklad/CustomersRequests.aspx"), "data-r=\"([^\"]+)\">Cafe " + Regex.Escape(phone)).Groups[1].Value;
            string lines = (string)sklad.Call("/sklad/CustomersRequests.aspx", "GetCustomerReuqetsInfo", new { requestID = request }), print = sklad.Html("/sklad/CustomerPrintPage.aspx?ID=" + request);
            Assert.Contains("<td>&lt;b&gt;" + d.Item + "&lt;/b&gt;</td><td>1</td>", lines);
            Assert.Contains("<td>&lt;b&gt;" + d.Item + "&lt;/b&gt;</td><td>1</td>", print);
            Assert.Contains("<div id=\"MngSender\">&lt;b&gt;" + romName + "&lt;/b&gt;</div>", print);
        }
    }
}
