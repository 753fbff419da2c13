/*
 * Tests the sync as the sync screen drives it: FeuuDataSyncAdapter over its interactor, gateway
 * and a SyncDataController built on a FeuuDatabase. Join registers a SyncProgress presenter that
 * records each callback as a short text in arrival order, so a whole run can be compared as one
 * sequence. One test syncs from a local SyncServer and expects a started and completed pair for
 * each stage. The other points at an address where nothing answers, expects an error at Firmware
 * with no stage completed, and restores the default address in finally.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CoreComponents.UseCaseInteractors;
using EvvaNor;
using InterfaceAdapters.DataSync;
using InterfaceAdapters.Presenters;
using Tests.Database;
using Xunit;

namespace Tests.Jobs
{
    public class FeuuDataSyncTests
    {
        /// <summary>
        /// The stages the sync screen is told of, in order.
        /// </summary>
        private class SyncProgress : IEvvaNorPresenter
        {
            /// <summary>
            /// The queue keeps callbacks in the order they were enqueued, whatever thread they
            /// arrive on.
            /// </summary>
            public ConcurrentQueue<string> Told { get; } = new ConcurrentQueue<string>();

            public void ErrorOccurred(SyncStage syncStage) => Told.Enqueue("error " + syncStage);
            public void StartedSyncUpdateStage(SyncStage syncStage) => Told.Enqueue("started " + syncStage);
            public void CompletedSyncUpdateStage(SyncStage syncStage) => Told.Enqueue("completed " + syncStage);
            public void Cancelled() => Told.Enqueue("cancelled");
        }

        private static (FeuuDataSyncAdapter, SyncProgress) Join(FeuuDatabase database)
        {
            var controller = new SyncDataController(new SyncServiceClientWrapper(), database.Firmware, database.ParameterSets, database.Files, database.FileTypes);
            var adapter = new FeuuDataSyncAdapter(new FeuuDataSyncInteractor(new FeuuDataSyncGateway(controller)));
            var progress = new SyncProgress();
            adapter.RegisterPresenter(progress);
            return (adapter, progress);
        }

        [DatabaseFact]
        public async Task TheSyncFillsTheDatabase_AndTheScreenIsToldOfEachStage()
        {
            var database = new FeuuDatabase();
            using var server = new SyncServer();
            var (adapter, progress) = Join(database);

            await adapter.StartSyncProcess();

            // Each stage must start and complete before the next one starts, in the order
            // Firmware, ParameterSet, FileType, FileData.
            Assert.Equal(new[]
            {
                "started Firmware", "completed Firmware", "started ParameterSet", "completed ParameterSet",
                "started FileType", "completed FileType", "started FileData", "completed FileData"
            }, progress.Told);
            Assert.Equal(2, database.Firmware.GetnEXTEmbeddedSoftwareList().Count);
            Assert.Equal(2, database.ParameterSets.GetnEXTParameterInformationList().Count);
        }

        [DatabaseFact]
        public async Task AServerThatDoesNotAnswer_ShowsAnErrorAtTheFirstStage()
        {
            var database = new FeuuDatabase();
            SyncServer.PointTheProgramAt("https://127.0.0.1:9/nST2Sync/service.asmx");
            try
            {
                var (adapter, progress) = Join(database);

                await adapter.StartSyncProcess();

                Assert.Contains("error Firmware", progress.Told);
                // No stage may report completion once the first stage has failed.
                Assert.DoesNotContain(progress.Told, x => x.StartsWith("completed"));
                // The empty store shows that the failed stage wrote nothing.
                Assert.Empty(database.Firmware.GetnEXTEmbeddedSoftwareList());
            }
            finally
            {
                SyncServer.PointTheProgramAt(null);
            }
        }
    }
}
