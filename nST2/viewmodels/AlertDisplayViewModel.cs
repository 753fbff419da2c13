/*
 * Keeps an observable list of device alerts for binding, along with warning and fault counts,
 * count labels, icon colours and tooltips derived from that list. The adapter pushes alert batches
 * into DisplayAlertsInformation, which merges them into the list under a lock shared with WPF and
 * then recounts through UpdateAlertsCount. A change of active device from the connection broker
 * clears the list and returns every indicator to its inactive state. Filtering is not done here;
 * FilterInactiveAlerts hands it to the adapter.
 */
namespace nST2.viewmodels
{
    using Caliburn.Micro;
    using ConnectionManagerInterfaces;
    using DeviceDataModel;
    using InterfaceAdapters.Alerts;
    using InterfaceAdapters.Presenters;
    using SystemLogger;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;

    public class AlertDisplayViewModel : Screen, IAlertDisplayViewModel, IAlertsDisplay
    {
        /// <summary>
        /// Backing list for AlertsDisplayData; entries are added, replaced and cleared in place
        /// rather than swapped for a new collection.
        /// </summary>
        private ObservableCollection<AlertsDisplayData> _alertDisplayData;
        private int _warningCount;
        private int _faultCount;
        private string _faultToolTip;
        private string _warningToolTip;
        private ISystemLogWrapper _logger;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        /// <summary>
        /// The count shown to the user: empty when there are no warnings, otherwise the
        /// WarningCount value as text.
        /// </summary>
        private string _warningAlertCount = string.Empty;
        private string _faultAlertCount = string.Empty;
        private IAlertsDisplayAdapter _adapter;
        private string _faultIconColor = Resources.ResourceStrings.InactiveIconColor;
        private string _warningIconColor = Resources.ResourceStrings.InactiveIconColor;

        public AlertDisplayViewModel(
            IAlertsDisplayAdapter adapter,
            IDeviceConnectionBroker connection,
            ISystemLogWrapper logger)
        {
            _connectionBroker = connection;
            // The broker calls DeviceChangedHandler on each change of active device, so alerts
            // from one device do not carry over to the next.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _adapter = adapter;
            // Registering this instance as presenter is how the adapter reaches
            // DisplayAlertsInformation.
            _adapter.AddPresenter(this);
            _adapter.StartAlertsProcessing();
            _logger = logger;
            AlertsDisplayData = new ObservableCollection<AlertsDisplayData>();
            // Passing this as the lock object lets WPF take the same lock that
            // DisplayAlertsInformation holds, so the list can be changed off the UI thread while a
            // bound view reads it.
            BindingOperations.EnableCollectionSynchronization(AlertsDisplayData, this);
        }

        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            Reset();
        }

        /// <summary>
        /// Returns the list and all indicators to the empty state that UpdateAlertsCount would
        /// produce for zero alerts.
        /// </summary>
        private void Reset()
        {
            AlertsDisplayData.Clear();
            WarningTooltip = FaultTooltip = null;
            FaultAlertCount = WarningAlertCount = string.Empty;
            FaultIconColor = WarningIconColor = Resources.ResourceStrings.InactiveIconColor;
        }

        /// <summary>
        /// Collection synchronization is registered only for the collection made in the
        /// constructor; a collection assigned through this setter is not registered.
        /// </summary>
        public ObservableCollection<AlertsDisplayData> AlertsDisplayData
        {
            get => _alertDisplayData;
            set
            {
                _alertDisplayData = value;
                NotifyOfPropertyChange(() => AlertsDisplayData);
            }
        }

        public string WarningAlertCount
        {
            get => _warningAlertCount;
            set
            {
                _warningAlertCount = value;
                NotifyOfPropertyChange(() => WarningAlertCount);
            }
        }

        public int WarningCount
        {
            get => _warningCount;
            set
            {
                _warningCount = value;
                NotifyOfPropertyChange(() => WarningCount);
            }
        }

        public string FaultAlertCount
        {
            get => _faultAlertCount;
            set
            {
                _faultAlertCount = value;
                NotifyOfPropertyChange(() => FaultAlertCount);
            }
        }

        public int FaultCount
        {
            get => _faultCount;
            set
            {
                _faultCount = value;
                NotifyOfPropertyChange(() => FaultCount);
            }
        }

        public string FaultIconColor
        {
            get => _faultIconColor;
            set
            {
                _faultIconColor = value;
                NotifyOfPropertyChange(() => FaultIconColor);
            }
        }

        public string FaultTooltip
        {
            get => _faultToolTip;
            set
            {
                _faultToolTip = value;
                NotifyOfPropertyChange(() => FaultTooltip);
            }
        }

