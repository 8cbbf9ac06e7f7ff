// Sales managers: requests for trade points (/TradePointsPages/ and /TestAndroid/), on stock made through the AdminPanel.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace NORDEVIK.Tests
{
    public class SalesTests
    {
        // A trade point served by a new refrigerator cell (flavour, 10) and a new dry-warehouse shelf line (20 pcs).
        class Stock { public string Tp, TpName, Rd, Dw, Rc, Dc; }

        static string IdAfter(Site s, string page, string name)
        {
            return Regex.Match(s.Html(page), "<td>" + name + "</td>.*?data-val=\"([^\"]+)\"").Groups[1].Value;
        }

        static Stock MakeStock()
        {
            Site a = Site.Admin();
            var st = new Stock { TpName = Site.Unique("tp") };
            string rd = Site.Unique("rd"), dw = Site.Unique("dw");
            Assert.True(Site.Done(a.Call("/AdminPanel/OutletsManagement.aspx", "CreateNewTradePoint", new { TradePointName = st.TpName })));
            Assert.True(Site.Done(a.Call("/AdminPanel/RefrigeratedWarehouse.aspx", "CreateNewDepot", new { DepotName = rd, CellsInWidth = 1, CellsInHeight = 1, Vcount = 1 })));
            Assert.True(Site.Done(a.Call("/AdminPanel/DryWarehouses.aspx", "CreateNewDepot", new { DepotName = dw, CellsInWidth = 1, CellsInHeight = 1 })));
            st.Tp = IdAfter(a, "/AdminPanel/OutletsManagement.aspx", st.TpName);
            st.Rd = IdAfter(a, "/AdminPanel/RefrigeratedWarehouse.aspx", rd);
            st.Dw = IdAfter(a, "/AdminPanel/DryWarehouses.aspx", dw);
            var tps = new[] { new { TargetPointName = st.TpName, TPID = st.Tp } };
            Assert.True(Site.Done(a.Call("/AdminPanel/RefrCellSections.aspx", "SaveCellsInfo", new { RefDepot = st.Rd, CD = new { CellPosition = "0_0", FlavorName = Site.Unique("fl"), CellTypeName = "", Count = 10, CellsTPs = tps } })));
            var info = (Dictionary<string, object>)a.Call("/AdminPanel/ContentShelves.aspx", "GetDepotSectionInfo", new { DepotID = st.Dw });
            string cell = Regex.Match((string)info["TableContent"], "data-pos=\"([^\"]+)\"").Groups[1].Value;
            var added = (Dictionary<string, object>)a.Call("/AdminPanel/ContentShelves.aspx", "AddToCellData", new { DryWarehouseID = st.Dw, CellID = cell, Name = Site.Unique("cup"), EdIzm = "pcs", Count = 20.0 });
            st.Dc = (string)((Dictionary<string, object>)((ArrayList)added["CellData"])[0])["RowID"];
            Assert.True(Site.Done(a.Call("/AdminPanel/ContentShelves.aspx", "AddTradepoints", new { SID = st.Dw, TradePointsData = tps })));
            return st;
        }

        static object[] Lines(string rc, int r, string dc, double d)
        {
            return new object[] { new[] { new { ValueID = dc, Count = d } }, new[] { new { RID = rc, Count = r } } };
        }

        // Creates a request (3 ice cream, 5 pcs) from the folder's default.aspx; returns its id from the sent list.
        static string Send(Site sm, string folder, Stock st, string comment)
        {
            string page = "/" + folder + "/default.aspx";
            string html = sm.Html(page + "?tpid=" + st.Tp);
            st.Rc = Regex.Match(html, "data-rowid=\"([^\"]+)\" type=\"number\" min=\"0\" max=\"10\"").Groups[1].Value;
            Assert.Contains("data-r=\"" + st.Dc + "\" type=\"number\" min=\"0\" max=\"20\"", html);
            object answer = sm.Call(page, "CreateNewRequest", new { Comment = comment, DWIR = new[] { new { ValueID = st.Dc, Count = 0.0 } }, RDRD = new[] { new { RID = st.Rc, Count = 0 } }, TPID = st.Tp });
            Assert.False(Site.Done(answer));
            Assert.Equal("Заявка не отправлена.", Site.Message(answer));
            object[] l = Lines(st.Rc, 3, st.Dc, 5);
            Assert.True(Site.Done(sm.Call(page, "CreateNewRequest", new { Comment = comment, DWIR = l[0], RDRD = l[1], TPID = st.Tp })));
            Assert.Contains("max=\"7\"", sm.Html(page + "?tpid=" + st.Tp));
            var row = Regex.Match(sm.Html("/" + folder + "/SendedRequests.aspx"), "<a href=\"RequestEditor.aspx\\?rid=([^\"]+)\">" + st.TpName + "\\([^<]*</td><td>[^<]*</td><td>" + comment + "</td>");
            Assert.True(row.Success, "request not in the sent list");
            return row.Groups[1].Value;
        }

        // AddComment and SaveChanges on the folder's editor: stock of the old lines is put back, the new lines taken.
        static void Edit(Site sm, string folder, Stock st, string rid)
        {
            string page = "/" + folder + "/RequestEditor.aspx";
            string html = sm.Html(page + "?rid=" + rid);
            Assert.Contains("max=\"7\"  class=\"flat mv\" value=\"3\"", html);
            Assert.Contains("max=\"15\"  class=\"flat dwc\" value=\"5\"", html);
            Assert.Equal("Коментарий не может быть пустым", Site.Message(sm.Call(page, "AddComment", new { CommentText = "", RequestID = rid })));
            string text = Site.Unique("note");
            Assert.True(Site.Done(sm.Call(page, "AddComment", new { CommentText = text, RequestID = rid })));
            var none = new object[0];
            Assert.Equal("Заявка не отправлена.", Site.Message(sm.Call(page, "SaveChanges", new { RqID = rid, DWIR = none, RDRD = none })));
            object[] l = Lines(st.Rc, 4, st.Dc, 2);
            Assert.Equal("Не найдена указанная заявка", Site.Message(sm.Call(page, "SaveChanges", new { RqID = System.Guid.NewGuid(), DWIR = l[0], RDRD = l[1] })));
            Assert.True(Site.Done(sm.Call(page, "SaveChanges", new { RqID = rid, DWIR = l[0], RDRD = l[1] })));
            html = sm.Html(page + "?rid=" + rid);
            Assert.Contains("max=\"6\"  class=\"flat mv\" value=\"4\"", html);
            Assert.Contains("max=\"18\"  class=\"flat dwc\" value=\"2\"", html);
            Assert.Contains(text, html);
        }

        [Fact]
        public void TradePointsRequestIsSentListedAndSeenByTheWarehouse()
        {
            Stock st = MakeStock();
            Site sm = Site.NewSession("SalesManager");
            Assert.Equal("/TradePointsPages/SelectTradePoint.aspx", sm.Get("/TradePointsPages/default.aspx").Item1);
            Assert.Contains("<option value=\"" + st.Tp + "\">" + st.TpName + "</option>", sm.Html("/TradePointsPages/SelectTradePoint.aspx"));
            string rid = Send(sm, "TradePointsPages", st, Site.Unique("c"));

            string sklad = Site.NewUser("sklad");
            Assert.True(Site.Done(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = st.Rd, SkladType = 1, UserName = sklad })));
            Site wh = Site.As(sklad, "pw");
            Assert.Contains(st.Rd + "|1", wh.Html("/sklad/default.aspx"));
            Assert.True(Site.Done(wh.Call("/sklad/default.aspx", "GetNewRequests", null)));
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
            Edit(sm, "TradePointsPages", st, Send(sm, "TradePointsPages", st, Site.Unique("c")));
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
            Assert.Equal("/TestAndroid/SelectTradePoint.aspx", phone.Get("/TestAndroid/default.aspx?t=" + Site.Message(token)).Item1);
            Assert.Contains("Не выбрано", phone.Html("/TestAndroid/SelectTradePoint.aspx"));

            Site admin = Site.Admin();
            foreach (string page in new[] { "default.aspx?tpid=" + System.Guid.NewGuid(), "SelectTradePoint.aspx", "SendedRequests.aspx", "RequestEditor.aspx" })
                Assert.Equal("/TestAndroid/acd.aspx", admin.Get("/TestAndroid/" + page).Item1);
            Assert.Equal("/TestAndroid/acd.aspx", new Site().Get("/TestAndroid/SendedRequests.aspx").Item1);
        }

        [Fact]
        public void TestAndroidRequestIsSentListedAndEdited()
        {
            Stock st = MakeStock();
            Site sm = Site.NewSession("SalesManager");
            Assert.Contains("<option value=\"" + st.Tp + "\">" + st.TpName + "</option>", sm.Html("/TestAndroid/SelectTradePoint.aspx"));
            Assert.Contains(">" + st.TpName + "</div>", sm.Html("/TestAndroid/default.aspx?tpid=" + st.Tp));
            Edit(sm, "TestAndroid", st, Send(sm, "TestAndroid", st, Site.Unique("c")));
        }
    }
}
