/*
 * Runs the sync service as a child dotnet process on a private temporary copy of its data folder.
 * The constructor reads the address the service prints and writes it into the program's
 * SyncServiceAddress setting. Dispose removes that setting and kills the process tree. StoredFiles
 * decodes the service's file records into a new folder so tests can compare content.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace Tests.Database
{
    /// <summary>
    /// The sync server stand-in on a free port of 127.0.0.1, serving a copy of its data folder, with
    /// the program's SyncServiceAddress setting pointing at it.
    /// </summary>
    public sealed class SyncServer : IDisposable
    {
        private readonly Process _server;

        public string DataFolder { get; }

        public SyncServer()
        {
            var standIn = Path.Combine(PumpLine.RepositoryRoot, "stubs", "SyncService");
            // A unique folder per instance keeps the service's writes off the repository copy and
            // apart from other instances.
            DataFolder = Path.Combine(Path.GetTempPath(), "nst2-sync-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(Path.Combine(standIn, "data"), "*", SearchOption.AllDirectories))
            {
                // Relative paths are kept, so subfolders are mirrored.
                var copy = Path.Combine(DataFolder, Path.GetRelativePath(Path.Combine(standIn, "data"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var address = new ManualResetEventSlim();
            string url = null;
            // Port 0 leaves the choice of port to the system, so the real address is known only
            // from the service's output.
            var info = new ProcessStartInfo("dotnet", $"{Path.Combine(standIn, "bin", PumpLine.BuildConfiguration, "net10.0", "SyncService.dll")} --port 0 --data {DataFolder}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            _server = Process.Start(info);
            // Subscribed before BeginOutputReadLine, so no line is missed; only the first
            // "serving" line sets url, and Set wakes the constructor.
            _server.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null && e.Data.Contains("serving") && url == null)
                {
                    url = Array.Find(e.Data.Split(' '), word => word.StartsWith("https://"));
                    address.Set();
                }
            };
            _server.BeginOutputReadLine();
            // Throws after 30 s instead of letting the test hang.
            if (!address.Wait(30000))
            {
                throw new TimeoutException("The sync server did not start.");
            }
            PointTheProgramAt(url);
        }

        /// <summary>
        /// The files the stand-in holds, written under their names to a new folder.
        /// </summary>
        public static string StoredFiles()
        {
            var folder = Path.Combine(Path.GetTempPath(), "nst2-files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var record in Directory.GetFiles(Path.Combine(PumpLine.RepositoryRoot, "stubs", "SyncService", "data", "FileData")))
            {
                var file = XDocument.Load(record).Root;
                // Each record is XML with a FuleName and base64 Data element; a name repeated
                // across records overwrites the earlier file.
                File.WriteAllBytes(Path.Combine(folder, file.Element("FuleName").Value), Convert.FromBase64String(file.Element("Data").Value));
            }
            return folder;
        }

        /// <summary>
        /// Sets the program's SyncServiceAddress setting; null removes it.
        /// </summary>
        public static void PointTheProgramAt(string url)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing first keeps Add from duplicating the key and also serves the null case.
            config.AppSettings.Settings.Remove("SyncServiceAddress");
            if (url != null)
            {
                config.AppSettings.Settings.Add("SyncServiceAddress", url);
            }
            config.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, this process would keep reading the cached appSettings.
            ConfigurationManager.RefreshSection("appSettings");
        }

        public void Dispose()
        {
            // The setting is cleared before the process stops, so later code does not point at a
            // dead address.
            PointTheProgramAt(null);
            // Kill(true) ends the whole process tree; WaitForExit makes sure it is gone before the
            // next test.
            _server.Kill(true);
            _server.WaitForExit();
        }
    }
}
