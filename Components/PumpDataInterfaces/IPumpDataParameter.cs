/*
 * Read-only view of one named pump value with its raw address, data and error state.
 */
namespace PumpDataInterfaces
{
    public interface IPumpDataParameter
    {
        uint DeviceId { get; }
        string Name { get; }
        string Value { get; }
        ushort RawAddress { get; }
        ushort[] RawData { get; }
        bool ErrorOccurred { get; }
        uint ErrorCode { get; }
    }
}
