/*
 * Abstracts the Modbus master that device commands use: serial speed, read timeout, register reads
 * and writes, and file-record writes.
 */
namespace PumpUpdater2
{
    public interface IModbusMaster
    {
        int BaudRate { get; set; }
        void SetReadTimeoutMs(int v);
        ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort length);
        bool WriteHoldingRegisters(byte slaveAddress, ushort regAddress, ushort[] data);
        byte[] WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newValues);
    }
}
