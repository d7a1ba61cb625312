using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using VelraTra;

namespace Example
{
    /// <summary>
    /// The example's one handler, at the path api: answers by the request parameter "do".
    /// </summary>
    public class ApiHandler : IHttpHandler
    {
        /// <summary>
        /// A new handler a request, since it holds no state.
        /// </summary>
        public bool IsReusable { get { return false; } }

        /// <summary>
        /// A parameter of the request as a number, or null when it is not given.
        /// </summary>
        private static int? Number(string value)
        {
            // Only null or empty gives null; text like "abc" makes int.Parse throw, and so does a
            // number beyond the int range.
            return string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value);
        }

        /// <summary>
        /// Runs the action named by "do" through one BusinessLayer, disposed at the end.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            string data = request["data"];
            int? id = Number(request["id"]);
            // Created before the try, so the finally below disposes it whichever action runs or
            // throws.
            BusinessLayer<ShopContext> shop = new BusinessLayer<ShopContext>();
            try
            {
                // A missing or unknown "do" matches no case and the response is left empty.
                switch (request["do"])
                {
                    case "list":
                        int? parent = Number(request["parent"]);
                        // Paging needs both page and size; without parent every category is
                        // listed, sorted by Name.
                        shop.RenderWrite(shop.List<Category>(Number(request["page"]), Number(request["size"]),
                            parent != null ? PredicateBuilder.And<Category>("ParentId", parent) : null, c => c.Name, null));
                        break;
                    case "get":
                        UILayer<ShopContext> ui = new UILayer<ShopContext>();
                        ui.RenderWrite(ui.Get<Category>(c => c.Id == id));
                        ui.Dispose();
                        break;
                    case "save":
                        // the library takes the JSON url-encoded, as a page's script sends it: encode what the request decoded
                        shop.RenderWrite(shop.InsertOrUpdate<Category>(HttpUtility.UrlEncode(data)));
                        break;
                    case "rename":
                        // Answers null when no category has the id.
                        shop.RenderWrite(shop.Update<Category>(id, "Name", request["name"]));
                        break;
                    case "delete":
                        // data is a raw JSON array of ids such as [3,7]; nothing is written back.
                        shop.Delete<Category>(data);
                        break;
                    case "lock":
                        shop.LockUnLock<Category>(data, "Locked");
                        break;
                    case "tags":
                        // replace the category's tags, then answer them in order
                        List<object> tags = shop.Deserialize<List<int>>(data).Cast<object>().ToList();
                        shop.InsertAllInOne<CategoryTag>(tags, "TagId", "CategoryId", id);
                        shop.RenderWrite(shop.List<CategoryTag>(null, null, t => t.CategoryId == id, t => t.TagId, t => t.TagId));
                        break;
                    case "move":
                        // Deserialize url-decodes its input, so the JSON is encoded first, as in
                        // "save".
                        shop.RenderWrite(shop.InsertOrUpdateRecursive(shop.Deserialize<Category>(HttpUtility.UrlEncode(data)), "ParentId"));
                        break;
                    case "prune":
                        shop.DeleteRecursive<Category>(data, "ParentId");
                        break;
                    case "path":
                        // This writes HTML rather than JSON: one link per category, from the root
                        // down to id, joined by " / ".
                        context.Response.Write(shop.TreeReverse<Category>(id, "ParentId", "Name", "api?do=get&id=", " / "));
                        break;
                    case "array":
                        List<object> ids = shop.Deserialize<List<int>>(data).Cast<object>().ToList();
                        shop.RenderWrite(shop.RenderArray<Category>("Id", "Name", "ParentId", ids));
                        break;
                    case "login":
                        // only an account of web.config's forms credentials, with its password
                        if (FormsAuthentication.Authenticate(request["user"], request["password"]))
                            Extension.SetAuthCookie(request["user"], string.Empty, request["remember"] == "true");
                        else
                            context.Response.StatusCode = 403;
                        break;
                    case "whoami":
                        FormsAuthenticationTicket ticket = Extension.GetTicket();
                        // Answers JSON null when GetTicket returns null.
                        shop.RenderWrite(ticket == null ? null : new { ticket.Name, ticket.UserData });
                        break;
                    case "logout":
                        Extension.Logout();
                        break;
                    case "encrypt":
                        context.Response.Write(Extension.Encrypt(request["text"], true));
                        break;
                    case "decrypt":
                        context.Response.Write(Extension.Decrypt(request["text"], true));
                        break;
                }
            }
            finally
            {
                shop.Dispose();
            }
        }
    }
}
