using System.Data.Linq.Mapping;

namespace Example
{
    /// <summary>
    /// A link row between a category and a tag.
    /// </summary>
    [Table]
    public class CategoryTag
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public int TagId { get; set; }
    }
}
