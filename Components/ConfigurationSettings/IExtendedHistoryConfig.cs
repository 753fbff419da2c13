using DeviceDataModel;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface definig method get ExtendedHistoryConfiguration
    /// </summary>
    public interface IExtendedHistoryConfig
    {
        /// <summary>
        /// Gets and sets ExtendedHistoryReader
        /// </summary>
        ExtendedHistoryReader ExtendedHistory { get; set; }
    }
}
