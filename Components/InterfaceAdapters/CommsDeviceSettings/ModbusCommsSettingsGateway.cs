namespace InterfaceAdapters.CommsDeviceSettings
{
    using CoreComponents.BoundaryInterfaces;
    using ModbusDeviceInterfaces;
    using System;
    using ConnectionManagerInterfaces;

    /// <summary>
    /// Device addresses and the search range are stored on the connection broker and apply to every
    /// channel. The commsChannel argument is not used for them.
    /// </summary>
    public class ModbusCommsSettingsGateway : IModbusCommsSettingsGateway
    {
        private IModbusCommsDriver _modbusDriver;

        private IDeviceConnectionBroker _connectionBroker;

        /// <summary>
        /// Sets connection broker default modbus device address
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <param name="deviceAddress"></param>
        public void SetDeviceAddress(string commsChannel, ushort deviceAddress)
        {
            _connectionBroker.DefaultDeviceAddress = deviceAddress;
        }

        /// <summary>
        /// Gets connection broker modbus device address
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <returns>device address</returns>
        public ushort GetDeviceAddress(string commsChannel)
        {
            return _connectionBroker.DefaultDeviceAddress;
        }

        /// <summary>
        /// Gets the connection broker default connection speed
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <returns>The default connection speed</returns>
        public uint GetBaudRate(string commsChannel)
        {
            // The returned value is always the broker default connection speed.
            UInt32 deviceBaudRate = _connectionBroker.DefaultConnectionSpeed;
            if (!string.IsNullOrEmpty(commsChannel))
            {
                _modbusDriver.GetCommsBaudRate(commsChannel);
            }
            return deviceBaudRate;
        }

        /// <summary>
        /// Sets connection broker default connection speed and modbus driver baud rate for the com port
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <param name="baudRate"></param>
        public void SetBaudRate(string commsChannel, uint baudRate)
        {
            // Updates the broker default used for later connections and the driver's baud rate for
            // this port.
            _connectionBroker.DefaultConnectionSpeed = baudRate;
            _modbusDriver.SetCommsBaudRate(commsChannel, (int)baudRate);
            return;
        }
        /// <summary>
        /// Sets connection broker min device address
        /// </summary>
        /// <param name="deviceAddress"></param>
        public void SetMinDeviceAddress(ushort deviceAddress)
        {
            _connectionBroker.MinSearchDeviceAddress = deviceAddress;
        }

        /// <summary>
        /// Gets the connection broker min device address
        /// </summary>
        /// <returns>min device address</returns>
        public ushort GetMinDeviceAddress()
        {
            return _connectionBroker.MinSearchDeviceAddress;
        }

        /// <summary>
        /// Sets connection broker max device address
        /// </summary>
        /// <param name="deviceAddress"></param>
        public void SetMaxDeviceAddress(ushort deviceAddress)
        {
            _connectionBroker.MaxSearchDeviceAddress = deviceAddress;
        }

        /// <summary>
        /// Gets connection broker max device address
        /// </summary>
        /// <returns>max device address</returns>
        public ushort GetMaxDeviceAddress()
        {
            return _connectionBroker.MaxSearchDeviceAddress;
        }

        public ModbusCommsSettingsGateway(
            IModbusCommsDriver modbusDriver,
            IDeviceConnectionBroker deviceConnectionBroker)
        {
            _modbusDriver = modbusDriver;
            _connectionBroker = deviceConnectionBroker;
        }
    }
}
