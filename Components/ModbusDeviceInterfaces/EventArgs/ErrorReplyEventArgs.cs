/*
 * Carries the details of a failed Modbus reply to event subscribers: the device and transaction it
 * belongs to, the slave and request address, a message, the raw reply bytes and a numeric code.
 * All of these are fixed at construction.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class ErrorReplyEventArgs : System.EventArgs
    {
        public uint DeviceId { get; private set; }
        public ulong TransactionId { get; private set; }
        public byte SlaveAddress { get; private set; }
        public string ErrorMessage { get; private set; }
        public ushort RequestAddress { get; private set; }
        public byte[] ReplyData { get; private set; }
        public uint ErrorCode { get; private set; }

        /// <summary>
        /// ErrorCode is 0 when it is left out. The reply array is stored as the same reference, not
        /// copied.
        /// </summary>
        public ErrorReplyEventArgs(uint deviceId, ulong transactionId, byte slaveAddress, string errorText, ushort address, byte[] reply, uint errorCode = 0)
        {
            DeviceId = deviceId;
            TransactionId = transactionId;
            SlaveAddress = slaveAddress;
            ErrorMessage = errorText;
            RequestAddress = address;
            ReplyData = reply;
            ErrorCode = errorCode;
        }

        private ErrorReplyEventArgs()
        { }

    }
}
