/*
 * Defines the top-level entry for Modbus device traffic. It connects a channel with its serial
 * line settings, opens transactions per device and channel, and reads or writes register data at
 * normal or high priority. Data reaches callers through a registered data consumer or through the
 * handlers passed to the transaction and high priority calls.
 */
using PumpDataInterfaces;
using SerialDeviceInterfaces;
using System;

namespace ModbusDeviceInterfaces
{
    public interface IModbusFrameworkController
    {
        void RegisterDataConsumer(IPumpDataConsumer dataConsumer);
        bool Connect(string channelId, uint baudRate, uint dataBits, LinkParity parity, LinkStopBits stopBits, ushort address);
        void Disconnect(string channelId);
        /// <summary>
        /// Priority defaults to NORMAL and both handlers default to null when they are left out.
        /// </summary>
        ITransaction StartTransaction(uint deviceId, string channelName, TransactionPriority priority = TransactionPriority.NORMAL, Action<IPumpDataParameter> dataAvailableHandler = null, Action errorHandler = null);
        void EndTransaction(string channelName, ulong transactionId);
        ITransaction ReadData(ushort deviceAddress, string channelName, ulong transactionId, ushort destinationAddress, ushort dataLength);
        ITransaction ReadHighPriorityData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort dataLength, Action<IPumpDataParameter> dataAvailableHandler, Action errorHandler = null);
        /// <summary>
        /// The transaction parameter is optional and defaults to null, whereas ReadData needs a
        /// transaction id.
        /// </summary>
        ITransaction WriteData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort[] dataToWrite, ITransaction transaction = null);
        ITransaction WriteHighPriorityData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort[] dataToWrite);

        void Close();

        void SetReadTimeoutMs(string channelName, int timeoutMs);

        void SetRetryAttempts(string channelName, int retries);

        //raised when the device has exceeded the error count
        event Action<uint, uint> ExceededDeviceErrorCount;
        void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
    }
}
