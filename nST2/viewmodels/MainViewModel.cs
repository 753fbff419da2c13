/*
 * Hosts the main window as a Caliburn conductor with one active item and decides which tabs are
 * visible. Each tab's visibility is held as a visible or collapsed string. DisplayTabs recomputes
 * these strings whenever the active device or the access level changes, combining the current user
 * name, whether a device is connected and the device's pump type. The sidebar is conducted with
 * this window, and a command toggles its collapsed state.
 */
using Access;
using Caliburn.Micro;
using ConfigurationSettings;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using nST2.Resources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;

namespace nST2.viewmodels
{
    public class MainViewModel : Conductor<object>.Collection.OneActive
    {
        private bool sidebarCollapsed;        
        /// <summary>
        /// All tab flags start collapsed; the constructor's DisplayTabs(false) then sets the real
        /// starting state.
        /// </summary>
        private string _enableTab = ResourceStrings.CollapsedString;
        private string _enableFlashUpgrade = ResourceStrings.CollapsedString;
        private string _enableDataSync = ResourceStrings.CollapsedString;
        private string _enableParamView = ResourceStrings.CollapsedString;
        private string _enableBconTab = ResourceStrings.CollapsedString;
        private int _selectedTab;
        private DeviceData _activeDevice;
        private IAccessControl _accessControl;
        private IDeviceConnectionBroker _connectionBroker;
        private List<Operations> _enableOperationControls;
        private IFeatureAccessLevelReader _featureAccess;

        public ISidebarViewModel Sidebar { get; }

        public MainViewModel(ISidebarViewModel sideBarViewModel, IAccessControl accessControl, IDeviceConnectionBroker connectionBroker,
            IFeatureAccessLevelReader featureAccess)
        {
            // The window title comes from the application settings; a missing key gives a null
            // title.
            DisplayName = ConfigurationManager.AppSettings[ResourceStrings.ApplicationNameConfigKeyString];
            Sidebar = sideBarViewModel;
            // Ties the sidebar's activation and closing to this conductor.
            Sidebar.ConductWith(this);

            _accessControl = accessControl;
            _accessControl.AccessLevelChanged += OnAccessLevelChanged;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _enableOperationControls = new List<Operations>();
            _featureAccess = featureAccess;

            SelectedTab = 0;
            // Starts in the no-device state. DisplayTabs reads _accessControl.Current.Name, so a
            // current access level must exist at construction.
            DisplayTabs(false);
        }

        /// <summary>
        /// Keeps the latest device so later access level changes can recompute the tabs. For a
        /// connected device, it also fetches the operation history feature's operations for the
        /// current level and the device's family and variant.
        /// </summary>
        private void DeviceChangedHandler(DeviceData device)
        {
            _activeDevice = device;
            if (_activeDevice != null)
            {
                _enableOperationControls = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.OpHistoryFeature,
                    _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
                DisplayTabs(true);
            }
            else
            {
                DisplayTabs(false);
            }
        }

        /// <summary>
        /// Recomputes the tabs for the new access level using the last known device.
        /// </summary>
        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            if (_activeDevice == null)
            {
                DisplayTabs(false);
            }
            else
            {
                DisplayTabs(true);
            }
        }

        /// <summary>
        /// Sets the visibility of each tab, based upon whether a device is connected (or not)
        /// and for readonly users
        /// </summary>
        /// <param name="isEnabled">True, if a device is connected, otherwise false</param>
        public void DisplayTabs(bool isEnabled)
        {
            // Defaults first, then each rule below in order; a later rule overrides an earlier
            // one.
            EnableTab = ResourceStrings.VisibleString;
            EnableFlashUpgrade = ResourceStrings.VisibleString;
            EnableDataSync = ResourceStrings.VisibleString;
            EnableParamView = ResourceStrings.CollapsedString;
            EnableBconTab = ResourceStrings.CollapsedString;

            // Readonly users can only view the operations history tab
            if (_accessControl.Current.Name.Equals(ResourceStrings.ReadonlyUser))
            {
                EnableFlashUpgrade = ResourceStrings.CollapsedString;
                EnableDataSync = ResourceStrings.CollapsedString;
            }

            // Parameter view is only shown for developer users (after a device has been connected)
            if (_accessControl.Current.Name.Equals(ResourceStrings.DeveloperUser) && _activeDevice != null)
            {
                EnableParamView = ResourceStrings.VisibleString;
            }

            // Overwrite, if no device has been connected
            if (!isEnabled)
            {
                // Data sync is not collapsed here, so non-readonly users keep that tab without a
                // device; param view needs _activeDevice and is already collapsed when there is
                // none.
                EnableTab = ResourceStrings.CollapsedString;
                EnableFlashUpgrade = ResourceStrings.CollapsedString;
                EnableBconTab = ResourceStrings.CollapsedString;
            }

            // Tested against _activeDevice rather than isEnabled. Example: a readonly user with a
            // brushless controller connected ends with EnableTab visible and every other flag
            // collapsed.
            if (!_accessControl.Current.Name.Equals(ResourceStrings.ReadonlyUser)
                && _activeDevice != null && _activeDevice.PumpId == DeviceDataModel.Identity.PumpType.BrushlessController)
            {
                EnableBconTab = ResourceStrings.VisibleString;
            }

            // Every recomputation returns the selection to the first tab, including access level
            // changes with no device change.
            SelectedTab = 0;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
        }

        public bool SidebarCollapsed
        {
            get { return sidebarCollapsed; }
            // Set raises the change notification only when the value differs.
            set { Set(ref sidebarCollapsed, value); }
        }

        public RelayCommand ToggleSidebarCollapsed
        {
            get
            {
                // A new command is built on each read; executing it flips SidebarCollapsed and
                // passes the new state to the sidebar.
                return new RelayCommand((_) =>
                {
                    SidebarCollapsed = !SidebarCollapsed;
                    Sidebar.ActiveSidebarToggle(SidebarCollapsed);
                });
            }
        }

        public string EnableTab
        {
            get
            {
                return _enableTab;
            }
            set
            {
                // This and the other tab flag setters notify even when the value is unchanged.
                _enableTab = value;
                NotifyOfPropertyChange(() => EnableTab);
            }
        }
        
        public string EnableFlashUpgrade
        {
            get
            {
                return _enableFlashUpgrade;
            }
            set
            {
                _enableFlashUpgrade = value;
                NotifyOfPropertyChange(() => EnableFlashUpgrade);
            }
        }

        public string EnableDataSync
        {
            get
            {
                return _enableDataSync;
            }
            set
            {
                _enableDataSync = value;
                NotifyOfPropertyChange(() => EnableDataSync);
            }
        }
        public string EnableParamView
        {
            get
            {
                return _enableParamView;
            }
            set
            {
                _enableParamView = value;
                NotifyOfPropertyChange(() => EnableParamView);
            }
        }
        public string EnableBconTab
        {
            get
            {
                return _enableBconTab;
            }
            set
            {
                _enableBconTab = value;
                NotifyOfPropertyChange(() => EnableBconTab);
            }
        }

        public int SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                _selectedTab = value;
                NotifyOfPropertyChange(() => SelectedTab);
            }
        }
    }
}