        public string WarningTooltip
        {
            get => _warningToolTip;
            set
            {
                _warningToolTip = value;
                NotifyOfPropertyChange(() => WarningTooltip);
            }
        }

        public string WarningIconColor
        {
            get => _warningIconColor;
            set
            {
                _warningIconColor = value;
                NotifyOfPropertyChange(() => WarningIconColor);
            }
        }

        /// <summary>
        /// Merges a batch into the list, where a later alert with an existing AlertId replaces the
        /// earlier entry. Because an old entry is removed before the new one is added, there is at
        /// most one entry per AlertId, so Single finds exactly one. A replaced alert moves to the
        /// end of the list.
        /// </summary>
        public void DisplayAlertsInformation(IEnumerable<CoreComponents.BoundaryInterfaces.AlertsData> alerts)
        {
            foreach (CoreComponents.BoundaryInterfaces.AlertsData eachAlert in alerts)
            {
                var displayData = new AlertsDisplayData(
                    eachAlert.Title,
                    eachAlert.Type.ToString(),
                    eachAlert.Time.ToLongTimeString(),
                    eachAlert.Meaning,
                    eachAlert.Action,
                    true,
                    true,
                    true);

                // Held for each alert's remove, style and add, matching the lock object given to
                // EnableCollectionSynchronization.
                lock (this)
                {
                    if (AlertsDisplayData.Any(i => i.AlertId == displayData.AlertId))

                    {
                        AlertsDisplayData.Remove(AlertsDisplayData.Where(i => i.AlertId == displayData.AlertId).Single());
                    }

                    // A type matching neither the fault nor the warning string is still added, but
                    // its icon and colour are left as the constructor set them.
                    if (displayData.AlertType.Equals(Resources.ResourceStrings.FaultAlertType))
                    {
                        displayData.AlertTypeIcon = MaterialDesignThemes.Wpf.PackIconKind.AlertCircleOutline;
                        displayData.AlertTypeIconColor = Resources.ResourceStrings.FaultIconColor;
                    }
                    else if (displayData.AlertType.Equals(Resources.ResourceStrings.WarningAlertType))
                    {
                        displayData.AlertTypeIcon = MaterialDesignThemes.Wpf.PackIconKind.Alert;
                        displayData.AlertTypeIconColor = Resources.ResourceStrings.OrangeColor;
                    }

                    AlertsDisplayData.Add(displayData);
                }
            }

            // Called once after the whole batch, so the counts reflect every alert just merged.
            UpdateAlertsCount();
        }

        /// <summary>
        /// Recounts from scratch on each call; each increment goes through a property setter, so
        /// bindings get a change notice per counted alert. Example: two faults and one warning give
        /// FaultAlertCount "2" in the fault colour, WarningAlertCount "1" in orange, and both
        /// tooltips set. A count of zero instead gives an empty label, a null tooltip and the
        /// inactive colour. The two type checks are separate, so an alert of any other type adds to
        /// neither count.
        /// </summary>
        public void UpdateAlertsCount()
        {
            WarningCount = 0;
            FaultCount = 0;

            try
            {
                for (int i = 0; i < AlertsDisplayData.Count; i++)
                {
                    if (AlertsDisplayData[i].AlertType.Equals(Resources.ResourceStrings.FaultAlertType))
                    {
                        FaultCount++;
                    }

                    if (AlertsDisplayData[i].AlertType.Equals(Resources.ResourceStrings.WarningAlertType))
                    {
                        WarningCount++;
                    }
                }

                if (FaultCount == 0)
                {
                    FaultTooltip = null;
                    FaultAlertCount = string.Empty;
                    FaultIconColor = Resources.ResourceStrings.InactiveIconColor;
                }
                else
                {
                    FaultAlertCount = FaultCount.ToString();
                    FaultIconColor = Resources.ResourceStrings.FaultIconColor;

                    FaultTooltip = Resources.ResourceStrings.FaultTooltipText;
                }

                if (WarningCount == 0)
                {
                    WarningTooltip = null;
                    WarningAlertCount = string.Empty;
                    WarningIconColor = Resources.ResourceStrings.InactiveIconColor;
                }
                else
                {
                    WarningAlertCount = WarningCount.ToString();
                    WarningIconColor = Resources.ResourceStrings.OrangeColor;

                    WarningTooltip = Resources.ResourceStrings.WarningTooltipText;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at debug level and swallowed, so a failed recount may
                // leave the indicators partly updated.
                _logger.Debug(ex.Message);
            }
        }

        public void FilterInactiveAlerts()
        {
            _adapter.FilterInactiveAlerts();
        }
    }
}
