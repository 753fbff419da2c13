// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
using Modbus.Message;

namespace Modbus.Device
{
    /// <summary>A Modbus master on a serial line.</summary>
    public interface IModbusSerialMaster
    {
        ModbusSerialTransport Transport { get; }

        /// <summary>Function code 16.</summary>
        void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data);

        /// <summary>Function code 3.</summary>
        ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints);

        /// <summary>Function code 4.</summary>
        ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints);

        /// <summary>Sends a request built by the caller and returns the response as a new T.</summary>
        T ExecuteCustomMessage<T>(IModbusMessage request) where T : IModbusMessage, new();
    }
}
