/*
 * Creates a transaction with a process-wide sequential id and a response handler already tied to
 * its device and id.
 */
using ModbusDeviceInterfaces;
using ModbusFramework.ResponseHandler;

namespace ModbusFramework.Transactions
{
    /// <summary>
    /// This class contains all the required information for a transaction to take place
    /// </summary>
    public class ModbusTransaction : ITransaction
    {
        private static ulong _totalTransactions;

        public ModbusTransaction(uint deviceId,
            TransactionPriority priority = TransactionPriority.Standard)
        {
            Priority = priority;
            DeviceId = deviceId;
            // The static counter starts at 0, so the first transaction gets id 1 and this
            // constructor never issues 0. TransactionManager uses 0 as its ActiveTransactionId
            // when no transaction is active. The same id is passed to the response handler.
            TransactionId = _totalTransactions += 1;
            ResponseHandler = new ModbusResponseHandler(deviceId, TransactionId);
        }

        public ulong TransactionId { get; private set; }

        public uint DeviceId { get; set; }
        public TransactionPriority Priority { get; private set; }
        public ModbusResponseHandler ResponseHandler { get; set; }
    }
}
