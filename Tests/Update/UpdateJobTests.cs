/*
 * Runs the update job through UpdateBench, one bench per test, each disposed at the end. The
 * search reads the pump's firmware and parameter set and proposes newer compatible ones. The
 * gateway flashes firmware as file records and writes parameter sets into the pump's registers,
 * raising begin, progress, complete or error events that the bench records in order. The last test
 * drives the wizard's interactor to apply firmware and then a parameter set chosen from files.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Access;
using InterfaceAdapters.UserAccess;
using Tests.Database;
using Xunit;

namespace Tests.Update
{
    public class UpdateJobTests
    {
        [DatabaseFact]
        public void TheSearchReadsThePumpsSoftware_AndProposesTheNewestCompatibleFirmwareAndParameterSet()
        {
            using var bench = new UpdateBench();

            bench.Searched();

            Assert.Equal(new[] { "pump B39649500 C / D39649300 A", "proposed parameter set D39649300 B", "parameter set up to date False",
                "proposed firmware B39649500 D", "firmware up to date False" }, bench.Events);
            // The search leaves its proposals in the shared UpgradeFiles last; the gateway's lists start from them.
            Assert.True(Jobs.Until.True(() => bench.UpgradeFiles.CurrentParameterSet != null, 2000));
            // Assert.Single also requires that exactly one firmware is offered.
            Assert.Equal("B39649500 D", Assert.Single(bench.Gateway.FindFirmware()).FirmwareNumber);
            Assert.Equal("D39649300 B", Assert.Single(bench.Gateway.FindParameterSets()).ParameterSetName);
        }

        [DatabaseFact]
        public void FlashingFirmware_SendsItsBinThenItsDatAsFileRecordsInOrder_WithBeginProgressAndComplete()
        {
            using var bench = new UpdateBench();

            bench.Gateway.UpdateFirmware(bench.Firmware("B39649500 D").ID);

            Assert.True(bench.Saw("complete"), string.Join(", ", bench.Events));
            // Each "begin" names the file and its record count, and progress counts each file's
            // records from 1. So file 1 sends four records and file 2 sends two.
            Assert.Equal(new[] { "begin 1 4", "progress 1 1", "progress 1 2", "progress 1 3", "progress 1 4",
                "begin 2 2", "progress 2 1", "progress 2 2", "complete" }, bench.Events);
            // The records written are file/record pairs counted from 0, and they match the begin
            // counts above.
            Assert.Equal(new[] { "1/0", "1/1", "1/2", "1/3", "2/0", "2/1" }, bench.FileRecordsWritten());
        }

        [DatabaseFact]
        public void ProgrammingAParameterSet_WritesItsRegistersIntoThePump_AndReportsCompletion()
        {
            using var bench = new UpdateBench();

            Assert.True(bench.Gateway.UpdateParameterSet(bench.ParameterSet("D39649300 B").ID));

            Assert.True(bench.Saw("complete"), string.Join(", ", bench.Events));
            // The parameter set is file 0 with seven writes: one begin, progress 1 to 7, then
            // complete.
            Assert.Equal(new[] { "begin 0 7" }.Concat(Enumerable.Range(1, 7).Select(i => $"progress 0 {i}")).Append("complete"), bench.Events);
            // The set's first and last writes: its drawing number and the ramp timer period.
            Assert.Equal("D39649300 B", bench.ReadText(32, 8));
            Assert.Equal(new ushort[] { 0x000A }, bench.ReadRegisters(0x04B0, 1));
        }

        [DatabaseFact]
        public void APumpWhoseLatchedFaultStaysSetAfterAParameterSet_EndsTheUpdateInAnError()
        {
            // Bit 0x200 of register 99, also after the general reset.
            using var bench = new UpdateBench(UpdateBench.PumpData(("[24, 128, 16, 0, 4,", "[24, 128, 16, 512, 4,")));

            bench.Gateway.UpdateParameterSet(bench.ParameterSet("D39649300 B").ID);

            // The error can come late, after the set is written and the reset is tried, hence the
            // 30 second wait.
            Assert.True(bench.Saw("error", 30000), string.Join(", ", bench.Events));
            Assert.DoesNotContain("complete", bench.Events);
        }

        [DatabaseFact]
        public void APumpThatStopsAnsweringWhileAParameterSetIsWritten_EndsTheUpdateInAnError()
        {
            using var bench = new UpdateBench();
            // The handler runs once the gateway begins writing, so the pump falls silent partway
            // through the set. The short timeout with no retries makes the error arrive quickly.
            bench.Gateway.OnUpdateBegin += (file, count) =>
            {
                bench.Controller.SetReadTimeoutMs(bench.Line.Port, 200);
                bench.Controller.SetRetryAttempts(bench.Line.Port, 0);
                bench.Line.StopPump();
            };

            bench.Gateway.UpdateParameterSet(bench.ParameterSet("D39649300 B").ID);

            Assert.True(bench.Saw("error", 30000), string.Join(", ", bench.Events));
            Assert.DoesNotContain("complete", bench.Events);
        }

        [DatabaseFact]
        public void FirmwareAndThenAParameterSetChosenFromFiles_AreBothWrittenByTheWizardsUpdate()
        {
            using var bench = new UpdateBench();
            var folder = SyncServer.StoredFiles();
            // The set is made for the chosen firmware, not the pump's present one, so only a
            // developer may choose it; that level's password hash is a placeholder, so the user
            // starts at it.
            var access = new AccessControl();
            // Only the developer level is given to Init, so that is the level the user holds.
            access.Init(AccessLevels.GetAccessLevels().Where(level => level.Level.Level == AccessLevels.Developer));
            var interactor = bench.Interactor(access);
            var wizard = new ConcurrentQueue<string>();
            interactor.OnFirmwareUpdateComplete += () => wizard.Enqueue("firmware updated");
            interactor.OnParameterSetUpdateComplete += () => wizard.Enqueue("parameter set updated");
            interactor.OnFullUpdateComplete += () => wizard.Enqueue("update complete");

            interactor.Search();
            Assert.True(bench.Saw("firmware up to date"), string.Join(", ", bench.Events));
            interactor.SelectSoftwareFile(Path.Combine(folder, "B39649500D.hdr"));
            interactor.SelectParameterFile(Path.Combine(folder, "D39649300B.txt"));
            // Next on the first page, then on each finished step until the wizard shows the update complete.
            interactor.FindCandidateUpdateOptions();
            // Each pass waits up to 60 seconds for one more wizard event, then presses next once.
            // The loop ends when the last event is "update complete" or when a wait fails.
            for (var steps = 1; Jobs.Until.True(() => wizard.Count >= steps, 60000) && wizard.Last() != "update complete"; steps++)
            {
                interactor.SelectNextUpdateInProgressStep();
            }

            // The firmware must finish before the parameter set, and the full update only after
            // both.
            Assert.Equal(new[] { "firmware updated", "parameter set updated", "update complete" }, wizard);
            // The wizard sends the same file records as flashing the firmware directly.
            Assert.Equal(new[] { "1/0", "1/1", "1/2", "1/3", "2/0", "2/1" }, bench.FileRecordsWritten());
            Assert.Equal("D39649300 B", bench.ReadText(32, 8));
        }
    }
}
