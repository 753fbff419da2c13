namespace InterfaceAdapters
{
    /// <summary>
    /// Device types compared with DeviceData.DeviceType. That value is the 1-based position of the
    /// device's profile in the device profiles, so Vest (0) matches no profile.
    /// </summary>
    public enum DeviceTypes
    {
        Vest = 0
    }
}
