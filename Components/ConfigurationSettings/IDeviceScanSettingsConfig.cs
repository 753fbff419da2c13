using DeviceDataModel;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface for for scan setting configurations
    /// </summary>
    public interface IDeviceScanSettingsConfig
    {
        /// <summary>
        /// Gets scan setting configuration
        /// </summary>
        DeviceScanSettings DeviceScanSettings { get; }
    }
}
