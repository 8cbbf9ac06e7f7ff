// Sales managers: requests for trade points (/TradePointsPages/ and /TestAndroid/), on stock made through the AdminPanel.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace NORDEVIK.Tests
{
    /// <summary>
    /// Each test makes its own stock through MakeStock, so the max values checked are exact.
    /// </summary>
    public class SalesTests
    {
        // A trade point served by a new refrigerator cell (flavour, 10) and a new dry-warehouse shelf line (20 pcs).
        // Fl and Cup: the flavour's and the line's names inside <b></b>, so the pages must show them encoded.
        class Stock { public string Tp, TpName, Rd, Dw, Rc, Dc, Fl, Cup; }

        /// <summary>
        /// Returns the first data-val after the name cell on the same line of HTML. The name is
        /// used as a regex pattern.
        /// </summary>
        static string IdAfter(Site s, string page, string name)
        {
            return Regex.Match(s.Html(page), "<td>" + name + "</td>.*?data-val=\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Rc is not set here. Send reads it from the sales manager's page.
        /// </summary>
        static Stock MakeStock()
        {
            Site a = Site.Admin();
            var st = new Stock { TpName = Site.Unique("tp"), Fl = Site.Unique("fl"), Cup = Site.Unique("cup") };
            string rd = Site.Unique("rd"), dw = Site.Unique("dw");
            Assert.True(Site.Done(a.Call("/AdminPanel/OutletsManagement.aspx", "CreateNewTradePoint", new { TradePointName = st.TpName })));
            Assert.True(Site.Done(a.Call("/AdminPanel/RefrigeratedWarehouse.aspx", "CreateNewDepot", new { DepotName = rd, CellsInWidth = 1, CellsInHeight = 1, Vcount = 1 })));
            Assert.True(Site.Done(a.Call("/AdminPanel/DryWarehouses.aspx", "CreateNewDepot", new { DepotName = dw, CellsInWidth = 1, CellsInHeight = 1 })));
            st.Tp = IdAfter(a, "/AdminPanel/OutletsManagement.aspx", st.TpName);
            st.Rd = IdAfter(a, "/AdminPanel/RefrigeratedWarehouse.aspx", rd);
            st.Dw = IdAfter(a, "/AdminPanel/DryWarehouses.aspx", dw);
            var tps = new[] { new { TargetPointName = st.TpName, TPID = st.Tp } };
            Assert.True(Site.Done(a.Call("/AdminPanel/RefrCellSections.aspx", "SaveCellsInfo", new { RefDepot = st.Rd, CD = new { CellPosition = "0_0", FlavorName = "<b>" + st.Fl + "</b>", CellTypeName = "", Count = 10, CellsTPs = tps } })));
            var info = (Dictionary<string, object>)a.Call("/AdminPanel/ContentShelves.aspx", "GetDepotSectionInfo", new { DepotID = st.Dw });
            string cell = Regex.Match((string)info["TableContent"], "data-pos=\"([^\"]+)\"").Groups[1].Value;
            var added = (Dictionary<string, object>)a.Call("/AdminPanel/ContentShelves.aspx", "AddToCellData", new { DryWarehouseID = st.Dw, CellID = cell, Name = "<b>" + st.Cup + "</b>", EdIzm = "pcs", Count = 20.0 });
            // The dry line's id is only returned by AddToCellData, in its first CellData row.
            st.Dc = (string)((Dictionary<string, object>)((ArrayList)added["CellData"])[0])["RowID"];
            Assert.True(Site.Done(a.Call("/AdminPanel/ContentShelves.aspx", "AddTradepoints", new { SID = st.Dw, TradePointsData = tps })));
            return st;
        }

        /// <summary>
        /// Index 0 holds the dry lines (DWIR, double counts) and index 1 the refrigerated lines
        /// (RDRD, integer counts).
        /// </summary>
        static object[] Lines(string rc, int r, string dc, double d)
        {
            return new object[] { new[] { new { ValueID = dc, Count = d } }, new[] { new { RID = rc, Count = r } } };
        }

        // Creates a request (3 ice cream, 5 pcs) from the folder's default.aspx; returns its id from the sent list.
        static string Send(Site sm, string folder, Stock st, string comment)
        {
            string page = "/" + folder + "/default.aspx";
            string html = sm.Html(page + "?tpid=" + st.Tp);
            // max="10" is the whole refrigerator stock, so the input is found before anything is
            // reserved.
            st.Rc = Regex.Match(html, "data-rowid=\"([^\"]+)\" type=\"number\" min=\"0\" max=\"10\"").Groups[1].Value;
            Assert.Contains("data-r=\"" + st.Dc + "\" type=\"number\" min=\"0\" max=\"20\"", html);
            Encoded(html, st.Fl, st.Cup);
            // A request whose counts are all zero is refused.
            object answer = sm.Call(page, "CreateNewRequest", new { Comment = comment, DWIR = new[] { new { ValueID = st.Dc, Count = 0.0 } }, RDRD = new[] { new { RID = st.Rc, Count = 0 } }, TPID = st.Tp });
            Assert.False(Site.Done(answer));
            Assert.Equal("Заявка не отправлена.", Site.Message(answer));
            object[] l = Lines(st.Rc, 3, st.Dc, 5);
            Assert.True(Site.Done(sm.Call(page, "CreateNewRequest", new { Comment = comment, DWIR = l[0], RDRD = l[1], TPID = st.Tp })));
            // Sending reserves stock: 10 - 3 leaves max 7.
            Assert.Contains("max=\"7\"", sm.Html(page + "?tpid=" + st.Tp));
            // The comment is listed HTML-encoded; the request id is taken from the editor link.
            var row = Regex.Match(sm.Html("/" + folder + "/SendedRequests.aspx"), "<a href=\"RequestEditor.aspx\\?rid=([^\"]+)\">" + st.TpName + "\\([^<]*</td><td>[^<]*</td><td>" + System.Net.WebUtility.HtmlEncode(comment) + "</td>");
            Assert.True(row.Success, "request not in the sent list");
            return row.Groups[1].Value;
        }

        // AddComment and SaveChanges on the folder's editor: stock of the old lines is put back, the new lines taken.
        static void Edit(Site sm, string folder, Stock st, string rid)
        {
            string page = "/" + folder + "/RequestEditor.aspx";
            string html = sm.Html(page + "?rid=" + rid);
            // The editor's max is what is left in stock, not counting the request: 10 - 3 = 7 and
            // 20 - 5 = 15. The double space is part of the markup.
            Assert.Contains("max=\"7\"  class=\"flat mv\" value=\"3\"", html);
            Assert.Contains("max=\"15\"  class=\"flat dwc\" value=\"5\"", html);
            Assert.Equal("Коментарий не может быть пустым", Site.Message(sm.Call(page, "AddComment", new { CommentText = "", RequestID = rid })));
            string text = Site.Unique("note");
            Assert.True(Site.Done(sm.Call(page, "AddComment", new { CommentText = text, RequestID = rid })));
            string mark = Site.Unique("m");
            Assert.True(Site.Done(sm.Call(page, "AddComment", new { CommentText = "<b>" + mark + "</b>", RequestID = rid })));
            var none = new object[0];
            // Empty line arrays are refused before the request id is looked at.
            Assert.Equal("Заявка не отправлена.", Site.Message(sm.Call(page, "SaveChanges", new { RqID = rid, DWIR = none, RDRD = none })));
            object[] l = Lines(st.Rc, 4, st.Dc, 2);
            // Lines that are valid for an unknown request id get "not found".
            Assert.Equal("Не найдена указанная заявка", Site.Message(sm.Call(page, "SaveChanges", new { RqID = System.Guid.NewGuid(), DWIR = l[0], RDRD = l[1] })));
            Assert.True(Site.Done(sm.Call(page, "SaveChanges", new { RqID = rid, DWIR = l[0], RDRD = l[1] })));
            html = sm.Html(page + "?rid=" + rid);
            // The old lines are put back before the new ones are taken: 10 - 4 = 6 and 20 - 2 =
            // 18.
            Assert.Contains("max=\"6\"  class=\"flat mv\" value=\"4\"", html);
            Assert.Contains("max=\"18\"  class=\"flat dwc\" value=\"2\"", html);
            Assert.Contains(text, html);
            Encoded(html, mark, st.Fl, st.Cup);
        }

        static void Encoded(string html, params string[] names)
        {
            foreach (string name in names)
            {
                Assert.Contains("&lt;b&gt;" + name, html);
                Assert.DoesNotContain("<b>" + name, html);
            }
        }

        // Refused, the stock staying as Edit left it (6 and 18, the request holding 4 and 2): a user of another role, another
        // sales manager and an anonymous caller on the request, counts above the stock in a new request and in the edit.
        static void Refusals(Site sm, string folder, Stock st, string rid)
        {
            string page = "/" + folder + "/default.aspx", editor = "/" + folder + "/RequestEditor.aspx";
            object[] one = Lines(st.Rc, 1, st.Dc, 1);
            // A user of another role gets "ACD" instead of a request.
            Assert.Equal("ACD", Site.Message(Site.Admin().Call(page, "CreateNewRequest", new { Comment = "x", DWIR = one[0], RDRD = one[1], TPID = st.Tp })));
            Site other = Site.NewSession("SalesManager");
            // Another sales manager opening this request's editor is sent to the sent list.
            Assert.Equal("/" + folder + "/SendedRequests.aspx", other.Get(editor + "?rid=" + rid).Item1);
            foreach (Site s in new[] { other, new Site() })
            {
                Assert.Equal("ACD", Site.Message(s.Call(editor, "AddComment", new { CommentText = "x", RequestID = rid })));
                Assert.Equal("ACD", Site.Message(s.Call(editor, "SaveChanges", new { RqID = rid, DWIR = one[0], RDRD = one[1] })));
            }
            // A new request may not take more than is left: 7 > 6 and 19 > 18.
            foreach (object[] l in new[] { Lines(st.Rc, 7, st.Dc, 1), Lines(st.Rc, 1, st.Dc, 19) })
                Assert.Equal("Недостаточно товара на складе", Site.Message(other.Call(page, "CreateNewRequest", new { Comment = "x", DWIR = l[0], RDRD = l[1], TPID = st.Tp })));
            // An edit may use the stock left plus what the request holds, so 11 > 6 + 4 and 21 >
            // 18 + 2 are refused.
            foreach (object[] l in new[] { Lines(st.Rc, 11, st.Dc, 1), Lines(st.Rc, 1, st.Dc, 21) })
                Assert.Equal("Недостаточно товара на складе", Site.Message(sm.Call(editor, "SaveChanges", new { RqID = rid, DWIR = l[0], RDRD = l[1] })));
            string html = sm.Html(editor + "?rid=" + rid);
            Assert.Contains("max=\"6\"  class=\"flat mv\" value=\"4\"", html);
            Assert.Contains("max=\"18\"  class=\"flat dwc\" value=\"2\"", html);
        }

        [Fact]
        public void TradePointsRequestIsSentListedAndSeenByTheWarehouse()
        {
            Stock st = MakeStock();
            Site sm = Site.NewSession("SalesManager");
            // Without a tpid, the request page sends the user to choose a trade point.
            Assert.Equal("/TradePointsPages/SelectTradePoint.aspx", sm.Get("/TradePointsPages/default.aspx").Item1);
            Assert.Contains("<option value=\"" + st.Tp + "\">" + st.TpName + "</option>", sm.Html("/TradePointsPages/SelectTradePoint.aspx"));
            string rid = Send(sm, "TradePointsPages", st, Site.Unique("c"));

            string sklad = Site.NewUser("sklad");
            Assert.True(Site.Done(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = st.Rd, SkladType = 1, UserName = sklad })));
            Site wh = Site.As(sklad, "pw");
            Assert.Contains(st.Rd + "|1", wh.Html("/sklad/default.aspx"));
            Assert.True(Site.Done(wh.Call("/sklad/default.aspx", "GetNewRequests", null)));
            // The depots are new, so each lists exactly the one request.
            Assert.True(Site.Done(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = st.Dw, SkladType = 0, UserName = sklad })));
            foreach (string depot in new[] { st.Rd + "|1", st.Dw + "|0" })
            {
                var items = (ArrayList)wh.Call("/sklad/default.aspx", "GetRequestsbyDepotID", new { Value = depot });
                Assert.Single(items);
                Assert.Equal(rid, ((Dictionary<string, object>)items[0])["RequestID"]);
            }
        }

        [Fact]
        public void TradePointsRequestEditorCommentsAndChangesLines()
        {
            Stock st = MakeStock();
            Site sm = Site.NewSession("SalesManager");
            string rid = Send(sm, "TradePointsPages", st, "<b>" + Site.Unique("c") + "</b>");
            Edit(sm, "TradePointsPages", st, rid);
            Refusals(sm, "TradePointsPages", st, rid);
        }

        [Fact]
        public void TestAndroidTokenSignsInAndOthersGoToAcd()
        {
            string name = Site.NewUser("SalesManager");
            Site phone = new Site();
            object bad = phone.Call("/TestAndroid/default.aspx", "GetToken", new { UserName = name, Pass = "wrong" });
            Assert.False(Site.Done(bad));
            Assert.Equal("Неправильное имя пользователя или пароль", Site.Message(bad));
            object token = phone.Call("/TestAndroid/default.aspx", "GetToken", new { UserName = name, Pass = "pw" });
            Assert.True(Site.Done(token));
            // After URL-decoding, the token must not parse as a bare GUID.
            Assert.False(System.Guid.TryParse(System.Net.WebUtility.UrlDecode(Site.Message(token)), out System.Guid id), "the token is not the bare user id");
            // An unknown token leads to acd.aspx.
            Assert.Equal("/TestAndroid/acd.aspx", new Site().Get("/TestAndroid/default.aspx?t=" + System.Guid.NewGuid()).Item1);
            // A valid token signs the phone's session in and leads to choosing a trade point.
            Assert.Equal("/TestAndroid/SelectTradePoint.aspx", phone.Get("/TestAndroid/default.aspx?t=" + Site.Message(token)).Item1);
            Assert.Contains("Не выбрано", phone.Html("/TestAndroid/SelectTradePoint.aspx"));

            Site admin = Site.Admin();
            // A user who is not a sales manager is sent to acd.aspx from every TestAndroid page,
            // whatever the tpid.
            foreach (string page in new[] { "default.aspx?tpid=" + System.Guid.NewGuid(), "SelectTradePoint.aspx", "SendedRequests.aspx", "RequestEditor.aspx" })
                Assert.Equal("/TestAndroid/acd.aspx", admin.Get("/TestAndroid/" + page).Item1);
            Assert.Equal("/TestAndroid/acd.aspx", new Site().Get("/TestAndroid/SendedRequests.aspx").Item1);
        }

        [Fact]
        public void TestAndroidRequestIsSentListedAndEdited()
        {
            Stock st = MakeStock();
            Site sm = Site.NewSession("SalesManager");
            // A session signed in the normal way, without a token, can also use the TestAndroid
            // pages.
            Assert.Contains("<option value=\"" + st.Tp + "\">" + st.TpName + "</option>", sm.Html("/TestAndroid/SelectTradePoint.aspx"));
            Assert.Contains(">" + st.TpName + "</div>", sm.Html("/TestAndroid/default.aspx?tpid=" + st.Tp));
            string rid = Send(sm, "TestAndroid", st, "<b>" + Site.Unique("c") + "</b>");
            Edit(sm, "TestAndroid", st, rid);
            Refusals(sm, "TestAndroid", st, rid);
        }
    }
}
