using System;
using System.Collections.Generic;
using DeviceDataModel;
using ConfigurationSettings.Resources;
using SystemLogger;

namespace ConfigurationSettings
{
    /// <summary>
    /// This class encapsulates the application configuration device scan
    /// settings.  
    /// </summary>
    public class DeviceScanSettingsConfig : IDeviceScanSettingsConfig
    {
        /// <summary>
        /// Variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        /// <summary>
        /// variable to hold the device scan settings
        /// read from the configuration.
        /// Will be parsed into a Device scan settings.
        /// Object.
        /// </summary>
        private DeviceScanSettingsModel _scanSettings;

        /// <summary>
        /// Logger is used for both the success message and the load failures.
        /// </summary>
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Public property to return the device scan settings
        /// which are read from application configuration.
        /// </summary>
        public DeviceScanSettings DeviceScanSettings { get; private set; }

        #region constructors

        /// <summary>
        /// This is the constructor for the device scan settings
        /// config reader object.
        /// </summary>
        /// <param name="configFileReader">instance of the class to read configuration files</param>
        public DeviceScanSettingsConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            // The constructor throws AppSettingsConfigException if the scan settings cannot be
            // read or parsed.
            LoadDeviceScanData();
        }

        #endregion constructors

        #region private methods

        /// <summary>
        /// private method used to read and load application configuration device scan settings
        /// </summary>
        private void LoadDeviceScanData()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DeviceScanSettingsFileName);

                // verify data was pulled successfuly
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.ScanSettingsReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.ScanSettingsReadFailure);
                }

                // Raw model is kept in a field after conversion; only DeviceScanSettings is
                // exposed.
                _scanSettings = _configFileReader.DeserializeData<DeviceScanSettingsModel>(rawConfigData);

                // convert raw read data to device scan settings
                List<string> supportedBrands = new List<string>();
                // A file without supported_brands leaves this null and throws, which is then
                // reported as a load error. An entry without a name adds null to the list.
                foreach (DeviceScanSettingsModel.SupportedBrands supportedBrand in _scanSettings.supported_brands)
                {
                    supportedBrands.Add(supportedBrand.name);
                }
                // Hints pass through unchecked and may be null if absent from the file.
                DeviceScanSettings = new DeviceScanSettings(_scanSettings.brand_hint, _scanSettings.channel_hint, supportedBrands);
                _logger.Info(ResourceStrings.LoadedDeviceScanSettings);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.ScanSettingsLoadError);
                throw new AppSettingsConfigException(ResourceStrings.ScanSettingsLoadError, e);
            }
        }

        #endregion private methods
    }
}
