/*
 * Holds the parameters of one Modbus read request: message type, slave address, start address,
 * register count, an optional channel name and a delay before sending. It also carries the owning
 * transaction's id, a process-wide operation number and its creation time.
 */
using System;
using ModbusDeviceInterfaces;

namespace ModbusFramework.Messages
{
    public class ModbusReadRequest : IModbusReadRequest
    {
        /// <summary>
        /// Shared by every instance. Each constructor adds one and stores the result, so the first
        /// request built gets OperationId 1.
        /// </summary>
        private static ulong totalOperations;

        public ModbusReadRequest(ulong transactionId, ModbusMessageType messageType)
        {
            TransactionId = transactionId;
            OperationId = totalOperations += 1;
            MessageType = messageType;
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// When the optional arguments are left out, one register is read from slave 1, and
        /// ChannelName stays null.
        /// </summary>
        public ModbusReadRequest(ulong transactionId, ModbusMessageType messageType,
            ushort startAddress, ushort length = 1, byte slaveAddress = 1)
        {
            TransactionId = transactionId;
            OperationId = totalOperations += 1;
            TimeStamp = DateTime.Now;
            MessageType = messageType;
            SlaveAddress = slaveAddress;
            StartAddress = startAddress;
            Length = length;
        }

        public ModbusReadRequest(ulong transactionId, ModbusMessageType messageType,
            string channelName, ushort startAddress, ushort length = 1, byte slaveAddress = 1)
        {
            TransactionId = transactionId;
            OperationId = totalOperations += 1;
            TimeStamp = DateTime.Now;
            MessageType = messageType;
            ChannelName = channelName;
            SlaveAddress = slaveAddress;
            StartAddress = startAddress;
            Length = length;
        }

        public ulong TransactionId { get; private set; }

        public ulong OperationId { get; private set; }

        public DateTime TimeStamp { get; private set; }

        public ModbusMessageType MessageType { get; private set; }

        public byte SlaveAddress { get; set; }

        public string ChannelName { get; set; }

        public ushort StartAddress { get; set; }

        public ushort Length { get; set; }

        /// <summary>
        /// No constructor sets this, so it is 0 unless assigned. A value above 0 makes the request
        /// processor sleep that long before sending.
        /// </summary>
        public ulong WaitIntervalMs { get; set; }
    }
}
