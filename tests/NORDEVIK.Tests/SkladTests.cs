// Issue "Warehouse (sklad) pages I: the warehouse, its cells, flavours, barcodes, cars and access".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

using static NORDEVIK.Tests.Site;

namespace NORDEVIK.Tests
{
    public class SkladTests
    {
        readonly string user = Site.NewUser("sklad");
        readonly Site sk;

        public SkladTests() { sk = Site.As(user, "pw"); }

        object Call(string page, string method, object args) { return sk.Call("/sklad/" + page + ".aspx", method, args); }
        string Html(string page) { return sk.Html("/sklad/" + page + ".aspx"); }
        string Msg(string page, string method, object args) { return Site.Message(Call(page, method, args)); }
        HttpStatusCode Status(string url) { return sk.Send(new HttpRequestMessage(HttpMethod.Get, url)).StatusCode; }
        void Device(string depot, string name, int type) { Ok(Site.Admin().Call("/AdminPanel/AdminPanel.aspx", "CreateNewDevice", new { DeviceID = Site.Unique("dev"), SkladName = name, SkladID = depot + "|" + type, Timeout = 5 })); }

        string ColdDepot(string name) { Ok(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = name, CellsInWidth = 2, CellsInHeight = 2, Vcount = 3 })); return Find(Html("RefrCellSections"), "<option value=\"([^\"]+)\">" + name); }
        string DryDepot(string name) { Ok(Call("DryWarehouses", "CreateNewDepot", new { DepotName = name, CellsInWidth = 2, CellsInHeight = 1 })); return Find(Html("content"), "<option value=\"([^\"]+)\">" + name); }
        string TradePoint(string name) { Ok(Call("OutletsManagement", "Create", new { Name = name })); return Find(Html("RefrCellSections"), "value=\"([^\"]+)\" />" + name); }
        object SaveCell(string depot, string flavor, int count, string tp, string tpName) { return Call("RefrCellSections", "SaveCellsInfo", new { RefDepot = depot, CD = new { CellPosition = "1_0", FlavorName = flavor, CellTypeName = "Не указано", Count = count, CellsTPs = new[] { new { TargetPointName = tpName, TPID = tp } } } }); }
        int CellCount(string depot) { return (int)D(Call("RefrCellSections", "GetCellInformation", new { DepotID = depot, CellPosition = "1_0" }))["Count"]; }
        static readonly Random r = new Random();
        static string Ean13() { string d = ""; int sum = 0; for (int i = 0; i < 12; i++) { int x = r.Next(10); d += x; sum += x * (i % 2 == 0 ? 1 : 3); } return d + (10 - sum % 10) % 10; }

        [Fact]
        public void FlavorByCodeRequestsOnTheStartPageAndTheStockPutBack()
        {
            string fl = Site.Unique("fl"), name = Site.Unique("rd"), tpName = Site.Unique("tp");
            Assert.Equal("Указан не допустимый числовой код", Msg("Flavor", "CreateNewFlovor", new { FlavorName = fl, Code = "200000201000" }));
            Assert.Equal("Укажите число", Msg("Flavor", "CreateNewFlovor", new { FlavorName = fl, Code = "20000020100x0" }));
            Ok(Call("Flavor", "CreateNewFlovor", new { FlavorName = fl, Code = "2000002010000" }));
            Assert.Contains("<td>" + fl + "</td><td>000002</td><td>1</td>", Html("Flavor"));
            string depot = ColdDepot(name), tp = TradePoint(tpName);
            Ok(SaveCell(depot, fl, 10, tp, tpName));
            string cell = Find(sk.Html("/sklad/Skladrequest.aspx?tp=" + tp), "data-rowid=\"([^\"]+)\"");
            Ok(sk.Call("/sklad/Skladrequest.aspx", "CreateNewRequest", new { Comment = "c", DWIR = new object[0], RDRD = new[] { new { RID = cell, Count = 3 } }, TPID = tp }));
            Assert.Equal(7, CellCount(depot));

            Assert.Null(Call("default", "GetRequestsbyDepotID", new { Value = depot + "|1" }));
            Assert.Equal("ErSACD", Msg("default", "GetNewRequests", null));
            Ok(Site.Admin().Call("/AdminPanel/DepotAcces.aspx", "CreateAcces", new { DepID = depot, SkladType = 1, UserName = user }));
            Ok(Call("default", "GetNewRequests", null));
            Assert.Equal("new", D(Assert.Single((ArrayList)Call("default", "GetRequestsbyDepotID", new { Value = depot + "|1" })))["Status"]);
            Assert.Contains("<option value=\"" + depot + "|1\">" + name, Html("default"));

            string id = Find(Html("Flavor"), fl + "</td>.*?data-val=\"([^\"]+)\"");
            Ok(Call("Flavor", "DeleteFlovor", new { RowID = id }));
            Refused(Call("Flavor", "DeleteFlovor", new { RowID = id }));
            Assert.Equal(10, CellCount(depot));
            Assert.Empty((ArrayList)Call("default", "GetRequestsbyDepotID", new { Value = depot + "|1" }));

            fl = Marked("fl");
            Ok(Call("Flavor", "CreateNewFlovor", new { FlavorName = fl, Code = "2000002010000" }));
            string page = Html("Flavor");
            Ok(Call("Flavor", "DeleteFlovor", new { RowID = Find(page, "<td>" + Enc(page, fl) + "</td>.*?data-val=\"([^\"]+)\"") }));
        }

        [Fact]
        public void RefrigeratedDepotCellsAndSignal()
        {
            string name = Site.Unique("rd"), tpName = Site.Unique("tp");
            Refused(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = "", CellsInWidth = 2, CellsInHeight = 2, Vcount = 3 }));
            Refused(Call("RefrigeratedWarehouse", "CreateNewDepot", new { DepotName = name, CellsInWidth = 0, CellsInHeight = 2, Vcount = 3 }));
            string depot = ColdDepot(name), tp = TradePoint(tpName);
            Assert.Contains("data-pos=\"1_1\"", (string)Call("RefrCellSections", "GetDepotSectionInfo", new { DepotID = depot }));
            Assert.Null(Call("RefrCellSections", "GetCellInformation", new { DepotID = depot, CellPosition = "x" }));
            Refused(SaveCell(Guid.NewGuid().ToString(), "v", 4, tp, tpName));
            Ok(SaveCell(depot, "v", 4, tp, tpName));
            var cell = D(Call("RefrCellSections", "GetCellInformation", new { DepotID = depot, CellPosition = "1_0" }));
            Assert.Equal("v/", cell["FlavorName"] + "/" + cell["CellTypeName"]);
            Assert.Equal(tp, D(((ArrayList)cell["CellsTPs"])[0])["TPID"]);
            Assert.Contains("1:Да", (string)Call("RefrCellSections", "GetDepotSectionInfo", new { DepotID = depot }));

            Assert.Equal("Назначьте устройство ", Msg("RefrCellSections", "TestSignal", new { CellInfo = "1_0", SID = depot }));
            Device(depot, name, 0);
            Ok(Call("RefrCellSections", "TestSignal", new { CellInfo = "1_0", SID = depot }));

            Ok(Call("RefrigeratedWarehouse", "RemoveDepot", new { DepId = depot }));
            Assert.Equal("Не найден указанный склад", Msg("RefrigeratedWarehouse", "RemoveDepot", new { DepId = depot }));
        }

        [Fact]
        public void DryDepotShelvesTradePointsAndSignal()
        {
            string name = Site.Unique("dw"), tpName = Site.Unique("tp");
            Refused(Call("DryWarehouses", "CreateNewDepot", new { DepotName = name, CellsInWidth = 2, CellsInHeight = 0 }));
            string depot = DryDepot(name), tp = TradePoint(tpName);
            string cell = Find((string)D(Call("content", "GetDepotSectionInfo", new { DepotID = depot }))["TableContent"], "data-pos=\"([^\"]+)\"");
            Refused(Call("content", "AddToCellData", new { DryWarehouseID = depot, CellID = cell, Name = "cups", EdIzm = "pc", Count = 0, Barcode = "" }));
            Ok(Call("content", "AddToCellData", new { DryWarehouseID = depot, CellID = cell, Name = "cups", EdIzm = "pc", Count = 12, Barcode = "" }));
            var row = D(Assert.Single((ArrayList)Call("content", "GetCellValues", new { CellID = cell })));
            Assert.Equal("cups", row["Name"]);
            Assert.Contains(">12</span>", (string)D(Call("content", "GetDepotSectionInfo", new { DepotID = depot }))["TableContent"]);
            Ok(Call("content", "RemoveCellValue", new { RowID = row["RowID"] }));
            Refused(Call("content", "RemoveCellValue", new { RowID = row["RowID"] }));
            Assert.Empty((ArrayList)Call("content", "GetCellValues", new { CellID = cell }));

            Ok(Call("content", "AddTradepoints", new { SID = depot, TradePointsData = new[] { new { TargetPointName = tpName, TPID = tp } } }));
            Assert.Equal(tp, Assert.Single((ArrayList)Call("content", "GetTradepointsinDW", new { SID = depot })));

            Refused(Call("content", "TestSignal", new { CellInfo = "0_1", SID = depot }));
            Device(depot, name, 1);
            Ok(Call("content", "TestSignal", new { CellInfo = "0_1", SID = depot }));

            Ok(Call("DryWarehouses", "Remove", new { ID = depot }));
            Assert.Equal("Не найден указанный склад", Msg("DryWarehouses", "Remove", new { ID = depot }));

            name = Marked("dw");
            Ok(Call("DryWarehouses", "CreateNewDepot", new { DepotName = name, CellsInWidth = 1, CellsInHeight = 1 }));
            string access = Html("CustomerMngDepAc"), page = Html("DryWarehouses");
            Assert.Matches("\">" + Enc(access, name) + " \\(Теплый склад\\)</option>", access);
            Ok(Call("DryWarehouses", "Remove", new { ID = Find(page, "<td>" + Enc(page, name) + "</td>.*?data-r=\"([^\"]+)\"") }));
        }

        [Fact]
        public void DryGoodsBarcodesWithTheirImages()
        {
            string code = Ean13(), code2 = Ean13(), name = Site.Unique("bc");
            Refused(Call("dwbarcodes", "AddNewBarcode", new { Barcode = "12ab", BarcodeValue = name, DefaultCount = 5, DefaulEdIzm = "pc" }));
            Ok(Call("dwbarcodes", "AddNewBarcode", new { Barcode = code, BarcodeValue = name, DefaultCount = 5, DefaulEdIzm = "pc" }));
            Refused(Call("dwbarcodes", "AddNewBarcode", new { Barcode = code, BarcodeValue = name, DefaultCount = 5, DefaulEdIzm = "pc" }));
            Assert.Equal(HttpStatusCode.OK, Status("/sklad/DWCodesImages/" + code + ".jpg"));
            string id = Find(Html("dwbarcodes"), name + "</td>.*?data-r=\"([^\"]+)\"");

            Refused(Call("dwbarcodes", "UpdateCode", new { Code = "123", RowID = id }));
            Ok(Call("dwbarcodes", "UpdateCode", new { Code = code2, RowID = id }));
            Assert.Equal(HttpStatusCode.NotFound, Status("/sklad/DWCodesImages/" + code + ".jpg"));
            var data = D(Call("content", "GetBarcodeData", new { Barcode = code2 }));
            Assert.Equal(name + " 5 pc", data["Value"] + " " + data["Count"] + " " + data["EdIzm"]);
            Ok(Call("dwbarcodes", "DeleteBarcode", new { RowID = id }));
            Assert.Equal(HttpStatusCode.NotFound, Status("/sklad/DWCodesImages/" + code2 + ".jpg"));

            name = Marked("bc");
            Ok(Call("dwbarcodes", "AddNewBarcode", new { Barcode = Ean13(), BarcodeValue = name, DefaultCount = 1, DefaulEdIzm = name }));
            string page = Html("dwbarcodes");
            Ok(Call("dwbarcodes", "DeleteBarcode", new { RowID = Find(page, "<td>" + Enc(page, name) + "</td><td>" + Enc(page, name) + "</td>.*?data-r=\"([^\"]+)\"") }));
        }

        [Fact]
        public void CellTypesCarsAndTradePoints()
        {
            string type = Site.Unique("ct"), car = Site.Unique("car"), tp = Site.Unique("tp");
            Refused(Call("cellsTypesEditor", "CreateNewCellType", new { CellType = "" }));
            Ok(Call("cellsTypesEditor", "CreateNewCellType", new { CellType = type }));
            string id = Find(Html("cellsTypesEditor"), type + "</td>.*?data-val=\"([^\"]+)\"");
            Ok(Call("cellsTypesEditor", "DeleteCellType", new { CellID = id }));
            Refused(Call("cellsTypesEditor", "DeleteCellType", new { CellID = id }));

            Ok(Call("cars", "AddNewCar", new { Marka = car, GosNumber = "A1" }));
            id = Find(Html("cars"), car + "</td>.*?data-r=\"([^\"]+)\"");
            Ok(Call("cars", "DeleteCar", new { RowID = id }));
            Refused(Call("cars", "DeleteCar", new { RowID = id }));

            Refused(Call("OutletsManagement", "Create", new { Name = "" }));
            id = TradePoint(tp);
            Assert.Contains(tp + "\",", sk.CallRaw("/sklad/OutletsManagement.aspx", "Show", null));
            Refused(Call("OutletsManagement", "Edit", new { ID = id, Name = "" }));
            Ok(Call("OutletsManagement", "Edit", new { ID = id, Name = tp + "x" }));
            Assert.Equal(tp + "x", Call("OutletsManagement", "Info", new { ID = id }));
            Ok(Call("OutletsManagement", "Remove", new { ID = id }));
            Refused(Call("OutletsManagement", "Remove", new { ID = id }));

            type = Marked("ct"); car = Marked("car"); tp = Marked("tp");
            Ok(Call("cellsTypesEditor", "CreateNewCellType", new { CellType = type }));
            string page = Html("cellsTypesEditor");
            Ok(Call("cellsTypesEditor", "DeleteCellType", new { CellID = Find(page, "<td>" + Enc(page, type) + "</td>.*?data-val=\"([^\"]+)\"") }));
            Ok(Call("cars", "AddNewCar", new { Marka = car, GosNumber = car }));
            page = Html("cars");
            Ok(Call("cars", "DeleteCar", new { RowID = Find(page, "<td>" + Enc(page, car) + "</td><td>" + Enc(page, car) + "</td>.*?data-r=\"([^\"]+)\"") }));
            Ok(Call("OutletsManagement", "Create", new { Name = tp }));
            page = Html("content");
            Assert.Matches("\" />" + Enc(page, tp) + "</label>", page);
            page = Html("RefrCellSections");
            Ok(Call("OutletsManagement", "Remove", new { ID = Find(page, "value=\"([^\"]+)\" />" + Enc(page, tp) + "</label>") }));
        }

        [Fact]
        public void CustomerManagersDepotAccess()
        {
            string rom = Site.NewUser("restorant_order_manager"), name = Site.Unique("dw");
            string depot = DryDepot(name);
            Assert.Contains(rom, Html("CustomerMngDepAc"));
            Assert.Equal("Отказано в доступе", Msg("CustomerMngDepAc", "CreateAcces", new { DepID = depot, SkladType = 0, UserName = user }));
            Assert.Equal("Не верный тип склада", Msg("CustomerMngDepAc", "CreateAcces", new { DepID = depot, SkladType = 2, UserName = rom }));
            Ok(Call("CustomerMngDepAc", "CreateAcces", new { DepID = depot, SkladType = 0, UserName = rom }));
            string row = Find(Html("CustomerMngDepAc"), "(<td>" + rom + "</td><td>" + name + ".*?</tr>)");
            Assert.Equal("Отключите доступ к складу у заказчиков", Msg("DryWarehouses", "Remove", new { ID = depot }));
            string id = Find(row, "data-r=\"([^\"]+)\"");
            Assert.Contains(id, sk.CallRaw("/sklad/CustomerMngDepAc.aspx", "Show", null));
            Ok(Call("CustomerMngDepAc", "DeleteAcces", new { RowID = id }));
            Refused(Call("CustomerMngDepAc", "DeleteAcces", new { RowID = id }));
            Ok(Call("DryWarehouses", "Remove", new { ID = depot }));
        }

        [Fact]
        public void ShopFlavorOrderAndLoadingACar()
        {
            string fl = Site.Unique("mf"), car = Site.Unique("car"), driver = Site.NewUser("jalsavel_driver");
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "f.png");
            foreach (var f in new Dictionary<string, string> { { "FlName", fl }, { "Prise", "10" }, { "SortIndex", "3" }, { "ShowInPage", "true" }, { "Size", "500" }, { "Barcode", "1" } })
                form.Add(new StringContent(f.Value), f.Key);
            Assert.True(sk.Send(new HttpRequestMessage(HttpMethod.Post, "/handlers/JALSAVELUploadImage.ashx") { Content = form }).IsSuccessStatusCode);
            string flavor = Find(Html("manageFlavors"), fl + "</td>.*?data-r=\"([^\"]+)\"");
            Refused(Call("manageFlavors", "UpdateOrderIndex", new { RowID = flavor, Index = -1 }));
            Ok(Call("manageFlavors", "UpdateOrderIndex", new { RowID = flavor, Index = 7 }));
            Assert.Contains("value=\"7\" data-r=\"" + flavor + "\"", Html("manageFlavors"));

            Ok(Call("cars", "AddNewCar", new { Marka = car, GosNumber = "G" + car }));
            string page = Html("mhdupload");
            string carId = Find(page, "<option value=\"([^\"]+)\">G" + car), driverId = Find(page, "<option value=\"([^\"]+)\">" + driver);
            var goods = new[] { new { FlavorID = flavor, Count = 5, Tara = (int?)null } };
            Refused(Call("mhdupload", "UploadCar", new { carID = carId, MData = new object[0], IDu = driverId }));
            Assert.Equal("Не найден указнный водитель", Msg("mhdupload", "UploadCar", new { carID = carId, MData = goods, IDu = Guid.NewGuid() }));
            Assert.Equal("Не найден указанный автомобиль", Msg("mhdupload", "UploadCar", new { carID = Guid.NewGuid(), MData = goods, IDu = driverId }));
            Ok(Call("mhdupload", "UploadCar", new { carID = carId, MData = goods, IDu = driverId }));
            Ok(Call("mhdupload", "UploadCar", new { carID = carId, MData = goods, IDu = driverId }));
        }
    }
}
