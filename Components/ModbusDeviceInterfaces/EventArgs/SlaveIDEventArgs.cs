/*
 * Pairs a slave address with a raw message body for one event, both set by the public constructor.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class SlaveIDEventArgs : System.EventArgs
    {
        private byte slaveAdd;
        private byte[] body;

        private SlaveIDEventArgs()
        { }

        public SlaveIDEventArgs(byte slaveAddress, byte[] messageBody)
        {
            slaveAdd = slaveAddress;
            // The byte array is held by reference rather than copied.
            body = messageBody;
        }

        public byte SlaveAddress
        {
            get
            {
                return slaveAdd;
            }
        }

        public byte[] MessageBody
        {
            get
            {
                return body;
            }
        }
    }
}
