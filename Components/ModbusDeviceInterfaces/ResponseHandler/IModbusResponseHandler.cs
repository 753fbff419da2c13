/*
 * Lets a driver publish replies for one device and transaction. Each Raise method takes the
 * event-args type of one of the events, so subscribers attach to the events while the driver only
 * calls the Raise methods.
 */
using System;
using ModbusDeviceInterfaces.EventArgs;

namespace ModbusDeviceInterfaces.ResponseHandler
{
    public interface IModbusResponseHandler
    {
        event EventHandler<ErrorReplyEventArgs> ErrorReply;
        event EventHandler<NoReplyEventArgs> NoReply;
        event EventHandler<ReadWriteEventArgs> GotHoldingRegister;
        event EventHandler<ReadWriteEventArgs> GotInputRegister;
        event EventHandler<ReadWriteMultiEventArgs> GotHoldingRegisters;
        event EventHandler<ReadWriteMultiEventArgs> WroteHoldingRegisters;
        event EventHandler<ReadWriteMultiEventArgs> GotInputRegisters;
        event EventHandler<FileRecordEventArgs> WroteFileRecord;
        /// <summary>
        /// DeviceId and TransactionId are read-only, tying one handler to one device and one
        /// transaction.
        /// </summary>
        uint DeviceId { get; }
        ulong TransactionId { get; }

        void RaiseErrorEvent(ErrorReplyEventArgs eventArgs);
        void RaiseGotInputRegistersEvent(ReadWriteMultiEventArgs eventArgs);
        void RaiseGotHoldingRegisterEvent(ReadWriteEventArgs eventArgs);
        void RaiseWroteHoldingRegistersEvent(ReadWriteMultiEventArgs eventArgs);
        void RaiseWroteFileRecordEvent(FileRecordEventArgs eventArgs);

    }
}
