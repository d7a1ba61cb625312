using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data;
using System.Data.Linq;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Reflection;

using System.Web.Script.Serialization;
using System.Web;

namespace VelraTra
{
    /// <summary>
    /// lop Business se ke tha lop DataLayer
    /// </summary>
    /// <typeparam name="TContext"></typeparam>
    public class BusinessLayer<TContext> : DataLayer<TContext>
         where TContext : DataContext, new()
    {
        /// <summary>
        /// Dịch Vụ này được dùng để kiểm tra dữ liệu và hàng đợi xử lý
        /// </summary>
        private TContext context=new TContext();        

        /// <summary>
        /// dịch vụ hổ trợ đọc object thành json
        /// </summary>
        private JavaScriptSerializer serializer = new JavaScriptSerializer();

        /// <summary>
        /// doc du lieu tra ve json
        /// </summary>
        /// <param name="obj">Đối tượng cần đọc</param>
        public void RenderWrite(object obj)
        {
            //lay ra yeu cau hien tai
            HttpContext httpContext = HttpContext.Current;

            //serializer
            string jsonString = serializer.Serialize(obj);

            // Tra lai thanh dinh dang json
            httpContext.Response.ContentType = "application/json";
            //tra ve ket qua
            httpContext.Response.Write(jsonString);
        }

        /// <summary>
        /// Giải nén một đối tượng 
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="request">Request cần giải nén</param>
        /// <returns>kiểu dối tượng đã giải nén</returns>
        public T Deserialize<T>(string request)
           where T : class
        {
            //khoi tao doi tuong
            T result = default(T);

            //chuyen doi ket qua
            request = HttpUtility.UrlDecode(request, Encoding.Default);

            //deserialize du lieu
            result = serializer.Deserialize<T>(request);

            //tra ve doi tuong
            return result;
        }

        /// <summary>
        /// Hàm lấy giá trị trên một trường bất kỳ.
        /// </summary>
        /// <param name="obj">Đối tượng chưa dữ liệu cần tìm</param>
        /// <param name="attributeName">Tên trường bất kỳ</param>
        /// <returns>giá trị cần trả về</returns>
        public object GetValue(object obj, string attributeName)
        {
            // A null obj, or a name with no public property, ends in a NullReferenceException
            // rather than a null result.
            object retVal = null;
            // Neu ton tai
            PropertyInfo _property = obj.GetType().GetProperty(attributeName);
            //lay gia tri tra ve
            retVal = _property.GetValue(obj,null);
            return retVal;
        }

        /// <summary>
        /// Phương thức insert or update data với đối tượng truyền vào là một chuỗi Json
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="request">Đối tượng truyền vào là một chuỗi json</param>
        /// <returns>đối tượng vừa được thêm hoặc cập nhật</returns>
        public T InsertOrUpdate<T>(string request)
            where T : class
        {
            T retval = default(T);
            // Encoding.Default is the system code page. A raw "+" in the text becomes a space, so
            // {"Name":"A+B"} would save "A B" unless the caller url-encoded it.
            request = HttpUtility.UrlDecode(request, Encoding.Default);
            // Fields absent from the JSON keep the defaults of a new T.
            T jsonItem = serializer.Deserialize<T>(request);
            // Only DataLayer's InsertOrUpdate(T item) can infer T from jsonItem, so this calls it
            // rather than this method again.
            retval = this.InsertOrUpdate(jsonItem);
            return retval;
        }


        /// <summary>
        /// Phương thức delete theo danh sách, truyền vào là một chuỗi Json
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="request">Truyền vao 1 chuỗi json</param>
        public void Delete<T>(string request)
          where T : class
        {
            // Unlike InsertOrUpdate, nothing is url-decoded here: request must be the raw JSON
            // array, e.g. [3,7].
            List<int> array_id = serializer.Deserialize<List<int>>(request);
            List<object> objectId = array_id.Cast<object>().ToList();
            // A List<object> argument picks DataLayer's Delete<T>(List<object>) over
            // Delete<T>(object).
            this.Delete<T>(objectId);
        }

        /// <summary>
        /// Hàm dung trong xử lý lock , unlock trong mvc
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="request">chuỗi đối tương đại diện cho id cần Lock , UnLock</param>
        /// <param name="fielName">Trường cần locl , UnLock</param>
        public void LockUnLock<T>(string request, string fielName)
             where T : class
        {
            List<int> array_id = serializer.Deserialize<List<int>>(request);
            List<object> objectId = array_id.Cast<object>().ToList();

            // Each listed row's flag is flipped, not set to a given value.
            this.LoclkUnLock<T>(objectId, fielName);
        }

        /// <summary>
        /// Hàm trả về render ra một array Obj
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="fieldId">Truong dai dien cho id</param>
        /// <param name="fieldName">Truong dai dien cho name</param>
        /// <param name="fieldParent">Truong dai dien cho parent</param>
        /// <param name="array_id">Danh sách đối tượng cần</param>
        /// <returns></returns>
        public IList<object> RenderArray<T>(string fieldId, string fieldName,string  fieldParent,IList<object> array_id) 
            where T : class
        {
            //tra ve danh sách
            IList<object> retVal = new List<object>();

            //khai bao kq list
            IQueryable<T> list = this.List<T>();

            //lap qua ket qua
            foreach (T item in list)
            {
                //khoi tao doi tuong
                Dictionary<string, object> dicItem = new Dictionary<string, object>();

                //khai bao bien id,name,check
                object objId = null;
                object objName = null;
                object objParent = null;
                // check is true only when the row's id is in array_id. String ids are trimmed on
                // both sides, so " 7" matches "7". Other ids are compared by Equals on the boxed
                // value, so a boxed int 3 matches an int key of 3 but not a long one.
                bool check = false;

                //lay field id
                PropertyInfo propertyId = item.GetType().GetProperty(fieldId);
                //lấy gia tri
                objId = propertyId.GetValue(item, null);

                // If string
                if (objId.GetType() == typeof(string))
                {
                    // Triming it
                    objId = objId.ToString().Trim();

                    // Comparing it with array
                    if (array_id != null && array_id.Select(c => c.ToString().Trim()).Contains(objId))
                        check = true;
                }
                // Else, number
                else
                {
                    // If contained in array_id
                    if (array_id != null && array_id.Contains(objId))
                        check = true;
                }

                //Lay ra field name
                PropertyInfo propertyName = item.GetType().GetProperty(fieldName);
                //lấy ra giá trị
                objName = propertyName.GetValue(item, null);

                //lấy giá trị parent
                if (fieldParent != null)
                {
                    // When fieldParent is null, "parent" stays null in the output.
                    PropertyInfo propertyParent = item.GetType().GetProperty(fieldParent);
                    objParent = propertyParent.GetValue(item, null);
                }
                // Add key => value
                dicItem.Add("id", objId);
                // Every row of the table becomes one entry, e.g.
                // {"id":5,"title":"Fruit","parent":1,"check":true} once serialized.
                dicItem.Add("title", objName);
                dicItem.Add("parent", objParent);
                dicItem.Add("check", check);

                //add id
                retVal.Add(dicItem);
            }

            // Return Value
            return retVal;
        }

        /// <summary>
        /// Hàm trả về render ra một array Obj
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="fieldId">Truong dai dien cho id</param>
        /// <param name="fieldName">Truong dai dien cho name</param>
        /// <param name="fieldParent">Truong dai dien cho parent</param>
        /// <param name="array_id">Danh sách đói tượng cần</param>
        /// <param name="predicate">Điều kiện lọc</param>
        /// <returns></returns>
        public IList<object> RenderArray<T>(string fieldId, string fieldName, string fieldParent, IList<object> array_id, Expression<Func<T, bool>> predicate)
             where T : class
        {
            //tra ve danh sách
            IList<object> retVal = new List<object>();

            //khai bao kq list
            IQueryable<T> list = this.List<T>();

            //kiểm tra điều kiện
            if (predicate != null)
                list = list.Where(predicate);

            //lap qua ket qua
            foreach (T item in list)
            {
                //khoi tao doi tuong
                Dictionary<string, object> dicItem = new Dictionary<string, object>();

                //khai bao bien id,name,check
                object objId = null;
                // Only rows passing predicate are listed; a null predicate lists them all.
                object objName = null;
                object objParent = null;
                bool check = false;

                //lay field id
                PropertyInfo propertyId = item.GetType().GetProperty(fieldId);
                //lấy gia tri
                objId = propertyId.GetValue(item, null);

                //Lay ra field name
                PropertyInfo propertyName = item.GetType().GetProperty(fieldName);
                //lấy ra giá trị
                objName = propertyName.GetValue(item, null);

                //lấy giá trị parent
                if (fieldParent != null)
                {
                    PropertyInfo propertyParent = item.GetType().GetProperty(fieldParent);
                    objParent = propertyParent.GetValue(item, null);
                }

                // Comparing it with array
                if (array_id != null && array_id.Contains(objId))
                    check = true;

                // Add key => value
                dicItem.Add("id", objId);
                // Here ids are compared without trimming, so a string key with trailing spaces
                // does not match its trimmed form in array_id.
                dicItem.Add("title", objName);
                dicItem.Add("parent", objParent);
                dicItem.Add("check", check);

                //add id
                retVal.Add(dicItem);
            }
            // Return Value
            return retVal;
        }

        public void DeleteRecursive<T>(string request,string fielParentName)
             where T : class
        {
            // request is raw JSON ids, e.g. [1,5]; each id is deleted together with every row
            // below it by fielParentName.
            List<int> array_id = serializer.Deserialize<List<int>>(request);
            List<object> objectId = array_id.Cast<object>().ToList();

            this.DeleteRecursive<T>(objectId, fielParentName);
        }


        /// <summary>
        /// The links run from the root down to valueKey, in the order the protected TreeReverse
        /// fills the dictionary, and the last has no prefix after it. With url
        /// "api?do=get&amp;id=", prefix " / " and pairs 1 "Food", 5 "Fruit", the result is &lt;a
        /// href="api?do=get&amp;amp;id=1"&gt;Food&lt;/a&gt; / &lt;a
        /// href="api?do=get&amp;amp;id=5"&gt;Fruit&lt;/a&gt;. An unknown valueKey gives an empty
        /// string.
        /// </summary>
        public string TreeReverse<T>(object valueKey, string fielParentName, string fielTitle,string url,string prefix)
            where T:class
        {
            //dinh nghia ket qua tra ve
            string return_val = String.Empty;

            //gọi hàm xử lý
            Dictionary<object, object> dic = TreeReverse<T>(valueKey, fielParentName, fielTitle);

            //lap qua tung phan tu
            foreach (var item in dic)
            {
                // the link and the title encoded as HTML, the link in quotes
                if (item.Equals(dic.Last()))
                    return_val += "<a href=\"" + HttpUtility.HtmlAttributeEncode(url + item.Key) + "\">" + HttpUtility.HtmlEncode(item.Value) + "</a>";
                else
                    return_val += "<a href=\"" + HttpUtility.HtmlAttributeEncode(url + item.Key) + "\">" + HttpUtility.HtmlEncode(item.Value) + "</a>" + prefix;

            }
            //tra ve ket qua
            return return_val;
            
        }

       
        /// <summary>
        /// Hàm giúp giải phóng tất cả các tài nguyên
        /// </summary>
        public void Dispose()
        {
            this.context.Dispose();

        }
        
    }
}
