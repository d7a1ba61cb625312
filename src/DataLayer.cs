using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Reflection;

namespace VelraTra
{
    /// <summary>
    /// la lop dùng chung cho tất cả các kiểu kiểu dữ liệu
    /// bao gồm các phương thức cơ bản Insert,update,delete...
    /// được ke thua boi lớp Business Layer
    /// </summary>
    /// <typeparam name="TContext">Type Context là tham số cần thiết truyển vào</typeparam>
    public class DataLayer<TContext> where TContext : DataContext, new()
    {
        /// <summary>
        /// Dich vu kiem tra DataContext
        /// </summary>
        private TContext context = new TContext();


        /// <summary>
        /// Ham lay ten khoa chinh
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <returns>tên khóa chính</returns>
        private string GetPrimaryKeyName<T>()
        {
            //tạo mới 1 đối tượng để ánh xạ
            MetaType metaTypeMapping = this.context.Mapping.GetMetaType(typeof(T));
            //lấy ra trường khóa chính
            MetaDataMember metaMember = metaTypeMapping.DataMembers
                            .Where(m => m.IsPrimaryKey)
                            .SingleOrDefault();
            //trường hợp tồn tại biến 
            if (metaMember != null)
                //trả về tên trường khóa chính
                return metaMember.Name;

            // Null when T maps no key member; a key of two or more columns makes SingleOrDefault
            // above throw instead.
            return null;
        }

        /// <summary>
        /// Hàm lấy giá trị của khóa chính
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">Entity chứa tên trường và giá trị</param>
        /// <returns>giá trị trường khóa chính</returns>
        private object GetPrimaryKeyValue<T>(T item)
        {
            // Stays null when T has no mapped key.
            object retValue = null;

            //lấy tên máy khóa chính
            string keyName = GetPrimaryKeyName<T>();

            //trường hợp tồn tại khóa chính
            if (keyName != null)
            {
                //tạo mới 1 đối tượng kiểu Type thuộc T
                Type itemType = typeof(T);
                //lấy ra thuộc tính theo tên trường
                PropertyInfo keyProperty = itemType.GetProperty(keyName);
                //lấy ra giá trị khóa chính
                retValue = keyProperty.GetValue(item, null);
            }

            return retValue;
        }

        /// <summary>
        /// Hàm lấy giá trị của một trường bất kỳ
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">Entity chứa tên trường và giá trị</param>
        /// <param name="propertyName">tên của trường cần lấy giá trị</param>
        /// <returns></returns>
        private object GetValue<T>(T item, string propertyName)
            where T : class
        {
            // The property is looked up on T, not on item's runtime type; an unknown name ends in
            // a NullReferenceException.
            object retValue = null;

            //tạo mới 1 thuộc tính kiểu type
            Type itemType = typeof(T);
            //lấy ra giá trị trường theo tên
            PropertyInfo keyProperty = itemType.GetProperty(propertyName);
            //gán giá trị trả về
            retValue = keyProperty.GetValue(item, null);

            return retValue;
        }

        /// <summary>
        /// Hàm trả về một đối tượng theo tên và giá trị trường
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="propertyName">Tên trường truyền vào</param>
        /// <param name="propertyValue">giá trị trường truyền vào</param>
        /// <returns>một đối tượng</returns>
        private T Get<T>(string propertyName, object propertyValue)
            where T : class
        {
            //lấy Lambda Expression
            var predicate = PredicateBuilder.And<T>(propertyName, propertyValue);

            // Null when no row matches. More than one matching row makes SingleOrDefault throw, so
            // propertyName should be a unique column such as the key.
            return this.List<T>().Where(predicate).SingleOrDefault<T>();
        }

