using System;
using System.IO;
using System.Runtime.InteropServices;
using FeuuData;
using TalneRa;
using Xunit;

namespace Tests.Database
{
    /// <summary>
    /// A new, empty update database in a temporary file, with the business classes over it.
    /// </summary>
    public sealed class FeuuDatabase
    {
        public SqlCompactRepo Repo { get; }
        public nEXTEmbeddedSoftwareBL Firmware { get; }
        public nEXTParameterInformationBL ParameterSets { get; }
        public FileDataBL Files { get; }
        public FileTypeBL FileTypes { get; }

        public FeuuDatabase()
        {
            var file = Path.Combine(Path.GetTempPath(), "nst2-" + Guid.NewGuid().ToString("N") + ".db");
            // The same entry the program's App.config names FeuuEntities, with the file given here.
            Repo = new SqlCompactRepo("metadata=res://*/TalneRa.Model.Feuu.csdl|res://*/TalneRa.Model.Feuu.ssdl|res://*/TalneRa.Model.Feuu.msl;" +
                "provider=System.Data.SQLite.EF6;provider connection string=\"data source=" + file +
                ";binaryguid=False;datetimeformatstring=yyyy-MM-dd HH:mm:ss.FFFFFFF\"");
            Firmware = new nEXTEmbeddedSoftwareBL(Repo);
            ParameterSets = new nEXTParameterInformationBL(Repo);
            Files = new FileDataBL(Repo);
            FileTypes = new FileTypeBL(Repo);
        }
    }

    /// <summary>
    /// A test that needs the database: System.Data.SQLite's native interop exists for x86-64 only.
    /// </summary>
    public sealed class DatabaseFactAttribute : FactAttribute
    {
        /// <summary>
        /// Why a database test cannot run here; null where it can.
        /// </summary>
        public static string SkipReason =>
            RuntimeInformation.ProcessArchitecture != Architecture.X64 ? "System.Data.SQLite's native interop exists for x86-64 only" : null;

        public DatabaseFactAttribute()
        {
            Skip = SkipReason;
        }
    }
}
