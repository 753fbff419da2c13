using DeviceDataModel;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface to get Display Setting, Gause Setting and DisplayProfileModel
    /// </summary>
    public interface IDisplayProfileConfig
    {
        /// <summary>
        /// Gets display settings 
        /// </summary>
        /// <returns>settings</returns>
        DisplayConfigSettings DisplaySettingsConvert();

        /// <summary>
        /// Gets gauge configuration
        /// </summary>
        /// <returns>settings</returns>
        DisplayConfigSettings DisplayGauges();

        /// <summary>
        /// Gets display configuration
        /// </summary>
        DisplayConfigSettings DisplayParameterView();

        /// <summary>
        /// Gets and sets display data
        /// </summary>
        DisplayProfileModel DisplayConfiguration { get; set; }

        /// <summary>
        /// Gets and sets gauge setting data
        /// </summary>
        DisplayProfileModel DisplayGaugeConfiguration { get; set; }
    }
}
