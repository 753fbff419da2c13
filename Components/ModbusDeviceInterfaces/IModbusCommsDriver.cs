/*
 * Describes a disposable Modbus driver that connects devices, keys most settings and transactions
 * by channel name, and takes queued requests. Besides normal transactions it offers a top priority
 * session, opened on one channel with a response handler. EndTopPrioritySession takes no channel.
 */
using SerialDeviceInterfaces;
using System;
using ModbusDeviceInterfaces.ResponseHandler;

namespace ModbusDeviceInterfaces
{
    public interface IModbusCommsDriver : IDisposable
    {
        bool Init(ISerialDeviceInfo deviceInfo, ushort deviceAddress);
        int GetCommsBaudRate(string channelName);
        void SetCommsBaudRate(string channelName, int baudRate);
        bool Connect(ISerialDeviceInfo deviceInfo, ushort deviceAddress);

        void StartTransaction(string channelName, ITransaction transactionParameters);
        /// <summary>
        /// A transaction is ended by its channel plus the id from ITransaction.TransactionId, the
        /// same pair that FindTransaction uses to look it up.
        /// </summary>
        void EndTransaction(string channelName, ulong transactionId);
        ITransaction FindTransaction(string channelName, ulong transactionId);
        void AddModbusRequest(IModbusRequest request);

        void Close();
        bool DisconnectChannel(string channel);

        void StartTopPrioritySession(string channel, IModbusResponseHandler responseHandler);
        void EndTopPrioritySession();
        void AddRequestToTopPrioritySession(IModbusRequest request);

        void SetReadTimeoutMs(string channelName, int timeoutMs);

        void SetRetryAttempts(string channelName, int retries);

        //raised when the device has exceeded the error count
        event Action<uint, uint> ExceededDeviceErrorCount;
        void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
    }
}
