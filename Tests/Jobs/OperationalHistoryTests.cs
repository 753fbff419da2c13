/*
 * Checks the operational history adapter against a pump on a serial line, joined with its gateway,
 * interactor and status bar feed as the program's container joins them. Join builds that chain and
 * hands back the adapter with a recording display and the status bar's values. Each test activates
 * the pump through Setup and then polls with Until, because values arrive on the program's own
 * threads. The tests cover the shown history, writing and resetting counters, register mapping in
 * the extended history file, leaving service mode after a device without extended history or a
 * failing read, and the file once the pump is silent.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Access;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters;
using InterfaceAdapters.Converters;
using InterfaceAdapters.DeviceInterfaces;
using InterfaceAdapters.OperationalHistory;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.ShowPumpDetails;
using nST2.FrameworksAndDrivers;
using SolmeTor;
using Xunit;

namespace Tests.Jobs
{
    public class OperationalHistoryTests
    {
        /// <summary>
        /// The last value shown for each title. Like the screen, a value is shown only in one of
        /// its own group's rows, numbered from 1.
        /// </summary>
        private class HistoryDisplay : IOperationalHistoryDisplay
        {
            /// <summary>
            /// Rows added so far for each group name; Show drops any value whose index is outside 1
            /// to that count, so a value reported before its row exists is not recorded.
            /// </summary>
            private readonly ConcurrentDictionary<string, int> rows = new ConcurrentDictionary<string, int>();

            /// <summary>
            /// Keyed by item name across all groups, so a name reported in two groups keeps
            /// whichever value arrived last.
            /// </summary>
            public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>();

            public bool Shows(string title, string value) => Values.TryGetValue(title, out var shown) && shown == value;

            private void Show(string group, int itemIndex, string itemName, string value)
            {
                // GetValueOrDefault gives 0 for a group with no rows, so nothing is recorded for
                // it; with two "id" rows, indexes 1 and 2 are recorded and 3 is not.
                if (itemIndex >= 1 && itemIndex <= rows.GetValueOrDefault(group))
                {
                    Values[itemName] = value;
                }
            }

            /// <summary>
            /// A group's first row sets its count to 1 and each later row adds one.
            /// </summary>
            private void AddRow(string group) => rows.AddOrUpdate(group, 1, (_, count) => count + 1);

            // The stand-in pads its texts with NULs.
            public void IdDataAvailable(int itemIndex, string itemName, string value) => Show("id", itemIndex, itemName, value.TrimEnd('\0'));
            public void DriveIdDataAvailable(int itemIndex, string itemName, string value) => Show("drive id", itemIndex, itemName, value.TrimEnd('\0'));
            /// <summary>
            /// Only the first element of the value array is kept, and units are ignored.
            /// </summary>
            public void PumpHistory1DataAvailable(int itemIndex, string itemName, string[] value, string units) => Show("history 1", itemIndex, itemName, value[0]);
            public void PumpHistory2DataAvailable(int itemIndex, string itemName, string[] value, string units) => Show("history 2", itemIndex, itemName, value[0]);
            public void PumpHistory3DataAvailable(int itemIndex, string itemName, string[] value, string units) => Show("history 3", itemIndex, itemName, value[0]);
            public void DriveHistoryDataAvailable(int itemIndex, string itemName, string[] value, string units) => Show("drive history", itemIndex, itemName, value[0]);
            public void AddIdDataParameterDisplayData(ParameterDisplayData displayData) => AddRow("id");
            public void AddDriveIdParameterDisplayData(ParameterDisplayData displayData) => AddRow("drive id");
            public void AddPumpHistory1ParamDisplayData(ParameterDisplayData displayData) => AddRow("history 1");
            public void AddPumpHistory2ParamDisplayData(ParameterDisplayData displayData) => AddRow("history 2");
            public void AddPumpHistory3ParamDisplayData(ParameterDisplayData displayData) => AddRow("history 3");
            public void AddDriveHistoryParamDisplayData(ParameterDisplayData displayData) => AddRow("drive history");
            /// <summary>
            /// Both maps are cleared, so values reported afterwards are recorded only once their
            /// rows are added again.
            /// </summary>
            public void RemoveDisplayParameters()
            {
                Values.Clear();
                rows.Clear();
            }
        }

        /// <summary>
        /// The adapter over the pump as the program's container joins it, with a display and the
        /// status bar's title and value feed.
        /// </summary>
        private static (OperationalHistoryAdapter, HistoryDisplay, ConcurrentDictionary<string, string>) Join(ConnectedPump pump)
        {
            // The same converter instance goes to both the gateway and the adapter.
            var converter = new OperationalHistoryDataConverter();
            var gateway = new OperationalHistoryGateway(new OperationalHistoryAccessor(pump.Controller, pump.Logger), pump.Config, converter,
                new ExtendedHistoryRecorder(), pump.Logger, new FullScaleValuesReader(pump.Controller, pump.Broker, pump.Logger));
            // The status bar interactor is handed to the history interactor below; the callback
            // keeps each title's latest value so a test can read fields such as the serial number.
            var statusBar = new PumpDetailsStatusBarInteractor(new PumpDetailsStatusBarGateway(new PumpDetailsStatusBarAccessor(pump.Controller, pump.Logger)));
            var statusBarValues = new ConcurrentDictionary<string, string>();
            statusBar.UpdateStatusBarParameterValues((title, value) => statusBarValues[title] = value);
            var adapter = new OperationalHistoryAdapter(converter, new OperationalHistoryInteractor(gateway, pump.Broker, statusBar), pump.Config,
                pump.Broker, new FilePathLocator(), new AccessControl(), pump.Logger);
            var display = new HistoryDisplay();
            // The presenter is added before Setup, so the display receives rows and values from
            // the very first read.
            adapter.AddPresenter(display);
            return (adapter, display, statusBarValues);
        }

        [Fact]
        public void TheHistoryIsRead_AnEditedCountIsWrittenBack_AndEachResetZeroesItsCounter()
        {
            using var pump = new ConnectedPump();
            var (adapter, display, statusBar) = Join(pump);

            // What Activate returns is handed to Setup, which starts the reading; the values then
            // arrive asynchronously.
            adapter.Setup(pump.Activate());

            // Seconds are shown as days: the stand-in holds 10,800,000 s run and 720,000 s since
            // the minor service.
            Assert.True(Until.True(() => display.Values.Count == 21), string.Join(", ", display.Values));
            Assert.Equal("nEXT P2", display.Values["Name"]);
            // 10,800,000 s / 86,400 s per day = 125.0.
            Assert.Equal("125.0", display.Values["Run Time Total"]);
            Assert.Equal("8.3", display.Values["Last Minor Service"]);
            Assert.Equal("41.7", display.Values["Last Major Service"]);
            Assert.Equal("412", display.Values["Cycle Count"]);
            // The serial number reaches the status bar feed, not the display, and still carries
            // NUL padding.
            Assert.Equal("X2403001234", statusBar["Serial Number"].TrimEnd('\0'));

            // Item index 3 with title Cycle Count and the new value 60; the read after it lets the
            // written value be shown.
            adapter.WriteHistory(new[] { new ParameterDisplayData(3, "Cycle Count", "60") });
            adapter.ReadHistory();
            Assert.True(Until.True(() => display.Shows("Cycle Count", "60")), display.Values["Cycle Count"]);

            // Each reset reads the history again. While reads overlap the accessor passes one reply
            // per register on, so a value it left stale is read once more.
            bool ShowsZero(string title)
            {
                // A 5 s wait first; if the zero is still not shown, one more read is started and
                // the default 20 s wait applies.
                if (Until.True(() => display.Shows(title, "0.0"), 5000))
                {
                    return true;
                }
                adapter.ReadHistory();
                return Until.True(() => display.Shows(title, "0.0"));
            }
            // Each reset is followed by its own check before the next reset is sent.
            adapter.Reset(ResetType.ResetMinor);
            Assert.True(ShowsZero("Last Minor Service"), display.Values["Last Minor Service"]);
            adapter.Reset(ResetType.ResetMajor);
            Assert.True(ShowsZero("Last Major Service"), display.Values["Last Major Service"]);
            adapter.Reset(ResetType.ResetRunTimeData);
            Assert.True(ShowsZero("Run Time Total"), display.Values["Run Time Total"]);
            // After all three resets, the next-service values are checked as the pump now reports
            // them.
            Assert.Equal(("75.0", "375.0"), (display.Values["Next Minor Service"], display.Values["Next Major Service"]));
        }

        [Fact]
        public async Task RegistersTheConfigurationGivesAsNumbers_LeaveTheNamedOnesAfterThemMapped()
        {
            using var pump = new ConnectedPump();
            var (adapter, display, _) = Join(pump);
            // Operation 0 of the user configuration sequence is given register 16 as a number, and
            // the first extended history parameter is given application_name's numeric register as
            // text.
            pump.Config.GetSequenceForActiveDevice(pump.Device, "Read User Configuration").Operations[0].Register = "16";
            var history = pump.Config.GetExtendedHistoryParamsForActiveDevice(pump.Device).HistoryParams;
            history[0].Register = pump.Config.DeviceParameterConfig.DeviceParameters.First(p => p.Identifier == "application_name").Register.ToString();
            adapter.Setup(pump.Activate());
            var file = Path.GetTempFileName();

            Assert.True(Until.True(() => display.Values.Count == 21), string.Join(", ", display.Values));
            // The extended history file is written only after the normal history read has settled.
            await adapter.ReadExtendedHistory(file);

            // The serial number line must still be present, so the named registers were mapped
            // after the numeric ones were set.
            Assert.Contains("Pump Serial Number\tX2403001234", File.ReadAllLines(file).Select(line => line.TrimEnd('\0')));
        }

        [Fact]
        public async Task ServiceModeIsLeft_AfterADeviceWithoutExtendedHistory_AndAfterAReadThatThrows()
        {
            using var pump = new ConnectedPump();
            var (adapter, display, _) = Join(pump);
            // Register 94 is read directly through the comms chain, outside the adapter; the test
            // expects it to read 0 once service mode is left.
            ushort[] ServiceKey() => ModbusStack.ReadRegisters(pump.Controller, pump.Line.Port, 94, 1);
            adapter.Setup(pump.Activate());
            Assert.True(Until.True(() => display.Values.Count == 21));

            // With its extended history list emptied, the device counts as one without extended
            // history for the file read that follows.
            pump.Config.ExtendedHistorySequence.ExtendedHistory.Clear();
            await adapter.ReadExtendedHistory(Path.GetTempFileName());
            // Only Values is cleared, not the rows, so the count of 21 below can be reached only
            // by values from the new read.
            display.Values.Clear();
            adapter.ReadHistory();

            Assert.True(Until.True(() => display.Values.Count == 21), string.Join(", ", display.Values));
            Assert.Equal(0, ServiceKey()[0]);

            // A name that no user parameter has is left without a register, and reading it throws.
            pump.Config.GetSequenceForActiveDevice(pump.Device, "Read User Configuration").Operations.Add(new DeviceDataModel.Operation { Name = "no_such_parameter", Type = "READ_HOLDING_REGISTERS", Length = 1 });
            // ReadHistory throws synchronously here, and the register is then polled until it
            // reads 0.
            Assert.ThrowsAny<System.Exception>(() => adapter.ReadHistory());
            Assert.True(Until.True(() => ServiceKey()[0] == 0));
        }

        [Fact]
        public async Task TheExtendedHistoryFileHoldsThePumpsValues_AndUnknownOnceThePumpIsSilent()
        {
            using var pump = new ConnectedPump();
            var (adapter, display, statusBar) = Join(pump);
            adapter.Setup(pump.Activate());
            var file = Path.GetTempFileName();

            await adapter.ReadExtendedHistory(file);

            // The identity lines come first; the stand-in pads its texts with NULs.
            var lines = File.ReadAllLines(file).Select(line => line.TrimEnd('\0')).ToArray();
            // lines[..4] is the file's first four lines, compared in order.
            Assert.Equal(new[]
            {
                "Pump Name\tnEXT P2", "Pump Serial Number\tX2403001234", "Drive Serial Number\tD2403000233", "Software Version\tB39649500 C",
            }, lines[..4]);
            Assert.Contains("Pump Run Seconds\t10800000", lines);
            Assert.Contains("Fault Count\t2", lines);
            // Ten lines in total, four of them the identity lines.
            Assert.Equal(10, lines.Length);

            // ExpectSilence is called before the pump is stopped, so the next file read gets no
            // replies.
            pump.ExpectSilence();
            pump.Line.StopPump();
            await adapter.ReadExtendedHistory(file);

            // The rewritten file keeps the same ten lines, each now ending in a tab followed by
            // Unknown.
            Assert.Equal(10, File.ReadAllLines(file).Length);
            Assert.All(File.ReadAllLines(file), line => Assert.EndsWith("\tUnknown", line));
        }
    }
}
