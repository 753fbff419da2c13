namespace TalneRa
{
    using System.Data.Entity;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Creates the tables of the local update database from the embedded script
    /// TalneRa.Model.CreateTables.sql when the database lacks any of them; SQLite creates the file
    /// itself when it opens a missing one. Existing tables and their rows are never touched: the
    /// script only holds CREATE TABLE IF NOT EXISTS statements.
    /// </summary>
    public class FeuuDatabaseInitializer : IDatabaseInitializer<IxravikEntities>
    {
        private const string ScriptResourceName = "TalneRa.Model.CreateTables.sql";

        private const string CountTablesSql =
            "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name IN " +
            "('FileData', 'FileType', 'EmbeddedSoftware', 'ParameterInformation')";

        public void InitializeDatabase(IxravikEntities context)
        {
            long tableCount = context.Database.SqlQuery<long>(CountTablesSql).Single();

            if (tableCount < 4)
            {
                context.Database.ExecuteSqlCommand(ReadScript());
            }
        }

        private static string ReadScript()
        {
            using (var stream = typeof(FeuuDatabaseInitializer).Assembly.GetManifestResourceStream(ScriptResourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("The embedded table script is missing.", ScriptResourceName);
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
