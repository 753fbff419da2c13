/*
 * Builds the program's settings object from ten section configs, all constructed around one shared
 * file reader and the caller's logger.
 */
using ConfigurationSettings;
using SystemLogger;

namespace Tests
{
    /// <summary>
    /// The program's configuration as its container builds it, from the data shipped with ConfigurationSettings.
    /// </summary>
    public static class Configuration
    {
        public static AppSettingsConfig Create(ISystemLogWrapper logger)
        {
            // The same reader instance goes to AppSettingsConfig and to every section config.
            var reader = new ExternalConfigFileReader();
            // The arguments are positional, so their order must follow AppSettingsConfig's
            // constructor parameters.
            return new AppSettingsConfig(reader, logger, new AboutBoxConfigModel(reader, logger), new DeviceScanSettingsConfig(reader, logger),
                new DeviceProfilesConfig(reader, logger), new DeviceParameterConfig(reader, logger), new DisplayProfileConfig(reader, logger),
                new OperationSequenceConfig(reader, logger), new UserParameterConfig(reader, logger), new AlertsConfig(reader, logger),
                new ExtendedHistoryConfig(reader, logger));
        }
    }
}
