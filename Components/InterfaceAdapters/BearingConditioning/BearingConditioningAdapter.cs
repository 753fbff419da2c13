/*
 * Passes start and stop requests for bearing conditioning to the interactor and shows the phase
 * numbers it reports. The constructor registers StatusDataHandler with the interactor, and each
 * status value is then written to the display's CurrentPhaseNumber.
 */
namespace InterfaceAdapters.BearingConditioning
{
    using CoreComponents.UseCaseInteractors;
    using InterfaceAdapters.Presenters;
    using System.Threading.Tasks;

    public class BearingConditioningAdapter : IBearingConditioningAdapter
    {
        private IBearingConditioningInteractor _interactor;

        private IBearingConditioningDisplay _display;

        public async Task StartBearingConditioningAsync()
        {
            await _interactor.StartBearingConditioningAsync();
        }

        public async Task StopBearingConditioningAsync()
        {
            await _interactor.StopBearingConditioningAsync();
        }

        public BearingConditioningAdapter(IBearingConditioningInteractor interactor)
        {
            _interactor = interactor;
            _interactor.RegisterStatusDataHandler(StatusDataHandler);
        }

        /// <summary>
        /// RegisterDisplay must run before the interactor reports any status, because _display
        /// starts as null and is used here without a check.
        /// </summary>
        private void StatusDataHandler(int status)
        {
            _display.CurrentPhaseNumber = status;
        }

        //  keeping to Clean Architecture naming convention - whereby presenter is registered with adapter.
        public void RegisterDisplay(IBearingConditioningDisplay display)
        {
            _display = display;

        }
    }
}
