/*
 * Shows pump identity, connection status and how long ago data was last synced, in a status bar.
 * The view model registers itself as a presenter with the details adapter and exposes public
 * setters plus Set…Status methods, each of which pairs an indicator image with a tooltip.
 * CommStatusError records whether the most recent of the OK and error calls was the error one.
 * Both observable collections are registered with one shared lock so they can be changed from
 * threads other than the UI thread. A five-second System.Timers timer, enabled at the end of the
 * constructor, reads the last-sync day count and colour code from the sync settings and logs any
 * failure as a warning.
 */
using Caliburn.Micro;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.ShowPumpDetails;
using nST2.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using System.Windows.Data;

namespace nST2.viewmodels
{
    public class PumpDetailsStatusBarViewModel : Screen, IPumpDetailsStatusBarViewModel, IPumpDetailsStatusBarPresenter
    {
        private IPumpDetailsStatusBarAdapter _pumpDetailsAdapter;
        private IDataSyncSettings _dataSyncSettings;
        private Timer _timer;
        private SystemLogger.ISystemLogWrapper _logger;

        public PumpDetailsStatusBarViewModel(IPumpDetailsStatusBarAdapter pumpDetailsAdapter,
            IDeviceConnectionBroker connectionBroker,
            IDataSyncSettings dataSyncSettings,
            SystemLogger.ISystemLogWrapper logger)
        {
            _pumpDetailsAdapter = pumpDetailsAdapter;
            // The collections are created and registered for cross-thread synchronization before
            // RegisterPresenter, so both exist and are synchronized before this object is handed
            // to the adapter.
            PumpDetails = new ObservableCollection<DisplayPumpDetails>();

            // Allow collection change notifications from multiple threads
            BindingOperations.EnableCollectionSynchronization(PumpDetails, _lock);

            DisplayPumpInfoCache = new ObservableCollection<DisplayPumpInfo>();

            // Allow collection change notifications from multiple threads
            BindingOperations.EnableCollectionSynchronization(DisplayPumpInfoCache, _lock);

            _pumpDetailsAdapter.RegisterPresenter(this);

            // Starts with the not-connected indicator and the default labels, which stay until
            // another Set…Status call or setter changes them.
            SetDefaultCommsStatusIndicator();
            CommStatus = ResourceStrings.DefaultPumpConnectionStatus;

            SetDefaultValues();

            _logger = logger;
            _dataSyncSettings = dataSyncSettings;

            // Enabled last, after _logger and _dataSyncSettings are assigned, because
            // OnDisplaySyncDate reads both. It fires every 5000 ms on a thread-pool thread, the
            // first time five seconds after construction.
            _timer = new Timer(5000);
            _timer.Elapsed += OnDisplaySyncDate;
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        string _pumpName = string.Empty;
        public string PumpName
        {
            get { return _pumpName; }
            set
            {
                _pumpName = value;
                NotifyOfPropertyChange(() => PumpName);
            }
        }

        string _pumpPlatform = string.Empty;
        public string PumpPlatform
        {
            get { return _pumpPlatform; }
            set
            {
                _pumpPlatform = value;
                NotifyOfPropertyChange(() => PumpPlatform);
            }
        }

        string _pumpDrawingNumber = string.Empty;
        public string PumpDrawingNumber
        {
            get { return _pumpDrawingNumber; }
            set
            {
                _pumpDrawingNumber = value;
                NotifyOfPropertyChange(() => PumpDrawingNumber);
            }
        }

        string _pumpSerialNumber = string.Empty;
        public string PumpSerialNumber
        {
            get { return _pumpSerialNumber; }
            set
            {
                _pumpSerialNumber = value;
                NotifyOfPropertyChange(() => PumpSerialNumber);
            }
        }

        string _commStatus = string.Empty;
        public string CommStatus
        {
            get { return _commStatus; }
            set
            {
                _commStatus = value;
                NotifyOfPropertyChange(() => CommStatus);
            }
        }

        ObservableCollection<DisplayPumpInfo> _displayPumpInfo;
        public ObservableCollection<DisplayPumpInfo> DisplayPumpInfoCache
        {
            get { return _displayPumpInfo; }
            set
            {
                _displayPumpInfo = value;
                NotifyOfPropertyChange(() => DisplayPumpInfoCache);
            }
        }

        ObservableCollection<DisplayPumpDetails> _pumpDetails;
        public ObservableCollection<DisplayPumpDetails> PumpDetails
        {
            get { return _pumpDetails; }
            set
            {
                _pumpDetails = value;
                NotifyOfPropertyChange(() => PumpDetails);
            }
        }

        /// <summary>
        /// background color for FEUU last sync date
        /// </summary>
        string _lastSyncBgColor;
        /// <summary>
        /// Set only in OnDisplaySyncDate, from the colour code that comes back with the day count.
        /// </summary>
        public string LastSyncBackgroundColor {
            get
            {
                return _lastSyncBgColor;
            }
            private set
            {
                _lastSyncBgColor = value;

                NotifyOfPropertyChange(() => LastSyncBackgroundColor);
            }
        }

        /// <summary>
        /// # of days since last EvvaNor
        /// </summary>
        string _feuuLastSyncDays;
        /// <summary>
        /// Set in OnDisplaySyncDate from the return value of GetLastSyncDays.
        /// </summary>
        public string FeuuLastSyncDays {
            get
            {
                return _feuuLastSyncDays;
            }
            private set
            {
                _feuuLastSyncDays = value;

                NotifyOfPropertyChange(() => FeuuLastSyncDays);
            }
        }

        private string _commStatusImage;
        /// <summary>
        /// Notifies only on a change, unlike the tooltip setter below, which notifies on every
        /// assignment.
        /// </summary>
        public string CommStatusImage
        {
            get { return _commStatusImage; }
            set
            {
                if (value != _commStatusImage)
                {
                    _commStatusImage = value;
                    NotifyOfPropertyChange(() => CommStatusImage);
                }
            }
        }

        public string CommStatusToolTip
        {
            get { return _commStatusToolTip; }
            set
            {
                _commStatusToolTip = value;
                NotifyOfPropertyChange(() => CommStatusToolTip);
            }
        }
        string _commStatusToolTip = string.Empty;

        /// <summary>
        /// SetErrorStatus is the only code that sets this to true and SetOKStatus the only code
        /// that sets it to false; the warning and default indicator calls leave it unchanged.
        /// </summary>
        public bool CommStatusError { get; private set; } = false;

        public void ShowRunningBootloaderNotification()
        {
            // MessageBox.Show is modal: it returns only after the user closes the box, and it
            // holds the calling thread until then.
            MessageBox.Show(ResourceStrings.RunningBootloaderNotification, ResourceStrings.RunningBootloaderNotificationCaption);
        }

        public void SetDefaultCommsStatusIndicator()
        {
            CommStatusImage = ResourceStrings.InactiveIndicatorImageSource;
            CommStatusToolTip = ResourceStrings.PumpNotConnectedToolTip;
        }

        public void SetWarningStatus()
        {
            CommStatusImage = ResourceStrings.WarningIndicatorImageSource;
            CommStatusToolTip = ResourceStrings.PumpWarningToolTip;
        }

        public void SetErrorStatus()
        {
            CommStatusImage = ResourceStrings.ActiveRedImageSource;
            CommStatusToolTip = ResourceStrings.PumpCommStatusError;
            CommStatusError = true;
        }

        public void SetOKStatus()
        {
            CommStatusImage = ResourceStrings.ActiveIndicatorImageSource;
            CommStatusToolTip = ResourceStrings.PumpConnectedToolTip;
            CommStatusError = false;
        }

        /// <summary>
        /// Each label is its default prefix followed by ResourceStrings.DefaultEmpty.
        /// </summary>
        public void SetDefaultValues()
        {
            PumpName = ResourceStrings.DefaultPumpName + ResourceStrings.DefaultEmpty;
            PumpPlatform = ResourceStrings.DefaultPumpPlatform + ResourceStrings.DefaultEmpty;
            PumpDrawingNumber = ResourceStrings.DefaultPumpDrawingNo + ResourceStrings.DefaultEmpty;
            PumpSerialNumber = ResourceStrings.DefaultPumpSerialNo + ResourceStrings.DefaultEmpty;
        }

        /// <summary>
        /// Timer handler. GetLastSyncDays returns the day text and outputs the background colour
        /// code, and the two are assigned in that order. If the call throws, the exception is
        /// logged as a warning, both properties keep their previous values, and later ticks still
        /// run.
        /// </summary>
        public void OnDisplaySyncDate(Object source, ElapsedEventArgs e)
        {
            try
            {
              
                FeuuLastSyncDays = _dataSyncSettings.GetLastSyncDays(out string colorCode);
                LastSyncBackgroundColor = colorCode;
                
            }
            catch (Exception ex)
            {
                _logger.Warn("Error in displaying Sync Date." + ex?.ToString());
            }
        }

        /// <summary>
        /// Static, so every instance shares one lock for both collections. Static initialization
        /// finishes before the constructor that uses it runs, even though it is declared last.
        /// </summary>
        static readonly object _lock = new object();
    }
}
