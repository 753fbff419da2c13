using DeviceDataModel.Profile;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface to get Device profiles data
    /// </summary>
    public interface IDeviceProfilesConfig
    {
        /// <summary>
        /// Method to get the Device Profiles
        /// </summary>
        DeviceProfileGroup<DeviceReferenceDataProfile> GetDeviceProfiles();
    }
}
