/*
 * Drives a pump control panel: start, stop, standby and close-vent commands go to the pump control
 * adapter on thread-pool tasks, and pump status comes back through the status adapter, which calls
 * StatusUpdateAvailable and AlarmSetState on this presenter. Those calls store the latest status
 * and alarm flag, and RefreshPumpStatusIndicators turns them into image and tooltip properties for
 * the view. DeviceChangedHandler, called by the connection broker, clears all shown state on each
 * device change. It then either stops a one-second dispatcher timer or starts it, picks the vent
 * or no-vent panel, and arms a one-shot request to start status monitoring. The timer reapplies
 * the stored status on every tick, and setters that compare values keep unchanged indicators from
 * raising notifications.
 */
using Caliburn.Micro;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.PumpControl;
using InterfaceAdapters.PumpStatus;
using ModbusDeviceInterfaces;
using nST2.Resources;
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace nST2.viewmodels
{
    public class PumpCommandViewModel : Screen, IPumpStatusPresenter, IPumpCommandViewModel
    {
        private IPumpControlAdapter _pumpController;
        private IPumpStatusAdapter _statusAdapter;
        /// <summary>
        /// One-shot flag. DeviceChangedHandler sets it when a device becomes active, and the next
        /// RefreshStatus asks the status adapter to start monitoring once and then clears it.
        /// </summary>
        private bool _startUpdateMonitoring;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        private readonly int PeriodicControlsRefreshInterval = 1000;
        private bool _isVentCloseEnabled;
        private bool _enableControls;
        private bool _isPumpRunning;
        private bool _standbyEnabled;
        private Visibility _stackPanelWithVent;
        /// <summary>
        /// Latest status reported by the adapter. It starts as the None register and goes back to
        /// None on every device change, so a new device never shows indicator states from the old
        /// one.
        /// </summary>
        private PresentationPumpStatusData _currentStatus = new PresentationPumpStatusData(PresentationStatusRegister.None);

        private string _acceleratingToolTip;
        private string _deceleratingToolTip;
        private string _normalSpeedToolTip;
        private string _alarmToolTip;
        private string _overloadSpeedToolTip;
        private string _rampSpeedToolTip;
        /// <summary>
        /// Set only by AlarmSetState and cleared on every device change; only the alarm indicator
        /// in RefreshPumpStatusIndicators reads it.
        /// </summary>
        private bool _hasAlarmOccurred;

        /// <summary>
        /// Created only by the constructor that takes adapters. Its Tick runs UpdateStatus on the
        /// dispatcher thread that created it.
        /// </summary>
        private DispatcherTimer _timer;

        private SystemLogger.ISystemLogWrapper _logger;

        /// <summary>
        /// Leaves the controller, adapters, broker and timer unset. The command, refresh and
        /// device-change code here uses those fields.
        /// </summary>
        public PumpCommandViewModel()
        {
            _isPumpRunning = false;
            _standbyEnabled = false;
            _startUpdateMonitoring = false;
        }

        public PumpCommandViewModel(
            IPumpControlAdapter pumpController,
            IPumpStatusAdapter statusAdapter,
            IDeviceConnectionBroker connectionBroker,
            SystemLogger.ISystemLogWrapper logger)
        {
            // A null controller or status adapter ends construction here, before presenter
            // registration, broker registration and timer creation, so those fields stay unset.
            if (pumpController == null)
                return;

            if (statusAdapter == null)
                return;

            _statusAdapter = statusAdapter;

            _pumpController = pumpController;
            // Hands this object to the status adapter as a presenter, which is how
            // StatusUpdateAvailable and AlarmSetState can be reached.
            statusAdapter.AddPresenter(this);
            _startUpdateMonitoring = false;

            _connectionBroker = connectionBroker;
            // From here on, the broker passes each new active device, or null, to
            // DeviceChangedHandler.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

            _logger = logger;

            // The timer is created stopped; DeviceChangedHandler starts it only once a device is
            // active.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(PeriodicControlsRefreshInterval);
            _timer.Tick += UpdateStatus;
        }

        /// <summary>
        /// Runs on every active-device change. It first clears the alarm flag, the stored status,
        /// the running and standby states and all indicators, so nothing from the previous device
        /// remains. A null device also stops the timer, disables the controls and vent closing, and
        /// disarms monitoring. A non-null device starts the timer, enables the controls, chooses
        /// the panel layout and arms the monitoring flag. It then calls RefreshStatus right away,
        /// so monitoring starts without waiting for the first one-second tick.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            _hasAlarmOccurred = false;
            _currentStatus = new PresentationPumpStatusData(PresentationStatusRegister.None);
            IsPumpRunning = false;
            StandbyEnabled = false;
            ResetPumpIndicators();


            if (_activeDevice == null)
            {
                _timer.Stop();
                IsPumpRunning = false;
                StandbyEnabled = false;
                EnableControls = false;
                IsVentCloseEnabled = false;
                _currentStatus = new PresentationPumpStatusData(PresentationStatusRegister.None);
                _startUpdateMonitoring = false;
                ResetPumpIndicators();
                return;
            }

            _timer.Start();
            EnableControls = true;

            CheckForPumpType();
            _startUpdateMonitoring = true;
            RefreshStatus();
        }

        /// <summary>
        /// Shows the vent panel and enables vent closing only when the device family equals
        /// ResourceStrings.NextDeviceFamily; every other family gets the panel without a vent. With
        /// no active device, nothing changes. Before the first call, StackPanelWithVent holds
        /// Visibility.Visible, the enum's zero value, and StackPanelWithoutVent holds Collapsed.
        /// </summary>
        public void CheckForPumpType()
        {
            if (_activeDevice != null)
            {
                // Cleared first so that any family other than the matched one leaves vent closing
                // disabled.
                IsVentCloseEnabled = false;
                if (_activeDevice?.DeviceFamily == ResourceStrings.NextDeviceFamily)
                {
                    StackPanelWithoutVent = Visibility.Collapsed;
                    StackPanelWithVent = Visibility.Visible;
                    IsVentCloseEnabled = true;
                    return;
                }


                StackPanelWithoutVent = Visibility.Visible;
                StackPanelWithVent = Visibility.Collapsed;

            }
        }

        public bool IsVentCloseEnabled
        {
            get { return _isVentCloseEnabled; }
            set
            {
                _isVentCloseEnabled = value;
                NotifyOfPropertyChange(() => IsVentCloseEnabled);
            }
        }
        public bool EnableControls
        {
            get { return _enableControls; }
            set
            {
                _enableControls = value;
                NotifyOfPropertyChange(() => EnableControls);
            }
        }

        /// <summary>
        /// Private, but a change still raises notifications, including one for
        /// StandbyIndicatorImageSource, whose value is derived from this flag.
        /// </summary>
        private bool StandbyEnabled
        {
            get { return _standbyEnabled; }
            set
            {
                if (value != _standbyEnabled)
                {
                    _standbyEnabled = value;
                    NotifyOfPropertyChange(() => StandbyEnabled);
                    NotifyOfPropertyChange(() => StandbyIndicatorImageSource);
                }
            }
        }

        /// <summary>
        /// Notifies only when the value actually changes. It then also notifies
        /// StartStopIndicatorImageSource, which is derived from this value.
        /// </summary>
        public bool IsPumpRunning
        {
            get { return _isPumpRunning; }
            set
            {
                if (_isPumpRunning != value)
                {
                    _isPumpRunning = value;
                    NotifyOfPropertyChange(() => IsPumpRunning);
                    NotifyOfPropertyChange(() => StartStopIndicatorImageSource);
                }
            }
        }

        public Visibility StackPanelWithVent
        {
            get { return _stackPanelWithVent; }
            set
            {
                _stackPanelWithVent = value;
                NotifyOfPropertyChange(() => StackPanelWithVent);
            }
        }

        private Visibility _stackPanelWithoutVent = Visibility.Collapsed;
        public Visibility StackPanelWithoutVent
        {
            get { return _stackPanelWithoutVent; }
            set
            {
                _stackPanelWithoutVent = value;
                NotifyOfPropertyChange(() => StackPanelWithoutVent);
            }
        }

        public async void StartPumpWithoutVentEnable()
        {
            await StartPumpAsync();
        }

        public async void StopPumpWithoutVentEnable()
        {
            await StopPumpAsync();
        }

        /// <summary>
        /// Picks enable or disable from the cached StandbyEnabled. This call does not update that
        /// value; only StatusUpdateAvailable or a device change does.
        /// </summary>
        public async void StandbyPumpWithoutVentEnable()
        {
            if (!StandbyEnabled)
            {
                await EnableStandbyAsync();
            }
            else
            {
                await DisableStandbyAsync();
            }
        }

      
        public async void StartPump()
        {
            await StartPumpAsync();
        }

        /// <summary>
        /// Runs the controller call on a thread-pool task, so the calling thread is not held while
        /// it completes. Nothing follows the await, so ConfigureAwait(false) only means the method
        /// finishes off the caller's context.
        /// </summary>
        public async Task StartPumpAsync()

        {
            await Task.Run(() =>
            {
                _pumpController.StartPump();
            }).ConfigureAwait(false);
        }


        /// <summary>
        /// Makes the same controller call as StopPumpAsync, but as async void, so the caller cannot
        /// await it or catch its exceptions.
        /// </summary>
        public async void StopPump()
        {
            await Task.Run(() =>
            {
                _pumpController.StopPump();
            }).ConfigureAwait(false);
        }

        public async Task StopPumpAsync()
        {
            await Task.Run(() =>
            {
                _pumpController.StopPump();
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Toggle, like StandbyPumpWithoutVentEnable: it enables standby when the cached flag is
        /// off and disables it when the flag is on.
        /// </summary>
        public async void EnableStandby()
        {
            if (!StandbyEnabled)
            {
                await EnableStandbyAsync().ConfigureAwait(false);
            }
            else
            {
                await DisableStandbyAsync().ConfigureAwait(false);
            }
        }

        public async Task EnableStandbyAsync()
        {
            await Task.Run(() =>
            {
                _pumpController.EnableStandby();
            }).ConfigureAwait(false);
        }

        public async Task DisableStandbyAsync()
        {
            await Task.Run(() =>
            {
                _pumpController.DisableStandby();
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Derived from _standbyEnabled and has no setter; its change notification comes from the
        /// StandbyEnabled setter.
        /// </summary>
        public string StandbyIndicatorImageSource
        {
            get
            {
                var returnValue = StandbyDisabledImageSource;
                if (_standbyEnabled)
                {
                    returnValue = StandbyEnabledImageSource;
                }

                return returnValue;
            }
        }

        readonly string StandbyEnabledImageSource = ResourceStrings.StandbyEnabledImageSource;
        readonly string StandbyDisabledImageSource = ResourceStrings.StandbyDisabledImageSource;

        /// <summary>
        /// Derived from IsPumpRunning; its change notification comes from the IsPumpRunning setter.
        /// </summary>
        public string StartStopIndicatorImageSource
        {
            get
            {
                var returnValue = PumpStoppedImageSource;
                if (IsPumpRunning)
                {
                    returnValue = PumpRunningImageSource;
                }

                return returnValue;
            }
        }

        string PumpRunningImageSource = ResourceStrings.ActiveIndicatorImageSource;
        string PumpStoppedImageSource = ResourceStrings.InactiveIndicatorImageSource;

        /// <summary>
        /// Every indicator image starts inactive. Each setter notifies only when the value differs,
        /// so the once-per-second refresh raises events only for real changes.
        /// </summary>
        private string _acceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
        public string AcceleratingImage
        {
            get { return _acceleratingImage; }
            set
            {
                if (value != _acceleratingImage)
                {
                    _acceleratingImage = value;
                    NotifyOfPropertyChange(() => AcceleratingImage);
                }
            }
        }

        public string AcceleratingTooltip
        {
            get { return _acceleratingToolTip; }
            set
            {
                if (value != _acceleratingToolTip)
                {
                    _acceleratingToolTip = value;
                    NotifyOfPropertyChange(() => AcceleratingTooltip);
                }
            }
        }

        private string _deceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
        public string DeceleratingImage
        {
            get { return _deceleratingImage; }
            set
            {
                if (value != _deceleratingImage)
                {
                    _deceleratingImage = value;
                    NotifyOfPropertyChange(() => DeceleratingImage);
                }
            }
        }

        public string DeceleratingTooltip
        {
            get { return _deceleratingToolTip; }
            set
            {
                if (value != _deceleratingToolTip)
                {
                    _deceleratingToolTip = value;
                    NotifyOfPropertyChange(() => DeceleratingTooltip);
                }
            }
        }

        private string _normalImage = ResourceStrings.InactiveIndicatorImageSource;
        public string NormalImage
        {
            get { return _normalImage; }
            set
            {
                if (value != _normalImage)
                {
                    _normalImage = value;
                    NotifyOfPropertyChange(() => NormalImage);
                }
            }
        }

        public string NormalSpeedTooltip
        {
            get { return _normalSpeedToolTip; }
            set
            {
                if (value != _normalSpeedToolTip)
                {
                    _normalSpeedToolTip = value;
                    NotifyOfPropertyChange(() => NormalSpeedTooltip);
                }
            }
        }

        private string _alarmImage = ResourceStrings.InactiveIndicatorImageSource;
        public string AlarmImage
        {
            get { return _alarmImage; }
            set
            {
                if (value != _alarmImage)
                {
                    _alarmImage = value;
                    NotifyOfPropertyChange(() => AlarmImage);
                }
            }
        }

        public string AlarmTooltip
        {
            get { return _alarmToolTip; }
            set
            {
                if (value != _alarmToolTip)
                {
                    _alarmToolTip = value;
                    NotifyOfPropertyChange(() => AlarmTooltip);
                }
            }
        }

        private string _overloadSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
        public string OverloadSpeedImage
        {
            get { return _overloadSpeedImage; }
            set
            {
                if (value != _overloadSpeedImage)
                {
                    _overloadSpeedImage = value;
                    NotifyOfPropertyChange(() => OverloadSpeedImage);
                }
            }
        }

        public string OverloadSpeedTooltip
        {
            get { return _overloadSpeedToolTip; }
            set
            {
                if (value != _overloadSpeedToolTip)
                {
                    _overloadSpeedToolTip = value;
                    NotifyOfPropertyChange(() => OverloadSpeedTooltip);
                }
            }
        }

        private string _rampSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
        public string RampSpeedImage
        {
            get { return _rampSpeedImage; }
            set
            {
                if (value != _rampSpeedImage)
                {
                    _rampSpeedImage = value;
                    NotifyOfPropertyChange(() => RampSpeedImage);
                }
            }
        }

        public string RampSpeedTooltip
        {
            get { return _rampSpeedToolTip; }
            set
            {
                if (value != _rampSpeedToolTip)
                {
                    _rampSpeedToolTip = value;
                    NotifyOfPropertyChange(() => RampSpeedTooltip);
                }
            }
        }

        public async void CloseVent()
        {
            await CloseVentAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sends CloseVent to the controller on a thread-pool task, like the other commands.
        /// </summary>
        public async Task CloseVentAsync()
        {
            await Task.Run(() =>
            {
                _pumpController.CloseVent();
            }).ConfigureAwait(false);
        }


        /// <summary>
        /// The status adapter calls this with each new status. The running flag ends up true if the
        /// status shows accelerating, decelerating or normal speed, and false otherwise, whatever
        /// the Stopped bit says; for example, Stopped together with Normal still gives true.
        /// Standby is copied directly, and the status is stored so each timer tick redraws it.
        /// </summary>
        public void StatusUpdateAvailable(PresentationPumpStatusData status)
        {

            if (status.Stopped)
            {
                IsPumpRunning = false;
            }

            if (status.Accelerating ||
                status.Decelerating ||
                status.Normal)
            {
                IsPumpRunning = true;
            }
            else
            {
                IsPumpRunning = false;
            }

            StandbyEnabled = status.Standby;
            _currentStatus = status;
            RefreshPumpStatusIndicators();
        }

        /// <summary>
        /// Stores the alarm state and redraws right away instead of waiting for the next tick. The
        /// flag holds until the next call or the next device change.
        /// </summary>
        public void AlarmSetState(bool active)
        {
            _hasAlarmOccurred = active;
            
            RefreshPumpStatusIndicators();
        }

        /// <summary>
        /// Tick handler for the one-second timer; neither argument is used.
        /// </summary>
        public void UpdateStatus(Object Object, EventArgs arguments)
        {
            RefreshStatus();
        }

        /// <summary>
        /// On the first call after a device becomes active, asks the status adapter to start
        /// monitoring and clears the flag, so later calls only redraw the stored status.
        /// </summary>
        private void RefreshStatus()
        {
            if (_startUpdateMonitoring == true)
            {
                _statusAdapter.StartUpdateMonitoring();
                _startUpdateMonitoring = false;
            }

            RefreshPumpStatusIndicators();
        }

        /// <summary>
        /// Maps the stored status and alarm flag onto six indicators. Each set bit gets the active
        /// image and its tooltip; each clear bit gets the inactive image and a null tooltip.
        /// Accelerating, decelerating and normal also set IsPumpRunning to true, but no branch here
        /// sets it to false; that happens only in StatusUpdateAvailable or on a device change. The
        /// alarm uses the red image instead of the usual active one.
        /// </summary>
        private void RefreshPumpStatusIndicators()
        {
            if(_currentStatus.Accelerating)
            {
                AcceleratingImage = ResourceStrings.ActiveIndicatorImageSource;
                AcceleratingTooltip = ResourceStrings.AcceleratingToolTipText;
                IsPumpRunning = true;
            }
            else
            {
                AcceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
                AcceleratingTooltip = null;
            }

            if(_currentStatus.Decelerating)
            {
                DeceleratingImage = ResourceStrings.ActiveIndicatorImageSource;
                DeceleratingTooltip = ResourceStrings.DeceleratingToolTipText;
                IsPumpRunning = true;
            }
            else
            {
                DeceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
                DeceleratingTooltip = null;
            }

            if(_currentStatus.Normal)
            {
                NormalImage = ResourceStrings.ActiveIndicatorImageSource;
                NormalSpeedTooltip = ResourceStrings.NormalToolTipText;
                IsPumpRunning = true;
            }
            else
            {
                NormalImage = ResourceStrings.InactiveIndicatorImageSource;
                NormalSpeedTooltip = null;
            }

            if(_currentStatus.AboveRampSpeed)
            {
                RampSpeedImage = ResourceStrings.ActiveIndicatorImageSource;
                RampSpeedTooltip = ResourceStrings.RampSpeedToolTipText;
            }
            else
            {
                RampSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
                RampSpeedTooltip = null;
            }

            if(_currentStatus.AboveOverloadSpeed)
            {
                OverloadSpeedImage = ResourceStrings.ActiveIndicatorImageSource;
                OverloadSpeedTooltip = ResourceStrings.OverloadSpeedToolTipText;
            }
            else
            {
                OverloadSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
                OverloadSpeedTooltip = null;
            }
            
            if (_hasAlarmOccurred)
            {
                AlarmImage = ResourceStrings.ActiveRedImageSource;
                AlarmTooltip = ResourceStrings.AlarmToolTipText;
                
            }
            else
            {
                AlarmImage = ResourceStrings.InactiveIndicatorImageSource;
                AlarmTooltip = null;
            }
        }

        /// <summary>
        /// Puts all six indicators back to the inactive image with no tooltip, without reading
        /// _currentStatus or the alarm flag. Used on device change, before any new status arrives.
        /// </summary>
        private void ResetPumpIndicators()
        {
            AcceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
            AcceleratingTooltip = null;

            DeceleratingImage = ResourceStrings.InactiveIndicatorImageSource;
            DeceleratingTooltip = null;

            NormalImage = ResourceStrings.InactiveIndicatorImageSource;
            NormalSpeedTooltip = null;

            RampSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
            RampSpeedTooltip = null;

            OverloadSpeedImage = ResourceStrings.InactiveIndicatorImageSource;
            OverloadSpeedTooltip = null;

            AlarmImage = ResourceStrings.InactiveIndicatorImageSource;
            AlarmTooltip = null;
        }
    }
}
