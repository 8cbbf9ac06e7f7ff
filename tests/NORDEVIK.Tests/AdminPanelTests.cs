// Issue "AdminPanel: depots, cells, flavours, outlets, devices and access for the ServiceAdmin".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

using static NORDEVIK.Tests.Site;

namespace NORDEVIK.Tests
{
    public class AdminPanelTests
    {
        const string P = "/AdminPanel/";
        readonly Site admin = Site.Admin();

        object Call(string page, string method, object args) { return admin.Call(P + page + ".aspx", method, args); }
        string Html(string page) { return admin.Html(P + page + ".aspx"); }

        // The id in a listed row: "<td>name</td>…data-val=\"id\"" (or data-r on DepotAcces).
        static string RowId(string html, string name)
        {
            // A failed match gives "" from Groups[1].Value, so callers assert the id is not empty.
            // The lazy .*? takes the first data-val or data-r after the name, and without
            // RegexOptions.Singleline it must be on the same line.
            return Regex.Match(html, "<td>" + Regex.Escape(name) + "</td>.*?data-(?:val|r)=\"([^\"]+)\"").Groups[1].Value;
        }


        /// <summary>
        /// The id is read back from the listed row by its unique name. A cold depot is 3 wide, 2
        /// high with Vcount 4; a dry one is 2 by 2.
        /// </summary>
        string Depot(bool cold, out string name)
        {
            name = Site.Unique(cold ? "rd" : "dw");
            string page = cold ? "RefrigeratedWarehouse" : "DryWarehouses";
            object args = cold ? (object)new { DepotName = name, CellsInWidth = 3, CellsInHeight = 2, Vcount = 4 } : new { DepotName = name, CellsInWidth = 2, CellsInHeight = 2 };
            Ok(Call(page, "CreateNewDepot", args));
            return RowId(Html(page), name);
        }

        /// <summary>
        /// The field name differs per page, hence the dictionary. Every such page must first refuse
        /// an empty name.
        /// </summary>
        string Created(string page, string method, string field, string prefix)
        {
            string name = Site.Unique(prefix);
            Refused(Call(page, method, new Dictionary<string, object> { { field, "" } }));
            Ok(Call(page, method, new Dictionary<string, object> { { field, name } }));
            return name;
        }

        /// <summary>
        /// SkladID is "depotId|type"; these tests pass 0 for a refrigerated depot and 1 for a dry
        /// one. The id is lowered because the panel lists it lower-cased, and DevHandler is then
        /// queried with that form.
        /// </summary>
        string Device(string depotId, string depotName, int type)
        {
            string dev = Site.Unique("DEV");
            Ok(Call("AdminPanel", "CreateNewDevice", new { DeviceID = dev, SkladName = depotName, SkladID = depotId + "|" + type, Timeout = 5 }));
            return dev.ToLower();
        }

        [Fact]
        public void StartPageRenders()
        {
            var page = admin.Get(P + "default.aspx");
            Assert.Equal(P + "default.aspx", page.Item1);
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_UsersCount\"", page.Item2);
        }

