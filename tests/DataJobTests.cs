/*
 * Runs the library's data jobs against real tables: each test instance makes its own database
 * folder, runs schema.sql through a ShopContext, and then saves Category rows through one shared
 * BusinessLayer. Save feeds most tests, and Rows reads back what is stored. Several assertions
 * rely on a fresh database, for example that the first three saves get Ids 1, 2 and 3. Two tests
 * also drive ApiHandler through a request built by WebJobTests.Request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Example;
using VelraTra;
using Xunit;

namespace VelraTra.Tests
{
    /// <summary>
    /// The data jobs through BusinessLayer, each on a fresh SQLite file made from the example's schema.
    /// </summary>
    public class DataJobTests
    {
        private readonly BusinessLayer<ShopContext> shop;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder and its own
        /// empty tables.
        /// </summary>
        public DataJobTests()
        {
            // a folder of this test's own, where |DataDirectory| points
            string folder = Path.GetFullPath(Path.Combine("App_Data", Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(folder);
            // Set before the first ShopContext is made, since that context opens the Shop
            // connection string.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);

            // the tables of schema.sql
            using (ShopContext context = new ShopContext())
                context.ExecuteCommand(File.ReadAllText("schema.sql"));

            // Made only after the schema exists; every Save in these tests goes through this one
            // layer.
            shop = new BusinessLayer<ShopContext>();
        }

        private Category Save(string name, Category parent)
        {
            return shop.InsertOrUpdate(new Category { Name = name, ParentId = parent == null ? (int?)null : parent.Id });
        }

        /// <summary>
        /// The rows as the database holds them now, by Id, through a layer of their own.
        /// </summary>
        private static List<Category> Rows()
        {
            // Ordering by Id lets assertions list names in the order the rows got their Ids.
            return new BusinessLayer<ShopContext>().List<Category>().OrderBy(c => c.Id).ToList();
        }

        [Fact]
        public void ListAndGetQueryTheRows()
        {
            Category tea = Save("Tea", null);
            Save("Coffee", null);
            Category green = Save("Green", tea);

            Assert.Equal(3, shop.List<Category>().Count());
            // Roots sorted by Name are Coffee, Tea; page 2 with size 1 is Tea, so pages count from
            // 1.
            Assert.Equal(new object[] { "Tea" }, shop.List<Category>(2, 1, c => c.ParentId == null, c => c.Name, c => c.Name));
            Assert.Equal(new object[] { "Coffee", "Green", "Tea" }, shop.List<Category>(null, null, null, c => c.Name, c => c.Name));
            // Sorting by -Id gives Green (3), Coffee (2), Tea (1); page 1 of size 2 keeps Green
            // and Coffee.
            Assert.Equal(new object[] { "Green", "Coffee" }, shop.List<Category>(1, 2, null, c => -c.Id, c => c.Name));
            // Assert.Same expects the very instance Save returned, not a copy with equal fields.
            Assert.Same(green, shop.List<Category>(1, 5, c => c.ParentId == tea.Id, null, null).Single());
            Assert.Equal("Green", shop.Get<Category>(c => c.ParentId == tea.Id).Name);
            Assert.Equal("Tea", shop.Get<Category>(c => c.Id == tea.Id, c => c.Name));
            // UILayer answers Get the same way as BusinessLayer, for the whole row and for a
            // selected field.
            Assert.Equal("Green", new UILayer<ShopContext>().Get<Category>(c => c.Id == green.Id).Name);
            Assert.Equal("Tea", new UILayer<ShopContext>().Get<Category>(c => c.Id == tea.Id, c => c.Name));
        }

        [Fact]
        public void InsertOrUpdateInsertsAndUpdatesTrackedAndDetachedItems()
        {
            Category tea = Save("Tea", null);
            Assert.NotEqual(0, tea.Id);

            // tracked by this layer
            tea.Name = "Green tea";
            shop.InsertOrUpdate(tea);
            // Still one row: saving the changed object updated it in place.
            Assert.Equal("Green tea", Rows().Single().Name);

            // a new object with an existing Id, through another layer
            new BusinessLayer<ShopContext>().InsertOrUpdate(new Category { Id = tea.Id, Name = "Black tea", Locked = true });
            // Single again shows that the detached object with an existing Id updated the row
            // instead of adding one.
            Assert.Equal(true, Rows().Single().Locked);

            // url-encoded JSON, then one field by Id
            Category coffee = shop.InsertOrUpdate<Category>("%7B%22Name%22%3A%22Coffee%22%7D");
            // The JSON had no Id, so it inserted; Update then sets one field on that row by its
            // Id.
            shop.Update<Category>(coffee.Id, "Name", "Espresso");
            Assert.Equal(new[] { "Black tea", "Espresso" }, Rows().Select(c => c.Name));

            // the example's save, with the JSON as a form sends it
            HttpContext.Current = WebJobTests.Request("do=save&data=" + HttpUtility.UrlEncode("{\"Name\":\"C++\"}"), new StringWriter());
            // The handler url-encodes the decoded form value again, so the library gets the JSON
            // in the form it takes.
            new ApiHandler().ProcessRequest(HttpContext.Current);
            Assert.Equal("C++", Rows().Last().Name);
        }

        [Fact]
        public void DeleteByKeyByListAndByJsonIds()
        {
            Category[] rows = new[] { "a", "b", "c", "d", "e" }.Select(n => Save(n, null)).ToArray();

            // Three shapes of key are accepted: one boxed Id, a list of Ids, and a JSON array
            // text.
            shop.Delete<Category>((object)rows[0].Id);
            shop.Delete<Category>(new List<object> { rows[1].Id, rows[2].Id });
            shop.Delete<Category>("[" + rows[3].Id + "]");

            // Rows a to d are gone, so every shape deleted its rows.
            Assert.Equal("e", Rows().Single().Name);
        }

        [Fact]
        public void LockUnLockFlipsTheFieldAndNullBecomesTrue()
        {
            Category open = Save("open", null);
            Category locked = shop.InsertOrUpdate(new Category { Name = "locked", Locked = true });

            // Both rows in one call: open starts with Locked null, locked with true.
            shop.LockUnLock<Category>("[" + open.Id + "," + locked.Id + "]", "Locked");

            // Null became true and true became false.
            Assert.Equal(new bool?[] { true, false }, Rows().Select(c => c.Locked));
        }

        [Fact]
        public void InsertAllInOneReplacesTheLinkRowsOfOneCategory()
        {
            shop.InsertAllInOne<CategoryTag>(new List<object> { 1, 2 }, "TagId", "CategoryId", 7);
            shop.InsertAllInOne<CategoryTag>(new List<object> { 3 }, "TagId", "CategoryId", 8);

            // Category 7 had tags 1 and 2; this call drops 1, keeps 2 and adds 5, and leaves
            // category 8 alone.
            shop.InsertAllInOne<CategoryTag>(new List<object> { 2, 5 }, "TagId", "CategoryId", 7);

            var links = new BusinessLayer<ShopContext>().List<CategoryTag>()
                .OrderBy(t => t.CategoryId).ThenBy(t => t.TagId).ToList()
                .Select(t => t.CategoryId + ":" + t.TagId);
            Assert.Equal(new[] { "7:2", "7:5", "8:3" }, links);

            // an insert that fails, on a tag twice, keeps the old rows
            Assert.ThrowsAny<Exception>(() => shop.InsertAllInOne<CategoryTag>(new List<object> { 4, 4 }, "TagId", "CategoryId", 8));
            // Category 8 still links only tag 3, so the failing call removed none of its old rows.
            Assert.Equal(3, new BusinessLayer<ShopContext>().List<CategoryTag>().Single(t => t.CategoryId == 8).TagId);
        }

        [Fact]
        public void InsertOrUpdateRecursiveHandsChildrenToTheOldParent()
        {
            Category root = Save("root", null);
            Category other = Save("other", null);
            // With no Id this inserts, as an ordinary save would.
            Category node = shop.InsertOrUpdateRecursive(new Category { Name = "node", ParentId = root.Id }, "ParentId");
            Category leaf = Save("leaf", node);

            // Same Id, with ParentId moved from root to other.
            shop.InsertOrUpdateRecursive(new Category { Id = node.Id, Name = "node", ParentId = other.Id }, "ParentId");

            List<Category> rows = Rows();
            Assert.Equal(other.Id, rows.Single(c => c.Id == node.Id).ParentId);
            // Leaf, a child of node, now hangs from root, node's parent before the move.
            Assert.Equal(root.Id, rows.Single(c => c.Id == leaf.Id).ParentId);
        }

        [Fact]
        public void DeleteRecursiveRemovesTheNodeAndItsDescendants()
        {
            Category root = Save("root", null);
            Category node = Save("node", root);
            // Builds the chain root, node, child, leaf, plus a sibling under root.
            Save("leaf", Save("child", node));
            Save("sibling", root);

            // Removes node, child and leaf; root and sibling stay.
            shop.DeleteRecursive<Category>("[" + node.Id + "]", "ParentId");

            Assert.Equal(new[] { "root", "sibling" }, Rows().Select(c => c.Name));
        }

        [Fact]
        public void TreeReverseLinksRootFirst()
        {
            // On a fresh database these three saves get Ids 1, 2 and 3, which the expected string
            // below spells out.
            Category leaf = Save("Leaf", Save("Child", Save("Tea & Coffee", null)));

            string path = shop.TreeReverse<Category>(leaf.Id, "ParentId", "Name", "api?do=get&id=", " / ");

            // Root first, each name wrapped in a link of the prefix plus its Id, joined by the
            // separator, with & escaped as &amp; in both the href and the name.
            Assert.Equal("<a href=\"api?do=get&amp;id=1\">Tea &amp; Coffee</a> / <a href=\"api?do=get&amp;id=2\">Child</a> / <a href=\"api?do=get&amp;id=3\">Leaf</a>", path);
        }

        [Fact]
        public void RenderArrayChecksOnlyTheIdsAsked()
        {
            Category tea = Save("Tea", null);
            Category green = Save("Green", tea);

            IList<object> all = shop.RenderArray<Category>("Id", "Name", "ParentId", new List<object> { green.Id });
            // The filter keeps only rows with a parent, so Tea drops out.
            IList<object> children = shop.RenderArray<Category>("Id", "Name", "ParentId", new List<object> { green.Id }, c => c.ParentId != null);

            var expected = new Dictionary<string, object> { { "id", green.Id }, { "title", "Green" }, { "parent", tea.Id }, { "check", true } };
            // One dictionary per row with keys id, title, parent and check; check is true only for
            // Ids in the list, so Tea is false and Green true.
            Assert.Equal(new object[] { new Dictionary<string, object> { { "id", tea.Id }, { "title", "Tea" }, { "parent", null }, { "check", false } }, expected }, all);
            Assert.Equal(new object[] { expected }, children);
        }
    }
}
