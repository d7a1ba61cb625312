/*
 * Adds web-facing helpers over a LINQ to SQL DataContext: writing JSON to the current HTTP
 * response, reading properties by reflection, and single-row lookups. It holds its own context,
 * created with the instance and released by Dispose.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;


namespace VelraTra
{
    public class UILayer<TContext> : DataLayer<TContext> where TContext : DataContext, new()
    {
        private TContext context = new TContext();
        
        public void RenderWrite(object obj)
        {
            // HttpContext.Current is null outside a request, so this must run while a request is
            // being handled.
            HttpContext httpContext = HttpContext.Current;
            JavaScriptSerializer json = new JavaScriptSerializer();
            string jsonStr = json.Serialize(obj);
            httpContext.Response.ContentType = "application/json";
            httpContext.Response.Write(jsonStr);
        }

        public object GetValue(object obj, string attributeName)
        {
            object result = null;
            Type type = obj.GetType();
            PropertyInfo pi = type.GetProperty(attributeName);
            // If the property does not exist, pi is null and this throws NullReferenceException.
            result = pi.GetValue(obj, null);
            return result;
        }

        //Generic
        public T Get<T>(Func<T,bool>  predicate) where T : class
        {
            // AsEnumerable makes the Func filter run in memory, so the whole table is fetched
            // first; SingleOrDefault returns null for no match and throws for more than one.
            return this.context.GetTable<T>().AsQueryable().AsEnumerable().Where(predicate).SingleOrDefault();
        }

        public Object Get<T>(Func<T, bool> predicate, Func<T,Object> selector) where T : class
        {
            return this.context.GetTable<T>().AsQueryable().AsEnumerable().Where(predicate).Select(selector).SingleOrDefault();
        }

        public void Dispose()
        {
            this.context.Dispose();
        }
    }
}
