/*
 * A Modbus operation naming its message type, slave, channel and wait interval in milliseconds.
 */
namespace ModbusDeviceInterfaces
{
    public interface IModbusRequest : ITransactionOperation
    {
        ModbusMessageType MessageType { get; }
        byte SlaveAddress { get; set; }
        string ChannelName { get; set; }
        ulong WaitIntervalMs { get; set; }
    }
}
