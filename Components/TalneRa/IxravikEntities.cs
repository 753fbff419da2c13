/*
 * Entity Framework context over four sets, which SqlCompactRepo creates and disposes inside each
 * of its calls.
 */
namespace TalneRa
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Database-first context: the model comes from the "IxravikEntities" connection entry, not
    /// from these classes.
    /// </summary>
    public class IxravikEntities : DbContext
    {
        public IxravikEntities()
            : base("name=IxravikEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here makes any attempt to build the model from these classes fail, so the
            // mapping has to come from the configured model metadata.
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<FileData> FileDatas { get; set; }
        public DbSet<FileTypeEntity> FileTypes { get; set; }
        public DbSet<EmbeddedSoftware> EmbeddedSoftwares { get; set; }
        public DbSet<ParameterInformation> ParameterInformations { get; set; }

        /// <summary>
        /// The constructor SqlCompactRepo uses; DbContext accepts either a "name=..." entry or a
        /// full connection string.
        /// </summary>
        public IxravikEntities(string connectionString) : base(connectionString)
        {
        }
    }
}
