/*
 * Builds predicates by field name with PredicateBuilder, compiles them and filters three fixed
 * Items, comparing the Ids that pass. And and Or each take either one name and value or a
 * dictionary of pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelraTra;
using Xunit;

namespace VelraTra.Tests
{
    /// <summary>
    /// Predicates built by field name, compiled and run on plain objects.
    /// </summary>
    public class PredicateBuilderTests
    {
        /// <summary>
        /// A plain object with an int and a string field.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Two items share Name "a", and Id 0 lets a null asked of the int field show which row it
        /// matches.
        /// </summary>
        private static readonly Item[] Items =
        {
            new Item { Id = 0, Name = "a" },
            new Item { Id = 1, Name = "a" },
            new Item { Id = 2, Name = "b" }
        };

        private static int[] Ids(Func<Item, bool> predicate)
        {
            return Items.Where(predicate).Select(i => i.Id).ToArray();
        }

        [Fact]
        public void AndHoldsWhereEveryPairMatchesOrWhereAnyDoes()
        {
            var pairs = new Dictionary<string, object> { { "Id", 2 }, { "Name", "a" } };

            Assert.Equal(new[] { 0, 1 }, Ids(PredicateBuilder.And<Item>("Name", "a").Compile()));
            // No item has Id 2 and Name "a" together, so And gives none; Or gives 0 and 1 by name
            // and 2 by Id.
            Assert.Equal(new int[0], Ids(PredicateBuilder.And<Item>(pairs).Compile()));
            Assert.Equal(new[] { 2 }, Ids(PredicateBuilder.Or<Item>("Name", "b").Compile()));
            Assert.Equal(new[] { 0, 1, 2 }, Ids(PredicateBuilder.Or<Item>(pairs).Compile()));
        }

        [Fact]
        public void IntFieldAskedWithNullComparesWithZero()
        {
            var pairs = new Dictionary<string, object> { { "Id", null } };

            // Only item 0 passes, so a null for an int field is compared as 0, both through And
            // and Or.
            Assert.Equal(new[] { 0 }, Ids(PredicateBuilder.And<Item>("Id", null).Compile()));
            Assert.Equal(new[] { 0 }, Ids(PredicateBuilder.Or<Item>(pairs).Compile()));
        }
    }
}
