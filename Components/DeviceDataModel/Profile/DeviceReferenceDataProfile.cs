using SerialDeviceInterfaces;

namespace DeviceDataModel.Profile
{
    /// <summary>
    /// Contains data relating to a single device type.
    /// </summary>
    public class DeviceReferenceDataProfile
    {

        /// <summary>
        /// Type index of the device - generally used for profile lookup and communication tasks
        /// </summary>
        public uint ProfileId { get; private set; }
        /// <summary>
        /// Full device name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Short device name
        /// </summary>
        public string ShortName { get; private set; }
        /// <summary>
        /// Device family - NEXT, XDS, XLi etc.
        /// </summary>
        public string DeviceFamily { get; private set; }
        /// <summary>
        /// Derived Device model variant e.g. NEXT P2
        /// </summary>
        public string DeviceVariant { get; private set; }
        /// <summary>
        /// Device brand
        /// </summary>
        public string Brand { get; private set; }
        /// <summary>
        /// Address of the primary type ID in the device firmware
        /// </summary>
        public uint TypeIdAddress { get; private set; }
        /// <summary>
        /// Length of the type Id in the device firmware
        /// </summary>
        public ushort TypeIdLength { get; private set; }
        /// <summary>
        /// The expected value of the type ID for the device type (unique per device type)
        /// </summary>
        public string TypeIdReferenceValue { get; private set; }
        /// <summary>
        /// Address of the device type ID in the device firmware (could be secondary ID)
        /// </summary>
        public uint Type2IdAddress { get; private set; }
        /// <summary>
        /// Length of the secondary type Id in the device firmware
        /// </summary>
        public ushort Type2IdLength { get; private set; }
        /// <summary>
        /// The expected value of the secondary type ID for the device type (unique per device type)
        /// </summary>
        public string Type2IdReferenceValue { get; private set; }
        /// <summary>
        /// Address of the bootloader ID in the device firmware
        /// </summary>
        public uint BootloaderAddress { get; private set; }
        /// <summary>
        /// Length of the bootloader ID in the device firmware
        /// </summary>
        public ushort BootloaderLength { get; private set; }
        /// <summary>
        /// The expected value of the bootloader ID for the device type (unique per device type)
        /// </summary>
        public string BootloaderReferenceValue { get; private set; }
        /// <summary>
        /// Address of the Client bootloader ID in the device firmware
        /// </summary>
        public uint ClientBootloaderAddress { get; private set; }
        /// <summary>
        /// Length of the client bootloader ID in the device firmware
        /// </summary>
        public ushort ClientBootloaderLength { get; private set; }
        /// <summary>
        /// The expected value of the Client bootloader ID for the device type (unique per device type)
        /// </summary>
        public string ClientBootloaderReferenceValue { get; private set; }
        /// <summary>
        /// The default serial baud rate supported by the device - typically 9600 for older, 19200 for newer
        /// </summary>
        public uint DefaultBaudRate { get; private set; }
        /// <summary>
        /// The default number of serial data bits for the device - typically 8
        /// </summary>
        public ushort DefaultDataBits { get; private set; }
        /// <summary>
        /// The default number of serial stop bits for the device - typically 1
        /// </summary>
        public LinkStopBits DefaultStopBits { get; private set; }
        /// <summary>
        /// The default serial parity setting for the device - typically NONE
        /// </summary>
        public LinkParity DefaultParity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the instrument supports the VentValve Close Option.
        /// </summary>
        /// <value>
        /// <c>true</c> if [vent valve close option enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool VentValveCloseOptionEnabled { get; private set; }

        /// <summary>
        /// All setters are private, so a profile is fixed once built. No argument is checked, and
        /// null strings are stored as null.
        /// </summary>
        public DeviceReferenceDataProfile(uint deviceTypeIndex, string name, string shortName, string brand, string deviceFamily, string deviceVariant,
                                          uint typeIdAddress, ushort typeIdLength, string typeIdReferenceValue, uint type2IdAddress, ushort type2IdLength, string type2IdReferenceValue,
                                          uint bootloaderAddress, ushort bootloaderLength, string bootloaderReferenceValue,
                                          uint clientBootloaderAddress, ushort clientBootloaderLength, string clientBootloaderReferenceValue,
                                          uint defaultBaudRate, ushort defaultDataBits, LinkStopBits defaultStopBits, LinkParity defaultParity, bool VentValveEnabled)
        {
            // The deviceTypeIndex argument becomes ProfileId, the key used to look up profiles.
            ProfileId = deviceTypeIndex;
            Name = name;
            ShortName = shortName;
            // The argument order is brand, family, variant, which differs from the property order.
            // These adjacent string arguments can be swapped without a compile error.
            Brand = brand;
            DeviceFamily = deviceFamily;
            DeviceVariant = deviceVariant;
            // Each identity check uses three values in this order: address, length, expected
            // value. There are four such groups: primary type, secondary type, bootloader and
            // client bootloader.
            TypeIdAddress = typeIdAddress;
            TypeIdLength = typeIdLength;
            TypeIdReferenceValue = typeIdReferenceValue;
            // The secondary type ID group follows the same address, length, value pattern as the
            // primary one.
            Type2IdAddress = type2IdAddress;
            Type2IdLength = type2IdLength;
            Type2IdReferenceValue = type2IdReferenceValue;
            // The bootloader identity values are stored as given. An unused group is only
            // recognisable by whatever values the caller passes.
            BootloaderAddress = bootloaderAddress;
            BootloaderLength = bootloaderLength;
            BootloaderReferenceValue = bootloaderReferenceValue;
            ClientBootloaderAddress = clientBootloaderAddress;
            ClientBootloaderLength = clientBootloaderLength;
            ClientBootloaderReferenceValue = clientBootloaderReferenceValue;
            // These four link settings are the defaults for opening the serial connection to this
            // device type.
            DefaultBaudRate = defaultBaudRate;
            DefaultDataBits = defaultDataBits;
            DefaultStopBits = defaultStopBits;
            DefaultParity = defaultParity;
            // The VentValveEnabled argument maps to VentValveCloseOptionEnabled.
            VentValveCloseOptionEnabled = VentValveEnabled;
        }
    }
}
