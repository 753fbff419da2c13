/*
 * Backs a pop-up window for editing Modbus communication settings. It builds its own WPF window
 * and fills fixed choice lists of device addresses (1 to 255) and baud rates. Each edit to a
 * selectable property is written into the "user" settings record fetched from the settings adapter
 * and is also passed to one of the adapter's setters. Every time the window is activated it
 * subscribes to active-device notifications, reloads the user record into the properties and
 * refreshes the read-only address and baud rate of the connected device. Losing focus closes the
 * window and unsubscribes; SaveCommsData serializes the user record, and RestoreCommsDefaults
 * copies the default record through the same setters before saving.
 */
using InterfaceAdapters.CommsDeviceSettings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using nST2.Resources;
using System.Windows;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using SystemLogger;
using ConfigurationSettings;

namespace nST2.viewmodels
{
    /// <summary>
    /// Binding target for the settings window, exposing editable selections plus read-only text for
    /// the currently connected device.
    /// </summary>
    public class ModbusDetailsConfigurationViewModel : INotifyPropertyChanged, IModbusDetailsConfigurationViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<ushort> _addresses = new ObservableCollection<ushort>();

        public string ActiveDeviceAddress
        {
            get { return _activeDeviceAddress; }
            set { _activeDeviceAddress = value; OnPropertyChanged("ActiveDeviceAddress"); }
        }

        public string ActiveBaudRate
        {
            get { return _activeBaudRate; }
            set { _activeBaudRate = value; OnPropertyChanged("ActiveBaudRate"); }
        }

        public ushort SelectedDeviceAddress
        {
            get { return _selectedDeviceAddress; }
            set
            {
                    _selectedDeviceAddress = value;
                    // Unlike SelectedBaudRate, this setter has no first-call guard, so every
                    // assignment, including the reload on activation, reaches SetDeviceAddress,
                    // always with a null first argument.
                    ReadCommsData(ResourceStrings.CommSettingTypeUser).DeviceID = _selectedDeviceAddress;
                    _modbusCommsSettings.SetDeviceAddress(null, _selectedDeviceAddress);
                    OnPropertyChanged("SelectedDeviceAddress");

            }
        }

        public uint SelectedBaudRate
        {
            get { return _selectedBaudRate; }
            set
            {
                _selectedBaudRate = value;
                ReadCommsData(ResourceStrings.CommSettingTypeUser).BaudRate = _selectedBaudRate;

                // _init is true only until the first assignment, which comes from the reload on
                // first activation. That call skips the adapter and clears the flag. Later changes
                // go to the active device's channel, or to a null channel when no device is
                // connected.
                if (_init)
                    _init = false;
                else if (_activeDevice != null)
                    _modbusCommsSettings.SetBaudRate(_activeDevice.Channel, _selectedBaudRate);
                else
                    _modbusCommsSettings.SetBaudRate(null, _selectedBaudRate);

                OnPropertyChanged("SelectedBaudRate");

            }
        }

        public ushort MinDeviceAddress
        {
            get { return _minDeviceAddress; }
            set
            {
                _minDeviceAddress = value;
                // RefreshDeviceSettingsDisplay reassigns this property on every activation and
                // device change, so the adapter setter runs then too, not only on user edits.
                ReadCommsData(ResourceStrings.CommSettingTypeUser).MinDeviceID = _minDeviceAddress;
                _modbusCommsSettings.SetMinDeviceAddress(_minDeviceAddress);
                OnPropertyChanged("MinDeviceAddress");
            }
        }

        public ushort MaxDeviceAddress
        {
            get { return _maxDeviceAddress; }
            set
            {
                _maxDeviceAddress = value;
                ReadCommsData(ResourceStrings.CommSettingTypeUser).MaxDeviceID = _maxDeviceAddress;
                _modbusCommsSettings.SetMaxDeviceAddress(_maxDeviceAddress);
                OnPropertyChanged("MaxDeviceAddress");
            }
        }

