// Issue "Warehouse (sklad) pages II": a trade point's request from making to delivery, closing and reports;
// customers and their requests. All data is made through the program's own pages.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

using static NORDEVIK.Tests.Site;

namespace NORDEVIK.Tests
{
    public class RequestsTests
    {
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        /// <summary>
        /// Serialises an answer to JSON so IDs can be searched in its text.
        /// </summary>
        static string J(object o) { return Json.Serialize(o); }
        /// <summary>
        /// Flattens an answer to text. Dictionaries give their values and drop their keys. Other
        /// sequences give their items joined with "\n". Strings are kept whole although they are
        /// sequences of chars, and null gives "". For {a: [1, 2], b: "x"} the result is "1\n2\nx".
        /// </summary>
        static string Flat(object o)
        {
            if (o is System.Collections.IDictionary) o = ((System.Collections.IDictionary)o).Values;
            if (o is System.Collections.IEnumerable && !(o is string)) return string.Join("\n", ((System.Collections.IEnumerable)o).Cast<object>().Select(Flat));
            return Convert.ToString(o);
        }

        // One trade point served by a refrigerated depot (two cells of one flavour) and a dry warehouse (one item);
        // R and D are sklad users with access to the depot and to the warehouse.
        class World
        {
            public Site R, D;
            public string U, Tp, Rd, Dw, Code, Flavor, Item, Cell0, Cell1, DryValue;
        }
        /// <summary>
        /// One world serves all tests and is built on first use. The default Lazy mode caches a
        /// failed build, so every later test rethrows the same error. Tests share its stock, so
        /// they read stock rather than assume it.
        /// </summary>
        static readonly Lazy<World> W = new Lazy<World>(() =>
        {
            // U ends every name this run makes, keeping them apart from other runs' data.
            var w = new World { U = Site.Unique("") };
            string r = Site.NewUser("sklad"), d = Site.NewUser("sklad");
            w.R = Site.As(r, "pw"); w.D = Site.As(d, "pw");
            w.Flavor = "fl" + w.U; w.Item = "cup" + w.U;
            // Thirteen characters: "2", six random digits from 100000 to 999999, then "005000",
            // e.g. "2123456005000".
            w.Code = "2" + new Random().Next(100000, 999999) + "005000";
            Ok(w.R.Call("/sklad/OutletsManagement.aspx", "Create", new { Name = "tp" + w.U }));
            w.Tp = Find(w.R.Html("/sklad/SelectTradepoint.aspx"), "<option value=\"([^\"]+)\">tp" + w.U + "<");
            Ok(w.R.Call("/sklad/Flavor.aspx", "CreateNewFlovor", new { FlavorName = w.Flavor, Code = w.Code }));
            // Two cells across and one high, giving positions 0_0 and 0_1.
            Ok(w.R.Call("/sklad/RefrigeratedWarehouse.aspx", "CreateNewDepot", new { DepotName = "rd" + w.U, CellsInWidth = 2, CellsInHeight = 1, Vcount = 1000 }));
            w.Rd = Find(w.R.Html("/sklad/RefrigeratedWarehouse.aspx"), "<td>rd" + w.U + "</td>.*?data-r=\"([^\"]+)\"");
            // Both cells hold the same flavour, 100 each, and serve the trade point.
            foreach (string pos in new[] { "0_0", "0_1" })
                Ok(w.R.Call("/sklad/RefrCellSections.aspx", "SaveCellsInfo", new { RefDepot = w.Rd, CD = new { CellPosition = pos, FlavorName = w.Flavor, CellTypeName = "", Count = 100, CellsTPs = new[] { new { TPID = w.Tp, TargetPointName = "tp" + w.U } } } }));
            Ok(w.D.Call("/sklad/DryWarehouses.aspx", "CreateNewDepot", new { DepotName = "dw" + w.U, CellsInWidth = 1, CellsInHeight = 1 }));
            w.Dw = Find(w.D.Html("/sklad/DryWarehouses.aspx"), "<td>dw" + w.U + "</td>.*?data-r=\"([^\"]+)\"");
            string cell = Find(Flat(w.D.Call("/sklad/content.aspx", "GetDepotSectionInfo", new { DepotID = w.Dw })), "data-pos=\"([0-9a-f-]+)");
            Ok(w.D.Call("/sklad/content.aspx", "AddToCellData", new { DryWarehouseID = w.Dw, CellID = cell, Name = w.Item, EdIzm = "pcs", Count = 50, Barcode = "" }));
            // Linking the warehouse to the trade point puts its item on the request page.
            Ok(w.D.Call("/sklad/content.aspx", "AddTradepoints", new { SID = w.Dw, TradePointsData = new[] { new { TPID = w.Tp, TargetPointName = "tp" + w.U } } }));
            Site admin = Site.Admin();
            // R gets only the depot and D only the warehouse. Later tests rely on each lacking the
            // other's access.
            Ok(admin.Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = w.Rd, SkladType = 1, UserName = r }));
            Ok(admin.Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = w.Dw, SkladType = 0, UserName = d }));
            string page = w.R.Html("/sklad/Skladrequest.aspx?tp=" + w.Tp);
            // The first two data-rowid on the page become the cells, in page order, so the page
            // must list at least two.
            var cells = Regex.Matches(page, "data-rowid=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            w.Cell0 = cells[0]; w.Cell1 = cells[1];
            // The dry item's input is the first data-r followed by type="number".
            w.DryValue = Find(page, "data-r=\"([^\"]+)\" type=\"number\"");
            return w;
        });

        // Makes a request on /sklad/Skladrequest.aspx (its comment and dry item as given, else the world's); returns its
        // ID, as the depot's request list shows it.
        static string NewRequest(World w, int refr, int dry, string comment = null, string dryValue = null)
        {
            // The depot's request list as JSON text. It is taken before and after, so the new
            // request is the one whose ID wasn't there before.
            Func<string> ids = () => J(w.R.Call("/sklad/default.aspx", "GetRequestsbyDepotID", new { Value = w.Rd + "|1" }));
            string before = ids();
            object answer = w.R.Call("/sklad/Skladrequest.aspx", "CreateNewRequest", new { Comment = comment ?? "c" + w.U, TPID = w.Tp,
                RDRD = new[] { new { RID = w.Cell0, Count = refr }, new { RID = w.Cell1, Count = 1 } },
                DWIR = dry > 0 ? new[] { new { ValueID = dryValue ?? w.DryValue, Count = dry } } : new object[0] });
            Ok(answer);
            // First throws if no new ID appears, failing the caller.
            return Regex.Matches(ids(), "\"RequestID\":\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).First(id => !before.Contains(id));
        }

        static string Refr(World w, string rq) { return w.R.Html("/sklad/ViewRequest.aspx?rid=" + rq + "&dp=" + w.Rd); }

        [Fact]
        public void RequestIsMadeWithBothKindsOfLinesAndTakesStockFromCells()
        {
            World w = W.Value;
            // A cold line with count 0 is refused.
            Refused(w.R.Call("/sklad/Skladrequest.aspx", "CreateNewRequest", new { Comment = "x", TPID = w.Tp, RDRD = new[] { new { RID = w.Cell0, Count = 0 } }, DWIR = new object[0] }));
            Assert.Contains("tp" + w.U, w.R.Html("/sklad/SelectTradepoint.aspx"));
            string before = w.R.Html("/sklad/Skladrequest.aspx?tp=" + w.Tp);
            // The cell's remaining stock is the input's max attribute.
            int stock = int.Parse(Find(before, "data-rowid=\"" + w.Cell0 + "\" type=\"number\" min=\"0\" max=\"(\\d+)\""));
            string rq = NewRequest(w, 3, 2);
            string after = w.R.Html("/sklad/Skladrequest.aspx?tp=" + w.Tp);
            // Making the request takes its three units off the cell.
            Assert.Contains("data-rowid=\"" + w.Cell0 + "\" type=\"number\" min=\"0\" max=\"" + (stock - 3) + "\"", after);
            string report = w.R.Html("/sklad/CellsReport.aspx?rid=" + rq);
            Assert.Contains("<td>" + w.Flavor + "</td><td>3</td><td>Не выдано</td><td>rd" + w.U + "</td>", report);
            Assert.Contains("<td>" + w.Item + "</td><td>2</td><td>pcs</td>", report);
            Assert.Contains("c" + w.U, w.R.Html("/sklad/FullReportRequests.aspx"));
        }

        [Fact]
        public void ViewRequestEditsTheRefrigeratedLines()
        {
            World w = W.Value;
            string rq = NewRequest(w, 2, 0);
            // The two cold lines are told apart by their counts, 2 and the fixed 1. The double
            // spaces must match the markup exactly.
            string line0 = Find(Refr(w, rq), "value=\"2\"  type=\"number\"  min=\"1\" data-r=\"([^\"]+)\"");
            string line1 = Find(Refr(w, rq), "value=\"1\"  type=\"number\"  min=\"1\" data-r=\"([^\"]+)\"");
            const string P = "/sklad/ViewRequest.aspx";
            // D has no access to the depot: neither its request list nor the request is shown to him; no dp: start page
            Assert.Null(w.D.Call("/sklad/default.aspx", "GetRequestsbyDepotID", new { Value = w.Rd + "|1" }));
            Assert.Equal("/sklad/default.aspx", w.D.Get(P + "?rid=" + rq + "&dp=" + w.Rd).Item1);
            // Item1 is the path the request ended on. Without dp, even R is sent to the start
            // page.
            Assert.Equal("/sklad/default.aspx", w.R.Get(P + "?rid=" + rq).Item1);
            Refused(w.R.Call(P, "AddComment", new { CommentText = "", RequestID = rq }));
            Ok(w.R.Call(P, "AddComment", new { CommentText = "note" + w.U, RequestID = rq }));
            string tagged = "<b>" + Site.Unique("x") + "</b>";
            Ok(w.R.Call(P, "AddComment", new { CommentText = tagged, RequestID = rq }));
            Ok(w.R.Call(P, "RemoveFlavor", new { FlID = line1 }));
            // The removed line's cell is offered again.
            Assert.Contains("data-d=\"" + w.Cell1 + "\"", Refr(w, rq));
            Refused(w.R.Call(P, "AddToRequest", new { refRequest = rq, RDRD = new[] { new { RID = w.Cell1, Count = 0 } } }));
            Ok(w.R.Call(P, "AddToRequest", new { refRequest = rq, RDRD = new[] { new { RID = w.Cell1, Count = 4 } } }));
            // An unknown request is refused even with no lines to change.
            Refused(w.R.Call(P, "SaveChanges", new { refRequest = Guid.NewGuid(), Data = new object[0] }));
            // A negative count is refused.
            Refused(w.R.Call(P, "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = line0, Count = -1 } } }));
            Ok(w.R.Call(P, "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = line0, Count = 5 } } }));
            string page = Refr(w, rq);
            Assert.Contains("value=\"5\"  type=\"number\"  min=\"1\" data-r=\"" + line0 + "\"", page);
            // The line re-added from Cell1 shows 4.
            Assert.Contains("value=\"4\"  type=\"number\"", page);
            Assert.Contains("<p>note" + w.U + "</p>", page);
            // Tags in a comment are shown as encoded text, never as markup.
            Assert.Contains("<p>" + System.Net.WebUtility.HtmlEncode(tagged) + "</p>", page);
            Assert.DoesNotContain(tagged, page);
        }

        [Fact]
        public void RaznoeEditsTheDryGoodsLines()
        {
            World w = W.Value;
            string rq = NewRequest(w, 1, 3);
            const string P = "/sklad/raznoe.aspx";
            string line = Find(w.D.Html(P + "?rid=" + rq), "value=\"3\" class=\"num\" data-r=\"([^\"]+)\"");
            // R has no access to the warehouse; a dp that is no id: start page
            Assert.Equal("/sklad/default.aspx", w.R.Get(P + "?rid=" + rq + "&dp=" + w.Dw).Item1);
            Assert.Equal("/sklad/default.aspx", w.D.Get(P + "?rid=" + rq + "&dp=x").Item1);
            Refused(w.D.Call(P, "AddComment", new { CommentText = "", RequestID = rq }));
            Ok(w.D.Call(P, "AddComment", new { CommentText = "dry" + w.U, RequestID = rq }));
            string tagged = "<b>" + Site.Unique("x") + "</b>";
            Ok(w.D.Call(P, "AddComment", new { CommentText = tagged, RequestID = rq }));
            Refused(w.D.Call(P, "SaveChanges", new { refRequest = Guid.NewGuid(), Data = new object[0] }));
            Refused(w.D.Call(P, "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = line, Count = -1 } } }));
            Ok(w.D.Call(P, "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = line, Count = 4 } } }));
            Assert.Contains("value=\"4\" class=\"num\" data-r=\"" + line + "\"", w.D.Html(P + "?rid=" + rq));
            Ok(w.D.Call(P, "Remove", new { RID = line }));
            // After Remove the request has no dry line, and adding an empty list is then refused.
            Assert.DoesNotContain("class=\"num\"", w.D.Html(P + "?rid=" + rq));
            Refused(w.D.Call(P, "AddToRequest", new { refRequest = rq, DWIR = new object[0] }));
            Ok(w.D.Call(P, "AddToRequest", new { refRequest = rq, DWIR = new[] { new { ValueID = w.DryValue, Count = 6 } } }));
            string page = w.D.Html(P + "?rid=" + rq);
            Assert.Contains("value=\"6\" class=\"num\"", page);
            Assert.Contains("<p>dry" + w.U + "</p>", page);
            Assert.Contains("<p>" + System.Net.WebUtility.HtmlEncode(tagged) + "</p>", page);
            Assert.DoesNotContain(tagged, page);
        }

        // A line raised above the stock that the raise leaves takes just the difference from its cell.
        [Fact]
        public void RaisingALineTakesOnlyTheDifferenceFromStock()
        {
            World w = W.Value;
            string rq = NewRequest(w, 2, 1);
            Func<string, int> stock = pattern => int.Parse(Find(w.R.Html("/sklad/Skladrequest.aspx?tp=" + w.Tp), pattern + " type=\"number\" min=\"0\" max=\"(\\d+)\""));
            string cold = "data-rowid=\"" + w.Cell0 + "\"", dry = "data-r=\"" + w.DryValue + "\"";
            // The page already shows stock after this request's 2 cold and 1 dry units. With
            // coldStock 91, coldTo is 93 / 2 + 1 = 47, and the stock left must be 91 - 47 + 2 =
            // 46: only the 45 added units come off. For any stock from 0 up, coldTo stays within
            // the line's 2 plus the stock. Likewise dryTo, (dryStock + 1) / 2 + 1, stays within 1
            // plus dryStock.
            int coldStock = stock(cold), dryStock = stock(dry), coldTo = (coldStock + 2) / 2 + 1, dryTo = (dryStock + 1) / 2 + 1;
            string line = Find(Refr(w, rq), "value=\"2\"  type=\"number\"  min=\"1\" data-r=\"([^\"]+)\"");
            Ok(w.R.Call("/sklad/ViewRequest.aspx", "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = line, Count = coldTo } } }));
            Assert.Contains("value=\"" + coldTo + "\"  type=\"number\"  min=\"1\" data-r=\"" + line + "\"", Refr(w, rq));
            Assert.Equal(coldStock - coldTo + 2, stock(cold));
            const string P = "/sklad/raznoe.aspx";
            string dryLine = Find(w.D.Html(P + "?rid=" + rq), "value=\"1\" class=\"num\" data-r=\"([^\"]+)\"");
            Ok(w.D.Call(P, "SaveChanges", new { refRequest = rq, Data = new[] { new { RowID = dryLine, Count = dryTo } } }));
            Assert.Contains("value=\"" + dryTo + "\" class=\"num\" data-r=\"" + dryLine + "\"", w.D.Html(P + "?rid=" + rq));
            Assert.Equal(dryStock - dryTo + 1, stock(dry));
        }

        // A request with both parts ends in history with both: cold part scanned out on deliveryA, then the dry part
        // closed on deliveryB; or both parts closed by force.
        [Fact]
        public void RequestWithBothPartsEndsInHistoryWithBoth()
        {
            World w = W.Value;
            // Two requests with one cold and one dry unit each: one is scanned out, the other
            // closed by force.
            string scanned = NewRequest(w, 1, 1), forced = NewRequest(w, 1, 1);
            Ok(w.R.Call("/sklad/deliveryA.aspx", "ChangeBarCode", new { BarCode = w.Code, RequestID = scanned }));
            // The second scan of the same code answers "close". The request's two cold lines hold
            // one unit each of this one flavour.
            Assert.Equal("close", Site.Message(w.R.Call("/sklad/deliveryA.aspx", "ChangeBarCode", new { BarCode = w.Code, RequestID = scanned })));
            // The dry part is closed on deliveryB with the warehouse as DepID.
            Assert.Equal("close", Site.Message(w.D.Call("/sklad/deliveryB.aspx", "CloseRequest", new { Message = "dry given", RequestID = scanned, DepID = w.Dw })));
            Ok(w.R.Call("/sklad/deliveryA.aspx", "PCloseRequest", new { RequestID = forced, Comment = "cold stop" }));
            Ok(w.D.Call("/sklad/deliveryB.aspx", "PCloseRequest", new { Message = "dry stop", RequestID = forced }));
            foreach (string rq in new[] { scanned, forced })
            {
                // showr prints the count with a leading space.
                Assert.Contains("<td>" + w.Item + "</td><td> 1</td><td>pcs</td>", w.D.Html("/sklad/showr.aspx?rid=" + rq));
                string report = w.D.Html("/sklad/CellsReport.aspx?ridh=" + rq);
                Assert.Contains("<td>" + w.Flavor + "</td>", report);
                Assert.Contains("<h4>dw" + w.U + "</h4>", report);
            }
        }

        [Fact]
        public void ReplenishmentFindsTheFlavourOfAScannedCode()
        {
            World w = W.Value;
            const string P = "/sklad/Replenishment.aspx";
            Assert.Contains(w.Rd, w.R.Html(P));
            // A code no flavour has is refused.
            Refused(w.R.Call(P, "GetFlavorByCode", new { BarCode = "123", DI = w.Rd }));
            var found = (System.Collections.Generic.Dictionary<string, object>)w.R.Call(P, "GetFlavorByCode", new { BarCode = w.Code, DI = w.Rd });
            Assert.True((bool)found["IsDone"]);
            Assert.Equal(w.Flavor, found["FlavorName"]);
            // Mass comes back as the string "0.5".
            Assert.Equal("0.5", found["Mass"]);
        }

        [Fact]
        public void DeliveredRequestIsClosedIntoHistoryAndReports()
        {
            World w = W.Value;
            string rq = NewRequest(w, 2, 1);
            Ok(w.R.Call("/sklad/ViewRequest.aspx", "AddComment", new { CommentText = "hist" + w.U, RequestID = rq }));
            Site.Done(w.R.Call("/sklad/Replenishment.aspx", "GetFlavorByCode", new { BarCode = w.Code, DI = w.Rd }));
            const string A = "/sklad/deliveryA.aspx";
            Assert.Contains("<td>" + w.Flavor + "</td><td>2</td>", w.R.Html(A + "?rid=" + rq));
            // Same shape as the world's code, but its six digits lie below the 100000 floor, so it
            // never matches.
            Refused(w.R.Call(A, "ChangeBarCode", new { BarCode = "2000001005000", RequestID = rq }));
            Ok(w.R.Call(A, "ChangeBarCode", new { BarCode = w.Code, RequestID = rq }));
            // After a scan the flavour's count may be split across rows, but their sum stays 2.
            Assert.Equal(2, Regex.Matches(w.R.Html(A + "?rid=" + rq), "<td>" + w.Flavor + "</td><td>(\\d+)</td>").Cast<Match>().Sum(m => int.Parse(m.Groups[1].Value)));
            // Closing without a comment is refused.
            Refused(w.R.Call(A, "CloseRequest", new { RequestID = rq, Comment = "", DID = w.Rd }));
            Ok(w.R.Call(A, "CloseRequest", new { RequestID = rq, Comment = "given", DID = w.Rd }));
            const string B = "/sklad/deliveryB.aspx";
            Assert.Contains("<td>" + w.Item + "</td><td>1</td><td>pcs</td>", w.D.Html(B + "?rid=" + rq));
            // The depot's ID is refused as DepID; the dry part closes only with the warehouse.
            Refused(w.D.Call(B, "CloseRequest", new { Message = "x", RequestID = rq, DepID = w.Rd }));
            Assert.Equal("close", Site.Message(w.D.Call(B, "CloseRequest", new { Message = "all given", RequestID = rq, DepID = w.Dw })));

            Assert.Contains("showr.aspx?rid=" + rq, w.D.Html("/sklad/closed.aspx"));
            // Filter takes a list of conditions, each with an Option, a FieldName, an Enabled flag
            // and Params.
            string filtered = J(w.D.Call("/sklad/closed.aspx", "Filter", new { Data = new[] { new { Option = "like", FieldName = "Comment", Enabled = true, Params = "c" + w.U } } }));
            Assert.Contains(rq, filtered);
            Assert.DoesNotContain(rq, J(w.D.Call("/sklad/closed.aspx", "Filter", new { Data = new[] { new { Option = "=", FieldName = "Comment", Enabled = true, Params = "nothing" + w.U } } })));
            Func<string, string, string> byDate = (option, date) => J(w.D.Call("/sklad/closed.aspx", "Filter", new { Data = new[] { new { Option = option, FieldName = "ClosedDate", Enabled = true, Params = date } } }));
            // Dates go as yyyy-MM-dd. "After yesterday" includes a request closed now, and "after
            // tomorrow" excludes it.
            Assert.Contains(rq, byDate(">", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
            Assert.DoesNotContain(rq, byDate(">", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")));
            string shown = w.D.Html("/sklad/showr.aspx?rid=" + rq);
            Assert.Contains("<td>" + w.Item + "</td><td> 1</td><td>pcs</td>", shown);
            Assert.Contains("<p>hist" + w.U + "</p>", shown);
            string report = w.D.Html("/sklad/CellsReport.aspx?ridh=" + rq);
            Assert.Contains("all given", report);
            Assert.Contains("</td><td>Выдано</td><td>rd" + w.U + "</td>", report);
            // Once closed, no line is shown as not given.
            Assert.DoesNotContain("Не выдано", report);
            Assert.Contains("<h4>dw" + w.U + "</h4>", report);
        }

        [Fact]
        public void RequestsAreClosedByForce()
        {
            World w = W.Value;
            string both = NewRequest(w, 1, 1), refrOnly = NewRequest(w, 1, 0);
            Assert.Contains("data-method=\"CloseRequest\"", w.D.Html("/sklad/extradition.aspx"));
            Refused(w.D.Call("/sklad/extradition.aspx", "CloseRequest", new { RequestID = both, Comment = "" }));
            Ok(w.D.Call("/sklad/extradition.aspx", "CloseRequest", new { RequestID = both, Comment = "stop" }));
            // The force-closed request shows in the full report after its trade point's name,
            // marked as closed by force.
            Assert.Matches("tp" + w.U + "\\([^)]*\\) [^<]* Принудительно закрыта", w.D.Html("/sklad/FullReportRequests.aspx"));
            // After the close on extradition, deliveryB's force close answers "close".
            Assert.Equal("close", Site.Message(w.D.Call("/sklad/deliveryB.aspx", "PCloseRequest", new { Message = "dry stop", RequestID = both })));
            Refused(w.R.Call("/sklad/deliveryA.aspx", "PCloseRequest", new { RequestID = refrOnly, Comment = "" }));
            Ok(w.R.Call("/sklad/deliveryA.aspx", "PCloseRequest", new { RequestID = refrOnly, Comment = "refr stop" }));
            string closed = J(w.D.Call("/sklad/closed.aspx", "Filter", new { Data = new[] { new { Option = "like", FieldName = "Comment", Enabled = true, Params = "c" + w.U } } }));
            Assert.Contains(both, closed);
            Assert.Contains(refrOnly, closed);
            Assert.Contains("dry stop", w.D.Html("/sklad/CellsReport.aspx?ridh=" + both));
            Assert.Contains("refr stop", w.D.Html("/sklad/CellsReport.aspx?ridh=" + refrOnly));
        }

        // Markup in a request's comment or in a dry item's name is shown as text on every page that shows the request,
        // open and closed.
        [Fact]
        public void RequestTextIsShownAsText()
        {
            World w = W.Value;
            string x = Site.Unique("m"), tagged = "<b>" + x + "</b>", shown = "&lt;b&gt;" + x + "&lt;/b&gt;";
            // A second dry item, with markup in its name, goes into the same cell.
            string cell = Find(Flat(w.D.Call("/sklad/content.aspx", "GetDepotSectionInfo", new { DepotID = w.Dw })), "data-pos=\"([0-9a-f-]+)");
            Ok(w.D.Call("/sklad/content.aspx", "AddToCellData", new { DryWarehouseID = w.Dw, CellID = cell, Name = tagged, EdIzm = "pcs", Count = 5, Barcode = "" }));
            // Its value ID is found by the unique text x. The \S*? skips the rest of the encoded
            // name up to </td>.
            string value = Find(w.R.Html("/sklad/Skladrequest.aspx?tp=" + w.Tp), x + "\\S*?</td><td>\\s*<input\\s+data-r=\"([^\"]+)\"");
            string rq = NewRequest(w, 1, 1, tagged, value);
            Action<string> asText = page => { Assert.Contains(shown, page); Assert.DoesNotContain(tagged, page); };
            // read while open, checked once closed (deliveryB keeps other requests out while this one is in delivery)
            string[] open = { w.R.Html("/sklad/FullReportRequests.aspx"), w.R.Html("/sklad/CellsReport.aspx?rid=" + rq), w.D.Html("/sklad/raznoe.aspx?rid=" + rq), w.D.Html("/sklad/deliveryB.aspx?rid=" + rq) };
            Ok(w.R.Call("/sklad/deliveryA.aspx", "PCloseRequest", new { RequestID = rq, Comment = "stop" }));
            Ok(w.D.Call("/sklad/deliveryB.aspx", "PCloseRequest", new { Message = "stop", RequestID = rq }));
            foreach (string page in open) asText(page);
            asText(w.D.Html("/sklad/closed.aspx"));
            asText(Flat(w.D.Call("/sklad/closed.aspx", "Filter", new { Data = new[] { new { Option = "like", FieldName = "Comment", Enabled = true, Params = x } } })));
            asText(w.D.Html("/sklad/showr.aspx?rid=" + rq));
            asText(w.D.Html("/sklad/CellsReport.aspx?ridh=" + rq));
        }

        [Fact]
        public void CustomersAreMadeFilteredAndDisabled()
        {
            World w = W.Value;
            const string P = "/sklad/Rcustomer.aspx";
            string phone = "+7" + w.U;
            // CustomerType 0, with coordinates given as strings.
            var c = new { PhoneNumber = phone, SourceName = "cafe" + w.U, FIO = "<b>fio" + w.U + "</b>", Adress = "street", CustomerType = 0, Lat = "55.7", Lon = "37.6" };
            Ok(w.D.Call(P, "CreateNewCustomer", c));
            // The same phone a second time is refused with the "number added before" message.
            Assert.Equal("Указанный номер был добавлен ранее", Site.Message(w.D.Call(P, "CreateNewCustomer", c)));
            string found = Flat(w.D.Call(P, "Filter", new { FilterData = new[] { new { Option = "like", FieldName = "CustomerName", Enabled = true, Params = "cafe" + w.U } } }));
            Assert.Contains(phone, found);
            // The FIO markup comes back encoded in the Filter answer.
            Assert.Contains("&lt;b&gt;fio" + w.U + "&lt;/b&gt;", found);
            Assert.DoesNotContain("<b>fio" + w.U, found);
            Assert.Contains(phone, Flat(w.D.Call(P, "Filter", new { FilterData = new[] { new { Option = "=", FieldName = "Phone", Enabled = true, Params = phone } } })));   // a field the customers don't have is left out
            string id = Find(found, "data-id=\"([0-9a-f-]+)");
            // Both conditions apply together; the phone condition narrows the result to this
            // customer.
            Func<string, string> since = date => Flat(w.D.Call(P, "Filter", new { FilterData = new[] { new { Option = ">=", FieldName = "DateRgistration", Enabled = true, Params = date }, new { Option = "=", FieldName = "CustomerPhoneNumber", Enabled = true, Params = phone } } }));
            // Registered since yesterday includes the new customer, and since tomorrow excludes
            // it.
            Assert.Contains(phone, since(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
            Assert.DoesNotContain(phone, since(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")));
            Ok(w.D.Call(P, "Enable", new { CustomerID = id, Value = false }));
            // A disabled customer's checkbox is written without checked.
            Assert.Contains("data-id=\"" + id + "\"  />", Flat(w.D.Call(P, "Filter", new { FilterData = new[] { new { Option = "=", FieldName = "CustomerPhoneNumber", Enabled = true, Params = phone } } })));
        }

        [Fact]
        public void CustomersRequestsAreShownPrintedAndClosed()
        {
            World w = W.Value;
            string phone = "+8" + w.U;
            // CustomerType 1 with empty coordinates is accepted.
            Ok(w.D.Call("/sklad/Rcustomer.aspx", "CreateNewCustomer", new { PhoneNumber = phone, SourceName = "shop" + w.U, FIO = "<b>f" + w.U + "</b>", Adress = "a", CustomerType = 1, Lat = "", Lon = "" }));
            string customer = Find(Flat(w.D.Call("/sklad/Rcustomer.aspx", "Filter", new { FilterData = new[] { new { Option = "=", FieldName = "CustomerPhoneNumber", Enabled = true, Params = phone } } })), "data-id=\"([0-9a-f-]+)");
            Site rom = Site.NewSession("restorant_order_manager");
            // The rom session stages one cold unit from Cell0 and two dry units, using DepotType 1
            // and 0 as in the access grants. CreateRequest then makes the customer's request.
            Ok(rom.Call("/rom/default.aspx", "ADDTempData", new { TempData = new[] { new { Count = 1, ID = w.Cell0, DepotType = 1 }, new { Count = 2, ID = w.DryValue, DepotType = 0 } } }));
            Ok(rom.Call("/rom/default.aspx", "CreateRequest", new { CustomerID = customer, DelivDate = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd"), HaveCheck = true, HaveFact = false, TimePeriod = "10-12" }));
            const string P = "/sklad/CustomersRequests.aspx";
            // The request's ID is the data-r on the link that shows the customer's SourceName.
            string rq = Find(w.D.Html(P), "data-r=\"([^\"]+)\">shop" + w.U);
            // The FIO shows encoded, in brackets after the source name.
            Assert.Contains(">shop" + w.U + "(&lt;b&gt;f" + w.U + "&lt;/b&gt;)</a>", w.D.Html(P));
            string info = (string)w.D.Call(P, "GetCustomerReuqetsInfo", new { requestID = rq });
            Assert.Contains("<td>" + w.Item + "</td><td>2</td><td>pcs</td>", info);
            string print = w.D.Html("/sklad/CustomerPrintPage.aspx?ID=" + rq);
            Assert.Contains("<div id=\"Sender\">shop" + w.U + "</div>", print);
            // The print page shows the request as viewed ("Просмотрена").
            Assert.Contains("Просмотрена", print);
            Assert.Contains("<td>" + w.Flavor + "</td><td>1</td>", print);
            // Closing an unknown ID is refused.
            Refused(w.D.Call(P, "CloseRequest", new { ID = Guid.NewGuid() }));
            Ok(w.D.Call(P, "CloseRequest", new { ID = rq }));
            // A closed request leaves the list.
            Assert.DoesNotContain("shop" + w.U, w.D.Html(P));
        }
    }
}
