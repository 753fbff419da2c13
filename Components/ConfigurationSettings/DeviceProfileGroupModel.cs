using System.Collections.Generic;

namespace ConfigurationSettings
{
    /// <summary>
    /// binding model that stores the collection of Device profiles
    /// </summary>
    public class DeviceProfileGroupModel
    {
        /// <summary>
        /// list of device profiles
        /// </summary>
        public List<DeviceProfileModel> profiles { get; set; }
    }
}
