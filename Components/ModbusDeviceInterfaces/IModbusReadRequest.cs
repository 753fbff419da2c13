/*
 * Adds a start address and a register count to a Modbus request.
 */
namespace ModbusDeviceInterfaces
{
    public interface IModbusReadRequest : IModbusRequest
    {
        ushort StartAddress { get; set; }
        ushort Length { get; set; }
    }
}
