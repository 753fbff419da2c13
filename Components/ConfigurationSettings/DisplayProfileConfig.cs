using System;
using System.Collections.Generic;
using System.Linq;
using DeviceDataModel;
using ConfigurationSettings.Resources;
using SystemLogger;

namespace ConfigurationSettings
{
    /// <summary>
    /// Holds three independent display layouts, each read from its own resource at construction.
    /// </summary>
    public class DisplayProfileConfig : IDisplayProfileConfig
    {
        /// <summary>
        /// Variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        // logger variable
        private ISystemLogWrapper _logger;

        /// Displays for Device settings configuration screen /// 
        public DisplayProfileModel DisplayConfiguration { get; set; }

        /// Displays for gauge cluster ///
        public DisplayProfileModel DisplayGaugeConfiguration { get; set; }

        /// <summary>
        /// Layout used by the parameter view screen.
        /// </summary>
        public DisplayProfileModel DisplayParameterViewParams { get; set; }

        /// <summary>
        /// Loads run in order and the first failure throws, so later layouts are never read when an
        /// earlier one is bad.
        /// </summary>
        public DisplayProfileConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {            
            _configFileReader = configFileReader;
            _logger = logger;
            LoadDisplayConfiguration();
            // The gauge loader logs and throws the same messages as the settings screen loader, so
            // failures cannot be told apart by message.
            LoadDisplayGaugeConfiguration();
            LoadParameterViewDisplay();
        }

        /// <summary>
        /// loads the application displays
        /// </summary>
        private void LoadDisplayConfiguration()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DisplayConfigId);

                // make sure that data loaded
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.DisplayConfigReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.DisplayConfigReadFailure);
                }

                DisplayConfiguration = _configFileReader.DeserializeData<DisplayProfileModel>(rawConfigData);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.DisplayConfigLoadError);
                throw new AppSettingsConfigException(ResourceStrings.DisplayConfigLoadError, e);
            }
        }

        /// <summary>
        /// loads the application displays
        /// </summary>
        private void LoadDisplayGaugeConfiguration()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DisplayGaugeConfigId);

                // make sure that data loaded
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.DisplayConfigReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.DisplayConfigReadFailure);
                }

                DisplayGaugeConfiguration = _configFileReader.DeserializeData<DisplayProfileModel>(rawConfigData);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.DisplayConfigLoadError);
                throw new AppSettingsConfigException(ResourceStrings.DisplayConfigLoadError, e);
            }
        }

        /// <summary>
        /// loads the parameter display view
        /// </summary>
        private void LoadParameterViewDisplay()
        {
            try
            {
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DisplayParameterView);

                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.DisplayConfigReadFailure);
                    // Logs the general display read message but throws the parameter-view specific
                    // one.
                    throw new AppSettingsConfigException(ResourceStrings.DisplayParameterViewReadFailure);
                }

                DisplayParameterViewParams = _configFileReader.DeserializeData<DisplayProfileModel>(rawConfigData);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.DisplayParameterViewLoadError);
                throw new AppSettingsConfigException(ResourceStrings.DisplayParameterViewLoadError, e);
            }
        }

        /// <summary>
        /// Function converts deserialized data to display config settings object
        /// </summary>
        /// <returns></returns>
        public DisplayConfigSettings DisplaySettingsConvert()
        {
            // Returns a new list each call, so callers may change it without changing the loaded
            // configuration.
            List<Display> displays = new List<Display>();
            // Throws when the file had no displays key, because AddRange does not accept null.
            displays.AddRange(DisplayConfiguration.displays);

            return new DisplayConfigSettings { Displays = displays };
        }

        /// <summary>
        /// Function converts deserialized data to display config settings object
        /// </summary>
        /// <returns></returns>
        public DisplayConfigSettings DisplayGauges()
        {
            List<Display> displays = new List<Display>();
            // Same null rule as the settings screen: a missing displays key throws here.
            displays.AddRange(DisplayGaugeConfiguration.displays);

            return new DisplayConfigSettings { Displays = displays };
        }

        public DisplayConfigSettings DisplayParameterView()
        {
            List<Display> displays = new List<Display>();
            // Same null rule as the other display lists.
            displays.AddRange(DisplayParameterViewParams.displays);

            return new DisplayConfigSettings { Displays = displays };
        }
    }
}
