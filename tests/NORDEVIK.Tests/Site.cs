// Helpers: a signed-in browser session against the started program (http://127.0.0.1:8080/), its pages,
// their page methods (POST Page.aspx/Method, JSON) and the users it makes through its own AdminPanel pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NORDEVIK.Tests
{
    public class Site
    {
        public const string Root = "http://127.0.0.1:8080";
        public const string AdminName = "admin", AdminPassword = "admin";
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Root) };
        }

        public static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        // GET a page; returns the address it ended on (after redirects) and its HTML.
        public Tuple<string, string> Get(string url)
        {
            HttpResponseMessage r = client.GetAsync(url).Result;
            return Tuple.Create(r.RequestMessage.RequestUri.AbsolutePath, r.Content.ReadAsStringAsync().Result);
        }

        public string Html(string url) { return Get(url).Item2; }

        // Posts the page's form back as a browser does, with the given fields (e.g. the button that was clicked).
        public Tuple<string, string> PostBack(string url, IDictionary<string, string> fields)
        {
            string html = Html(url);
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (var f in fields) form[f.Key] = f.Value;
            HttpResponseMessage r = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            return Tuple.Create(r.RequestMessage.RequestUri.AbsolutePath, r.Content.ReadAsStringAsync().Result);
        }

        // Signs in through /login.aspx; returns the page it was sent to.
        public string Login(string user, string password)
        {
            return PostBack("/login.aspx", new Dictionary<string, string> { { "login__username", user }, { "login__password", password }, { "loginButton", "Login" } }).Item1;
        }

        public static Site As(string user, string password)
        {
            Site site = new Site();
            site.Login(user, password);
            return site;
        }

        public static Site Admin() { return As(AdminName, AdminPassword); }

        // Calls a page method; returns its answer ("d"), parsed from JSON. Throws on an HTTP error.
        public object Call(string page, string method, object args)
        {
            string raw = CallRaw(page, method, args);
            return Json.Deserialize<Dictionary<string, object>>(raw)["d"];
        }

        public string CallRaw(string page, string method, object args)
        {
            var content = new StringContent(Json.Serialize(args ?? new object()), Encoding.UTF8, "application/json");
            HttpResponseMessage r = client.PostAsync(page + "/" + method, content).Result;
            string body = r.Content.ReadAsStringAsync().Result;
            if (!r.IsSuccessStatusCode) throw new Exception(page + "/" + method + ": HTTP " + (int)r.StatusCode + " " + body);
            return body;
        }

        // Runs SQL on the program's database, for data that only comes from outside the program.
        public static void Sql(string sql)
        {
            var psql = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("psql", "postgresql://nordevik:nordevik@127.0.0.1/nordevik -v ON_ERROR_STOP=1 -c \"" + sql.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
            psql.WaitForExit();
            Assert.Equal(0, psql.ExitCode);
        }

        public HttpResponseMessage Send(HttpRequestMessage request) { return client.SendAsync(request).Result; }

        // An answer of the program's RespData shape: IsDone and Message.
        public static bool Done(object answer) { return (bool)((Dictionary<string, object>)answer)["IsDone"]; }
        public static string Message(object answer) { return (string)((Dictionary<string, object>)answer)["Message"]; }
        public static void Ok(object answer) { Assert.True(Done(answer), Message(answer)); }
        public static void Refused(object answer) { Assert.False(Done(answer)); }
        public static Dictionary<string, object> D(object o) { return (Dictionary<string, object>)o; }
        // A stored name with markup is shown as text: the page holds it HTML-encoded, not as markup (returned as a pattern).
        public static string Marked(string prefix) { return "<b>" + Unique(prefix) + "</b>"; }
        public static string Enc(string html, string name) { Assert.DoesNotContain(name, html); return Regex.Escape(WebUtility.HtmlEncode(name)); }
        public static string Find(string html, string pattern) { Match m = Regex.Match(html, pattern); Assert.True(m.Success, pattern); return m.Groups[1].Value; }

        // A user in the given role, made as the admin does it (RoleManager, Users); returns its name, password "pw".
        public static string NewUser(string role)
        {
            Site admin = Admin();
            if (!Regex.IsMatch(admin.Html("/AdminPanel/RoleManager.aspx"), "<td>" + role + "</td>"))
                Assert.True(Done(admin.Call("/AdminPanel/RoleManager.aspx", "CreateNewRole", new { RoleName = role, RoleDesc = role })));
            string roleId = RoleId(admin, role);
            string name = Unique("u");
            object answer = admin.Call("/AdminPanel/Users.aspx", "CreateNewUser", new { Password = "pw", ConfirmPassword = "pw", UserName = name, RoleID = roleId, DType = 0, FIO = name, Citi = "" });
            Assert.True(Done(answer), Message(answer));
            return name;
        }

        public static string RoleId(Site admin, string role)
        {
            return Regex.Match(admin.Html("/AdminPanel/Users.aspx"), "<option value=\"([^\"]+)\">" + role + "</option>").Groups[1].Value;
        }

        public static Site NewSession(string role)
        {
            return As(NewUser(role), "pw");
        }
    }
}
