/*
 * Sends pump status out to presenters. StartUpdateMonitoring hands two callbacks to the status
 * interactor, which then delivers raw status and alarm state. Each raw status is converted once
 * per update, and that same converted value goes to every presenter.
 */
namespace InterfaceAdapters.PumpStatus
{
    using System.Collections.Generic;
    using CoreComponents.DomainEntities;
    using CoreComponents.UseCaseInteractors;
    using InterfaceAdapters.Presenters;

    /// <summary>
    /// Converts each pump status from the interactor for presentation and passes it, and every
    /// alarm change, to all registered presenters.
    /// </summary>
    public class PumpStatusAdapter : IPumpStatusAdapter
    {
        private IPumpStatusInteractor _interactor;

        private PumpControlAndStatusConverter _converter = new PumpControlAndStatusConverter();

        /// <summary>
        /// Presenters added after monitoring starts still get later updates. The list allows
        /// duplicates, so a presenter added twice is called twice.
        /// </summary>
        private IList<IPumpStatusPresenter> _presenters = new List<IPumpStatusPresenter>();

        public PumpStatusAdapter(IPumpStatusInteractor interactor)
        {
            _interactor = interactor;
        }

        public void StartUpdateMonitoring()
        {
            _interactor.StartMonitoring(StatusUpdateAvailable, AlarmSetState);
        }

        public void StopUpdateMonitoring()
        {
            _interactor.StopMonitoring();
        }

        public void AddPresenter(IPumpStatusPresenter presenter)
        {
            _presenters.Add(presenter);
        }

        /// <summary>
        /// Public, unlike StatusUpdateAvailable, so it can be called directly as well as through
        /// the interactor.
        /// </summary>
        public void AlarmSetState(bool active)
        {
            foreach (var presenter in _presenters)
            {
                presenter.AlarmSetState(active);
            }
        }

        private void StatusUpdateAvailable(PumpStatusData status)
        {
            var presentationStatus = _converter.ConvertStatus(status.StatusData);

            foreach (var presenter in _presenters)
            {
                presenter.StatusUpdateAvailable(presentationStatus);
            }
        }
    }
}
