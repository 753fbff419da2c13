namespace ModbusDeviceInterfaces
{
    /// <summary>
    /// Note that an individual device can be on multiple channels. This interface collects the comms errors for a device across multiple channels.
    /// This is to check for communications errors at device level.
    /// </summary>
    public interface IErrorCountLookUpCollection
    {
        /// <summary>
        /// Counts are kept per device id, not per channel, so errors from every channel a device
        /// uses add up to one total.
        /// </summary>
        void IncrementDeviceErrorCount(uint deviceID);
        void ResetErrorCount(uint deviceID);
        /// <summary>
        /// The limit itself belongs to the implementation and is not shown here.
        /// </summary>
        bool IsAtErrorCountLimit(uint deviceID);
        uint GetErrorCount(uint deviceId);
    }
}
