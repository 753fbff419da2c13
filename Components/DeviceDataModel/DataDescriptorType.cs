namespace DeviceDataModel
{
    public enum DataDescriptorType
    {
        /// <summary>
        /// Being first gives DEFAULT the value 0, so unset descriptors read as DEFAULT.
        /// </summary>
        DEFAULT, // Must always be the first item in this list!
        UINT,
        ENUM,
        STRING,
        UInt = UINT,
        Enum = ENUM,
        String = STRING,
        NUMERIC = UINT,
        ENUMERATION = ENUM
    }
}
