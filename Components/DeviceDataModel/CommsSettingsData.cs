using System.Collections.Generic;

namespace DeviceDataModel
{
    /// <summary>
    /// Stores an ordered collection of data required for instrument communication
    /// </summary>
    public class CommsSettingsData
    {
        /// <summary>
        /// Collection of instrument data required for comms
        /// </summary>
        public List<CommSetting> CommsSettings { get; set; }
    }

    /// <summary>
    /// One entry of CommsSettingsData; SettingType names which kind of communication data the entry
    /// holds.
    /// </summary>
    public class CommSetting
    {
        public string SettingType { get; set; }

        public CommsData SettingsData { get; set; }
    }

    public class CommsData
    {
        /// <summary>
        /// Device ID value
        /// </summary>
        public ushort DeviceID { get; set; }
        
        /// <summary>
        /// Communication baud rate
        /// </summary>
        public uint BaudRate { get; set; }

        /// <summary>
        /// This order of the elements cannot be changed since in most places
        /// they are indexed using literals subsequently
        /// </summary>
        public ushort MinDeviceID { get; set; }

        /// <summary>
        /// Upper bound paired with MinDeviceID; nothing here checks that it is not below the
        /// minimum.
        /// </summary>
        public ushort MaxDeviceID { get; set; }
    }
}
