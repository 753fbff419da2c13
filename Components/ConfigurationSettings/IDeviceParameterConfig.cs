using DeviceDataModel;
using DeviceDataModel.Profile;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface for DeviceParameterConfig
    /// </summary>
    public interface IDeviceParameterConfig
    {
        /// <summary>
        /// Gets and sets the Device Parameter and Device Parameter group 
        /// </summary>
        DeviceParameterGroup<DeviceParameterModel> DeviceParameters { get; set; }

        /// <summary>
        /// Clone constructor for Device parameter Profile
        /// </summary>
        /// <param name="deviceParameter">Device parameter model</param>
        /// <param name="displayName">Display name</param>
        /// <returns>Device parameter profile</returns>
        DeviceParameterProfile ParameterClone(DeviceParameterModel deviceParameter, Element displayName);
    }
}
