/*
 * Carries an array of register values together with the device, transaction, slave and start
 * address they belong to. The public constructor sets all of them once.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class ReadWriteMultiEventArgs : System.EventArgs
    {
        public uint DeviceId { get; private set; }
        public ulong TransactionId { get; private set; }
        public byte SlaveAddress { get; private set; }
        public ushort RegisterAddress { get; private set; }
        public ushort[] RegisterValues { get; private set; }

        private ReadWriteMultiEventArgs()
        { }

        public ReadWriteMultiEventArgs(uint deviceId, ulong transactionId, byte slaveAddress, ushort registerAddress, ushort[] registerValues)
        {
            DeviceId = deviceId;
            TransactionId = transactionId;
            SlaveAddress = slaveAddress;
            RegisterAddress = registerAddress;
            // The array reference is kept as given, so its length is whatever the caller passed,
            // including empty or null.
            RegisterValues = registerValues;
        }
    }
}
