/*
 * Identifies a transaction by id, together with the device it serves and its priority.
 */
namespace ModbusDeviceInterfaces
{
    public interface ITransaction
    {
        ulong TransactionId { get; }
        uint DeviceId { get; }
        TransactionPriority Priority { get; }
    }
}
