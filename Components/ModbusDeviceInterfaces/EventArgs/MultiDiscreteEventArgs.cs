/*
 * Packages a run of discrete (bit) values for one slave with a starting register address. The
 * values are set only through the public constructor and read back through getter-only properties.
 */
using System;
using System.Collections;

namespace ModbusDeviceInterfaces.EventArgs
{
    public class MultiDiscreteEventArgs : System.EventArgs
    {
        private byte slaveAdd;
        private ushort registerAddress;
        /// <summary>
        /// Stored as the same BitArray reference, so a subscriber that flips bits changes them for
        /// every other holder of that array.
        /// </summary>
        private BitArray registerValues;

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

        public BitArray RegisterValues
        {
            get
            {
                return registerValues;
            }
        }

        private MultiDiscreteEventArgs()
        { }

        public MultiDiscreteEventArgs(byte slaveAdd, ushort registerAddress, BitArray registerValues)
        {
            this.slaveAdd = slaveAdd;
            this.registerAddress = registerAddress;
            this.registerValues = registerValues;
        }
    }
}
