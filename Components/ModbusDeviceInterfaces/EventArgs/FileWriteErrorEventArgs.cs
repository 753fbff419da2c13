/*
 * Holds the data of a file write error for one slave: the bytes that were sent, the bytes received
 * and an integer index, each exposed through a read-only property.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class FileWriteErrorEventArgs : System.EventArgs
    {
        private byte slaveAddress;
        private byte[] sent;
        private byte[] received;
        private int errorIndex;

        private FileWriteErrorEventArgs()
        { }

        /// <summary>
        /// Both arrays are stored as given, so later changes the caller makes to them show through
        /// Sent and Received.
        /// </summary>
        public FileWriteErrorEventArgs(byte slaveAddress, byte[] sent, byte[] received, int errorIndex)
        {
            this.slaveAddress = slaveAddress;
            this.sent = sent;
            this.received = received;
            this.errorIndex = errorIndex;
        }

        public byte SlaveAddress
        {
            get
            {
                return slaveAddress;
            }
        }

        public byte[] Sent
        {
            get
            {
                return sent;
            }
        }

        public byte[] Received
        {
            get
            {
                return received;
            }
        }

        public int ErrorIndex
        {
            get
            {
                return errorIndex;
            }
        }
    }
}