        /// <summary>
        /// Hàm lấy ra danh sách theo tên trường và giá trị
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="propertyName">Tên trường cần so sánh</param>
        /// <param name="propertyValue">Giá trị cần so sánh</param>
        /// <returns></returns>
        private List<T> GetList<T>(string propertyName, object propertyValue)
            where T : class
        {
            // Lay Lambda Expression
            var predicate = PredicateBuilder.And<T>(propertyName, propertyValue);

            //tra ds
            return this.List<T>().Where(predicate).ToList<T>();
        }

        /// <summary>
        /// Hàm lấy ra danh sách thông qua một tập hợp Dictionary
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="dicProperty">tập Dictionary chứa Tên trường và giá trị cần so sánh</param>
        /// <returns></returns>
        private List<T> GetList<T>(Dictionary<string, object> dicProperty)
            where T : class
        {
            var predicate = PredicateBuilder.And<T>(dicProperty);
            List<T> list = this.List<T>().Where(predicate).ToList<T>();
            return list;
        }

        /// <summary>
        /// Hàm thêm một đối tượng vào entity
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">Entity chứa trường và giá trị cần insert</param>
        /// <param name="propertyName">tên trường cần insert</param>
        /// <param name="propertyValue">giá trị cần insert</param>
        /// <returns>đối tượng sau khi insert</returns>
        private T SetValue<T>(T item, string propertyName, object propertyValue)
            where T : class
        {
            //tạo mới 1 thuộc tính kiểu type
            Type itemType = typeof(T);
            //lấy ra giá trị trường theo tên
            PropertyInfo keyProperty = itemType.GetProperty(propertyName);
            //thiết lập giá trị trường
            keyProperty.SetValue(item, propertyValue, null);

            // item is changed in place and the same instance is returned. propertyValue must fit
            // the property's type: a boxed int fits int or int?, but for a long property SetValue
            // throws ArgumentException.
            return item;
        }

        /// <summary>
        /// Hàm Kiểm tra 1 đối tượng có thuộc ket qủa trả về từ list hay không
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">Entity cần kiểm tra</param>
        /// <returns>kiểu bool chỉ sự tồn tại</returns>
        private bool Exists<T>(T item)
            where T : class
        {
            // Kiem tra ton tai bang co thuoc tinh contains bang item
            return context.GetTable<T>().Contains(item);
        }

        /// <summary>
        /// Update theo tên trường và giá trị
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="id">id cần tìm</param>
        /// <param name="propertyName">Tên trường muốn thay đổi</param>
        /// <param name="propertyValue">Giá trị thay đổi</param>
        /// <returns>Đối tượng sau khi thay đổi</returns>
        public T Update<T>(object id, string propertyName, object propertyValue)
            where T : class
        {
            //tạo mới một tên trường
            string keyName = this.GetPrimaryKeyName<T>();

            //tìm đối tưởng theo khóa chính
            T item = Get<T>(keyName, id);

            //nếu item được tìm thấy
            if (item != null)
            {
                //đặt lại giá trị cho đối tượng
                item = this.SetValue(item, propertyName, propertyValue);

                //cập nhật dữ liệu 
                this.context.SubmitChanges();
            }

            // Null when no row has the id, and then nothing is submitted. The value is set as
            // given, so a string fits only a string property.
            return item;
        }

        /// <summary>
        /// Hàm insert or update một đối tượng
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">đối tượng đầu vào</param>
        /// <returns>đối tượng được insert hoặc update</returns>
        public T InsertOrUpdate<T>(T item)
            where T : class
        {
            //kiểm tra ton tai
            bool exists = this.Exists(item);

            //nếu tồn tại
            if (exists)
            {
                // An item not tracked by this context, such as one just deserialized, takes the
                // else branch. There Attach treats it as unchanged, then Refresh with
                // KeepCurrentValues loads the stored values as its originals, so SubmitChanges
                // writes every column that differs from the row.
                T changed = this.context.GetTable<T>().GetOriginalEntityState(item);

                // Neu su thay doi trong du lieu
                if (changed != null)
                {

                    //cap nhap
                    this.context.SubmitChanges();
                }
                else
                {
                    //nếu đối tượng không được theo dõi thì attach và cập nhật
                    using (TContext con = new TContext())
                    {
                        // Attach the entity to the data context
                        con.GetTable<T>().Attach(item);
                        // Keep current values
                        con.Refresh(RefreshMode.KeepCurrentValues, item);
                        // Submit your changes to the DB
                        con.SubmitChanges();
                    }
                }
            }
            else
            {
                //insert it
                this.context.GetTable<T>().InsertOnSubmit(item);

                //apply you changes to the DB
                this.context.SubmitChanges();
            }

            //return the detach entity
            return item;
        }

