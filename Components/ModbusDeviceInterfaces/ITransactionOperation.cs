/*
 * Ties one operation to its transaction by id, with its own id and timestamp.
 */
using System;

namespace ModbusDeviceInterfaces
{
    public interface ITransactionOperation
    {
        ulong TransactionId { get; }
        ulong OperationId { get; }
        DateTime TimeStamp { get; }
    }
}