        public ObservableCollection<ushort> Addresses
        {
            get { return _addresses; }
            set { _addresses = value; OnPropertyChanged("Addresses"); }
        }

        public ObservableCollection<uint> BaudRates
        {
            get { return _baudRates; }
            set { _baudRates = value; OnPropertyChanged("BaudRates"); }
        }

        private ObservableCollection<uint> _baudRates = new ObservableCollection<uint>();

        private IModbusCommsSettingsAdapter _modbusCommsSettings;
        private bool isWindowClosed;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        private ISystemLogWrapper _logger;

        private ICommsSettingsDataConfigModel _commsSettingsDataConfig;

        /// <summary>
        /// Placeholder text shown for the active address and baud rate while no device is
        /// connected.
        /// </summary>
        private const string VALUE_UNAVAILABLE = "---";
        private string _activeDeviceAddress = VALUE_UNAVAILABLE;
        private string _activeBaudRate = VALUE_UNAVAILABLE;
        private ushort _selectedDeviceAddress;
        private uint _selectedBaudRate;
        private ushort _minDeviceAddress;
        private ushort _maxDeviceAddress;

        /// <summary>
        /// Inclusive bounds of the address list. The ushort loop variable reaches 256 to end the
        /// loop, which still fits, so it cannot wrap around.
        /// </summary>
        const int MIN_ADDRESS_RANGE = 1;
        const int MAX_ADDRESS_RANGE = 255;

        /// <summary>
        /// Set in the constructor so the first SelectedBaudRate assignment does not push a baud
        /// rate to the adapter.
        /// </summary>
        private bool _init;

        public ModbusDetailsConfigurationViewModel()
        {
            // Runs before _logger is resolved, so any exception here is caught but not logged,
            // because the null-conditional call does nothing.
            CreateWindowHandler();

            _modbusCommsSettings = DependencyInjector.Instance.Resolve<IModbusCommsSettingsAdapter>();
            _connectionBroker = DependencyInjector.Instance.Resolve<IDeviceConnectionBroker>();
            _logger = DependencyInjector.Instance.Resolve<ISystemLogWrapper>();

            _init = true;

            for (ushort i = MIN_ADDRESS_RANGE; i <= MAX_ADDRESS_RANGE; i++)
            {
                    Addresses.Add(i);
            }

            // Fixed set of selectable baud rates, independent of what the adapter or the device
            // reports.
            BaudRates.Add(4800);
            BaudRates.Add(9600);
            BaudRates.Add(19200);
            BaudRates.Add(38400);
        }

        #region Window 

        public Window Window { get; set; }

        public void CreateWindowHandler()
        {
            try
            {
                Window = new Window();
                Window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Window.MinHeight = 300;
                Window.MinWidth = 300;
                Window.SizeToContent = SizeToContent.WidthAndHeight;
                Window.ResizeMode = ResizeMode.NoResize;
                Window.WindowStyle = WindowStyle.SingleBorderWindow;
                Window.ShowInTaskbar = false;
                Window.Title = ResourceStrings.ModbusCommsSettingsTitle;
                Window.Deactivated += OnWindowDeactivated;
                Window.Closing += OnWindowClosed;
                Window.Activated += OnWindowActivated;
            }
            catch (Exception ex)
            {
                 _logger?.Debug(ex.Message);
            }
        }

        #endregion

        #region SETTINGS

        private CommsData ReadCommsData(string settingType)
        {
            // The config model is re-read from the adapter on every call, so each setter and save
            // uses whatever instance the adapter currently returns.
            _commsSettingsDataConfig = _modbusCommsSettings.GetCommsSettingsConfigModel();

            // FirstOrDefault yields null when no entry has the requested type, and reading
            // SettingsData then throws NullReferenceException. Callers inside try/catch only log
            // it.
            return _commsSettingsDataConfig.CommsSettingsDataInfo.CommsSettings.FirstOrDefault(x => x.SettingType == settingType).SettingsData;
        }