        /// <summary>
        /// đây là hàm cơ bản insert tất cả các giá trị trong List và xóa tất cả cái trả về rồi thêm mới
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="valueFirst">Danh sách giá trị cần insert</param>
        /// <param name="propertyNameFirst">Tên trường Entity đầu tiên</param>
        /// <param name="propertyNameSecond">Tên trường của Entity thứ 2</param>
        /// <param name="valueSecond">Giá trị trường thứ 2</param>
        public void InsertAllInOne<T>(List<object> valueFirst, string propertyNameFirst, string propertyNameSecond, object valueSecond)
            where T : class, new()
        {
            // delete the old rows and insert the new ones in one transaction: a failed insert keeps the old rows
            context.Connection.Open();
            // The connection is opened here and the transaction set on the context, so both
            // SubmitChanges below run in it. The context leaves a connection it did not open for
            // the caller to close.
            context.Transaction = context.Connection.BeginTransaction();
            try
            {
                // Old rows are all whose propertyNameSecond equals valueSecond; for the tags call,
                // every CategoryTag of the category.
                List<T> old_list = this.GetList<T>(propertyNameSecond, valueSecond);
                if (old_list != null)
                {
                    context.Refresh(RefreshMode.KeepCurrentValues, old_list);
                    context.GetTable<T>().DeleteAllOnSubmit(old_list);
                    context.SubmitChanges();
                }


                // A null valueFirst only deletes; an empty list clears the old rows and adds none.
                // With [4,9], "TagId", "CategoryId" and 12, the rows for category 12 become (4,12)
                // and (9,12). A duplicate value makes two rows with the same pair.
                if (valueFirst != null)
                {
                    List<T> new_list = new List<T>();
                    foreach (var item in valueFirst)
                    {
                        T temp = new T();
                        temp = this.SetValue(temp, propertyNameFirst, item);
                        temp = this.SetValue(temp, propertyNameSecond, valueSecond);
                        new_list.Add(temp);
                    }
                    context.GetTable<T>().InsertAllOnSubmit(new_list);
                    context.SubmitChanges();
                }
                // Reached only when both submits succeeded.
                context.Transaction.Commit();
            }
            finally
            {
                // a transaction not committed is rolled back
                context.Transaction.Dispose();
                // If left set, the disposed transaction would be picked up by later SubmitChanges
                // on this context.
                context.Transaction = null;
                context.Connection.Close();
            }
        }

        /// <summary>
        /// Hàm lặp lại dữ liệu nếu true=>flae ,false=>true
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="array_id">Danh sách Id cần lặp lại x=!x</param>
        /// <param name="propertyName">Tên trường cần x=!x</param>
        public void LoclkUnLock<T>(List<object> array_id, string propertyName)
             where T : class
        {
            //lay ten tru khoa chinh
            string keyName = this.GetPrimaryKeyName<T>();

            //khoi tao doi tuong
            List<T> list = new List<T>();

            //duyet den cac doi tuong can update
            foreach (var item in array_id)
            {
                //lay doi tuong
                T temp_item = this.Get<T>(keyName, item);

                //neu khac null
                if (temp_item != null)
                {
                    //lay gia tri hien tai
                    object value = this.GetValue(temp_item, propertyName);

                    //kiem tra gia tri
                    if (value != null)
                        value = (bool)value == true ? false : true;
                    else
                        value = true;

                    //thiết lập input
                    temp_item = this.SetValue(temp_item, propertyName, value);

                    // Get hands back the instance the context already tracks, so the change is
                    // saved by SubmitChanges below. A repeated id flips the same row twice, so
                    // [3,3] leaves row 3 unchanged. Unknown ids are skipped, and a non-bool
                    // property makes the cast above throw InvalidCastException.
                    list.Add(temp_item);
                }
            }
            //cap nhat du lieu
            this.context.SubmitChanges();
        }


