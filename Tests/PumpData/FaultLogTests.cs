/*
 * Checks the fault log accessor against a pump on a serial line. Start reports the pump's
 * identity, histories and full-scale values; EnumerateLogEntries reports each log entry and then
 * null; Save writes a report file. ActivePump builds the accessor, activates the pump and hands
 * both back, leaving the caller to dispose the pump. The second test stops the pump before the log
 * is read and checks that only the end of the log is reported.
 */
using System.Collections.Concurrent;
using System.IO;
using BrasaNex;
using DeviceDataModel;
using DeviceDataModel.FaultLog;
using DeviceDataModel.History;
using DeviceDataModel.Identity;
using Xunit;

namespace Tests.PumpData
{
    public class FaultLogTests
    {
        /// <summary>
        /// The pump comes back undisposed; each test disposes it with a using declaration.
        /// </summary>
        private static (ConnectedPump, FaultLogDataAccessor) ActivePump()
        {
            var pump = new ConnectedPump();
            var accessor = new FaultLogDataAccessor(pump.Controller, pump.Broker, pump.Logger);
            pump.Activate();
            return (pump, accessor);
        }

        [Fact]
        public void ThePumpIsIdentified_EveryLogEntryIsRead_ThenNull_AndTheReportIsSaved()
        {
            var (pump, accessor) = ActivePump();
            using var line = pump;
            var identities = new BlockingCollection<(PumpIdData, PumpHistory, DriveHistory, FullScaleValues)>();
            accessor.Start((id, pumpHistory, driveHistory, fsv) => identities.Add((id, pumpHistory, driveHistory, fsv)));

            Assert.True(identities.TryTake(out var identity, 20000));
            var (id, history, drive, fullScale) = identity;
            Assert.Equal("nEXT P2", id.Pump.Name);
            Assert.Equal(2, drive.FaultCount);
            Assert.NotEqual(0u, history.RunSeconds);
            Assert.Equal(1600.0, fullScale.Value(FullScaleValues.ScaleType.F_Fsv));

            var entries = new BlockingCollection<FaultLogEntry>();
            // A null entry marks the end of the log; it becomes an entry with Index
            // ushort.MaxValue, so the end can be checked like any other entry.
            accessor.EnumerateLogEntries(entry => entries.Add(entry ?? new FaultLogEntry { Index = ushort.MaxValue }));
            Assert.True(entries.TryTake(out var first, 20000));
            Assert.True(entries.TryTake(out var second, 20000));
            Assert.True(entries.TryTake(out var end, 20000));
            // Expected order: index 0, then index 1, then the end marker.
            Assert.Equal(((ushort)0, (ushort)1, ushort.MaxValue), (first.Index, second.Index, end.Index));
            Assert.NotEqual(first.RunSeconds, second.RunSeconds);

            var file = Path.GetTempFileName();
            // first + second.ToString() joins the text of both entries, and the file must hold
            // exactly that text.
            accessor.Save(file, first + second.ToString());
            Assert.Equal(first + second.ToString(), File.ReadAllText(file));
        }

        [Fact]
        public void WhenThePumpStopsAnsweringDuringLogReading_TheReadingEnds()
        {
            var (pump, accessor) = ActivePump();
            using var line = pump;
            var identities = new BlockingCollection<PumpIdData>();
            accessor.Start((id, pumpHistory, driveHistory, fsv) => identities.Add(id));
            Assert.True(identities.TryTake(out _, 20000));

            // ExpectSilence comes before the pump is stopped, so the reads that follow are
            // expected to fail.
            pump.ExpectSilence();
            pump.Line.StopPump();
            var entries = new BlockingCollection<FaultLogEntry>();
            accessor.EnumerateLogEntries(entry => entries.Add(entry ?? new FaultLogEntry { Index = ushort.MaxValue }));

            // Only the end marker arrives, so whoever waits for the log stops waiting.
            Assert.True(entries.TryTake(out var end, 3000));
            Assert.Equal(ushort.MaxValue, end.Index);
            // A further second with nothing arriving shows that no entry follows the end marker.
            Assert.False(entries.TryTake(out _, 1000));
        }
    }
}
