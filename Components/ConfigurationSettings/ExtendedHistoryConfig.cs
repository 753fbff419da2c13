using SerialDeviceInterfaces;
using SystemLogger;
using System;
using System.Linq;
using ConfigurationSettings.Resources;
using DeviceDataModel;
using System.Web.Script.Serialization;

namespace ConfigurationSettings
{
    /// <summary>
    /// Loads the extended history definitions (events, alarms, warnings) at construction.
    /// </summary>
    public class ExtendedHistoryConfig : IExtendedHistoryConfig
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
        /// public property to be used to get the extended history config
        /// when extended history config is loaded.
        /// </summary>
        public ExtendedHistoryReader ExtendedHistory { get; set; }

        #region constructors
        /// <summary>
        /// Constructor throws AppSettingsConfigException on a missing, empty or bad file.
        /// </summary>
        public ExtendedHistoryConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            LoadConfiguration();
        }
        #endregion constructors
        #region private methods

        /// <summary>
        /// Method loads the configuration of the extended history
        /// file so events, alarms and warnings can be configured.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.ExtendedHistoryFileName);

                // verify data was pulled successfuly
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.ExtHistoryReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.ExtHistoryReadFailure);
                }

                // now deserialize the json configuration
                // file data
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // Uses its own serializer instead of the reader's DeserializeData; the result is
                // the same JavaScriptSerializer parse.
                ExtendedHistory = serializer.Deserialize<ExtendedHistoryReader>(rawConfigData);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.ExtHistoryLoadError);
                throw new AppSettingsConfigException(ResourceStrings.ExtHistoryLoadError, e);
            }
        }
        #endregion private methods
    }
}
