using System.Configuration;
using System.Data.Linq;
using SqlServer;

namespace Example
{
    /// <summary>
    /// The shop's LINQ to SQL context, on the connection string named Shop.
    /// </summary>
    public class ShopContext : DataContext
    {
        /// <summary>
        /// Opens the SQL Server stand-in on the Shop connection string.
        /// </summary>
        public ShopContext()
            : base(new SqlServerConnection(ConfigurationManager.ConnectionStrings["Shop"].ConnectionString))
        {
        }
    }
}
