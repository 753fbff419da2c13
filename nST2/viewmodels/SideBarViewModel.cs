/*
 * Switches CurrentViewModel between a devices page and an icons page. The devices view model is
 * resolved once in the constructor, which ends on the devices page. The icons view model is
 * resolved only on the first ActiveSidebarToggle call, where true shows icons and false shows
 * devices.
 */
using Caliburn.Micro;

namespace nST2.viewmodels
{
    public class SideBarViewModel : Conductor<object>, ISidebarViewModel, IActivate, IDeactivate
    {
        private IShowIconsViewModel _showIconsViewModel;
        private IShowDevicesViewModel _showDevicesViewModel;
        private ViewModelBase _currentViewModel;

        public ViewModelBase CurrentViewModel
        {
            get
            {
                return _currentViewModel;
            }
            set
            {
                _currentViewModel = value;
                NotifyOfPropertyChange(() => CurrentViewModel);
            }
        }

        public SideBarViewModel()
        {
            _showDevicesViewModel = DependencyInjector.Instance.Resolve<IShowDevicesViewModel>();
            // Runs before the icons view model is resolved, so it sets CurrentViewModel to null
            // until the next line replaces it.
            LoadPageForIcons();
            LoadPageForDevices();
        }

        public void ActiveSidebarToggle(bool toggleStatus)
        {
            if (_showIconsViewModel == null)
            {
                _showIconsViewModel = DependencyInjector.Instance.Resolve<IShowIconsViewModel>();
            }

            if (toggleStatus)
            {
                LoadPageForIcons();
            }
            else
            {
                LoadPageForDevices();
            }
        }

        #region ChildViews

        private void LoadPageForDevices()
        {
            CurrentViewModel = _showDevicesViewModel;
        }
        private void LoadPageForIcons()
        {
            CurrentViewModel = _showIconsViewModel;
        }

        #endregion
    }
}