        /// <summary>
        /// Hàm xóa doi tuong theo gia tri truyền vào
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="valueKey">Giá trị cần xóa</param>
        public void Delete<T>(object valueKey)
            where T : class
        {
            //lay ten khoa chinh
            string keyName = GetPrimaryKeyName<T>();

            //lay doi tuong theo khoa chinh
            T item = this.Get<T>(keyName, valueKey);

            //chuan bi xoa
            context.GetTable<T>().DeleteOnSubmit(item);

            //xoa du lieu
            context.SubmitChanges();
        }

        /// <summary>
        /// Hàm xóa doi tuong theo danh sách truyền vào
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="array_id">Danh sách giá trị cần xóa</param>
        public void Delete<T>(List<object> array_id)
            where T : class
        {
            // Lấy tên khóa chính
            string keyName = GetPrimaryKeyName<T>();

            // Khởi tạo đối tượng kiểu <T>
            List<T> list = new List<T>();
            // Unknown ids are skipped. A repeated id gives back the same tracked instance, so
            // Contains keeps it from being deleted twice. An empty array deletes nothing.
            foreach (var item in array_id)
            {
                // Lấy ra đối tượng thuộc kiểu <T>
                T temp_item = this.Get<T>(keyName, item);

                // Nếu đối tượng không rỗng và chưa tồn tại trong danh sách
                if (temp_item != null && !list.Contains(temp_item))
                    // Insert temp_item into list<T>.
                    list.Add(temp_item);
            }
            //chuan bi xoa
            context.GetTable<T>().DeleteAllOnSubmit(list);

            //xoa
            context.SubmitChanges();
        }

        /// <summary>
        /// Hàm lấy danh sách thuộc kiểu Dulieu.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IQueryable<T> List<T>()
            where T : class
        {
            //khai bao list
            IQueryable<T> list = context.GetTable<T>().AsQueryable<T>();

            //tra ve ket qua
            return list;
        }

