using DeviceDataModel;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface to define member variables to get CommsSettingsModel
    /// </summary>
    public interface ICommsSettingsDataConfigModel
    {
        /// <summary>
        /// Gets CommsSettings Data
        /// </summary>
        /// <value>CommsSettingsData</value>
        CommsSettingsData CommsSettingsDataInfo { get;}

        /// <summary>
        /// Writes the given comms data back out; the result is not returned, and
        /// CommsSettingsDataInfo is the read side.
        /// </summary>
        void SerializeCommsData(CommsData commsData);        
    }
}
