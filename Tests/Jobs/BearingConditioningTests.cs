/*
 * Drives bearing conditioning through its adapter, interactor and gateway on a ConnectedPump and
 * watches the phase number reported to a display. Join builds that chain and registers the display
 * before the pump is activated, so the display sees the pump's phase from the first read. The
 * tests then start and stop a run, or silence the pump mid-run, and wait for the phase number to
 * follow.
 */
using System.Threading.Tasks;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.BearingConditioning;
using InterfaceAdapters.Presenters;
using Xunit;

namespace Tests.Jobs
{
    public class BearingConditioningTests
    {
        /// <summary>
        /// -1 until the first phase is shown.
        /// </summary>
        private sealed class PhaseDisplay : IBearingConditioningDisplay
        {
            public int CurrentPhaseNumber { get; set; } = -1;
        }

        private static (BearingConditioningAdapter, PhaseDisplay) Join(ConnectedPump pump)
        {
            var adapter = new BearingConditioningAdapter(new BearingConditioningInteractor(new BearingConditioningGateway(pump.Controller, pump.Config), pump.Broker));
            var display = new PhaseDisplay();
            adapter.RegisterDisplay(display);
            return (adapter, display);
        }

        [Fact]
        public async Task ARunStartsInThePumpsFirstPhase_AndStoppingEndsIt()
        {
            using var pump = new ConnectedPump();
            var (adapter, display) = Join(pump);
            pump.Activate();
            // Waiting for 0 proves a phase was shown, because the display starts at -1 and the
            // pump is idle at 0.
            Assert.True(Until.True(() => display.CurrentPhaseNumber == 0));

            // The stand-in's run-in status shows phase 1 once the phase 1 command is written, and
            // idle again after a stop command.
            await adapter.StartBearingConditioningAsync();
            Assert.True(Until.True(() => display.CurrentPhaseNumber == 1));

            await adapter.StopBearingConditioningAsync();
            Assert.True(Until.True(() => display.CurrentPhaseNumber == 0));
        }

        [Fact]
        public async Task WhenThePumpStopsAnsweringDuringARun_ItIsDropped_AndThePhaseReturnsToIdle()
        {
            using var pump = new ConnectedPump();
            var (adapter, display) = Join(pump);
            pump.Activate();
            await adapter.StartBearingConditioningAsync();
            Assert.True(Until.True(() => display.CurrentPhaseNumber == 1));

            // Silence is expected before the line stops the pump. The broker must then drop the
            // device, and the display must go back to phase 0.
            pump.ExpectSilence();
            pump.Line.StopPump();

            Assert.True(Until.True(() => pump.Broker.ActiveDevice == null && display.CurrentPhaseNumber == 0));
        }
    }
}
