/*
 * Checks the pump details status bar job. Join wires the status bar adapter to a recording
 * presenter. It also builds an operational history adapter whose interactor shares the same status
 * bar interactor, and the identity read by the history job fills the bar's name, platform, part
 * number and serial texts through that shared interactor. The recording presenter queues every
 * change of the comms indicator, so the tests can check the order of states, including the
 * sequence seen when the pump falls silent. The first test also checks the text and colour that
 * DataSyncSettings gives for the age of the last sync.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Access;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using InterfaceAdapters;
using InterfaceAdapters.Converters;
using InterfaceAdapters.DeviceInterfaces;
using InterfaceAdapters.OperationalHistory;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.ShowPumpDetails;
using nST2.FrameworksAndDrivers;
using Xunit;

namespace Tests.Jobs
{
    public class StatusBarTests
    {
        /// <summary>
        /// The texts shown, and each comms indicator state in the order it was set.
        /// </summary>
        private sealed class StatusBar : IPumpDetailsStatusBarPresenter
        {
            /// <summary>
            /// The adapters call the presenter from their own threads while the test reads it. A
            /// concurrent queue keeps the states in the order they were set.
            /// </summary>
            public ConcurrentQueue<string> Comms { get; } = new ConcurrentQueue<string>();
            public bool CommStatusError { get; private set; }
            public ObservableCollection<DisplayPumpDetails> PumpDetails { get; set; } = new ObservableCollection<DisplayPumpDetails>();
            public ObservableCollection<DisplayPumpInfo> DisplayPumpInfoCache { get; set; } = new ObservableCollection<DisplayPumpInfo>();
            public string PumpName { get; set; }
            public string PumpPlatform { get; set; }
            public string PumpDrawingNumber { get; set; }
            public string PumpSerialNumber { get; set; }
            public void SetWarningStatus() => Comms.Enqueue("warning");
            /// <summary>
            /// Only error sets CommStatusError and only ok or none clear it. A warning leaves it as
            /// it was.
            /// </summary>
            public void SetErrorStatus() { CommStatusError = true; Comms.Enqueue("error"); }
            public void SetOKStatus() { CommStatusError = false; Comms.Enqueue("ok"); }
            public void SetDefaultCommsStatusIndicator() { CommStatusError = false; Comms.Enqueue("none"); }
            /// <summary>
            /// These two are empty because no test here checks the bootloader notice or the default
            /// values.
            /// </summary>
            public void ShowRunningBootloaderNotification() { }
            public void SetDefaultValues() { }
        }

        /// <summary>
        /// The operational history screen, which the program always has: the history adapter hands
        /// the pump's identity on once per screen.
        /// </summary>
        private sealed class HistoryScreen : IOperationalHistoryDisplay
        {
            /// <summary>
            /// Every member is empty. The screen only has to be there so the history adapter has a
            /// presenter to hand the identity on for. Nothing it receives is checked.
            /// </summary>
            public void IdDataAvailable(int itemIndex, string itemName, string value) { }
            public void DriveIdDataAvailable(int itemIndex, string itemName, string value) { }
            public void PumpHistory1DataAvailable(int itemIndex, string itemName, string[] value, string units) { }
            public void PumpHistory2DataAvailable(int itemIndex, string itemName, string[] value, string units) { }
            public void PumpHistory3DataAvailable(int itemIndex, string itemName, string[] value, string units) { }
            public void DriveHistoryDataAvailable(int itemIndex, string itemName, string[] value, string units) { }
            public void AddIdDataParameterDisplayData(ParameterDisplayData displayData) { }
            public void AddDriveIdParameterDisplayData(ParameterDisplayData displayData) { }
            public void AddPumpHistory1ParamDisplayData(ParameterDisplayData displayData) { }
            public void AddPumpHistory2ParamDisplayData(ParameterDisplayData displayData) { }
            public void AddPumpHistory3ParamDisplayData(ParameterDisplayData displayData) { }
            public void AddDriveHistoryParamDisplayData(ParameterDisplayData displayData) { }
            public void RemoveDisplayParameters() { }
        }

        /// <summary>
        /// The status bar over the pump as the program's container joins it; the pump's identity
        /// reaches it through the operational history read.
        /// </summary>
        private static (StatusBar, OperationalHistoryAdapter) Join(MonitoredPump pump)
        {
            var connected = pump.Pump;
            // This one status bar interactor goes to both the status bar adapter and the history
            // interactor, and sharing it is what carries the history read's identity onto the bar.
            var statusBarInteractor = new PumpDetailsStatusBarInteractor(new PumpDetailsStatusBarGateway(new PumpDetailsStatusBarAccessor(connected.Controller, connected.Logger)));
            var statusBar = new PumpDetailsStatusBarAdapter(connected.Broker, connected.Config, statusBarInteractor, connected.Logger);
            var presenter = new StatusBar();
            // The presenter is registered before the pump is activated, so no update is missed.
            statusBar.RegisterPresenter(presenter);

            var converter = new OperationalHistoryDataConverter();
            var historyGateway = new OperationalHistoryGateway(new OperationalHistoryAccessor(connected.Controller, connected.Logger), connected.Config, converter,
                new ExtendedHistoryRecorder(), connected.Logger, pump.FullScaleValues);
            var history = new OperationalHistoryAdapter(converter, new OperationalHistoryInteractor(historyGateway, connected.Broker, statusBarInteractor),
                connected.Config, connected.Broker, new FilePathLocator(), new AccessControl(), connected.Logger);
            // With no screen added, the identity would be handed on zero times and the bar would
            // stay empty.
            history.AddPresenter(new HistoryScreen());
            return (presenter, history);
        }

        [Fact]
        public void ThePumpsIdentityAndCommsState_AndTheDaysSinceTheLastSyncAreShown()
        {
            using var pump = new MonitoredPump();
            var (statusBar, history) = Join(pump);

            // Activate returns the active device, and Setup starts the history read on that
            // device.
            history.Setup(pump.Pump.Activate());

            // The stand-in pads its texts with NULs.
            Assert.True(Until.True(() => statusBar.PumpSerialNumber?.TrimEnd('\0') == "Serial Number: X2403001234"), statusBar.PumpSerialNumber);
            Assert.Equal("Name: nEXT P2", statusBar.PumpName.TrimEnd('\0'));
            Assert.Equal("Platform: nEXT drive", statusBar.PumpPlatform.TrimEnd('\0'));
            Assert.Equal("Part Number: B39649001 A", statusBar.PumpDrawingNumber.TrimEnd('\0'));
            // Distinct collapses the repeated ok updates. A healthy read must never have shown a
            // warning, an error or none.
            Assert.Equal(new[] { "ok" }, statusBar.Comms.Distinct());

            // The last sync's age as a sentence, on a "#RRGGBB" background.
            var sync = new DataSyncSettings(pump.Pump.Logger);
            // The test writes and deletes this file and sees GetLastSyncDays change, which shows
            // it is the file DataSyncSettings reads, under the working directory.
            var syncFile = Path.Combine(Directory.GetCurrentDirectory(), ".nST2Sync", "LastSync.txt");
            try
            {
                // UpdateLastSyncLog records the current time, so the age is under a day.
                sync.UpdateLastSyncLog();
                Assert.Equal(("time of last sync: within the last 24 hours", "#8BE41A"), (sync.GetLastSyncDays(out var colour), colour));
                // A time 12.25 days back, written as text in the current culture, reads as "12
                // days ago". Only whole days appear and the colour stays the same.
                File.WriteAllText(syncFile, DateTime.UtcNow.AddDays(-12.25).ToString());
                Assert.Equal(("time of last sync: 12 days ago", "#8BE41A"), (sync.GetLastSyncDays(out colour), colour));
                File.Delete(syncFile);
                // With no file at all the text is "never" and the colour changes.
                Assert.Equal(("time of last sync: never", "#AF2E00"), (sync.GetLastSyncDays(out colour), colour));
            }
            finally
            {
                // Deleting again in finally keeps a failed assertion from leaving a sync record
                // for later runs. File.Delete does not throw when the file is already gone.
                File.Delete(syncFile);
            }
        }

        [Fact]
        public void WhenThePumpStopsAnswering_TheCommsIndicatorWarnsThenShowsTheError_AndTheBarIsCleared()
        {
            using var pump = new MonitoredPump();
            var (statusBar, history) = Join(pump);
            history.Setup(pump.Pump.Activate());
            // Waiting for the identity first means the later "Name: --" can only come from the
            // loss of comms.
            Assert.True(Until.True(() => statusBar.PumpName?.TrimEnd('\0') == "Name: nEXT P2"));

            pump.Pump.ExpectSilence();
            pump.Pump.Line.StopPump();

            // Losing comms resets the texts to placeholders, which are compared exactly, without
            // trimming.
            Assert.True(Until.True(() => statusBar.PumpName == "Name: --"), statusBar.PumpName);
            // Replies still on their way before the silence set it to OK.
            Assert.Equal(new[] { "warning", "error", "none" }, statusBar.Comms.SkipWhile(state => state == "ok"));
        }
    }
}
