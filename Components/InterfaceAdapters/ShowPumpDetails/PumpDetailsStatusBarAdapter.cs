/*
 * Keeps a pump status bar in step with the active device reported by the connection broker. The
 * constructor subscribes to active-device changes. When a device becomes active, the handler
 * clears the tooltip cache and asks the interactor to push pump parameters back through
 * PumpDetailsUpdateAvailable. Each pushed parameter sets one status-bar label and adds one tooltip
 * entry. The handler then requests the comms error count, and CommErrorStatus turns that count
 * into an OK, warning or error indicator. When the active device becomes null, every label and
 * indicator is reset to its default. Only the first registered presenter is ever updated, and the
 * device-change handler uses it directly, so RegisterPresenter must be called before the broker
 * reports a change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ConfigurationSettingsInterfaces;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.Presenters;
using SystemLogger;
using InterfaceAdapters.Resources;
using ConnectionManagerInterfaces;

namespace InterfaceAdapters.ShowPumpDetails
{
    public class PumpDetailsStatusBarAdapter : IPumpDetailsStatusBarAdapter
    {      
        private IAppSettingsConfig _settingsConfig;

        private ISystemLogWrapper _logger;

        private IDeviceConnectionBroker _connectionBroker;

        /// <summary>
        /// This holds the device from the most recent change notification. CommErrorStatus checks
        /// it to ignore counts that arrive when no device is active.
        /// </summary>
        private DeviceDataModel.DeviceData _activeDevice;

        public IPumpDetailsStatusBarPresenter StatusBarPresenter => _presenters.FirstOrDefault();

        private List<IPumpDetailsStatusBarPresenter> _presenters = new List<IPumpDetailsStatusBarPresenter>();

        private IPumpDetailsStatusBarInteractor _interactor { get; set; }

        public PumpDetailsStatusBarAdapter(IDeviceConnectionBroker connectionBroker, IAppSettingsConfig settingsConfig, 
            IPumpDetailsStatusBarInteractor interactor, ISystemLogWrapper logger)
        {
            _interactor = interactor;
            _settingsConfig = settingsConfig;
            _logger = logger;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        private void DeviceChangedHandler(DeviceDataModel.DeviceData deviceData)
        {
            _activeDevice = deviceData;
            if (_activeDevice != null)
            {
                ReadPumpDetails(_activeDevice);
                UpdateCommStatus();
                StatusBarPresenter.SetOKStatus();
                // The bootloader notice is shown in addition to the OK status set just before it.
                if (deviceData.InBootloader)
                {
                    StatusBarPresenter.ShowRunningBootloaderNotification();
                }
            }
            else
            {
                SetDefaultStatusBarValues();
                StatusBarPresenter.SetDefaultCommsStatusIndicator();
                StatusBarPresenter.SetDefaultValues();
            }
        }

        public void SetDefaultStatusBarValues()
        {
            // Each label gets its resource prefix followed by the placeholder text DefaultEmpty,
            // which is the same form UpdatePumpValues uses with a real value.
            StatusBarPresenter.PumpName = ResourceStrings.DefaultPumpName + ResourceStrings.DefaultEmpty;
            StatusBarPresenter.PumpPlatform = ResourceStrings.DefaultPumpPlatform + ResourceStrings.DefaultEmpty;
            StatusBarPresenter.PumpDrawingNumber = ResourceStrings.DefaultPumpDrawingNo + ResourceStrings.DefaultEmpty;
            StatusBarPresenter.PumpSerialNumber = ResourceStrings.DefaultPumpSerialNo + ResourceStrings.DefaultEmpty;
        }      

        public void ReadPumpDetails(DeviceDataModel.DeviceData deviceData)
        {
            try
            {
                // This guard is needed because StatusBarPresenter is null when no presenter has
                // been registered.
                if (_presenters.Count != 0)
                {
                    StatusBarPresenter.DisplayPumpInfoCache.Clear();
                }

                // The interactor calls PumpDetailsUpdateAvailable once for each parameter, with a
                // title and a value.
                _interactor.UpdateStatusBarParameterValues(PumpDetailsUpdateAvailable);
            }
            catch (Exception ex)
            {
                _logger.Warn(ResourceStrings.PumpDataReadErrorInStatusBar + ex);
                // After logging, the exception is rethrown, so DeviceChangedHandler stops before
                // it requests the comms status.
                throw;
            }
        }

        public void PumpDetailsUpdateAvailable(string paramTitle, string paramValue)
        {            
            UpdatePumpValues(paramTitle, paramValue);
        }

        private void UpdatePumpValues(string itemName, string value)
        {
            var displayPumpInfo = new DisplayPumpInfo();

            // Titles must match exactly, including case. For example, ("Serial Number", " 1234 ")
            // sets the serial label to the prefix followed by "1234", while the tooltip entry
            // keeps the untrimmed " 1234 ".
            switch (itemName)
            {
                case "Name":
                    StatusBarPresenter.PumpName = ResourceStrings.DefaultPumpName + value.Trim();
                    displayPumpInfo.Item = ResourceStrings.DefaultPumpName;
                    displayPumpInfo.ItemValue = value;
                    break;
                case "Platform":
                    StatusBarPresenter.PumpPlatform = ResourceStrings.DefaultPumpPlatform + value.Trim();
                    displayPumpInfo.Item = ResourceStrings.DefaultPumpPlatform;
                    displayPumpInfo.ItemValue = value;
                    break;
                case "Part Number":
                    StatusBarPresenter.PumpDrawingNumber = ResourceStrings.DefaultPumpDrawingNo + value.Trim();
                    displayPumpInfo.Item = ResourceStrings.DefaultPumpDrawingNo;
                    displayPumpInfo.ItemValue = value;
                    break;
                case "Serial Number":
                    StatusBarPresenter.PumpSerialNumber = ResourceStrings.DefaultPumpSerialNo + value.Trim();
                    displayPumpInfo.Item = ResourceStrings.DefaultPumpSerialNo;
                    displayPumpInfo.ItemValue = value;
                    break;
            }

            // Every call appends one entry, including calls whose title matches no case. The cache
            // grows until the next ReadPumpDetails clears it.
            StatusBarPresenter.DisplayPumpInfoCache.Add(displayPumpInfo);
        }

        public ObservableCollection<DisplayPumpInfo> DisplayFormattedToolTip()
        {
            return StatusBarPresenter.DisplayPumpInfoCache;
        }

        public void RegisterPresenter(IPumpDetailsStatusBarPresenter presenter)
        {
            _presenters.Add(presenter);
        }

        public void UpdateCommStatus()
        {
            _interactor.UpdateCommsErrorStatus(CommErrorStatus);
        }

        public void CommErrorStatus(uint errorCount)
        {
            if (_activeDevice != null)
            {
                // Once the presenter is in the error state, only a count of 0 changes it, back to
                // OK. Any non-zero count leaves the error state unchanged.
                if (StatusBarPresenter.CommStatusError)
                {
                    if(errorCount == 0)
                        StatusBarPresenter.SetOKStatus();
                }
                else
                {
                    // Outside the error state, a count of 0 gives OK, 1 gives a warning, and 2 or
                    // more gives an error.
                    switch (errorCount)
                    {
                        case 0:
                            StatusBarPresenter.SetOKStatus();
                            break;
                        case 1:
                            StatusBarPresenter.SetWarningStatus();
                            break;
                        case 2:
                        case 3:
                            StatusBarPresenter.SetErrorStatus();
                            break;  
                        default:
                            {
                                StatusBarPresenter.SetErrorStatus();
                                break;
                            }
                    }
                }
            }
        }
    }
}
