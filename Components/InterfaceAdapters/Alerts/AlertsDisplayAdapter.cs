/*
 * Passes alert data from a request handler to every registered display. StartAlertsProcessing
 * sends a StartDataCapture request that carries AlertsUpdateAvailable as its callback, and each
 * batch of alerts the handler delivers is handed to the displays in the order they were added.
 * FilterInactiveAlerts works separately, pruning entries whose CurrentAlert is false from each
 * display's own data while holding a lock on this instance.
 */
using System.Collections.Generic;
using ConfigurationSettingsInterfaces;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters.Alerts
{
    public class AlertsDisplayAdapter : IAlertsDisplayAdapter
    {
        public AlertsDisplayAdapter(IRequestHandler<AlertsDisplayRequestMessage, AlertsDisplayResponseMessage> requestHandler, IAppSettingsConfig appConfig)
        {
            _requestHandler = requestHandler;
            _appConfig = appConfig;
            _displays = new List<IAlertsDisplay>();
        }

        private IRequestHandler<AlertsDisplayRequestMessage, AlertsDisplayResponseMessage> _requestHandler { get; set; }

        public void AddPresenter(IAlertsDisplay display)
        {
            _displays.Add(display);
        }

        public void StartAlertsProcessing()
        {
            var requestMessage = new AlertsDisplayRequestMessage(AlertsDisplayRequestMessageType.StartDataCapture);
            // The callback is attached before Handle runs, so the handler has it when it starts
            // delivering data.
            requestMessage.AlertsDataAvailableHandler = AlertsUpdateAvailable;

            _requestHandler.Handle(requestMessage);
        }

        public void FilterInactiveAlerts()
        {
            lock(this)
            {
                foreach(var display in _displays)
                {
                    // The loop runs backwards so RemoveAt never shifts an entry that has not been
                    // checked yet; with three entries, removing index 2 leaves indexes 0 and 1
                    // where they were.
                    for(var i = display.AlertsDisplayData.Count - 1; i >= 0; --i)
                    {
                        if(!display.AlertsDisplayData[i].CurrentAlert)
                        {
                            display.AlertsDisplayData.RemoveAt(i);
                        }
                        // This runs once for each entry visited, so a display whose data is
                        // already empty gets no count update.
                        display.UpdateAlertsCount();
                    }
                }
            }
        }

        private void AlertsUpdateAvailable(IEnumerable<AlertsData> alerts)
        {
            foreach(var display in _displays)
            {
                display.DisplayAlertsInformation(alerts);
            }
        }

        private IAppSettingsConfig _appConfig;

        private IList<IAlertsDisplay> _displays;
    }
}
