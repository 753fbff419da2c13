/*
 * Adds a start address and the register values to write to a request.
 */
namespace ModbusDeviceInterfaces
{
    public interface IModbusWriteRequest : IModbusRequest
    {
        ushort StartAddress { get; set; }
        ushort[] DataToWrite { get; set; }
    }
}
