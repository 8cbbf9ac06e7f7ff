// Issue "The shop admin (jalsavel)": the image upload handler, the /jalsavel pages (role jalsavel_manager),
// the accounting page /jalsavelBuh and the drivers' page /jalsavelDrivers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace NORDEVIK.Tests
{
    public class JalsavelTests
    {
        /// <summary>
        /// Every test in the class shares one jalsavel_manager session. With PublicationOnly,
        /// racing first reads may each build a session, but only the first one finished is kept. A
        /// failed build is not cached, so the next read tries again.
        /// </summary>
        static readonly Lazy<Site> Manager = new Lazy<Site>(() => Site.NewSession("jalsavel_manager"), LazyThreadSafetyMode.PublicationOnly);
        static Site M { get { return Manager.Value; } }
        /// <summary>
        /// Every upload sends these same bytes. The refusals below differ only in the file name's
        /// extension or the Prise field, so those are what the handler judges.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        /// <summary>
        /// Posts the handler's multipart form: the bytes under "file" with the given file name,
        /// plus six text fields. Barcode is always "B" followed by the flavour name, which the
        /// upload test finds again in the row.
        /// </summary>
        static HttpResponseMessage Upload(string file, string name, string prise, bool show = true, string size = "0.5")
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(Png), "file", file);
            foreach (var f in new Dictionary<string, string> { { "FlName", name }, { "Prise", prise }, { "SortIndex", "5" }, { "ShowInPage", show ? "true" : "false" }, { "Barcode", "B" + name }, { "Size", size } })
                form.Add(new StringContent(f.Value), f.Key);
            return M.Send(new HttpRequestMessage(HttpMethod.Post, "/handlers/JALSAVELUploadImage.ashx") { Content = form });
        }

        // A flavour made through the upload handler; its ID.
        static string NewFlavor(string name, bool show = true, string size = "0.5")
        {
            Assert.Equal(HttpStatusCode.OK, Upload("a.png", name, "12.5", show, size).StatusCode);
            // The ID is the data-r of the first class="nmb" element after the name's cell. The
            // lazy .*? keeps the match inside the flavour's own row as long as the name appears
            // only once on the page.
            return Regex.Match(M.Html("/jalsavel/manageFlavors.aspx"), "<td>" + name + "</td>.*?data-r=\"([^\"]+)\" class=\"nmb\"").Groups[1].Value;
        }

        static object Call(string page, string method, object args) { return M.Call("/jalsavel/" + page, method, args); }

        static HttpStatusCode Status(string url) { return M.Send(new HttpRequestMessage(HttpMethod.Get, url)).StatusCode; }

        [Fact]
        public void UploadAddsFlavourWithItsImageAndRefusesWrongFileOrPrice()
        {
            string name = Site.Unique("fl");
            string id = NewFlavor(name);
            // The row is cut out first, so the price, barcode and image checks can't match another
            // flavour's cells.
            string row = Regex.Match(M.Html("/jalsavel/manageFlavors.aspx"), "<tr><td>" + name + "</td>.*?</tr>").Value;
            Assert.Contains("<td>12.5</td><td>B" + name + "</td>", row);
            string img = Regex.Match(row, "src=\"(/img/[^\"]+\\.png)\"").Groups[1].Value;
            Assert.Equal(HttpStatusCode.OK, Status(img));

            HttpResponseMessage bad = Upload("a.txt", Site.Unique("fl"), "1");
            Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
            Assert.Contains("не поддерживаетса", bad.Content.ReadAsStringAsync().Result);
            // A price that is not a number is refused, and the message names the field in
            // brackets.
            bad = Upload("a.png", Site.Unique("fl"), "abc");
            Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
            Assert.Contains("[Prise]", bad.Content.ReadAsStringAsync().Result);
            string svg = Site.Unique("fl");
            bad = Upload("a.svg", svg, "1");
            Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
            Assert.Contains("не поддерживаетса", bad.Content.ReadAsStringAsync().Result);
            // A refused upload leaves no row behind.
            Assert.DoesNotContain(svg, M.Html("/jalsavel/manageFlavors.aspx"));
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id });
        }

        [Fact]
        public void ManageFlavorsReordersAndDeletesWithImageAndComposition()
        {
            string name = Site.Unique("fl");
            string id = NewFlavor(name);
            Assert.True(Site.Done(Call("manageFlavors.aspx", "UpdateOrderIndex", new { RowID = id, Index = 42 })));
            // A negative index is refused and leaves 42 in place, as the page check below shows.
            Assert.False(Site.Done(Call("manageFlavors.aspx", "UpdateOrderIndex", new { RowID = id, Index = -1 })));
            string row = Regex.Match(M.Html("/jalsavel/manageFlavors.aspx"), "<tr><td>" + name + "</td>.*?</tr>").Value;
            Assert.Contains("value=\"42\" data-r=\"" + id + "\"", row);
            // The image path is taken while the row still exists, since the delete removes the
            // row.
            string img = Regex.Match(row, "src=\"(/img/[^\"]+)\"").Groups[1].Value;

            // With a composition attached, the delete must go through for a flavour that has
            // dependent rows. Afterwards GetFlavorInfo answers null.
            Assert.True(Site.Done(Call("content-editor.aspx", "CreateFlavorComposition", new { RefFlavor = id, Value = "milk" })));
            Assert.True(Site.Done(Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id })));
            Assert.Null(Call("content-editor.aspx", "GetFlavorInfo", new { ID = id }));
            Assert.DoesNotContain(name, M.Html("/jalsavel/manageFlavors.aspx"));
            // The image file goes with the row.
            Assert.Equal(HttpStatusCode.NotFound, Status(img));
            // A second delete of the same ID is answered with the "row not found" message.
            Assert.Equal("Не найдена указанная строка", Site.Message(Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id })));
        }

        [Fact]
        public void ContentEditorShowsEditsAndComposesFlavours()
        {
            string id = NewFlavor(Site.Unique("fl"));
            Assert.Equal("1", Site.Message(Call("content-editor.aspx", "ChageShowInMainPage", new { RowID = id, Value = false })));
            // The double space is where the checked attribute would stand, so hiding the flavour
            // leaves it out.
            Assert.Contains("<input type=\"checkbox\"  data-r=\"" + id + "\"", M.Html("/jalsavel/content-editor.aspx"));

            string name = Site.Unique("fl");
            var info = new { ID = id, BarCode = "bc" + name, Desc = "d", Name = name, Size = 1.5, Prise = 30.0, OldPrise = 35.0 };
            Assert.True(Site.Done(Call("content-editor.aspx", "UpdateFlavorInfo", new { Info = info })));
            // An empty BarCode, with Desc, Size and OldPrise missing, is refused.
            Assert.False(Site.Done(Call("content-editor.aspx", "UpdateFlavorInfo", new { Info = new { ID = id, BarCode = "", Name = "x", Prise = 1.0 } })));
            string comp = Site.Message(Call("content-editor.aspx", "CreateFlavorComposition", new { RefFlavor = id, Value = "milk, sugar" }));
            // A composition for a flavour ID that doesn't exist is refused.
            Assert.False(Site.Done(Call("content-editor.aspx", "CreateFlavorComposition", new { RefFlavor = Guid.NewGuid(), Value = "x" })));

            var got = (IDictionary<string, object>)Call("content-editor.aspx", "GetFlavorInfo", new { ID = id });
            Assert.Equal(name, got["Name"]);
            Assert.Equal("bc" + name, got["BarCode"]);
            Assert.Equal("milk, sugar", got["ComposData"]);
            // The create answer's message is the composition's ID, used here to delete it.
            Assert.Equal("1", Site.Message(Call("content-editor.aspx", "DeleteFlavorCompostion", new { ID = comp })));
            Assert.Null(((IDictionary<string, object>)Call("content-editor.aspx", "GetFlavorInfo", new { ID = id }))["ComposData"]);

            string u = Site.Unique("x");
            // Tags in Name and BarCode must reach every list of flavours as encoded text, on the
            // manager's pages and the sklad pages alike.
            Assert.True(Site.Done(Call("content-editor.aspx", "UpdateFlavorInfo", new { Info = new { ID = id, BarCode = "<b>bc" + u + "</b>", Desc = "d", Name = "<b>" + u + "</b>", Size = 1.5, Prise = 30.0, OldPrise = 35.0 } })));
            string html = M.Html("/jalsavel/content-editor.aspx");
            Assert.Contains("<tr><td>&lt;b&gt;" + u + "&lt;/b&gt;</td><td>&lt;b&gt;bc" + u + "&lt;/b&gt;</td>", html);
            Assert.DoesNotContain("<b>" + u, html);
            Assert.DoesNotContain("<b>bc" + u, html);
            Site sklad = Site.NewSession("sklad");
            foreach (string page in new[] { "/jalsavel/manageFlavors.aspx", "/jalsavel/SomeProducts.aspx", "/sklad/manageFlavors.aspx", "/sklad/mhdupload.aspx" })
            {
                // The /sklad/ pages are read with a sklad session, the rest with the manager's.
                html = (page.StartsWith("/sklad/") ? sklad : M).Html(page);
                Assert.Contains("<td>&lt;b&gt;" + u + "&lt;/b&gt;</td>", html);
                Assert.DoesNotContain("<b>" + u, html);
                Assert.DoesNotContain("<b>bc" + u, html);
            }
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id });
        }

        [Fact]
        public void SomeProductsLinksAndUnlinksRelatedProducts()
        {
            // other is made hidden from the page, and linking must still work for it.
            string main = NewFlavor(Site.Unique("fl")), other = NewFlavor(Site.Unique("fl"), false);
            Assert.True(Site.Done(Call("SomeProducts.aspx", "UpdateSomeProductData", new { FromProduct = main, Product = other, Operation = true })));
            Assert.Equal(new object[] { other }, ((IEnumerable)Call("SomeProducts.aspx", "GetCheckedProducts", new { ID = main })));
            Assert.True(Site.Done(Call("SomeProducts.aspx", "UpdateSomeProductData", new { FromProduct = main, Product = other, Operation = false })));
            Assert.Empty((IEnumerable)Call("SomeProducts.aspx", "GetCheckedProducts", new { ID = main }));
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = main });
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = other });
        }

        [Fact]
        public void BonusesAreAddedCheckedAndDeleted()
        {
            string gift = Site.Unique("fl"), id = NewFlavor(gift), text = Site.Unique("b");
            object a = Call("bonus.aspx", "AddNewBonus", new { GiftID = id, BonusAction = Guid.Empty, BonusType = 1, EndDate = "2099-01-01", Count = 3, BonusText = text });
            Assert.True(Site.Done(a));
            // The date cell is matched loosely, by its year only, so its display format may vary.
            Assert.Matches("<td>" + gift + "</td><td>[^<]*2099[^<]*</td><td>Бонус действует на все вкусы</td><td>Бонус действует на указанное количество заказа</td><td>3</td><td>" + text + "</td>", M.Html("/jalsavel/bonus.aspx"));
            // An end date already past is refused.
            Assert.False(Site.Done(Call("bonus.aspx", "AddNewBonus", new { GiftID = id, BonusAction = Guid.Empty, BonusType = 0, EndDate = "2001-01-01", Count = 1, BonusText = "x" })));
            // An unknown gift and a missing end date are both refused.
            Assert.False(Site.Done(Call("bonus.aspx", "AddNewBonus", new { GiftID = Guid.NewGuid(), BonusAction = Guid.Empty, BonusType = 0, EndDate = (string)null, Count = 1, BonusText = "x" })));
            // The AddNewBonus message is the new bonus's row ID.
            Assert.True(Site.Done(Call("bonus.aspx", "DeleteBonus", new { RowID = Site.Message(a) })));
            Assert.DoesNotContain(text, M.Html("/jalsavel/bonus.aspx"));
            Assert.False(Site.Done(Call("bonus.aspx", "DeleteBonus", new { RowID = Site.Message(a) })));

            string u = Site.Unique("x");
            a = Call("bonus.aspx", "AddNewBonus", new { GiftID = id, BonusAction = Guid.Empty, BonusType = 1, EndDate = "2099-01-01", Count = 3, BonusText = "<b>" + u + "</b>" });
            Assert.True(Site.Done(a));
            string html = M.Html("/jalsavel/bonus.aspx");
            Assert.Contains("<td>&lt;b&gt;" + u + "&lt;/b&gt;</td>", html);
            Assert.DoesNotContain("<b>" + u, html);
            Assert.True(Site.Done(Call("bonus.aspx", "DeleteBonus", new { RowID = Site.Message(a) })));
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id });
        }

        [Fact]
        public void FirstRequestBonusIsSet()
        {
            string id = NewFlavor(Site.Unique("fl"));
            Assert.True(Site.Done(Call("firstRequestBonus.aspx", "CreateBonus", new { RefFlavor = id, IsEnabled = true, Count = 4 })));
            // Newlines are taken out because "." in the pattern doesn't match them, so the pattern
            // can span the page whatever its line breaks.
            Assert.Matches("<input id=\"Ch\" checked.*<option selected=\"selected\" value=\"" + id + "\">.*BonusCount\" type=\"text\" value=\"4\"",
                M.Html("/jalsavel/firstRequestBonus.aspx").Replace("\n", ""));
            Call("manageFlavors.aspx", "DeleteFlavor", new { RowID = id });
        }

        [Theory]
        [InlineData("cars.aspx", "AddNewCar", "Marka", "DeleteCar")]
        [InlineData("drivers.aspx", "AddNewDriver", "DriverFIO", "DeleteDriver")]
        public void CarsAndDriversAreAddedAndDeleted(string page, string add, string field, string delete)
        {
            string name = Site.Unique("n");
            // A dictionary is used because the name field is Marka on one page and DriverFIO on
            // the other.
            Assert.True(Site.Done(Call(page, add, new Dictionary<string, object> { { field, name }, { "GosNumber", "G1" } })));
            // The data-r after the name's cell is the row ID the delete takes.
            string id = Regex.Match(M.Html("/jalsavel/" + page), "<td>" + name + "</td>.*?data-r=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", id);
            Assert.True(Site.Done(Call(page, delete, new { RowID = id })));
            Assert.DoesNotContain(name, M.Html("/jalsavel/" + page));
            Assert.False(Site.Done(Call(page, delete, new { RowID = id })));

            string u = Site.Unique("x");
            Assert.True(Site.Done(Call(page, add, new Dictionary<string, object> { { field, "<b>" + u + "</b>" }, { "GosNumber", "<b>" + u + "</b>" } })));
            string html = M.Html("/jalsavel/" + page);
            Assert.DoesNotContain("<b>" + u, html);
            id = Regex.Match(html, "<td>&lt;b&gt;" + u + "&lt;/b&gt;</td>.*?data-r=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", id);
            Assert.True(Site.Done(Call(page, delete, new { RowID = id })));
        }

        [Fact]
        public void RequestParametersAreAddedAndRemoved()
        {
            string p = Site.Unique("p");
            object a = Call("dp.aspx", "AddParameter", new { Parameter = p });
            Assert.Contains("<td>" + p + "</td><td><a data-r=\"" + Site.Message(a) + "\"", M.Html("/jalsavel/dp.aspx"));
            Assert.False(Site.Done(Call("dp.aspx", "AddParameter", new { Parameter = "" })));
            Assert.True(Site.Done(Call("dp.aspx", "RemoveParameter", new { ID = Site.Message(a) })));
            Assert.DoesNotContain(p, M.Html("/jalsavel/dp.aspx"));
            Assert.False(Site.Done(Call("dp.aspx", "RemoveParameter", new { ID = Site.Message(a) })));

            string u = Site.Unique("x");
            a = Call("dp.aspx", "AddParameter", new { Parameter = "<b>" + u + "</b>" });
            string html = M.Html("/jalsavel/dp.aspx");
            Assert.Contains("<td>&lt;b&gt;" + u + "&lt;/b&gt;</td><td><a data-r=\"" + Site.Message(a) + "\"", html);
            Assert.DoesNotContain("<b>" + u, html);
            Assert.True(Site.Done(Call("dp.aspx", "RemoveParameter", new { ID = Site.Message(a) })));
        }

        [Fact]
        public void MinimumForDeliveryAndWorkingHoursAreSet()
        {
            Assert.True(Site.Done(Call("MinForDeliv.aspx", "UpdateValue", new { Value = 250 })));
            Assert.Contains("MinSumm\" type=\"text\" value=\"250\"", M.Html("/jalsavel/MinForDeliv.aspx"));
            Assert.False(Site.Done(Call("MinForDeliv.aspx", "UpdateValue", new { Value = -1 })));

            var days = new List<object>();
            // Seven days, 1 to 7, all from 08:30 to 17:15; only day 7 is off.
            for (int d = 1; d <= 7; d++) days.Add(new { DayNumber = d, IsWork = d != 7, StartTimeString = "08:30", EndTimeString = "17:15" });
            Assert.True(Site.Done(Call("WorkingHours.aspx", "UpdateWorkingTime", new { Data = days })));
            string html = M.Html("/jalsavel/WorkingHours.aspx");
            Assert.Contains("id=\"st1\" data-f=\"start\"  class=\"time \" type=\"text\" value=\"08:30\"", html);
            // The double space after type="checkbox" is where checked would be, so day 7 is saved
            // as off.
            Assert.Contains("id=\"ch7\" type=\"checkbox\"  name", html);
            // Fewer than seven days are refused.
            Assert.False(Site.Done(Call("WorkingHours.aspx", "UpdateWorkingTime", new { Data = days.GetRange(0, 3) })));
            days[0] = new { DayNumber = 1, IsWork = true, StartTimeString = "19:00", EndTimeString = "17:15" };
            // A start after the end (19:00 against 17:15) is refused.
            Assert.False(Site.Done(Call("WorkingHours.aspx", "UpdateWorkingTime", new { Data = days })));
        }

        [Fact]
        public void ShopPagesAreForTheManagerOnly()
        {
            Assert.Equal(HttpStatusCode.OK, Status("/jalsavel/default.aspx"));
            Assert.Equal(HttpStatusCode.OK, Status("/jalsavel/SliderEditor.aspx"));
            // A fresh session without a login is sent to the login page.
            Assert.Contains("/login.aspx", new Site().Get("/jalsavel/cars.aspx").Item1);
            Assert.DoesNotContain("/jalsavel/", Site.NewSession("sklad").Get("/jalsavel/default.aspx").Item1);
            var post = new HttpRequestMessage(HttpMethod.Post, "/jalsavel/cars.aspx/AddNewCar") { Content = new StringContent("{\"Marka\":\"m\",\"GosNumber\":\"g\"}", System.Text.Encoding.UTF8, "application/json") };
            // After redirects, the response's RequestMessage is the last request sent, so its path
            // shows where the POST ended up.
            Assert.Contains("/login.aspx", new Site().Send(post).RequestMessage.RequestUri.AbsolutePath);
        }

        // Nothing in the program writes JALSAVEL_Stat: its sales rows are put there directly. A size no row has shows no totals.
        [Fact]
        public void AccountingTableAndDriversPageRender()
        {
            // k is 1 to 3999, so size is k/64 and unsold is (k+4000)/64, and the two never match.
            // For k = 96 they are "1.5" and "64". Dividing by 64 gives fractions that are exact in
            // double, so the invariant string is short, and the same text goes into the SQL and is
            // looked for in the page.
            int k = new Random().Next(1, 4000);
            string size = (k / 64.0).ToString(CultureInfo.InvariantCulture), unsold = ((k + 4000) / 64.0).ToString(CultureInfo.InvariantCulture);
            string sold = NewFlavor(Site.Unique("fl"), true, size), street = Site.Unique("st");
            NewFlavor(Site.Unique("fl"), true, unsold);
            // Positional VALUES, so the statement depends on the table's column order. It ties one
            // sales row to the sold flavour, a unique street and the size.
            Site.Sql("INSERT INTO dbo.\"JALSAVEL_Stat\" VALUES (gen_random_uuid(), '" + sold + "', 'x', '" + street + "', 2, 3, now(), now(), 7, gen_random_uuid(), 'd', " + size + ", 0, NULL)");
            Assert.Equal(HttpStatusCode.OK, Status("/jalsavelBuh/default.aspx"));
            string html = M.Html("/jalsavelBuh/default.aspx");
            // The header row's second colspan changes with the data, so only its digits are
            // matched.
            Assert.Matches("<table>\\s*<tr><td colspan=\"4\"></td><td colspan=\"\\d+\"></td></tr>", html);
            Assert.Contains("<tr><td><b>" + size + "</b></td><td><b>4</b></td><td><b>7</b></td><td><b>3</b></td>", html);
            // The flavour with no sales row shows no totals.
            Assert.DoesNotContain("<b>" + unsold + "</b>", html);
            Assert.Equal(HttpStatusCode.OK, Status("/jalsavelDrivers/acd.aspx"));
        }
    }
}
