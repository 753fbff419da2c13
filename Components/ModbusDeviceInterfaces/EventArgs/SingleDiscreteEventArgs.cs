/*
 * Carries one discrete on/off value for a slave and register address, set through the public
 * constructor and exposed through getter-only properties. It is the single-bit counterpart of
 * MultiDiscreteEventArgs.
 */
using System;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class SingleDiscreteEventArgs : System.EventArgs
    {
        private byte slaveAdd;
        private ushort registerAddress;
        private bool registerValue;

        public byte SlaveAddress
        {
            get
            {
                return slaveAdd;
            }
        }

        public ushort RegisterAddress
        {
            get
            {
                return registerAddress;
            }
        }

        public bool RegisterValue
        {
            get
            {
                return registerValue;
            }
        }

        /// <summary>
        /// Private, so that an instance always comes with its slave, address and value.
        /// </summary>
        private SingleDiscreteEventArgs()
        { }

        public SingleDiscreteEventArgs(byte slaveAdd, ushort registerAddress, bool registerValue)
        {
            this.slaveAdd = slaveAdd;
            this.registerAddress = registerAddress;
            this.registerValue = registerValue;
        }
    }
}
