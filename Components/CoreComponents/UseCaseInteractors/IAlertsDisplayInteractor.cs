/*
 * Declares reading alerts in response to an alerts display request message.
 */
using CoreComponents.UseCaseInteractors;

namespace CoreComponents.UseCaseInteractors
{
    public interface IAlertsDisplayInteractor
    {
        void ReadAlerts(AlertsDisplayRequestMessage request);
    }
}
