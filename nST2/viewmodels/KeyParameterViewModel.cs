/*
 * Switches the key parameter area between the status gauge and an empty hidden gauge screen,
 * following the connection broker's active device notifications. Both child view models are
 * resolved once from the dependency injector. Switching between them only replaces
 * CurrentViewModel, whose change notification lets the view show the chosen screen.
 */
using Caliburn.Micro;
using ConnectionManagerInterfaces;
using DeviceDataModel;
namespace nST2.viewmodels
{
    public class KeyParameterViewModel : Screen, IKeyParameterViewModel, ViewModelBase
    {
        private ViewModelBase _currentViewModel;
        private IDeviceConnectionBroker _deviceDetectorGateway;
        private IStatusGaugeViewModel _statusGaugeViewModel;
        private IHiddenGaugeViewModel _hiddenGaugeViewModel;
        public ViewModelBase CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {

                _currentViewModel = value;
                NotifyOfPropertyChange(() => CurrentViewModel);
            }
        }

        private void LoadPageForStatusGauge()
        {
            CurrentViewModel = _statusGaugeViewModel;
        }

        private void LoadPageForHiddenGauge()
        {
            CurrentViewModel = _hiddenGaugeViewModel;
        }
        public KeyParameterViewModel(IDeviceConnectionBroker deviceDetectorGateway)
        {
            _deviceDetectorGateway = deviceDetectorGateway;
            // The callback receives the new active device, or null when none is active.
            _deviceDetectorGateway.RegisterForActiveDeviceNotification(ActiveDeviceChanged);

            _hiddenGaugeViewModel = DependencyInjector.Instance.Resolve<IHiddenGaugeViewModel>();
            _statusGaugeViewModel = DependencyInjector.Instance.Resolve<IStatusGaugeViewModel>();
            LoadPageForStatusGauge();
            // Loading the status gauge and then the hidden gauge leaves the hidden gauge showing
            // until a device notification arrives.
            LoadPageForHiddenGauge();
        }
        public void ActiveDeviceChanged(DeviceData deviceData)
        {
            // A non-null device shows the status gauge; null shows the hidden gauge.
            if (deviceData != null)
                this.LoadPageForStatusGauge();
            else
                this.LoadPageForHiddenGauge();
        }
    }
}
