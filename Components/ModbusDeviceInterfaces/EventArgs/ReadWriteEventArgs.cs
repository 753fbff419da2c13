/*
 * Carries a single register value with its transaction, slave and register address for one read or
 * write event.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    /// <summary>
    /// You use these to hold info about modbus read and write events.
    /// </summary>
    public class ReadWriteEventArgs : System.EventArgs
    {
        public uint DeviceId { get; private set; }
        public ulong TransactionId { get; private set; }

        public byte SlaveAddress { get; private set; }
        public ushort RegisterAddress { get; private set; }
        public ushort RegisterValue { get; private set; }

        /// <summary>
        /// DeviceId has no parameter here, so it stays 0, unlike ReadWriteMultiEventArgs, whose
        /// constructor sets it.
        /// </summary>
        public ReadWriteEventArgs(ulong transactionId, byte slaveAddress, ushort registerAddress, ushort registerValue)
        {
            TransactionId = transactionId;
            SlaveAddress = slaveAddress;
            RegisterAddress = registerAddress;
            RegisterValue = registerValue;
        }

        private ReadWriteEventArgs()
        { }
    }
}