        private void ReadCommsDataFromConfig(string settingType)
        {
            CommsData tacData = ReadCommsData(settingType);

            // These go through the property setters, so loading the default record also overwrites
            // the user record's fields and calls the adapter setters. RestoreCommsDefaults relies
            // on this.
            SelectedDeviceAddress = tacData.DeviceID;
            SelectedBaudRate = tacData.BaudRate;
            MinDeviceAddress = tacData.MinDeviceID;
            MaxDeviceAddress = tacData.MaxDeviceID;
        }

        public void RestoreCommsDefaults()
        {
            try
            {
                ReadCommsDataFromConfig(ResourceStrings.CommSettingTypeDefault);
                // Serializes the user record, which the reload above has just filled with default
                // values.
                SaveCommsData();
            }
            catch (Exception ex)
            {
                 _logger?.Debug(ex.Message);
            }
        }

        public void SaveCommsData()
        {
            try
            {
                _modbusCommsSettings.SerializeCommsData(ReadCommsData(ResourceStrings.CommSettingTypeUser));
            }
            catch (Exception ex)
            {
                 _logger?.Error(ex.Message);
            }
        }

        #endregion

        #region POP UP WINDOW ACTIVATION

        private void OnWindowActivated(object sender, EventArgs e)
        {
            try
            {
                // Registers again on each activation. The matching deregistration happens on every
                // deactivation.
                _connectionBroker?.RegisterForActiveDeviceNotification(DeviceChangedHandler);

                ReadCommsDataFromConfig(ResourceStrings.CommSettingTypeUser);
                RefreshDeviceSettingsDisplay();

                // Clears the flag set by Closing so that a later deactivation closes the window
                // again.
                if (isWindowClosed)
                {
                    isWindowClosed = false;
                }
            }
            catch (Exception ex)
            {
                 _logger?.Debug(ex.Message);
            }
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            try
            {
                // Losing focus closes the pop-up. The flag stops a second Close when deactivation
                // follows a close that is already in progress.
                if (!isWindowClosed)
                {
                    Window.Close();
                }
            }
            catch (Exception ex)
            {
                 _logger?.Debug(ex.Message);
            }

            //Deregister for device change notifications.

            _connectionBroker?.DeregisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            // Attached to Closing, so the flag is set before any deactivation that the close
            // causes.
            isWindowClosed = true;
        }

        #endregion

        #region PROPERTY CHANGED HANDLER
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion

        private void DeviceChangedHandler(DeviceData activeDevice)
        {
            // Reference comparison: a notification carrying the same DeviceData object does not
            // refresh the display.
            if (activeDevice != _activeDevice)
            {
                _activeDevice = activeDevice;

                RefreshDeviceSettingsDisplay();
            }
        }

        private void RefreshDeviceSettingsDisplay()
        {
            try
            {
                MinDeviceAddress = ReadCommsData(ResourceStrings.CommSettingTypeUser).MinDeviceID;
                MaxDeviceAddress = ReadCommsData(ResourceStrings.CommSettingTypeUser).MaxDeviceID;

                // Reset to the placeholder first, so a null device or an exception below leaves
                // "---" and not stale values.
                ActiveDeviceAddress = VALUE_UNAVAILABLE;
                ActiveBaudRate = VALUE_UNAVAILABLE;

                if (_activeDevice != null)
                {
                    ActiveDeviceAddress = _activeDevice.DeviceAddress.ToString();
                    // The displayed baud rate comes from the adapter for the device's channel, not
                    // from the user record, so it can differ from SelectedBaudRate.
                    ActiveBaudRate = _modbusCommsSettings.GetBaudRate(_activeDevice.Channel).ToString();
                }
            }
            catch (Exception ex)
            {
                 _logger?.Debug(ex.Message);
            }
        }
    }
}