        [Fact]
        public void RefrigeratedDepotIsCreatedWithItsCells()
        {
            Refused(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = "", CellsInWidth = 1, CellsInHeight = 1, Vcount = 1 }));
            // A zero dimension is refused, as is an empty name.
            Refused(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = "x", CellsInWidth = 1, CellsInHeight = 0, Vcount = 1 }));
            string name, id = Depot(true, out name);
            Assert.Contains("<td>" + name + "</td><td>3</td><td>2</td><td>4</td>", Html("RefrigeratedWarehouse"));
            // Positions run "row_column": 2 high by 3 wide gives 2 × 3 = 6 cells, "0_0" to "1_2".
            var cells = Regex.Matches((string)Call("RefrCellSections", "GetDepotSectionInfo", new { DepotID = id }), "data-pos=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "0_0", "0_1", "0_2", "1_0", "1_1", "1_2" }, cells);

            name = Marked("rd");
            Ok(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = name, CellsInWidth = 1, CellsInHeight = 1, Vcount = 1 }));
            string page = Html("RefrigeratedWarehouse");
            Assert.Matches("<td>" + Enc(page, name) + "</td><td>1</td>", page);
        }

        [Fact]
        public void RefrigeratedCellsAreSavedReadAndSignalled()
        {
            string depot, id = Depot(true, out depot);
            string flavor = Created("Flavor", "CreateNewFlovor", "FlavorName", "fl");
            string tp = Created("OutletsManagement", "CreateNewTradePoint", "TradePointName", "tp");
            string page = Html("RefrCellSections");
            Assert.Contains(">" + flavor + "</option>", page);
            string tpId = Regex.Match(page, "value=\"([^\"]+)\" />" + tp).Groups[1].Value;
            var cd = new { CellPosition = "1_2", FlavorName = flavor, CellTypeName = "Не указано", Count = 7, CellsTPs = new[] { new { TargetPointName = tp, TPID = tpId } } };
            Refused(Call("RefrCellSections", "SaveCellsInfo", new { RefDepot = Guid.NewGuid(), CD = cd }));
            Ok(Call("RefrCellSections", "SaveCellsInfo", new { RefDepot = id, CD = cd }));
            var info = D(Call("RefrCellSections", "GetCellInformation", new { DepotID = id, CellPosition = "1_2" }));
            Assert.Equal(flavor, info["FlavorName"]);
            // The saved type "Не указано" is read back as "", not as the name sent.
            Assert.Equal("", info["CellTypeName"]);
            Assert.Equal(7, info["Count"]);
            Assert.Equal(tpId, D(((IList)info["CellsTPs"])[0])["TPID"]);
            // A position with no saved data gives null, not an empty object.
            Assert.Null(Call("RefrCellSections", "GetCellInformation", new { DepotID = id, CellPosition = "9_9" }));
            Assert.Contains("data-pos=\"1_2\" data-toggle=\"modal\" data-target=\".md2\" class=\"btn btn-app tp\"><span class=\"badge bg-orange\">7</span> <i class=\"fa fa-inbox\"></i> 1:Да",
                (string)Call("RefrCellSections", "GetDepotSectionInfo", new { DepotID = id }));

            // Refused while no device is bound to the depot; once one is, the job "Test{1_2};" is
            // queued for that device's GetJob.
            Refused(Call("RefrCellSections", "TestSignal", new { CellInfo = "1_2", SID = id }));
            string dev = Device(id, depot, 0);
            Ok(Call("RefrCellSections", "TestSignal", new { CellInfo = "1_2", SID = id }));
            Assert.Contains("<CommandText>Test{1_2};</CommandText>", new Site().Html("/handlers/DevHandler.ashx?devID=" + dev + "&M=GetJob"));
        }

        [Fact]
        public void DevicesAreAddedToAFreeDepotAndDeleted()
        {
            string depot, id = Depot(true, out depot);
            // A depot with no device is offered as "id|0"; the option disappears once a device is
            // bound and comes back after the device is deleted.
            Assert.Contains("value=\"" + id + "|0\"", Html("AdminPanel"));
            Refused(Call("AdminPanel", "CreateNewDevice", new { DeviceID = "", SkladName = depot, SkladID = id + "|0", Timeout = 5 }));
            string dev = Device(id, depot, 0);
            // The same id in upper case is refused, so device ids clash regardless of case.
            Refused(Call("AdminPanel", "CreateNewDevice", new { DeviceID = dev.ToUpper(), SkladName = depot, SkladID = id + "|0", Timeout = 5 }));
            string page = Html("AdminPanel");
            Assert.Contains("<td>" + dev + "</td><td>" + depot + "</td><td>5</td>", page);
            Assert.DoesNotContain(id + "|0", page);
            string devId = RowId(page, dev);
            Ok(Call("AdminPanel", "DeleteDevice", new { DevID = devId }));
            Refused(Call("AdminPanel", "DeleteDevice", new { DevID = devId }));
            page = Html("AdminPanel");
            Assert.DoesNotContain(dev, page);
            Assert.Contains(id + "|0", page);
        }

        [Fact]
        public void DryWarehouseIsCreatedWithItsShelves()
        {
            Refused(Call("DryWarehouses", "CreateNewDepot", new { DepotName = "", CellsInWidth = 1, CellsInHeight = 1 }));
            string name, id = Depot(false, out name);
            Assert.Contains("<td>" + name + "</td><td>2</td><td>2</td>", Html("DryWarehouses"));
            Assert.Contains("<option value=\"" + id + "\">" + name + "</option>", Html("ContentShelves"));
            var info = D(Call("ContentShelves", "GetDepotSectionInfo", new { DepotID = id }));
            // 2 wide by 2 high gives 4 shelves.
            Assert.Equal(4, Regex.Matches((string)info["TableContent"], "data-pos=").Count);

            name = Marked("dw");
            Ok(Call("DryWarehouses", "CreateNewDepot", new { DepotName = name, CellsInWidth = 1, CellsInHeight = 1 }));
            string page = Html("DryWarehouses");
            Assert.Matches("<td>" + Enc(page, name) + "</td><td>1</td>", page);
        }

        [Fact]
        public void DryShelvesHoldValuesAndTradePoints()
        {
            string depot, id = Depot(false, out depot);
            string cell = Regex.Match((string)D(Call("ContentShelves", "GetDepotSectionInfo", new { DepotID = id }))["TableContent"], "data-pos=\"([^\"]+)\"").Groups[1].Value;
            // A zero count is refused; 2.5 shows that fractional amounts are kept.
            Refused(Call("ContentShelves", "AddToCellData", new { DryWarehouseID = id, CellID = cell, Name = "Пломбир", EdIzm = "кг", Count = 0 }));
            Ok(Call("ContentShelves", "AddToCellData", new { DryWarehouseID = id, CellID = cell, Name = "Пломбир", EdIzm = "кг", Count = 2.5 }));
            var row = D(((IList)Call("ContentShelves", "GetCellValues", new { CellID = cell }))[0]);
            Assert.Equal("Пломбир", row["Name"]);
            // Converted so the check holds whichever numeric type the JSON number comes back as.
            Assert.Equal(2.5m, Convert.ToDecimal(row["Count"]));

            string tp = Created("OutletsManagement", "CreateNewTradePoint", "TradePointName", "tp");
            string tpId = Regex.Match(Html("ContentShelves"), "value=\"([^\"]+)\" />" + tp).Groups[1].Value;
            Ok(Call("ContentShelves", "AddTradepoints", new { SID = id, TradePointsData = new[] { new { TargetPointName = tp, TPID = tpId } } }));
            Assert.Equal(tpId, ((IList)Call("ContentShelves", "GetTradepointsinDW", new { SID = id }))[0]);
            var info = D(Call("ContentShelves", "GetDepotSectionInfo", new { DepotID = id }));
            Assert.Equal(tpId, ((IList)info["TPsInfo"])[0]);
            Assert.Contains("<span class=\"badge bg-orange\">2.5</span>", (string)info["TableContent"]);

            Ok(Call("ContentShelves", "RemoveCellValue", new { RowID = row["RowID"] }));
            Refused(Call("ContentShelves", "RemoveCellValue", new { RowID = row["RowID"] }));
            Assert.Empty((IList)Call("ContentShelves", "GetCellValues", new { CellID = cell }));

            // Dry shelves signal through a device bound with type 1.
            Refused(Call("ContentShelves", "TestSignal", new { CellInfo = "0_0", SID = id }));
            Device(id, depot, 1);
            Ok(Call("ContentShelves", "TestSignal", new { CellInfo = "0_0", SID = id }));
        }

        [Fact]
        public void CellTypesAreCreatedAndDeleted()
        {
            string type = Created("AdminPanelCells", "CreateNewCellType", "CellType", "ct");
            string id = RowId(Html("AdminPanelCells"), type);
            Assert.NotEqual("", id);
            Ok(Call("AdminPanelCells", "DeleteCellType", new { CellID = id }));
            Refused(Call("AdminPanelCells", "DeleteCellType", new { CellID = id }));
            Assert.DoesNotContain(type, Html("AdminPanelCells"));
        }

        [Fact]
        public void FlavoursAreCreatedAndDeleted()
        {
            string flavor = Created("Flavor", "CreateNewFlovor", "FlavorName", "fl");
            string id = RowId(Html("Flavor"), flavor);
            Assert.NotEqual("", id);
            Ok(Call("Flavor", "DeleteFlovor", new { RowID = id }));
            Refused(Call("Flavor", "DeleteFlovor", new { RowID = id }));
            Assert.DoesNotContain(flavor, Html("Flavor"));

            flavor = Marked("fl");
            Ok(Call("Flavor", "CreateNewFlovor", new { FlavorName = flavor }));
            string page = Html("Flavor");
            Ok(Call("Flavor", "DeleteFlovor", new { RowID = Find(page, "<td>" + Enc(page, flavor) + "</td>.*?data-val=\"([^\"]+)\"") }));
        }

        [Fact]
        public void TradePointsAreCreatedAndDeleted()
        {
            string tp = Created("OutletsManagement", "CreateNewTradePoint", "TradePointName", "tp");
            string id = RowId(Html("OutletsManagement"), tp);
            Assert.NotEqual("", id);
            Ok(Call("OutletsManagement", "DeleteTradePoint", new { RowID = id }));
            Refused(Call("OutletsManagement", "DeleteTradePoint", new { RowID = id }));
            Assert.DoesNotContain(tp, Html("OutletsManagement"));

            tp = Marked("tp");
            Ok(Call("OutletsManagement", "CreateNewTradePoint", new { TradePointName = tp }));
            foreach (string shelves in new[] { "RefrCellSections", "ContentShelves" })
            {
                string html = Html(shelves);
                Assert.Matches("\" />" + Enc(html, tp) + "</label>", html);
            }
            string page = Html("OutletsManagement");
            Ok(Call("OutletsManagement", "DeleteTradePoint", new { RowID = Find(page, "<td>" + Enc(page, tp) + "</td>.*?data-val=\"([^\"]+)\"") }));
        }

        [Fact]
        public void DepotAccessIsGivenToSkladUsersAndTakenAway()
        {
            string user = Site.NewUser("sklad");
            string cold, coldId = Depot(true, out cold);
            string dry, dryId = Depot(false, out dry);
            string page = Html("DepotAcces");
            Assert.Contains(">" + user + "</option>", page);
            // Cold depots carry data-v="1" in the access list.
            Assert.Contains("<option data-v=\"1\" value=\"" + coldId + "\">" + cold, page);
            // The admin user is refused, and so is an unknown warehouse type 2. Here 1 grants a
            // cold depot and 0 a dry one.
            Refused(Call("DepotAcces", "CreateAcces", new { DepID = dryId, SkladType = 0, UserName = Site.AdminName }));
            Refused(Call("DepotAcces", "CreateAcces", new { DepID = dryId, SkladType = 2, UserName = user }));
            Ok(Call("DepotAcces", "CreateAcces", new { DepID = coldId, SkladType = 1, UserName = user }));
            Ok(Call("DepotAcces", "CreateAcces", new { DepID = dryId, SkladType = 0, UserName = user }));
            page = Html("DepotAcces");
            Assert.Contains("<td>" + user + "</td><td>" + dry + " (Теплый склад)</td>", page);
            // The parentheses are escaped because this text is a regex pattern, unlike the
            // Contains check above.
            string row = Regex.Match(page, "<td>" + user + "</td><td>" + cold + " \\(Холодный склад\\)</td>.*?data-r=\"([^\"]+)\"").Groups[1].Value;
            Ok(Call("DepotAcces", "DeleteAcces", new { RowID = row }));
            Refused(Call("DepotAcces", "DeleteAcces", new { RowID = row }));
            Assert.DoesNotContain("<td>" + cold + " (Холодный", Html("DepotAcces"));
        }

        [Fact]
        public void RoleAndUserNamesWithMarkupAreShownAsText()
        {
            string role = Marked("r"), user = Marked("u");
            Ok(Call("RoleManager", "CreateNewRole", new { RoleName = role, RoleDesc = role }));
            string page = Html("RoleManager");
            string roleId = Find(page, "<td>" + Enc(page, role) + "</td><td>" + Enc(page, role) + "</td>.*?data-val=\"([^\"]+)\"");
            Ok(Call("Users", "CreateNewUser", new { Password = "pw", ConfirmPassword = "pw", UserName = user, RoleID = roleId, DType = 0, FIO = "", Citi = "" }));
            page = Html("Users");
            string shown = Find(page, "<td>" + Enc(page, user) + "</td><td>[^<]*</td><td>" + Enc(page, role) + "</td><td><a [^>]*onclick=\"clickDelUser\\('\\\\u003cb\\\\u003e[^>]*data-val=\"([^\"]+)\"");
            Ok(Call("Users", "DeleteUser", new { UserName = WebUtility.HtmlDecode(shown) }));
            Assert.DoesNotContain(WebUtility.HtmlEncode(user), Html("Users"));
            // The role is deleted only after its user is gone.
            Ok(Call("RoleManager", "DeleteRole", new { RoleID = roleId }));
        }
    }
}
