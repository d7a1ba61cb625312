using System.Data.Linq.Mapping;

namespace Example
{
    /// <summary>
    /// A category of the shop: a node of a tree, that can be locked.
    /// </summary>
    [Table]
    public class Category
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public int? ParentId { get; set; }

        [Column]
        public bool? Locked { get; set; }
    }
}
