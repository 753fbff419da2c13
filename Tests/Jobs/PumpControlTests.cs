/*
 * Sends pump commands through PumpControlAdapter and watches status through PumpStatusAdapter,
 * both over one MonitoredPump. It checks that commands change the pump's registers and that the
 * status presenter follows. Join builds the PumpCommandProcessor and returns it as well, so tests
 * can wait for its ActiveDevice. The first test also drops the pump by pausing a silent line, then
 * selects it again and counts reports to show a new report follows. The others read the command
 * register directly, or silence the pump and send a command with no device.
 */
using System.Threading;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.PumpControl;
using InterfaceAdapters.PumpStatus;
using SolmeTor.Pump;
using Xunit;

namespace Tests.Jobs
{
    public class PumpControlTests
    {
        /// <summary>
        /// The last status and alarm state shown.
        /// </summary>
        private sealed class StatusPresenter : IPumpStatusPresenter
        {
            /// <summary>
            /// Null until the first report arrives, hence the ?. in the first wait.
            /// </summary>
            public PresentationPumpStatusData Status { get; private set; }
            /// <summary>
            /// Counted so that a report after re-selection can be told from earlier ones.
            /// </summary>
            public int StatusReports { get; private set; }
            public bool Alarm { get; private set; }
            public void StatusUpdateAvailable(PresentationPumpStatusData status) { Status = status; StatusReports++; }
            public void AlarmSetState(bool active) => Alarm = active;
        }

        private static (PumpControlAdapter, PumpStatusAdapter, PumpCommandProcessor) Join(MonitoredPump pump)
        {
            var processor = new PumpCommandProcessor(pump.Monitor, pump.Pump.Controller, pump.Pump.Logger);
            var control = new PumpControlAdapter(new PumpCommandProcessorInteractor(new PumpCommandProcessorGateway(processor, pump.Pump.Broker), pump.Pump.Broker));
            var status = new PumpStatusAdapter(new PumpStatusInteractor(pump.MonitorGateway));
            return (control, status, processor);
        }

        [Fact]
        public void StopAndStartReachThePump_TheIndicatorsFollowItsStatusRegister_AlsoWhenItIsSelectedAgainAfterADrop()
        {
            using var pump = new MonitoredPump();
            var (control, status, _) = Join(pump);
            var presenter = new StatusPresenter();
            status.AddPresenter(presenter);
            // Monitoring starts before the pump is made active, as the program's screen starts it, so
            // the first status and alarm reports reach the presenter.
            status.StartUpdateMonitoring();
            pump.Pump.Activate();

            // The stand-in runs at normal speed with its alarm bit set.
            Assert.True(Until.True(() => presenter.Status?.PumpStatusDescription == "Normal, Above Ramp Speed" && presenter.Alarm));

            // Its status register follows the command: 0 (stopped) after stop, 2 after start.
            control.StopPump();
            Assert.True(Until.True(() => presenter.Status.Stopped));

            control.StartPump();
            Assert.True(Until.True(() => presenter.Status.PumpStatusDescription == "Accelerating"));

            // Silent until it is dropped, then selected again while it still reports accelerating:
            // the indicators are told its status anew.
            pump.Pump.ExpectSilence();
            // With silence expected, pausing the line lets the broker drop the device; the line is
            // unpaused before Activate so the pump can be found again.
            pump.Pump.Line.PausePump(true);
            Assert.True(Until.True(() => pump.Pump.Broker.ActiveDevice == null));
            pump.Pump.Line.PausePump(false);
            // Waits after unpausing, before the report count is taken and the pump is selected
            // again.
            Thread.Sleep(500);
            var reports = presenter.StatusReports;
            pump.Pump.Activate();
            // A higher count together with Accelerating shows the status was reported again after
            // re-selection, not left over from before the drop.
            Assert.True(Until.True(() => presenter.StatusReports > reports && presenter.Status.PumpStatusDescription == "Accelerating"));
        }

        [Fact]
        public void StandbyAndVentCommandsLeaveTheirOwnCodesInTheCommandRegister()
        {
            using var pump = new MonitoredPump();
            var (control, _, processor) = Join(pump);
            var device = pump.Pump.Activate();
            // The test waits until the processor has picked up the active device before sending
            // commands.
            Assert.True(Until.True(() => processor.ActiveDevice != null));
            // Reads one register at 80 on the device's channel; a null read counts as no match.
            bool CommandRegisterHolds(ushort code) => ModbusStack.ReadRegisters(pump.Pump.Controller, device.Channel, 80, 1)?[0] == code;

            control.EnableStandby();
            Assert.True(Until.True(() => CommandRegisterHolds(3)));
            control.DisableStandby();
            Assert.True(Until.True(() => CommandRegisterHolds(4)));
            control.CloseVent();
            Assert.True(Until.True(() => CommandRegisterHolds(5)));
        }

        [Fact]
        public void WhenThePumpStopsAnswering_ItIsDropped_AndLaterCommandsGoNowhere()
        {
            using var pump = new MonitoredPump();
            var (control, _, processor) = Join(pump);
            pump.Pump.Activate();
            Assert.True(Until.True(() => processor.ActiveDevice != null));

            pump.Pump.ExpectSilence();
            pump.Pump.Line.StopPump();

            Assert.True(Until.True(() => pump.Pump.Broker.ActiveDevice == null && processor.ActiveDevice == null));
            // With no active device this call must return without throwing; the test makes no
            // further check.
            control.StartPump();
        }
    }
}
