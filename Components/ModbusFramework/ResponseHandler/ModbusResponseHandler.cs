/*
 * Reports the outcome of one Modbus transaction as events. Subscribers attach to the events they
 * need, and each Raise method fires its matching event with this handler as the sender. DeviceId
 * and TransactionId let subscribers tell which device and transaction a reply belongs to.
 */
using System;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;
using SystemLogger;

namespace ModbusFramework.ResponseHandler
{
    /// <summary>
    /// Event names needs to comply with the IModbusResponseHandler interface
    ///         event EventHandler<GenericErrorReplyEventArgs> ErrorReply;
    ///         event EventHandler<GenericNoReplyEventArgs> NoReply;
    ///         event EventHandler<GenericMessageEventArgs> DataReceived;
    /// </summary>
    public class ModbusResponseHandler : IModbusResponseHandler
    {
        public event EventHandler<ErrorReplyEventArgs> ErrorReply;
        public event EventHandler<NoReplyEventArgs> NoReply;
        public event EventHandler<ReadWriteEventArgs> GotHoldingRegister;
        public event EventHandler<ReadWriteEventArgs> GotInputRegister;
        public event EventHandler<ReadWriteMultiEventArgs> GotHoldingRegisters;
        public event EventHandler<ReadWriteMultiEventArgs> WroteHoldingRegisters;
        public event EventHandler<ReadWriteMultiEventArgs> GotInputRegisters;
        public event EventHandler<FileRecordEventArgs> WroteFileRecord;

        public uint DeviceId { get; private set; }

        public ulong TransactionId { get; private set; }

        /// <summary>
        /// Each Raise method does nothing when no handler is subscribed. Otherwise it runs the
        /// subscribers synchronously on the calling thread.
        /// </summary>
        public void RaiseErrorEvent(ErrorReplyEventArgs eventArgs)
        {
            ErrorReply?.Invoke(this, eventArgs);
        }

        public void RaiseGotInputRegistersEvent(ReadWriteMultiEventArgs eventArgs)
        {
            GotInputRegisters?.Invoke(this, eventArgs);
        }

        public void RaiseGotHoldingRegisterEvent(ReadWriteEventArgs eventArgs)
        {
            GotHoldingRegister?.Invoke(this, eventArgs);
        }

        public void RaiseWroteHoldingRegistersEvent(ReadWriteMultiEventArgs eventArgs)
        {
            WroteHoldingRegisters?.Invoke(this, eventArgs);
        }

        public void RaiseWroteFileRecordEvent(FileRecordEventArgs eventArgs)
        {
            WroteFileRecord?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// DeviceId is 0 when no device is given.
        /// </summary>
        public ModbusResponseHandler(ulong transactionId)
        {
            DeviceId = 0;
            TransactionId = transactionId;
        }

        public ModbusResponseHandler(uint deviceId, ulong transactionId)
        {
            DeviceId = deviceId;
            TransactionId = transactionId;
        }
    }
}
