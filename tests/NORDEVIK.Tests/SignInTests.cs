// Issue "Start and sign in": login.aspx, default.aspx, the AdminPanel's roles and users.
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace NORDEVIK.Tests
{
    public class SignInTests
    {
        [Fact]
        public void LoginSendsEachRoleToItsFolder()
        {
            Assert.Equal("/AdminPanel/default.aspx", new Site().Login(Site.AdminName, Site.AdminPassword));
            Assert.Equal("/sklad/default.aspx", new Site().Login(Site.NewUser("sklad"), "pw"));
            Assert.StartsWith("/TradePointsPages/", new Site().Login(Site.NewUser("SalesManager"), "pw"));
            Assert.Equal("/rom/default.aspx", new Site().Login(Site.NewUser("restorant_order_manager"), "pw"));
            Assert.Equal("/Stat/default.aspx", new Site().Login(Site.NewUser("manager"), "pw"));
        }

        [Fact]
        public void WrongPasswordSignsNobodyInAndSignOutEnds()
        {
            Site site = new Site();
            Assert.Equal("/login.aspx", site.Login(Site.AdminName, "wrong"));
            Assert.Contains("/login.aspx", site.Get("/AdminPanel/RoleManager.aspx").Item1);
            Site admin = Site.Admin();
            Assert.Equal("/AdminPanel/RoleManager.aspx", admin.Get("/AdminPanel/RoleManager.aspx").Item1);
            admin.Get("/login.aspx?lg=1");
            Assert.Contains("/login.aspx", admin.Get("/AdminPanel/RoleManager.aspx").Item1);
        }

        [Fact]
        public void DefaultSendsToLogin()
        {
            Assert.Equal("/login.aspx", new Site().Get("/default.aspx").Item1);
        }

        [Fact]
        public void AdminPanelIsForServiceAdminOnly()
        {
            Site sklad = Site.NewSession("sklad");
            Assert.Equal("/sklad/default.aspx", sklad.Get("/AdminPanel/Users.aspx").Item1);
        }

        [Fact]
        public void SkladPagesAndTheirMethodsAreForSkladOnly()
        {
            string name = Site.Unique("dw");
            string[] calls = { "deliveryB.aspx/CloseRequest", "deliveryB.aspx/PCloseRequest", "raznoe.aspx/Remove", "extradition.aspx/CloseRequest",
                "default.aspx/GetRequestsbyDepotID", "closed.aspx/Filter", "DryWarehouses.aspx/Remove", "RefrigeratedWarehouse.aspx/CreateNewDepot",
                "RefrigeratedWarehouse.aspx/RemoveDepot", "Flavor.aspx/CreateNewFlovor", "Flavor.aspx/DeleteFlovor", "content.aspx/AddToCellData",
                "RefrCellSections.aspx/SaveCellsInfo", "CustomerMngDepAc.aspx/CreateAcces", "CustomerMngDepAc.aspx/DeleteAcces", "CustomersRequests.aspx/CloseRequest",
                "DryWarehouses.aspx/CreateNewDepot?{\"DepotName\":\"" + name + "\",\"CellsInWidth\":1,\"CellsInHeight\":1}" };
            foreach (Site other in new[] { new Site(), Site.NewSession("SalesManager") })
            {
                foreach (string call in calls)
                {
                    string[] parts = call.Split(new[] { '?' }, 2);
                    var post = new HttpRequestMessage(HttpMethod.Post, "/sklad/" + parts[0]) { Content = new StringContent(parts.Length > 1 ? parts[1] : "{}", Encoding.UTF8, "application/json") };
                    Assert.DoesNotContain("/sklad/", other.Send(post).RequestMessage.RequestUri.AbsolutePath);
                }
                Assert.DoesNotContain("/sklad/", other.Get("/sklad/CustomerMngDepAc.aspx").Item1);
            }
            Assert.DoesNotContain(name, Site.NewSession("sklad").Html("/sklad/DryWarehouses.aspx"));
        }

        [Fact]
        public void RolesAreCreatedListedAndDeleted()
        {
            Site admin = Site.Admin();
            string role = Site.Unique("r");
            Assert.False(Site.Done(admin.Call("/AdminPanel/RoleManager.aspx", "CreateNewRole", new { RoleName = "", RoleDesc = "x" })));
            Assert.True(Site.Done(admin.Call("/AdminPanel/RoleManager.aspx", "CreateNewRole", new { RoleName = role, RoleDesc = "desc" })));
            string list = admin.Html("/AdminPanel/RoleManager.aspx");
            string id = Regex.Match(list, "<td>" + role + "</td><td>desc</td>.*?data-val=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", id);
            Assert.True(Site.Done(admin.Call("/AdminPanel/RoleManager.aspx", "DeleteRole", new { RoleID = id })));
            Assert.DoesNotContain(role, admin.Html("/AdminPanel/RoleManager.aspx"));
        }

        [Fact]
        public void UsersAreCreatedWithTheirChecksAndDeleted()
        {
            Site admin = Site.Admin();
            string roleId = Site.RoleId(admin, "ServiceAdmin");
            string name = Site.Unique("u");
            object mismatch = admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "a", ConfirmPassword = "b", UserName = name, RoleID = roleId, DType = 0, FIO = "", Citi = "" });
            Assert.False(Site.Done(mismatch));
            object unknownRole = admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "a", ConfirmPassword = "a", UserName = name, RoleID = System.Guid.NewGuid(), DType = 0, FIO = "", Citi = "" });
            Assert.False(Site.Done(unknownRole));
            Assert.True(Site.Done(admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "a", ConfirmPassword = "a", UserName = name, RoleID = roleId, DType = 0, FIO = "Иванов", Citi = "" })));
            Assert.False(Site.Done(admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "a", ConfirmPassword = "a", UserName = name.ToUpper(), RoleID = roleId, DType = 0, FIO = "", Citi = "" })));
            Assert.Contains(name, admin.Html("/AdminPanel/Users.aspx"));
            Assert.Equal("/AdminPanel/default.aspx", new Site().Login(name, "a"));
            Assert.True(Site.Done(admin.Call("/AdminPanel/Users.aspx", "DeleteUser", new { UserName = name })));
            Assert.Equal("/login.aspx", new Site().Login(name, "a"));
        }
    }
}
