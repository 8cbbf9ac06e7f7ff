// Issue "Handheld scanners and the mobile app": handlers/DevHandler.ashx, DevService.svc (SOAP), handlers/MobileHandler.ashx,
// WSServer.WriteToClients with no clients. Data: a dry warehouse with one shelf, its trade point and scanner, made as the admin.
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

namespace NORDEVIK.Tests
{
    public class DevicesTests
    {
        class Depot { public string Id, Device, TpId; }

        static Depot NewDepotWithScanner(Site admin)
        {
            string name = Site.Unique("dw"), tp = Site.Unique("tp"), device = Site.Unique("scan");
            Assert.True(Site.Done(admin.Call("/AdminPanel/DryWarehouses.aspx", "CreateNewDepot", new { DepotName = name, CellsInWidth = 1, CellsInHeight = 1 })));
            // The AdminPanel device select offers a free dry depot as "id|1"; the character class
            // stops at the pipe, leaving the bare id.
            string id = Regex.Match(admin.Html("/AdminPanel/AdminPanel.aspx"), "<option value=\"([^\"|]+)\\|1\">" + name).Groups[1].Value;
            var info = (Dictionary<string, object>)admin.Call("/AdminPanel/ContentShelves.aspx", "GetDepotSectionInfo", new { DepotID = id });
            string cell = Regex.Match((string)info["TableContent"], "data-pos=\"([^\"]+)\"").Groups[1].Value;
            // The shelf gets a value so that the sklad request page later has an item to order.
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "AddToCellData", new { DryWarehouseID = id, CellID = cell, Name = "Cups", EdIzm = "pcs", Count = 10 })));
            Assert.True(Site.Done(admin.Call("/AdminPanel/OutletsManagement.aspx", "CreateNewTradePoint", new { TradePointName = tp })));
            string tpId = Regex.Match(admin.Html("/AdminPanel/OutletsManagement.aspx"), "<td>" + tp + "</td><td><a[^>]*data-val=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "AddTradepoints", new { SID = id, TradePointsData = new[] { new { TPID = tpId, TargetPointName = tp } } })));
            // Timeout 7 is what GetLimitTime must return.
            Assert.True(Site.Done(admin.Call("/AdminPanel/AdminPanel.aspx", "CreateNewDevice", new { DeviceID = device, SkladName = name, SkladID = id + "|1", Timeout = 7 })));
            return new Depot { Id = id, Device = device, TpId = tpId };
        }

        static HttpResponseMessage Send(HttpMethod method, string url, string body = null, string soapAction = null)
        {
            var request = new HttpRequestMessage(method, url);
            // SOAP 1.1 needs text/xml and a quoted SOAPAction of namespace, contract and
            // operation; every other call sends JSON.
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, soapAction == null ? "application/json" : "text/xml");
            if (soapAction != null) request.Headers.Add("SOAPAction", "\"http://tempuri.org/IDevService/" + soapAction + "\"");
            return new Site().Send(request);
        }

        static string Body(HttpResponseMessage r) { return r.Content.ReadAsStringAsync().Result; }

        static string Dev(Depot d, string m, string more = "")
        {
            return Body(Send(HttpMethod.Get, "/handlers/DevHandler.ashx?devID=" + d.Device + "&M=" + m + more));
        }

        static string Soap(string op, string args)
        {
            return Body(Send(HttpMethod.Post, "/DevService.svc", "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + op +
                " xmlns=\"http://tempuri.org/\">" + args + "</" + op + "></s:Body></s:Envelope>", op));
        }

        static Dictionary<string, object> Mobile(string method, object data)
        {
            // A string is sent as is, so malformed bodies can be tested.
            string json = data as string ?? new JavaScriptSerializer().Serialize(data);
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Body(Send(HttpMethod.Post, "/handlers/MobileHandler.ashx/" + method, json)));
        }

        [Fact]
        public void ScannerGetsItsLimitAndTheJobsTestSignalQueuedAndMarksThemDone()
        {
            Site admin = Site.Admin();
            Depot d = NewDepotWithScanner(admin);
            Assert.Contains("<int>7</int>", Dev(d, "GetLimitTime"));
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "TestSignal", new { CellInfo = "0_0", SID = d.Id })));
            string jobs = Dev(d, "GetJob");
            Assert.Contains("<CommandText>Test{0_0};</CommandText>", jobs);
            string rid = Regex.Match(jobs, "<RowID>([^<]+)</RowID>").Groups[1].Value;
            Dev(d, "SetCompleateCommand", "&rid=" + rid);
            // A job marked done no longer comes back: GetJob then returns nil.
            Assert.Contains("xsi:nil=\"true\"", Dev(d, "GetJob"));
        }

        [Fact]
        public void RequestInDeliveryShowsOnTheScannerAndItsClosingReachesTheSendersPhone()
        {
            Depot d = NewDepotWithScanner(Site.Admin());
            string user = Site.NewUser("sklad");
            Site sklad = Site.As(user, "pw");
            Assert.False((bool)Mobile("GetToken", new { UserName = user, Pass = "wrong" })["IsDone"]);
            var token = Mobile("GetToken", new { UserName = user, Pass = "pw" });
            Assert.True((bool)token["IsDone"]);

            string value = Regex.Match(sklad.Html("/sklad/Skladrequest.aspx?tp=" + d.TpId), "<input\\s+data-r=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(Site.Done(sklad.Call("/sklad/Skladrequest.aspx", "CreateNewRequest", new { Comment = "c", DWIR = new[] { new { ValueID = value, Count = 2 } }, RDRD = new object[0], TPID = d.TpId })));
            // Access is granted after the request is made. Here 0 means dry, as in DepotAcces,
            // while the AdminPanel device select uses 1 for dry.
            Assert.True(Site.Done(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = d.Id, SkladType = 0, UserName = user })));
            var list = (IList)sklad.Call("/sklad/default.aspx", "GetRequestsbyDepotID", new { Value = d.Id + "|0" });
            string rq = (string)((Dictionary<string, object>)list[0])["RequestID"];
            Assert.Equal("/sklad/deliveryB.aspx", sklad.Get("/sklad/deliveryB.aspx?rid=" + rq).Item1);

            // The single shelf sits at row 0, cell 0; Count 2 is the amount requested.
            Assert.Matches("<DeliveryData><RowID>[^<]+</RowID><Row>0</Row><Cell>0</Cell><Status>-</Status><Count>2</Count></DeliveryData>", Dev(d, "GetDeliveryRequests"));
            Assert.Matches("<DeliveryDataInformation><RowID>[^<]+</RowID><Status>-</Status></DeliveryDataInformation>", Dev(d, "GetDeliveryInformation"));
            // For example, the auto-property Count appears as <Count>k__BackingField, with the
            // angle brackets written as _x003C_ and _x003E_.
            Assert.Contains("_x003C_Count_x003E_k__BackingField>2<", Soap("GetDeliveryRequests", "<DevID>" + d.Device + "</DevID>")); // [Serializable]: fields

            Assert.True(Site.Done(sklad.Call("/sklad/deliveryB.aspx", "PCloseRequest", new { Message = "done", RequestID = rq })));
            // Closing the request takes it off the scanner's list.
            Assert.DoesNotContain("<DeliveryDataInformation>", Dev(d, "GetDeliveryInformation"));
            var first = Mobile("GetRequestStatus", new { Token = token["Message"] });
            Assert.True((bool)first["IsDone"]);
            Assert.Equal("Заявка закрыта", first["Message"]);
            // A status is handed out once: asking again gives IsDone false.
            Assert.False((bool)Mobile("GetRequestStatus", new { Token = token["Message"] })["IsDone"]);
        }

        [Fact]
        public void DevServiceAnswersOverSoapAsTheHandlerDoes()
        {
            Site admin = Site.Admin();
            Depot d = NewDepotWithScanner(admin);
            string dev = "<DevID>" + d.Device + "</DevID>";
            Assert.Contains("<GetLimitTimeResult>7</GetLimitTimeResult>", Soap("GetLimitTime", dev));
            Assert.True(Site.Done(admin.Call("/AdminPanel/ContentShelves.aspx", "TestSignal", new { CellInfo = "0_0", SID = d.Id })));
            string jobs = Soap("GetJob", dev);
            // Over SOAP the contract elements carry a namespace prefix, and an empty result is
            // i:nil rather than xsi:nil.
            Assert.Contains("<d4p1:CommandText>Test{0_0};</d4p1:CommandText>", jobs);
            Soap("SetCompleateCommand", "<RowID>" + Regex.Match(jobs, "RowID>([^<]+)<").Groups[1].Value + "</RowID>");
            Assert.Contains("i:nil=\"true\"", Soap("GetJob", dev));
            string first = Site.Unique("dev"), second = Site.Unique("dev");
            Soap("LocalAdress", "<DevID>" + first + "</DevID><Adress>a1</Adress>");
            Soap("LocalAdress", "<DevID>" + second + "</DevID><Adress>a2</Adress>");
            string adr = Body(Send(HttpMethod.Get, "/adr.txt"));
            // adr.txt lists the most recently reported device first, so the second one's entry
            // comes before the first one's.
            Assert.Contains(second + " {a2} {", adr);
            Assert.InRange(adr.IndexOf(second), 0, adr.IndexOf(first + " {a1} {") - 1);
        }

        [Fact]
        public void HandlersRefuseWhatTheyCannotServe()
        {
            // DevHandler answers 404 when devID or M is missing or rid is malformed; MobileHandler
            // answers 404 without RQ.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "/handlers/DevHandler.ashx?devID=x").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "/handlers/DevHandler.ashx?M=GetJob").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "/handlers/DevHandler.ashx?devID=x&M=SetCompleateCommand&rid=bad").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "/handlers/MobileHandler.ashx").StatusCode);
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "/handlers/MobileHandler.ashx?RQ=1").StatusCode);
            // An unknown method and a body that isn't JSON each get their own message.
            Assert.Equal("Неверный формат запроса", Mobile("Nope", new { Token = "x" })["Message"]);
            Assert.Equal("Ошибка в формате данных", Mobile("GetToken", "not json")["Message"]);
        }
    }
}
