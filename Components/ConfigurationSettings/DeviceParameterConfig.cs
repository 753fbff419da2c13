using System;
using System.Collections.Generic;
using System.Linq;
using DeviceDataModel;
using DeviceDataModel.Profile;
using SerialDeviceInterfaces;
using ConfigurationSettings;
using ConfigurationSettings.Resources;
using SystemLogger;

namespace ConfigurationSettings
{
    /// <summary>
    /// Container for application device_parameter information
    /// </summary>
    public class DeviceParameterConfig : IDeviceParameterConfig
    {
        /// <summary>
        /// Variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        /// <summary>
        /// logger variable for the class
        /// </summary>
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Whole parameter list loaded from the register configuration; set once by the
        /// constructor, or the constructor throws.
        /// </summary>
        public DeviceParameterGroup<DeviceParameterModel> DeviceParameters { get; set; }

        /// <summary>
        /// Loading happens here, so constructing this object throws AppSettingsConfigException when
        /// the register file is missing, empty or not valid JSON.
        /// </summary>
        public DeviceParameterConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            LoadDeviceParameters();
        }

        /// <summary>
        /// Create a Device Parameter Profile object based on the given parameters.
        /// </summary>
        /// <param name="deviceParameter">Device parameter model instance.</param>
        /// <param name="displayName">Display name of device parameter</param>
        /// <returns>Device Parameter Profile Object based on the given parameters.</returns>
        public DeviceParameterProfile ParameterClone(DeviceParameterModel deviceParameter, Element displayName)
        {
            // Copies the model's fields into a fresh profile, so later edits to the profile do not
            // touch the loaded list. DecodeFormatter is an object and is shared, not copied.
            DeviceParameterProfile DParamRef = new DeviceParameterProfile()
            {
                Identifier = deviceParameter.identifier,
                Length = deviceParameter.length,
                Register = deviceParameter.register,
                DecodeFormatter = deviceParameter.DecodeFormatter,
                ScaleType = deviceParameter.ScaleType,
                Units = deviceParameter.Units,
                UserAccess = deviceParameter.UserAccess
            };
            // A null display name leaves DisplayName unset; a present element with a null Title
            // also gives null.
            if (displayName != null)
            {
                DParamRef.DisplayName = displayName.Title?.ToString();
            }
            return DParamRef;
        }

        /// <summary>
        /// loads the application parameters
        /// </summary>
        private void LoadDeviceParameters()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DriveRegisterConfigFileName);

                // make sure that data loaded
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.DeviceParameterReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.DeviceParameterReadFailure);
                }

                // now deserialize the json configuration
                // file data
                IEnumerable<DeviceParameterModel> parameterList = new List<DeviceParameterModel>();
                // The empty list made just above is always replaced here; a JSON "null" body
                // leaves the list null.
                parameterList = _configFileReader.DeserializeData<List<DeviceParameterModel>>(rawConfigData);
                DeviceParameters = new DeviceParameterGroup<DeviceParameterModel> { DeviceParameters = parameterList };
            }
            catch (Exception e)
            {
                // Any failure, including the empty-data exception raised above, is logged again
                // and wrapped, so the caller sees the load error with the original as inner
                // exception.
                _logger.Error(ResourceStrings.DeviceParameterLoadError);
                throw new AppSettingsConfigException(ResourceStrings.DeviceParameterLoadError, e);
            }
        }
    }
}
