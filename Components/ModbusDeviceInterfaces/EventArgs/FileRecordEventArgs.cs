/*
 * Holds the result of a Modbus file record operation: the device, transaction and slave, plus the
 * file number, first record number and record bytes. The public constructor sets every value once.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class FileRecordEventArgs : System.EventArgs
    {
        /// <summary>
        /// Private, so that no instance can exist without its values.
        /// </summary>
        private FileRecordEventArgs()
        { }

        public FileRecordEventArgs(uint deviceId, ulong transactionId, byte slaveAddress, ushort fileNumber, ushort firstRecord, byte[] values)
        {
            DeviceId = deviceId;
            TransactionId = transactionId;
            SlaveAddress = slaveAddress;
            FileNumber = fileNumber;
            FirstRecord = firstRecord;
            Values = values;
        }

        public uint DeviceId { get; private set; }
        public ulong TransactionId { get; private set; }
        public byte SlaveAddress { get; private set; }
        public ushort FileNumber { get; private set; }
        public ushort FirstRecord { get; private set; }
        public byte[] Values { get; private set; }
    }
}