        /// <summary>
        /// Tra ve danh sách theo tham số.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="predicate"></param>
        /// <param name="sort"></param>
        /// <param name="selector"></param>
        /// <returns></returns>
        public IList<object> List<T>(int? page, int? pageSize, Expression<Func<T, bool>> predicate, Expression<Func<T, object>> sort, Expression<Func<T, object>> selector)
            where T : class
        {
            // A null predicate, sort or selector leaves that step out.
            IQueryable<T> query = context.GetTable<T>().AsQueryable<T>();

            if (predicate != null)
                query = query.Where(predicate);

            if (sort != null)
            {
                // a value-typed key comes boxed (Convert to object): order by the key in its own type
                UnaryExpression boxed = sort.Body as UnaryExpression;
                // With a value-typed TagId, t => t.TagId has the body Convert(t.TagId) and is
                // ordered in TagId's own type. c => c.Name is a string with no Convert and takes
                // OrderBy(sort) as given.
                if (boxed != null && boxed.NodeType == ExpressionType.Convert)
                    query = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), "OrderBy", new[] { typeof(T), boxed.Operand.Type },
                        query.Expression, Expression.Quote(Expression.Lambda(boxed.Operand, sort.Parameters))));
                else
                    query = query.OrderBy(sort);
            }

            // page counts from 1: page 2 with size 10 skips 10 rows and takes 10. One value alone
            // is ignored.
            if (page != null && pageSize != null)
                query = query.Skip((page.Value - 1) * pageSize.Value).Take(pageSize.Value);

            // With a selector the list holds the projected values, e.g. the tag ids [4,9]; without
            // one, it holds the entities themselves.
            if (selector != null)
                return query.Select(selector).ToList();
            else
                return query.ToList<object>();
        }

        /// <summary>
        /// Tra ve mot doi tuong.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <param name="selector"></param>
        /// <returns></returns>
        public object Get<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> selector)
            where T : class
        {
            // Null when no row matches; more than one row makes SingleOrDefault throw.
            return List<T>().Where(predicate).Select(selector).SingleOrDefault();
        }

        /// <summary>
        /// Tra ve mot doi tuong.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public T Get<T>(Expression<Func<T, bool>> predicate)
             where T : class
        {
            // As above: null for none, an exception for more than one.
            return List<T>().Where(predicate).SingleOrDefault();
        }

        /// <summary>
        /// Hàm insert or update Data dạng xoay vòng ( insert đề quy )
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="item">đối tượng đầu vào</param>
        /// <param name="parentName">đại diện cho parent </param>
        /// <returns>Đối tượng sau khi Insert</returns>
        public T InsertOrUpdateRecursive<T>(T item, string parentName)
            where T : class
        {

            //lay ten truong khoa chinh
            string keyName = GetPrimaryKeyName<T>();

            //lay gia tri theo truong khoa chinh
            object keyValue = GetPrimaryKeyValue(item);

            //neu ton tai
            object parentValue = null;
            object newParentValue = null;
            // Null sends item to the insert branch below, so a key not in the table inserts item
            // with its ParentId as sent.
            T obj = Get<T>(keyName, keyValue);
            if (obj != null)
            {
                // Lay parent id cu va moi
                parentValue = GetValue<T>(obj, parentName);
                // Nothing is saved when the new parent equals item's own key; item is then
                // returned as given. When the parent changes from a non-null one, item's children
                // are first moved up to its old parent. For example, 5 under 1 with children 8 and
                // 9, moved under 2, leaves 8 and 9 under 1 and 5 under 2. A root keeps its
                // children. An unchanged parent skips that step, but item's other fields are still
                // saved through a fresh context, attached as in InsertOrUpdate.
                newParentValue = GetValue<T>(item, parentName);
                //neu khac gia tri parent hien tai
                if (!keyValue.Equals(newParentValue))
                {
                    //kiểm tra nếu có tồn tài và có id khác null
                    if (parentValue != null && !parentValue.Equals(newParentValue))
                    {
                        //lay danh sách con
                        List<T> list_child_temp = GetList<T>(parentName, keyValue);
                        //lap qua tung doi tuong
                        foreach (var child in list_child_temp)
                        {
                            //Cap nhat doi tuong con cu
                            SetValue<T>(child, parentName, parentValue);
                        }
                        context.Refresh(RefreshMode.KeepCurrentValues, list_child_temp);
                        //update data
                        context.SubmitChanges();
                    }

                    //attach va update data
                    using (TContext con = new TContext())
                    {
                        // Attach the entity to the data context
                        con.GetTable<T>().Attach(item);
                        // Keep current values
                        con.Refresh(RefreshMode.KeepCurrentValues, item);
                        // Submit your changes to the DB
                        con.SubmitChanges();
                    }
                }
            }
            //khong ton tai thi insert ma
            else
            {

                // Only in this branch does item become tracked by this context.
                context.GetTable<T>().InsertOnSubmit(item);
                //apply you changes to the DB
                context.SubmitChanges();



            }

            //return the detach entity
            return item;
        }

        /// <summary>
        /// Hàm lấy dữ liệu odd giảm dần
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="valueKey">giá trị khóa chinh </param>
        /// <param name="fielParentName">trường đại diện cho parent</param>
        /// <param name="fielTitle">tên trường đại diện cho tên của đối tượng</param>
        /// <returns>danh sách đối tượng</returns>
        protected Dictionary<object, object> TreeReverse<T>(object valueKey, string fielParentName, string fielTitle)
             where T : class
        {
            //khoi tao doi tuong tra ve
            Dictionary<object, object> dic_Return = new Dictionary<object, object>();

            //khai bao doi tuong
            T objT;
            //antonymous function
            Action<T> Reserve = null;
            //lay khoa chinh
            string keyName = this.GetPrimaryKeyName<T>();
            //khoi tao tập danh sách Dictionary
            Dictionary<object, object> dic = new Dictionary<object, object>();
            //lay doi tuong theo khoa chinh
            objT = this.Get<T>(keyName, valueKey);

            //khoi tao doi tuong
            Reserve = (o) =>
            {
                //neu doi tuong khac null
                if (o != null)
                {
                    //lay gia tri
                    object key = GetValue(o, keyName);
                    //lay gia tri
                    object title = GetValue(o, fielTitle);
                    //lay gia tri
                    object parent = GetValue(o, fielParentName);

                    //them key,value
                    if (!dic.Keys.Contains(key))
                        dic.Add(key, title);

                    //tra ve doi tuong
                    T p = Get<T>(keyName, parent);

                    //Goi phuong thuc Reserve
                    Reserve(p);
                }
            };

            //neu doi tuong khac null
            if (objT != null)
                Reserve(objT);

            //duyet den cac phan tu
            //khởi tạo kiểu biến
            foreach (var pair in dic.Reverse())
            {
                //theem vao doi tuong
                dic_Return.Add(pair.Key, pair.Value);
            }

            //tra ve ket qua
            return dic_Return;
        }

        /// <summary>
        /// Hàm xóa dữ liệu theo kiểu xoay vòng
        /// </summary>
        /// <typeparam name="T">Tham số truyền vào là một Entity</typeparam>
        /// <param name="array_id">Danh sách Id cần xóa</param>
        /// <param name="parentName">tên trường đại diện cho id Cha</param>
        protected void DeleteRecursive<T>(List<object> array_id, string parentName)
              where T : class
        {

            //ten khoa chinh
            string keyName = this.GetPrimaryKeyName<T>();

            //doi tuong can xoa
            List<T> list = new List<T>();

            //lap qua doi tuong
            foreach (var item in array_id)
            {
                //tra ve item
                T curItem = this.Get<T>(keyName, item);

                //kiem tra
                if (curItem != null)
                {
                    //tao delegenate
                    Action<IList<T>> Recursive = null;

                    //lay danh sach con
                    List<T> listSub = this.GetList<T>(parentName, item);

                    //khi tao
                    Recursive = (l) =>
                    {
                        //lap qua tung phan tu con
                        foreach (var i in l)
                        {
                            //lay gia tri
                            object value = GetPrimaryKeyValue(i);

                            //lay danh sach con
                            List<T> TempListSub = this.GetList<T>(parentName, value);

                            //them du lieu
                            if (!list.Contains(i))
                                list.Add(i);

                            //goi de quy
                            Recursive(TempListSub);
                        }
                    };

                    // Descendants are added before curItem, and Contains keeps overlapping ids
                    // from listing a row twice. Ids [1,5], with 5 under 1 and 8 under 5, give 5,
                    // 8, 1. Unknown ids are skipped.
                    Recursive(listSub);

                    //them vao doi tuong
                    if (!list.Contains(curItem))
                        list.Add(curItem);
                }
            }

            //xoa doi tuong
            context.GetTable<T>().DeleteAllOnSubmit(list);

            //cap nhat du lieu
            context.Refresh(RefreshMode.KeepCurrentValues, list);

            //ghi du lieu
            context.SubmitChanges();
        }

    }
}
