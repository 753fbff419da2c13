namespace TalneRa
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    /// <summary>
    /// Entity Framework finds this configuration by itself because it sits in the assembly of
    /// IxravikEntities; on .NET no machine-wide configuration lists the SQLite provider. It is
    /// registered under both invariant names: "System.Data.SQLite.EF6", the provider of the store
    /// model and of the connection string, and "System.Data.SQLite", the name Entity Framework
    /// finds for the factory behind each open SQLiteConnection.
    /// </summary>
    public class FeuuDbConfiguration : DbConfiguration
    {
        public FeuuDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);

            var providerServices = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderServices("System.Data.SQLite", providerServices);
            SetProviderServices("System.Data.SQLite.EF6", providerServices);

            // The tables come from the shipped script, not from the model.
            SetDatabaseInitializer(new FeuuDatabaseInitializer());
        }
    }
}
