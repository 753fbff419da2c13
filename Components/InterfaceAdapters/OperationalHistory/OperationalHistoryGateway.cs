namespace InterfaceAdapters.OperationalHistory
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using ConfigurationSettingsInterfaces;
    using CoreComponents.BoundaryInterfaces;
    using DeviceDataModel;
    using DeviceDataModel.Profile;
    using CalriZa;
    using InterfaceAdapters.Converters;
    using InterfaceAdapters.DeviceInterfaces;
    using InterfaceAdapters.Resources;
    using PumpDataInterfaces;
    using SystemLogger;

    /// <summary>
    /// Entity to handle read and write of operational history data to/from pump.
    /// </summary>
    public class OperationalHistoryGateway : IOperationalHistoryGateway
    {
        /// <summary>
        /// COnstant value to obtain system wide system command
        /// </summary>
        private const int SystemCommand = 80;

        /// <summary>
        /// COnstant value to read/write to system wide config register
        /// </summary>
        private const int ConfigCommand = 81;

        /// <summary>
        /// constant value of modbus commmand to set service mode Key high
        /// </summary>
        private const int ServiceKeyHigh = 94;

        /// <summary>
        /// constant value of modbus commmand to set service mode
        /// </summary>
        private const int ServiceCommand = 1056;

        /// <summary>
        /// Constant value of modbus command to store the configuration changes to install
        /// </summary>
        private const ushort StoreChangesValueKey1 = 0;

        /// <summary>
        /// Constant value of modbus command to store the configuration changes to install
        /// </summary>
        private const ushort StoreChangesValueKey2 = 1;

        /// <summary>
        /// Constant value to store the changes in operational history
        /// </summary>
        private const ushort StoreOpHistoryKey2 = 3;
        
        /// <summary>
        /// Full scale data reader to provide scaled Ddata.
        /// </summary>
        private IFullScaleValuesReader _fullScaleValuesReader;

        /// <summary>
        /// Converts the data into user friendly display format
        /// </summary>
        private OperationalHistoryDataConverter _converter;

        /// <summary>
        /// For logging related informations.
        /// </summary>
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Extended History parameters
        /// </summary>
        private ExtendedHistory _extHistoryParams;

        /// <summary>
        /// Path for extended history file
        /// </summary>
        private string _extHistoryFilePath;

        /// <summary>
        /// initialized to indicate extended history has been written
        /// </summary>
        public bool _isExtendedHistoryWritten
        {
            get;
            set;
        }

        /// <summary>
        /// List of profile extended historyparams
        /// </summary>
        private List<string> _defaultExtHistoryParams;
        
        /// <summary>
        /// Thread safe Extended history parameters data collection
        /// </summary>
        private ConcurrentDictionary<string, string> _dataItemCollection;

        /// <summary>
        /// Identifiers for Extended history data
        /// </summary>
        List<string> _extHistoryIdData;

        /// <summary>
        /// Extended history read write.
        /// </summary>
        IExtendedHistoryRecorder _historyRecorder;

        /// <summary>
        /// Active device.
        /// </summary>
        DeviceData _activeDevice;

        /// <summary>
        /// For reading the parameters from the config.
        /// </summary>
        IAppSettingsConfig _settingsConfigReader;

        /// <summary>
        /// Driver instance to perform read/write operations.
        /// </summary>
        IOperationalHistoryAccessor _driverAccessor;

        /// <summary>
        /// Handles availlability of data.
        /// </summary>
        private Action<IPumpDataParameter> _dataAvailableHandler;

        /// <summary>
        /// Value to indicate operational history data reading is done
        /// </summary>
        volatile bool _readingOperationalHistory;

        /// <summary>
        /// Value to indicate extended history data reading is done.
        /// </summary>
        volatile bool _readingExtendedHistory;

        /// <summary>
        /// To read Operational history data parameters.
        /// </summary>
        /// <param name="dataAvailableHandler">Event handler to return the read data.</param>
        /// <param name="activeDevice">Active device driver details.</param>
        public void ReadData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice)
        {
            _activeDevice = activeDevice;
            if (activeDevice != null)
            {
                _readingOperationalHistory = true;
                try
                {
                    // Writes the service key before any read. The flags set on either side let
                    // ReadData and ProcessExtendedHistoryRequest overlap without one of them clearing
                    // service mode while the other is still reading.
                    SetServiceMode(new ushort[] { 0x4801, 0x2956 }, activeDevice);

                    // The read sequence is resolved and attached to the accessor only once. Later
                    // calls reuse it, so register names are mapped to addresses only the first time.
                    if (_driverAccessor.Sequence == null)
                    {
                        Sequence readSequence = _settingsConfigReader.GetSequenceForActiveDevice(activeDevice, ResourceStrings.ReadUserConfig);
                        ReplaceRegistersWithAddresses(readSequence);
                        _driverAccessor.Sequence = readSequence;
                    }

                    _dataAvailableHandler = dataAvailableHandler;
                    _driverAccessor.ReadOperationalHistoryData(DataAvailable, activeDevice);
                }
                finally
                {
                    // Lowered before the other flag is checked, and both under one lock, so of two
                    // requests that finish together the last one clears service mode, even when
                    // the read threw.
                    lock (this)
                    {
                        _readingOperationalHistory = false;
                        if (!_readingExtendedHistory)
                        {
                            // Service mode is cleared here only if no extended history read is running.
                            // Otherwise that request clears it when it finishes.
                            SetServiceMode(new ushort[] { 0x0000 }, activeDevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To process and record Extended history data parameters.
        /// </summary>
        /// <param name="activeDevice">Active device Details.</param>
        /// <param name="extHistoryFilePath">Path to Extended history file.</param>
        public void ProcessExtendedHistoryRequest(DeviceData activeDevice, string extHistoryFilePath)
        {
            if (activeDevice != null)
            {
                _readingExtendedHistory = true;
                // Works on a copy of the device data for this request.
                _activeDevice = new DeviceData(activeDevice);
                _extHistoryFilePath = extHistoryFilePath;
                // Cleared so that this request can store values and write its own file.
                _isExtendedHistoryWritten = false;

                try
                {
                    LoadExtendedHistoryParameterList();

                    // Without extended history parameters, service mode is never entered and nothing
                    // is read.
                    if (_extHistoryParams != null)
                    {
                        SetServiceMode(new ushort[] { 0x4801, 0x2956 }, activeDevice);
                        _driverAccessor.ExtendedHistory = _extHistoryParams;
                        _driverAccessor.ReadExtendedHistoryData(DataAvailable, activeDevice);
                    }
                }
                finally
                {
                    // Reset even when there were no parameters or the read threw, so a later
                    // ReadData can clear service mode itself.
                    lock (this)
                    {
                        _readingExtendedHistory = false;
                        // Service mode is cleared only when no operational history read is still in
                        // progress.
                        if (_extHistoryParams != null && !_readingOperationalHistory)
                        {
                            SetServiceMode(new ushort[] { 0x0000 }, activeDevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to set the pump in service mode.
        /// </summary>
        /// <param name="data">Value to write.</param>
        /// <param name="activeDevice">Active device information.</param>
        public void SetServiceMode(ushort[] data, DeviceData activeDevice)
        {
            if (activeDevice != null)
            {
                _driverAccessor.WriteData(ServiceKeyHigh, data, activeDevice);
            }
        }

        /// <summary>
        /// Finds the register value for the pameter name in the Sequence.
        /// </summary>
        /// <param name="sequence">Sequence to read Operational History.</param>
        private void ReplaceRegistersWithAddresses(Sequence sequence)
        {
            foreach (Operation operation in sequence.Operations)
            {
                int address;
                // A register that already parses as a number is kept, and the operations after it
                // are still mapped.
                if (!int.TryParse(operation.Register, out address))
                {
                    DataParamModel dataParam = _settingsConfigReader.UserParameters.GetDataParameter(operation.Name);
                    // If no user parameter matches the name, the register becomes null.
                    operation.Register = dataParam?.address.ToString();
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// To replace the register value with actual address value.
        /// </summary>
        /// <param name="sequence">Extended History.</param>
        private void ReadExtendedHistoryAddresses(ExtendedHistory sequence)
        {
            IEnumerable<DeviceParameterProfile> deviceData = _settingsConfigReader.DeviceParameterConfig.DeviceParameters;
            foreach (HistoryParams operation in sequence.HistoryParams)
            {
                int address;
                // Same rule as the read sequence: a numeric register is kept, and the remaining
                // history parameters are still mapped.
                if (!int.TryParse(operation.Register, out address))
                {
                    DeviceParameterProfile dataParam = _settingsConfigReader
                        .DeviceParameterConfig
                        .DeviceParameters
                        .FirstOrDefault(x => x.Identifier.Equals(operation.Register.ToLower()));
                    // The lookup uses the register text in lower case, so profile identifiers must
                    // be stored in lower case to match. If nothing matches, the register becomes
                    // null.
                    operation.Register = dataParam?.Register.ToString();
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// This method handles availlability of data.
        /// </summary>
        /// <param name="parameter">The read parameter.</param>
        public void DataAvailable(IPumpDataParameter parameter)
        {
            try
            {
                // First throws when no user parameter has this address. The catch below then drops
                // the parameter, and the handler is not called for it.
                string paramName = _settingsConfigReader.UserParameters.parameters.First(x => x.address == parameter.RawAddress)?.name;
                DeviceParameterProfile deviceParameterProfile = _settingsConfigReader.GetDeviceParameter(parameter.RawAddress);
                if (deviceParameterProfile != null)
                {
                    // Keeps only as many words as the profile length. For example, with 4 words
                    // received and a profile length of 2, only the first 2 are passed on.
                    IEnumerable<ushort> rawData = parameter.RawData.Take(deviceParameterProfile.Length);
                    PumpDataParameter eventArgs = new PumpDataParameter(parameter.DeviceId, paramName, parameter.RawAddress, rawData.ToArray());

                    // Only registers listed in the extended history are stored, and only until the
                    // file has been written for this request.
                    if (!_isExtendedHistoryWritten && _extHistoryParams?.HistoryParams != null
                        && _extHistoryParams.HistoryParams.Any(x => x.Register == parameter.RawAddress.ToString()))
                    {
                        // Verify this is an extended history parameter and write to file.
                        StoreExtendedHistory(eventArgs);
                    }

                    // Every profiled parameter reaches the handler, extended history or not.
                    _dataAvailableHandler?.Invoke(eventArgs);
                }
            }
            catch
            {
                // do nothing.
            }
        }

        /// <summary>
        /// To store the extended history data
        /// </summary>
        /// <param name="extHistoryParam">Extended History.</param>
        private void StoreExtendedHistory(PumpDataInterfaces.PumpDataParameter extHistoryParam)
        {
            try
            {
                // The register was mapped to an address during loading, so matching on the raw
                // address finds the configured entry.
                HistoryParams param = _extHistoryParams.HistoryParams.FirstOrDefault(x => x.Register == extHistoryParam.RawAddress.ToString());

                // Get Scale Type
                string scale = _settingsConfigReader.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => x.Identifier.Equals(param.Name.ToLower())).ScaleType;

                // Convert raw data to display format.
                string[] formattedData = _converter.ConvertDataToDisplayFormat(_settingsConfigReader.GetParameterMetaData(param.Name), extHistoryParam.RawData, CustomConversionType.NOT_SPECIFIED);

                // Apply scaling, round of value to 2 decimals and store it.
                string valueToDisplay = ProcessScalingFactor(scale, formattedData[0]);

                // The first value stored for a title is kept. A title already present, such as an
                // "Unknown" entry added by AddExtendedHistoryParameter, is not replaced.
                if (!_dataItemCollection.ContainsKey(param.Title))
                {
                    // try to insert 10 time - waiting for 100ms between each try
                    bool result = false;
                    // Up to 10 attempts, 100 ms apart, so at most about 1 s is spent waiting on
                    // one title.
                    for (int loopCount = 0; loopCount < 10 && !result; loopCount++)
                    {
                        result = _dataItemCollection.TryAdd(param.Title, valueToDisplay);
                        if (!result)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }

                // Remove takes out one occurrence per arrival. A name listed twice must therefore
                // arrive twice before the count reaches zero.
                if (_defaultExtHistoryParams.Contains(param.Name))
                {
                    _defaultExtHistoryParams.Remove(param.Name);
                }

                // The file is written once every name loaded from the configuration has arrived.
                if (_defaultExtHistoryParams.Count == 0)
                {
                    WriteExtHistoryDataToFile();
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.ERROR, ResourceStrings.ExtHistoryParamReadError + ex.Message);
                // The rethrow ends up in DataAvailable's catch. There it is swallowed, and the
                // handler is skipped for this parameter.
                throw;
            }
        }

        /// <summary>
        /// To apply scaling factor for Extended History Data
        /// </summary>
        /// <param name="scaleType">Type of scaling factor.</param>
        /// <param name="value">Raw Data of Extended history.</param>
        public string ProcessScalingFactor(string scaleType, string value)
        {
            string scaledValue = string.Empty;
            if (scaleType != null)
            {
                // The display value must be an integer string, or Int32.Parse throws. The result
                // is rounded to two decimals, so a scaled 12.3456 becomes "12.35".
                scaledValue = string.Format("{0:0.00}", _fullScaleValuesReader.ScaleData(Int32.Parse(value), scaleType));
            }
            else
            {
                // Without a scale type, the converted value is stored unchanged.
                scaledValue = value;
            }

            return scaledValue;
        }

        /// <summary>
        /// function to write extended History data to file.
        /// </summary>
        public void WriteExtHistoryDataToFile()
        {
            try
            {
                if (_activeDevice != null && _extHistoryParams != null)
                {
                    foreach (HistoryParams operation in _extHistoryParams?.HistoryParams)
                    {
                        // Id-only titles are added once, even when the file is written more than
                        // once.
                        if (operation.IsIdData && !_extHistoryIdData.Contains(operation.Title))
                        {
                            _extHistoryIdData.Add(operation.Title);
                        }
                    }

                    // Set before the recorder runs. Even if the write throws, later parameters of
                    // this request skip StoreExtendedHistory.
                    _isExtendedHistoryWritten = true;
                    // The destination is set on each write, so a new request with another path is
                    // written to that path.
                    _historyRecorder.DestinationFile = _extHistoryFilePath;
                    _historyRecorder.WriteExtendedHistory(_dataItemCollection, _extHistoryIdData);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.ERROR, ResourceStrings.ExtHistoryWriteError + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// check if the param exists in the extHistoryDataProperty
        /// </summary>
        /// <param name="paramTitle">Title of the parameter</param>
        /// <returns>boolean value indicating whether the element exists in the prop or not</returns>
        public bool DoesExtendedParameterExist(string paramTitle)
        {
            // This checks the collected values, which include both read values and "Unknown"
            // placeholders.
            return _dataItemCollection.ContainsKey(paramTitle);
        }

        /// <summary>
        /// Add Extended history parameter to Extended History Datafile.
        /// </summary>
        /// <param name="paramTitle">Title of the param.</param>
        /// <param name="isIdData">Flag to indicate whether the param is Id data - title only.</param>
        public void AddExtendedHistoryParameter(string paramTitle, bool isIdData)
        {
            // try to insert 10 time - waiting for 100ms between each try
            bool result = false;
            for (int loopCount = 0; loopCount < 10 && !result; loopCount++)
            {
                // Only an absent title gets the placeholder. An existing value is never replaced
                // by it.
                result = _dataItemCollection.TryAdd(paramTitle, "Unknown");
                if (!result)
                {
                    Thread.Sleep(100);
                }
            }

            if (isIdData)
            {
                // Unlike in WriteExtHistoryDataToFile, there is no duplicate check here.
                _extHistoryIdData.Add(paramTitle);
            }
        }

        /// <summary>
        /// this method loads parameters from configuration file.
        /// </summary>
        public void LoadExtendedHistoryParameterList()
        {
            try
            {
                if (_activeDevice != null)
                {
                    // Loaded from configuration for the current device. Registers are converted to
                    // addresses before the names are queued.
                    _extHistoryParams = _settingsConfigReader.GetExtendedHistoryParamsForActiveDevice(_activeDevice);
                    // A device without extended history has no parameters to load.
                    if (_extHistoryParams == null)
                    {
                        return;
                    }
                    ReadExtendedHistoryAddresses(_extHistoryParams);

                    foreach (HistoryParams operation in _extHistoryParams?.HistoryParams)
                    {
                        // These names are the countdown StoreExtendedHistory uses to decide when
                        // the file is complete.
                        _defaultExtHistoryParams?.Add(operation.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.ERROR, ResourceStrings.ExtHistoryParamLoadError + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Function to write to the pump.
        /// </summary>
        /// <param name="data">Data to be written.</param>
        /// <param name="activeDevice">Active device instance.</param>
        public void WriteData(IEnumerable<ParameterWriteData> data, DeviceData activeDevice)
        {
            _activeDevice = activeDevice;

            // Service mode is entered before any parameter write and is cleared after the store
            // commands and the wait, or at once when a write throws; the store commands are then
            // skipped.
            SetServiceMode(new ushort[] { 0x4801, 0x2956 }, activeDevice);

            try
            {
                foreach (var parameter in data)
                {
                    ParameterMetaData parameterMetaData = _settingsConfigReader.GetParameterMetaData(parameter.paramName);
                    if (parameterMetaData == null)
                    {
                        continue;
                    }
                    // Each value is written to the address given in the parameter metadata, in the
                    // order the caller supplies.
                    _driverAccessor.WriteData(parameterMetaData.Address, parameter.dataToWrite, activeDevice);
                }

                // The configuration store command follows all parameter writes, so every value written
                // above is included.
                _driverAccessor.WriteData(ConfigCommand, new ushort[] { StoreChangesValueKey1, StoreChangesValueKey2 }, activeDevice);
                // The operational history store command is sent twice in a row, and both writes go
                // through the accessor.
                _driverAccessor.WriteData(ServiceCommand, new ushort[] { StoreOpHistoryKey2 }, activeDevice);
                _driverAccessor.WriteData(ServiceCommand, new ushort[] { StoreOpHistoryKey2 }, activeDevice);

                // Blocks the calling thread for 1.5 s between the store commands and clearing the
                // service key.
                Thread.Sleep(1500);
            }
            finally
            {
                SetServiceMode(new ushort[] { 0x0000 }, activeDevice);
            }
        }

        /// <summary>
        /// to perform Major Service Rest
        /// </summary>
        /// <param name="device">Active Device</param>
        public void ResetMajorService(DeviceData device)
        {
            // Each reset runs the configured sequence named by its key for this device. The
            // gateway does not switch service mode for resets.
            Sequence resetSequence = GetResetSequence("major_reset", device);
            _driverAccessor.ResetHistory(resetSequence, device);
        }

        /// <summary>
        /// to perform Minor Service Reset
        /// </summary>
        /// <param name="device">Active Device</param>
        public void ResetMinorService(DeviceData device)
        {
            Sequence resetSequence = GetResetSequence("minor_reset", device);
            _driverAccessor.ResetHistory(resetSequence, device);
        }

        /// <summary>
        /// To Reset Pump RunTime Data
        /// </summary>
        /// <param name="device">Active Device</param>
        public void ResetRunTimeData(DeviceData device)
        {
            Sequence resetSequence = GetResetSequence("runtime_reset", device);
            _driverAccessor.ResetHistory(resetSequence, device);
        }

        /// <summary>
        /// To reset drive history
        /// </summary>
        /// <param name="device">Active Device</param>
        public void ResetDriveHistory(DeviceData device)
        {
            Sequence resetSequence = GetResetSequence("drive_history_reset", device);
            _driverAccessor.ResetHistory(resetSequence, device);
        }

        /// <summary>
        /// To Get the seqeunce required for different reset type
        /// </summary>
        /// <param name="resetType">Type of reset like Major, Minor, Runtime or Drive history reset</param>
        /// <param name="device">Active Device</param>
        /// <returns>Seqeunce for the reset</returns>
        private Sequence GetResetSequence(string resetType, DeviceData device)
        {
            // The key selects the device's sequence from configuration.
            Sequence resetSequence = _settingsConfigReader.GetSequenceForActiveDevice(device, resetType);
            return resetSequence;
        }

        /// <summary>
        /// To clear the extended history file data.
        /// </summary>
        public void ResetExtendedHistoryData()
        {
            // Clears all state collected for extended history, on the gateway and on the accessor,
            // so the next request starts empty.
            _extHistoryIdData.Clear();
            _defaultExtHistoryParams.Clear();
            _extHistoryParams = new ExtendedHistory();
            _dataItemCollection.Clear();
            _driverAccessor.ExtendedHistory = new ExtendedHistory();
        }

        /// <summary>
        /// Constructor for OperationalHistoryGateway class.
        /// </summary>
        /// <param name="driverAccessor">Driver instance to perform read/write operations.</param>
        /// <param name="settingsConfigReader">For reading the parameters from the config.</param>
        /// <param name="converter">For interpretting the input data in the config.</param>
        /// <param name="recorder">For recording the Extended history.</param>
        /// <param name="logger">For logging the error.</param>
        /// <param name="fullScaleValuesReader">For scaling the Extended history parameters.</param>
        public OperationalHistoryGateway(IOperationalHistoryAccessor driverAccessor, IAppSettingsConfig settingsConfigReader, OperationalHistoryDataConverter converter, IExtendedHistoryRecorder recorder, ISystemLogWrapper logger, IFullScaleValuesReader fullScaleValuesReader)
        {
            _settingsConfigReader = settingsConfigReader;
            _driverAccessor = driverAccessor;
            _converter = converter;
            _historyRecorder = recorder;
            // The collections are created here and are only cleared later, never replaced, so they
            // are never null.
            _extHistoryIdData = new List<string>();
            _defaultExtHistoryParams = new List<string>();
            _extHistoryParams = new ExtendedHistory();
            _dataItemCollection = new ConcurrentDictionary<string, string>();
            _logger = logger;
            _fullScaleValuesReader = fullScaleValuesReader;
            _isExtendedHistoryWritten = false;
        }
    }
}
