using DeviceDataModel;
using SystemLogger;
using System;
using System.Linq;

namespace ConfigurationSettings
{
    /// <summary>
    /// This class encapusulates the operation sequence
    /// configuration.  Operation sequences are sets of
    /// operations that should or need to be performed
    /// when configuring a device.
    /// </summary>
    public class OperationSequenceConfig : IOperationSequenceConfig
    {
        /// <summary>
        /// Variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        // logger variable for the class
        private ISystemLogWrapper _logger;

        /// <summary>
        /// public property holds the operation sequences for application use.
        /// </summary>
        public OperationSequenceModel OperationSequences { get; set; }

        /// <summary>
        /// Constructor for the app configuration object for operation sequences
        /// </summary>
        /// <param name="configFileReader">instance of the file reader used to load resources</param>
        public OperationSequenceConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            // Constructor throws AppSettingsConfigException if the sequences cannot be read or
            // parsed.
            LoadOperationSequences();
        }

        #region private methods

        /// <summary>
        /// This private method is used to read operation sequences
        /// from the application configuration file.
        /// </summary>
        private void LoadOperationSequences()
        {
            try
            {
                // load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData(Resources.ResourceStrings.DeviceSequencesConfigId);

                // make sure that data loaded
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    // Logged here and again in the catch below, because the throw is caught and
                    // wrapped.
                    _logger.Error(Resources.ResourceStrings.DeviceSequencesReadFailure);
                    throw new AppSettingsConfigException(Resources.ResourceStrings.DeviceSequencesReadFailure);
                }

                // deserialize configuration
                OperationSequences = _configFileReader.DeserializeData<OperationSequenceModel>(rawConfigData);
            }
            catch (Exception e)
            {
                // Wraps any failure, keeping the original as inner exception.
                _logger.Error(Resources.ResourceStrings.DeviceSequencesLoadError);
                throw new AppSettingsConfigException(Resources.ResourceStrings.DeviceSequencesLoadError, e);
            }
        }

        #endregion private methods
    }
}
