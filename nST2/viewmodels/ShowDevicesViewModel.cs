/*
 * Backs a device-list view: it keeps an observable list of devices found by a scan adapter, lets
 * the user start or stop scans and pick a device, and mirrors connection and comms state into
 * bound properties. It registers itself as presenter with the scan adapter and registers
 * DeviceChangedHandler with the connection broker's active-device notification. A one-second timer
 * drives the automatic flow while no device is active: it scans when the list is empty and
 * otherwise selects the first listed device. When a device becomes active the timer and scan stop;
 * when the active device becomes null the list is cleared and the timer restarts. Both collections
 * are set up for WPF collection synchronization with one shared lock object.
 */
using Caliburn.Micro;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.ShowDevices;
using InterfaceAdapters.ShowPumpDetails;
using nST2.Resources;
using nST2.views;
using Access;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using SystemLogger;
using MaterialDesignThemes.Wpf;

namespace nST2.viewmodels
{
    public class ShowDevicesViewModel : Screen, IShowDevicesViewModel, IShowDevicesPresenter
    {
        private IShowDevicesAdapterUI _deviceScanAdapter;
        private IPumpDetailsStatusBarAdapter _statusBarAdapter;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceDisplayInfo _selectedDevice;
        private string _scanToolTip = string.Empty;
        private ExternalWindow extWindow;
        private readonly IAccessControl _accessControl;
        private SystemLogger.ISystemLogWrapper _logger;
        private bool isSelectable;
        private ObservableCollection<DisplayPumpInfo> _displayPumpDetailData;
        private string _portName;
        private string _currentUser;
        private Visibility _disconnectContextMenuVisible;
        private readonly string DefaultSelectedPort = ResourceStrings.DefaultSelectedPortText;
        private readonly string SelectConduitText = ResourceStrings.SelectConduitText;   
        /// <summary>
        /// Drives OnTimedEvent once a second; enabled only while no device is active.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Last value passed to DeviceChangedHandler; null means nothing is connected, which allows
        /// auto-selection and skips the disconnect in ScanAsync.
        /// </summary>
        private DeviceData _activeDevice;
        private bool _performingDeviceScan;
        
        private readonly PackIconKind StartScanImage = PackIconKind.MagnifyScan;
        private readonly PackIconKind StopScanImage = PackIconKind.CancelCircleOutline;
        private PackIconKind _scanButtonImage;
        /// <summary>
        /// Shared by WPF's collection synchronization and by every write to or enumeration of
        /// AvailableDevices in this class.
        /// </summary>
        private object _lock = new object();
        private string _showScanningTextString = string.Empty;
        private string _selectText;
        private readonly string CommsOkImageSource = ResourceStrings.CommsOkImage;
        private readonly string CommsErrorImageSource = ResourceStrings.CommsErrorImage;
        private bool _commsLinkError;

        public ShowDevicesViewModel(IShowDevicesAdapterUI detectDevicesAdapter, 
                                    IPumpDetailsStatusBarAdapter statusBarAdapter, 
                                    IDeviceConnectionBroker connectionBroker,
                                    IAccessControl accessControl,
                                    ISystemLogWrapper logger)
        {
            AvailableDevices = new ObservableCollection<DeviceDisplayInfo>();
            // Lets WPF take _lock while it reads the list, so AddDevice and ClearDevices, which
            // lock the same object, can change it from other threads.
            BindingOperations.EnableCollectionSynchronization(AvailableDevices, _lock);

            _portName = DefaultSelectedPort;
            _selectText = SelectConduitText;
            _scanButtonImage = StartScanImage;
            ScanToolTip = ResourceStrings.StartScanToolTip;

            _connectionBroker = connectionBroker;
            DisconnectContextMenuVisible = Visibility.Hidden;

            _deviceScanAdapter = detectDevicesAdapter;
            // Runs only after AvailableDevices exists, because the adapter now holds this instance
            // as its presenter and AddDevice and ClearDevices write to that list.
            _deviceScanAdapter.RegisterDisplay(this);

            _statusBarAdapter = statusBarAdapter;

            DisplayPumpDetailData = new ObservableCollection<DisplayPumpInfo>();

            BindingOperations.EnableCollectionSynchronization(DisplayPumpDetailData, _lock);

            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

            _accessControl = accessControl;
            accessControl.AccessLevelChanged += OnAccessLevelChanged;
            CurrentUser = _accessControl.Current.Name;

            // No synchronizing object is set, so Elapsed fires on a thread-pool thread, off the UI
            // thread, with the first tick one second after construction.
            _timer = new Timer(1000);
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;
            _timer.Enabled = true;
            _logger = logger;
        }

        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            CurrentUser = _accessControl.Current.Name;
        }

