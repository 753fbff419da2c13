namespace ModbusDeviceInterfaces.EventArgs
{
    /// <summary>
    /// Raw data from the Modbus protocol.
    /// </summary>
    public class RawDataEventArgs : System.EventArgs
    {
        private readonly byte[] body;

        private RawDataEventArgs()
        { }

        /// <summary>
        /// The array is stored without a copy, and null is accepted.
        /// </summary>
        public RawDataEventArgs(byte[] messageBody)
        {
            body = messageBody;
        }

        /// <summary>
        /// THe body of the modbus message.
        /// </summary>
        /// <value>An array of bytes.</value>
        public byte[] MessageBody
        {
            get
            {
                return body;
            }
        }
    }//EoC
}
