using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.Alerts;
using InterfaceAdapters.Presenters;
using Xunit;

namespace Tests.Jobs
{
    public class AlertsTests
    {
        /// <summary>
        /// Every list of alerts handed to the display, in order.
        /// </summary>
        private sealed class AlertsDisplay : IAlertsDisplay
        {
            public List<List<AlertsData>> Reports { get; } = new List<List<AlertsData>>();
            public ObservableCollection<AlertsDisplayData> AlertsDisplayData { get; set; }
            public void DisplayAlertsInformation(IEnumerable<AlertsData> alerts) { lock (Reports) Reports.Add(alerts.ToList()); }
            public void UpdateAlertsCount() { }
            public bool Shown(AlertType type, string title) { lock (Reports) return Reports.Any(report => report.Any(alert => alert.Type == type && alert.Title == title)); }
            public List<AlertsData> Last { get { lock (Reports) return Reports.LastOrDefault(); } }
        }

        /// <summary>
        /// The alerts chain as the program's container joins it, processing started as the alerts
        /// view model starts it; the interactor is handed back to end its polling.
        /// </summary>
        private static (AlertsDisplayInteractor, AlertsDisplay) Join(ConnectedPump pump)
        {
            var interactor = new AlertsDisplayInteractor(new WarningAlertsGateway(pump.Controller, pump.Config, pump.Broker),
                new FaultAlertsGateway(pump.Controller, pump.Config, pump.Broker), pump.Broker);
            var adapter = new AlertsDisplayAdapter(interactor, pump.Config);
            var display = new AlertsDisplay();
            adapter.AddPresenter(display);
            adapter.StartAlertsProcessing();
            return (interactor, display);
        }

        [Fact]
        public void TheActiveFaultAndWarningAreDecodedFromThePumpsRegisters()
        {
            using var pump = new ConnectedPump();
            var (interactor, display) = Join(pump);
            using var polling = interactor;

            pump.Activate();

            // The stand-in's fault word is 4 and its warning word 16.
            Assert.True(Until.True(() => display.Shown(AlertType.FAULT, "Over current") && display.Shown(AlertType.WARNING, "Service due")));
        }

        [Fact]
        public void WhenThePumpStopsAnswering_ItIsDropped_AndTheDisplayIsCleared()
        {
            using var pump = new ConnectedPump();
            var (interactor, display) = Join(pump);
            using var polling = interactor;
            pump.Activate();
            Assert.True(Until.True(() => display.Shown(AlertType.FAULT, "Over current")));

            // Only the alerts poll talks to the pump here, so its reads are what fail.
            pump.ExpectSilence();
            pump.Line.StopPump();

            Assert.True(Until.True(() => pump.Broker.ActiveDevice == null && display.Last.Count == 0, 60000));
        }
    }
}
