/*
 * Declares the operations of a Modbus master. Init opens the serial device and sets IsInit, after
 * which register reads, register writes and file-record writes each target one slave by its byte
 * address.
 */
using SerialDeviceInterfaces;

namespace ModbusMaster
{
    public interface IModbusMaster
    {
        bool Init(ISerialDeviceInfo deviceInfo);
        void Close();
        void WriteRegisters(byte slaveAddress, ushort startAddress, ushort[] data);
        /// <summary>
        /// In ModbusMasterWrapper this variant throws on empty data or on more than 120 registers,
        /// and returns false when not initialised.
        /// </summary>
        bool WriteHoldingRegisters(byte slaveAddress, ushort regAddress, ushort[] data);
        ushort ReadHoldingRegister(byte slaveAddress, ushort startAddress);
        ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort length);
        ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort length);
        byte[] WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newValues);
        void SetReadTimeoutMs(int timeoutMs);
        void SetRetryAttempts(int retries);

        int BaudRate { get; set; }
        bool IsInit { get; }
    }
}
