/*
 * Runs the library's response and sign-in helpers inside an HttpContext built by hand: Request
 * sets the AppDomain hosting data and wraps a SimpleWorkerRequest whose response writes into a
 * StringWriter. The constructor makes such a context current for every test, and Written flushes
 * the response to read what it wrote. Request is also used by DataJobTests to drive ApiHandler.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using Example;
using VelraTra;
using Xunit;

namespace VelraTra.Tests
{
    /// <summary>
    /// JSON to the response, and the sign-in cookie, in a request made for the test.
    /// </summary>
    public class WebJobTests
    {
        private readonly StringWriter output = new StringWriter();

        public WebJobTests()
        {
            HttpContext.Current = Request("", output);
        }

        /// <summary>
        /// The hosting data and a request to api that ASP.NET's host would give: the host's part.
        /// </summary>
        internal static HttpContext Request(string query, TextWriter output)
        {
            AppDomain domain = AppDomain.CurrentDomain;
            // These domain values are set before the worker request is made, which takes the
            // application's paths from the domain.
            domain.SetData(".appPath", Directory.GetCurrentDirectory());
            domain.SetData(".appVPath", "/");
            domain.SetData(".hostingVirtualPath", "/");
            domain.SetData(".hostingInstallDir", RuntimeEnvironment.GetRuntimeDirectory());
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            // The page is api, the handler's path, and query holds its parameters, such as
            // do=login.
            return new HttpContext(new SimpleWorkerRequest("api", query, output));
        }

        private string Written()
        {
            // The response buffers its output, so nothing reaches the writer until Flush.
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }

        [Fact]
        public void RenderWriteWritesJsonAndDeserializeUrlDecodes()
        {
            BusinessLayer<ShopContext> shop = new BusinessLayer<ShopContext>();

            HttpResponse response = HttpContext.Current.Response;

            Category tea = shop.Deserialize<Category>("%7B%22Id%22%3A1%2C%22Name%22%3A%22Tea%22%7D");
            shop.RenderWrite(tea);
            Assert.Equal("application/json", response.ContentType);
            response.ContentType = "text/plain";
            // RenderWrite sets the JSON content type again even after it was changed to
            // text/plain.
            new UILayer<ShopContext>().RenderWrite(shop.GetValue(tea, "Name"));
            Assert.Equal("application/json", response.ContentType);
            shop.Dispose();

            // Both writes end up back to back: the row with all four columns, nulls included, then
            // the Name as a JSON string.
            Assert.Equal("{\"Id\":1,\"Name\":\"Tea\",\"ParentId\":null,\"Locked\":null}\"Tea\"", Written());
        }

        [Fact]
        public void SetAuthCookieThenGetTicketGivesTheUserAndTheRole()
        {
            // The int 3 comes back as the ticket's UserData text "3".
            Extension.SetAuthCookie("ann", (int?)3, false);

            // on the next request the forms module sets the user from the cookie
            HttpCookie cookie = HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName];
            FormsIdentity identity = new FormsIdentity(FormsAuthentication.Decrypt(cookie.Value));
            HttpContext.Current.User = new GenericPrincipal(identity, new string[0]);

            FormsAuthenticationTicket ticket = Extension.GetTicket();
            Assert.Equal("ann", ticket.Name);
            Assert.Equal("3", ticket.UserData);

            // the example's login signs in only with the account's password
            HttpContext wrong = Request("do=login&user=ann&password=black-tea", output);
            new ApiHandler().ProcessRequest(wrong);
            // A wrong password answers 403 and sets no forms cookie.
            Assert.Equal(403, wrong.Response.StatusCode);
            Assert.DoesNotContain(FormsAuthentication.FormsCookieName, wrong.Response.Cookies.AllKeys);
            HttpContext.Current = Request("do=login&user=ann&password=green-tea", output);
            new ApiHandler().ProcessRequest(HttpContext.Current);
            // Only with green-tea, which the test expects to match ann's forms credentials, is the
            // cookie set.
            Assert.Contains(FormsAuthentication.FormsCookieName, HttpContext.Current.Response.Cookies.AllKeys);
        }

        [Fact]
        public void GetTicketWithNoUserIsNullAndLogoutExpiresTheCookie()
        {
            // A fresh request has no User, so there is no ticket.
            Assert.Null(Extension.GetTicket());

            Extension.Logout();

            Assert.Contains(FormsAuthentication.FormsCookieName, HttpContext.Current.Response.Cookies.AllKeys);
            // Logout adds the forms cookie with an expiry in the past, which tells the browser to
            // drop it.
            Assert.True(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Expires < DateTime.Now);
        }
    }
}
