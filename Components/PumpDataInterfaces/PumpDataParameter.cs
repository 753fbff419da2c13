/*
 * Holds one pump parameter, built either from raw data that was read or as an error result.
 */
namespace PumpDataInterfaces
{
    public class PumpDataParameter : IPumpDataParameter
    {
        public uint DeviceId { get;  private set; }
        public string Name { get;  private set; }
        /// <summary>
        /// Only Value has a public setter, so its text can be filled in after construction.
        /// </summary>
        public string Value { get; set; }
        public ushort RawAddress { get;  private set; }
        public ushort[] RawData { get;  private set; }
        public bool ErrorOccurred { get;  private set; }
        public uint ErrorCode { get;  private set; }

        public PumpDataParameter(uint deviceId, string name, ushort rawAddress, ushort[] rawData)
        {
            DeviceId = deviceId;
            Name = name;
            RawAddress = rawAddress;
            RawData = rawData;
        }

        /// <summary>
        /// The error form leaves Name, Value and RawData null and RawAddress zero, and
        /// errorOccurred defaults to true.
        /// </summary>
        public PumpDataParameter(uint deviceId, bool errorOccurred = true, uint errorCode = 0)
        {
            DeviceId = deviceId;
            ErrorOccurred = errorOccurred;
            ErrorCode = errorCode;
        }
    }
}
