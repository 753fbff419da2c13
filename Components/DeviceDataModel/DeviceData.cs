using System;
using DeviceDataModel.Identity;

namespace DeviceDataModel
{
    /// <summary>
    /// Detailed information about a device on a fluid comm channel
    /// </summary>
    public class DeviceData
    {  
        #region Properties

        /// <summary>
        /// Device ID value, as obtained from device while scanning
        /// </summary>
        public uint DeviceId { get; set; }

        /// <summary>
        /// Channel (port) to which the device is connected
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// Device type
        /// </summary>
        public uint DeviceType { get; set; }

        /// <summary>
        /// The family (type) to which the device belongs - eg SERIES5, INFX etc
        /// </summary>
        public string DeviceFamily { get; set; }

        /// <summary>
        /// Specific variant of the family (if applicable) - eg GH4040, PN4080 etc
        /// </summary>
        public string DeviceVariant { get; set; }

        /// <summary>
        /// Manufacturer of the device - can be left blank
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// Name of the device
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Short name (acronym) of the device
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Device address to be used while comms
        /// </summary>
        public UInt16 DeviceAddress { get; set; }

        /// <summary>
        /// Unique boot loader ID programmed into the device
        /// </summary>
        public uint BootloaderId { get; set; }

        /// <summary>
        /// Status indicating if the device is in Bootloader
        /// </summary>
        public bool InBootloader { get; set; }

        /// <summary>
        /// Property to check if the instrument has a vent valve
        /// or whether the valve can be used through the app
        /// </summary>
        public bool VentValveCloseOptionEnabled { get; set; }

        /// <summary>
        /// Device identifier
        /// </summary>
        public PumpType PumpId
        {
            // Worked out from Name on every read, so changing Name changes PumpId.
            get { return DeviceDataModel.Identity.PumpIdentity.GetPumpType(Name); }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Device constructor
        /// </summary>
        public DeviceData()
        {
        }

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="name"></param>
        /// <param name="family"></param>
        /// <param name="variant"></param>
        /// <param name="shortName"></param>
        /// <param name="deviceType"></param>
        /// <param name="brand"></param>
        /// <param name="address"></param>
        public DeviceData(uint deviceId, string channel, UInt16 address, uint deviceType = 0,
            string family = null, string variant = null, string brand = "NONE",
            string name = "NONE", string shortName = "NONE", bool VentValveEnabled=true)
        {
            DeviceId = deviceId;
            Channel = channel;
            DeviceType = deviceType;
            DeviceFamily = family;
            DeviceVariant = variant;
            Brand = brand;
            Name = name;
            ShortName = shortName;
            DeviceAddress = address;
            VentValveCloseOptionEnabled = VentValveEnabled;
        }

        /// <summary>
        /// Copy constructor. Channel is cloned without a null check, so a null Channel throws.
        /// BootloaderId and InBootloader are copied as well.
        /// </summary>
        public DeviceData(DeviceData deviceData)
        {
            DeviceId = deviceData.DeviceId;
            Channel = (string)deviceData.Channel.Clone();
            DeviceType = deviceData.DeviceType;
            DeviceAddress = deviceData.DeviceAddress;
            VentValveCloseOptionEnabled = deviceData.VentValveCloseOptionEnabled;
            BootloaderId = deviceData.BootloaderId;
            InBootloader = deviceData.InBootloader;

            // Now deep copy all the strings
            if (deviceData.DeviceFamily != null) DeviceFamily = (string)deviceData.DeviceFamily.Clone();
            if (deviceData.DeviceVariant != null) DeviceVariant = (string)deviceData.DeviceVariant.Clone();
            if (deviceData.Brand != null) Brand = (string)deviceData.Brand.Clone();
            if (deviceData.Name != null) Name = (string)deviceData.Name.Clone();
            if (deviceData.ShortName != null) ShortName = (string)deviceData.ShortName.Clone();
        }

        #endregion
    }
}
