namespace InterfaceAdapters.CommsDeviceSettings
{
    using ConfigurationSettings;
    using CoreComponents.UseCaseInteractors;
    using DeviceDataModel;

    /// <summary>
    /// Passes every call through to the interactor. It also exposes the comms settings model so
    /// that CommsData can be persisted.
    /// </summary>
    public class ModbusCommsSettingsAdapter : IModbusCommsSettingsAdapter, Presenters.IModbusCommsSettingsDisplay
    {
        private IModbusCommsSettingsInteractor _modbusConfigInteractor;

        private ICommsSettingsDataConfigModel _commsSettingsDataConfig;

        /// <summary>
        /// Returns the modbus device address from the connection broker
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <returns>default device address</returns>
        public ushort GetDeviceAddress(string commsChannel)
        {
            return _modbusConfigInteractor.GetDeviceAddress(commsChannel);
        }

        /// <summary>
        /// Sets the connection broker default modbus and backup device address
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <param name="address"></param>
        public void SetDeviceAddress(string commsChannel, ushort address)
        {
            // The gateway below ignores the channel and sets one broker-wide address.
            _modbusConfigInteractor.SetDeviceAddress(commsChannel, address);
        }

        /// <summary>
        /// Gets the baud rate of the com port
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <returns>the baud rate</returns>
        public uint GetBaudRate(string commsChannel)
        {
            return _modbusConfigInteractor.GetBaudRate(commsChannel);
        }

        /// <summary>
        /// Sets the baud rate for the com port
        /// </summary>
        /// <param name="commsChannel"></param>
        /// <param name="baudRate"></param>
        public void SetBaudRate(string commsChannel, uint baudRate)
        {
            _modbusConfigInteractor.SetBaudRate(commsChannel, baudRate);
        }

        /// <summary>
        /// Gets the address at which the search for connection will start from
        /// </summary>
        /// <returns></returns>
        public ushort GetMinDeviceAddress()
        {
            // Min and max bound the address search range. Nothing here checks that min is not
            // greater than max.
            return _modbusConfigInteractor.GetMinDeviceAddress();
        }

        /// <summary>
        /// Sets the address at which the search for connection will start from
        /// </summary>
        /// <param name="address"></param>
        public void SetMinDeviceAddress(ushort address)
        {
            _modbusConfigInteractor.SetMinDeviceAddress(address);
        }

        /// <summary>
        /// Gets the address at which the search for connection will end at
        /// </summary>
        /// <returns></returns>
        public ushort GetMaxDeviceAddress()
        {
            return _modbusConfigInteractor.GetMaxDeviceAddress();
        }

        /// <summary>
        /// Sets the address at which the search for connection will end at
        /// </summary>
        /// <param name="address"></param>
        public void SetMaxDeviceAddress(ushort address)
        {
            _modbusConfigInteractor.SetMaxDeviceAddress(address);
        }

        public ICommsSettingsDataConfigModel GetCommsSettingsConfigModel()
        {
            return _commsSettingsDataConfig;
        }

        public void SerializeCommsData(CommsData commsDataToWrite)
        {
            _commsSettingsDataConfig.SerializeCommsData(commsDataToWrite);
        }

        /// <summary>
        /// Neither argument is null-checked, so a null only shows up on the first call that uses
        /// it.
        /// </summary>
        public ModbusCommsSettingsAdapter(
            IModbusCommsSettingsInteractor modbusConfigInteractor,
            ICommsSettingsDataConfigModel commsSettingsModel)
        {
            _modbusConfigInteractor = modbusConfigInteractor;
            _commsSettingsDataConfig = commsSettingsModel;
        }
        
    }
}
