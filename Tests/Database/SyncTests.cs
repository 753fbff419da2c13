/*
 * Runs the sync controller against a local SyncServer and checks what it stores in a new
 * FeuuDatabase. Each test builds a controller, collects its stage events in ConcurrentQueues,
 * awaits DoSync and then reads the database's stores back. The server's data folder is edited to
 * change a record or lose a file. The unanswered-server test repoints the program's service
 * address and restores it in finally, so later tests see the default.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvvaNor;
using FeuuDataInterfaces;
using Xunit;

namespace Tests.Database
{
    public class SyncTests
    {
        /// <summary>
        /// The controller writes into the four stores of the database it is given, so reading those
        /// stores after DoSync shows what the sync stored.
        /// </summary>
        private static SyncDataController Controller(FeuuDatabase database) =>
            new SyncDataController(new SyncServiceClientWrapper(), database.Firmware, database.ParameterSets, database.Files, database.FileTypes);

        [DatabaseFact]
        public async Task ASyncFillsAnEmptyDatabase_AndASecondReplacesARecordWhoseTimeStampChanged()
        {
            var database = new FeuuDatabase();
            using var server = new SyncServer();
            var completed = new ConcurrentQueue<SyncStage>();
            var controller = Controller(database);
            controller.OnCompleted += completed.Enqueue;

            await controller.DoSync();

            // Assert.Equal compares the queue in order, so the stages must complete in this order
            // and none may complete twice.
            Assert.Equal(new[] { SyncStage.Firmware, SyncStage.ParameterSet, SyncStage.FileType, SyncStage.FileData }, completed);
            Assert.Equal(2, database.Firmware.GetnEXTEmbeddedSoftwareList().Count);
            Assert.Equal(2, database.ParameterSets.GetnEXTParameterInformationList().Count);
            Assert.Equal(4, database.FileTypes.GetFileTypes().Count);
            var firmware = database.Firmware.GetnEXTEmbeddedSoftwareList().Single(f => f.FirmwareNumber == "B39649500 C");
            // The firmware's BinFileLink must resolve in the files store, and the 512 bytes show
            // that its file data came down with it.
            Assert.Equal(512, database.Files.GetFileByID(firmware.BinFileLink).Data.Length);

            var records = Path.Combine(server.DataFolder, "nEXTEmbeddedSoftware.xml");
            // Only this record's time stamp and description change on the server. The second sync,
            // with a new controller, must replace the stored record rather than add one, so the
            // count stays 2 and the link still resolves to 512 bytes.
            File.WriteAllText(records, File.ReadAllText(records)
                .Replace("<TimeStamp>2024-03-01T09:30:00</TimeStamp>", "<TimeStamp>2024-10-01T08:00:00</TimeStamp>")
                .Replace("nEXT P2 drive application, issue C", "nEXT P2 drive application, issue C, reissued"));
            await Controller(database).DoSync();

            firmware = database.Firmware.GetnEXTEmbeddedSoftwareList().Single(f => f.FirmwareNumber == "B39649500 C");
            Assert.Equal("nEXT P2 drive application, issue C, reissued", firmware.Description);
            Assert.Equal(2, database.Firmware.GetnEXTEmbeddedSoftwareList().Count);
            Assert.Equal(512, database.Files.GetFileByID(firmware.BinFileLink).Data.Length);
        }

        [DatabaseFact]
        public async Task AFileTheServerListsButCannotSend_EndsInOnErrorForTheFileDataStage()
        {
            var database = new FeuuDatabase();
            using var server = new SyncServer();
            // B39649500D.hdr's record stays in the list but is no longer found under its ID.
            var files = Path.Combine(server.DataFolder, "FileData");
            // The file's record stays in the listing, but its data file is renamed, so the server
            // cannot return it.
            File.Move(Path.Combine(files, "8c8b156b-2c4f-437d-b463-21503addc7a9.xml"), Path.Combine(files, "moved.xml"));
            var completed = new ConcurrentQueue<SyncStage>();
            var errors = new ConcurrentQueue<SyncStage>();
            var controller = Controller(database);
            controller.OnCompleted += completed.Enqueue;
            controller.OnError += errors.Enqueue;

            await controller.DoSync();

            // Only FileData reports an error; the stages before it are not in the error queue.
            Assert.Equal(new[] { SyncStage.FileData }, errors);
            Assert.DoesNotContain(SyncStage.FileData, completed);
        }

        [DatabaseFact]
        public async Task AServerThatDoesNotAnswer_EndsInOnErrorForTheFirstStage()
        {
            var database = new FeuuDatabase();
            // Nothing is expected to answer on port 9 of the loopback address, so the first
            // request fails.
            SyncServer.PointTheProgramAt("https://127.0.0.1:9/nST2Sync/service.asmx");
            try
            {
                var errors = new ConcurrentQueue<SyncStage>();
                var controller = Controller(database);
                controller.OnError += errors.Enqueue;

                await controller.DoSync();

                Assert.Equal(SyncStage.Firmware, errors.First());
                Assert.Empty(database.Firmware.GetnEXTEmbeddedSoftwareList());
            }
            finally
            {
                SyncServer.PointTheProgramAt(null);
            }
        }
    }
}
