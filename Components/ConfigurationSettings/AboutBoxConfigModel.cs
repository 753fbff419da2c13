/*
 * Loads the about-box text once, during construction, by reading the about-info config through the
 * injected reader and deserializing it into AppVersionInfo. If the text is empty or any step
 * throws, construction fails with AppSettingsConfigException, so a constructed instance has passed
 * the load without an exception.
 */
using System;
using ConfigurationSettings.Resources;
using SystemLogger;

namespace ConfigurationSettings
{
    public class AboutBoxConfigModel : IAboutBoxConfigModel
    {
        #region Private Members

        private IExternalConfigFileReader _configFileReader;
        private ISystemLogWrapper _logger;

        #endregion // Private Members

        #region Public Members
        public AboutInfoModel AppVersionInfo { get; private set; }

        #endregion // Public Members

        #region Constructor

        public AboutBoxConfigModel(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;

            // Runs inside the constructor, so a read or parse failure reaches whoever creates this
            // object.
            LoadApplicationVersionData();
        }

        #endregion // Constructor

        #region Private Methods

        private void LoadApplicationVersionData()
        {
            try
            {
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.AboutInfoConfigFileName);
                // Null and empty text are treated alike.
                if (string.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.VersionNoConfigReadFailure);
                    // The catch below catches this and wraps it again, so callers see the version
                    // read-failure message with this exception as the inner one.
                    throw new AppSettingsConfigException(ResourceStrings.AboutNoConfigReadFailure);
                }

                AppVersionInfo = _configFileReader.DeserializeData<AboutInfoModel>(rawConfigData);
                _logger.Info(ResourceStrings.LoadedDeviceProfiles);
            }
            catch (Exception ex)
            {
                _logger.Error(ResourceStrings.VersionNoConfigReadFailure);
                // Every failure, the empty-text case included, is logged and reaches the caller as
                // this wrapped exception.
                throw new AppSettingsConfigException(ResourceStrings.VersionNoConfigReadFailure, ex);
            }
        }

        #endregion // Private Methods
    }
}
