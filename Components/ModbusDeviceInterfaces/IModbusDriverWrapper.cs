/*
 * Offers a per-device view of the driver: register reads and writes and file record writes
 * addressed by slave. Results come back through events rather than return values, and settings are
 * properties with no channel argument.
 */
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;
using System;

namespace ModbusDeviceInterfaces
{
    public interface IModbusDriverWrapper
    {
        int CommsBaudRate { get; set; }
        int TimeoutMs { get; set; }
        void StartTopPrioritySession(IModbusResponseHandler responseHandler);
        void EndTopPrioritySession();
        /// <summary>
        /// Takes the device id and channel name, which no other member of this interface receives
        /// as arguments.
        /// </summary>
        void DeviceChanged(uint deviceId, string channelName);
        void WriteRegisters(byte slaveAddress, ushort regAddress, ushort[] newValues, ulong waitIntervalMs = 0);
        void ReadRegisters(byte slaveAddress, ushort regAddress, ushort regCount, ulong waitIntervalMs = 0);
        void WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newValues, ulong waitIntervalMs = 0);

        event EventHandler<ErrorReplyEventArgs> ErrorReply;
        event EventHandler<NoReplyEventArgs> NoReply;
        event EventHandler<ReadWriteMultiEventArgs> GotDataFromRegisters;
        event EventHandler<ReadWriteMultiEventArgs> UpdatedRegisters;
        event EventHandler<FileRecordEventArgs> WroteFileRecords;
    }
}
