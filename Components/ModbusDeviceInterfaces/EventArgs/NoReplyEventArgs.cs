/*
 * Tells subscribers that a request got no reply, naming the transaction, slave and request
 * address.
 */
namespace ModbusDeviceInterfaces.EventArgs
{
    public class NoReplyEventArgs : System.EventArgs
    {
        public uint DeviceId { get; private set; }
        public ulong TransactionId { get; private set; }
        public byte SlaveAddress { get; private set; }
        public ushort RequestAddress { get; private set; }

        /// <summary>
        /// No device id is passed in, so DeviceId keeps the default 0 for every instance built
        /// here.
        /// </summary>
        public NoReplyEventArgs(ulong transactionId, byte slaveAddress, ushort requestAddress)
        {
            TransactionId = transactionId;
            SlaveAddress = slaveAddress;
            RequestAddress = requestAddress;
        }

        private NoReplyEventArgs()
        { }
    }
}
