/*
 * Interface for registering alert displays, starting alert capture and pruning inactive alerts.
 */
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters.Alerts
{
    public interface IAlertsDisplayAdapter
    {
        void AddPresenter(IAlertsDisplay display);
        void StartAlertsProcessing();
        void FilterInactiveAlerts();
    }
}