        /// <summary>
        /// Example: not scanning and the list is empty, so a scan starts. Later, still scanning
        /// with two devices found and nothing active or selected, the first test fails and the
        /// second picks device 0. Exceptions are logged and swallowed, so later ticks still run.
        /// </summary>
        public void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                if (!PerformingDeviceScan && this.AvailableDevices.Count == 0)
                {
                    // Scan for available devices if we have none
                    Scan();
                }
                else if (_activeDevice == null && SelectedDevice == null && AvailableDevices.Count >= 1)
                {
                    // If we have nothing, then choose the first device on the list
                    SelectedDevice = AvailableDevices[0];
                    // SelectedDevice is now non-null, so later ticks skip this branch until the
                    // selection is cleared.
                    SelectDevice(_selectedDevice);
                }
            }
            catch
            {
                _logger.Debug("Problem in periodic scan check: " + e);
            }
        }

        private void DeviceChangedHandler(DeviceData deviceData)
        {
            // Runs in both cases, blanking the previous device's status values.
            ResetToolTip();
            _activeDevice = deviceData;

            if (_activeDevice == null)
            {
                
                // With no active device, empty the list and restart the timer so its next tick
                // rescans, unless a scan is still flagged as running.
                ClearDevices();
                _timer.Enabled = true;
                DisconnectContextMenuVisible = Visibility.Hidden;
            }
            else
            {
                // With a device active, stop the periodic checks and any running scan, and offer
                // the disconnect menu.
                _timer.Enabled = false;
                _deviceScanAdapter.StopDeviceScan();
                DisconnectContextMenuVisible = Visibility.Visible;
            }
        }

        public void DisplayToolTip()
        {
            // Replaces the whole collection with the adapter's formatted one; the setter raises
            // the change notification.
            DisplayPumpDetailData = _statusBarAdapter.DisplayFormattedToolTip();
        }

        public void ResetToolTip()
        {
            // Blanks the values in place, so the rows and the collection object stay the same.
            foreach (DisplayPumpInfo displayPumpInfo in DisplayPumpDetailData)
            {
                displayPumpInfo.ItemValue = string.Empty;
            }
        }

        /// <summary>
        /// async void wrapper so the timer and the view can start a scan without awaiting it.
        /// </summary>
        public async void Scan()
        {
            await ScanAsync();
        }

        /// <summary>
        /// Works as a toggle: a call while PerformingDeviceScan is true only stops the scan.
        /// Otherwise it disconnects any active device, empties the list, disables selection and
        /// sets the scanning flag before awaiting the adapter.
        /// </summary>
        public async Task ScanAsync()
        {
            try
            {
                if (PerformingDeviceScan)
                {
                    _deviceScanAdapter.StopDeviceScan();
                    PerformingDeviceScan = false;
                    RefreshDisplay();
                    return;
                }

                if (_activeDevice != null)
                {
                    // If somehow an active device exists, then disconnect it
                    DisconnectDevice();
                }

                // Start from scratch
                ClearDevices();
                SelectEnabled = false;
                PerformingDeviceScan = true;

                // Normal completion of this await leaves PerformingDeviceScan true; within this
                // class, only the stop branch and the general exception handler set it false.
                await _deviceScanAdapter.StartDeviceScan();
            }
            catch (OperationCanceledException)
            {
                // Allow task to be canceled without logging exception
            }
            catch (Exception e)
            {
                _logger.Debug("Problem occurred in device scan: " + e);
                PerformingDeviceScan = false;
            }
            

            // Reached on every path except the stop branch, which refreshes by itself; pushes the
            // current SelectEnabled value to the view.
            RefreshDisplay();
        }

        public void DisconnectDevice()
        {
            // The button returns to its start state before the adapter call; the list itself is
            // not cleared here.
            ScanButtonImage = StartScanImage;
            ScanToolTip = ResourceStrings.StartScanToolTip;
            RefreshDisplay();
            _deviceScanAdapter.DisconnectActiveDevice();
        }

        public void Login()
        {
            // Resolves the login view from the container and shows it modally, so ShowDialog
            // blocks until the window closes; CurrentUser changes arrive through
            // OnAccessLevelChanged.
            IUserAccessDialogView loginView = DependencyInjector.Instance.Resolve<IUserAccessDialogView>();

            //Launch the external window
            extWindow = new ExternalWindow
            {
                Content = loginView,
                Title = ResourceStrings.UserLoginTitle
            };
            extWindow.ShowDialog();

        }
        public void ClearDevices()
        {
            lock (_lock)
            {
                AvailableDevices.Clear();
            }
        }

        public DeviceDisplayInfo SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // Changing the selection does not connect the device; that needs Select or the
                // timer. RefreshDisplay re-reads SelectEnabled each time.
                _selectedDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
                RefreshDisplay();
            }
        }

        public bool IsSelectable
        {
            get
            {
                return isSelectable;
            }
            set
            {
                isSelectable = value;
                NotifyOfPropertyChange(() => IsSelectable);
            }
        }

        /// <summary>
        /// The setter raises no notification for itself; it switches the button icon, the scanning
        /// text and the tooltip between their start and stop states.
        /// </summary>
        public bool PerformingDeviceScan
        {
            get
            {
                return _performingDeviceScan;
            }
            set
            {
                _performingDeviceScan = value;
                if (_performingDeviceScan)
                {
                    ScanButtonImage = StopScanImage;
                    ShowScanningText = ResourceStrings.Scanning;
                    ScanToolTip = ResourceStrings.StopScanToolTip;
                }
                else
                {
                    ScanButtonImage = StartScanImage;
                    ShowScanningText = string.Empty;
                    ScanToolTip = ResourceStrings.StartScanToolTip;
                }

            }
        }

        public string ShowScanningText
        {
            get
            {
                return _showScanningTextString;
            }
            set
            {
                _showScanningTextString = value;
                NotifyOfPropertyChange(() => this.ShowScanningText);
            }
        }

        /// <summary>
        /// Connects the selected list entry and does nothing when there is no selection.
        /// </summary>
        public void Select()
        {
            if (_selectedDevice != null)
            {
                SelectDevice(_selectedDevice);
            }
        }

        /// <summary>
        /// Activates the device by id through the adapter, shows its description as PortName and
        /// sets IsSelectable; RefreshDisplay runs even for null.
        /// </summary>
        private void SelectDevice(DeviceDisplayInfo deviceInfo)
        {
            if (deviceInfo != null)
            {
                _deviceScanAdapter.SelectActiveDevice(deviceInfo.DeviceId);
                PortName = deviceInfo.DeviceDescription;
                IsSelectable = true;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Raises no change event, so every write must be followed by RefreshDisplay for the view
        /// to see it.
        /// </summary>
        public bool SelectEnabled { get; set; }

        public void RefreshDisplay()
        {
            NotifyOfPropertyChange(() => SelectEnabled);
        }

        public ObservableCollection<DeviceDisplayInfo> AvailableDevices { get; private set; }

        public string ScanToolTip
        {
            get
            {
                return this._scanToolTip;
            }
            set
            {
                this._scanToolTip = value;
                NotifyOfPropertyChange(() => ScanToolTip);
            }
        }

        public PackIconKind ScanButtonImage
        {
            get
            {
                return this._scanButtonImage;
            }

            set
            {
                _scanButtonImage = value;
                NotifyOfPropertyChange(() => this.ScanButtonImage);
            }
        }

        public ObservableCollection<DisplayPumpInfo> DisplayPumpDetailData
        {
            get
            {
                return _displayPumpDetailData;
            }
            set
            {
                _displayPumpDetailData = value;
                NotifyOfPropertyChange(() => DisplayPumpDetailData);
            }
        }

        /// <summary>
        /// Adds only if no entry has the same DeviceId. Example: the list holds ids 3 and 7, so
        /// adding 7 adds nothing and adding 9 appends it. An empty list skips the check.
        /// </summary>
        public void AddDevice(DeviceDisplayInfo device)
        {
            bool devicePresent = false;
            if (AvailableDevices.Count == 0)
            {
                AddDeviceinList(device);
                return;
            }

            // Check if the device is already listed
            lock (_lock)
            {
                // Enumerated under _lock because a concurrent Add or Clear would make the
                // enumeration throw.
                foreach (DeviceDisplayInfo existingDevice in AvailableDevices)
                {
                    if (existingDevice.DeviceId == device.DeviceId)
                    {
                        devicePresent = true;
                    }
                }
            }

            if (!devicePresent)
            {
                AddDeviceinList(device);
            }
        }
        public void AddDeviceinList(DeviceDisplayInfo device)
        {
            lock (_lock)
            {
                AvailableDevices.Add(device);
            }
            // At least one device is now listed, so selection is enabled and then pushed to the
            // view.
            SelectEnabled = true;
            RefreshDisplay();
        }

        public string PortName
        {
            get
            {
                return _portName;
            }
            set
            {
                _portName = value;
                NotifyOfPropertyChange(() => PortName);
            }
        }

        public string SelectText
        {
            get
            {
                return _selectText;
            }
            private set
            {
                _selectText = value;
                NotifyOfPropertyChange(() => SelectText);
            }
        }

        public string CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _currentUser = value;
                NotifyOfPropertyChange(() => CurrentUser);
            }
        }
        /// <summary>
        /// Computed from _commsLinkError with no backing field of its own, so CommsLinkError raises
        /// its change notification.
        /// </summary>
        public string CommsStatusImageSource
        {
            get
            {
                string retVal = CommsOkImageSource;
                if (_commsLinkError)
                {
                    retVal = CommsErrorImageSource;
                }
                return retVal;
            }
        }

        private bool CommsLinkError
        {
            get
            {
                return _commsLinkError;
            }
            set
            {
                // Notifies only on a real change, so repeated calls with the same state do not
                // re-send the image.
                if (value != _commsLinkError)
                {
                    _commsLinkError = value;
                    NotifyOfPropertyChange(() => CommsStatusImageSource);
                }
            }
        }

        public Visibility DisconnectContextMenuVisible
        {
            get
            {
                return _disconnectContextMenuVisible;
            }
            set
            {
                _disconnectContextMenuVisible = value;
                NotifyOfPropertyChange(() => DisconnectContextMenuVisible);
            }
        }

        public void DeviceCommsActive()
        {
            // Clears the error state and shows the OK image.
            CommsLinkError = false;
        }

        public void DeviceCommsErrorOccurred()
        {
            // Sets the error state and shows the error image.
            CommsLinkError = true;
        }
    }
}
