using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.DriverData;
using SerialDeviceInterfaces;
using System;


namespace ModbusFramework
{
    /// <summary>
    /// This object will manage the Modbus protocol communications between the master and slave
    /// </summary>
    public sealed class ModbusCommsDriver : IModbusCommsDriver, IDisposable
    {
        /// <summary>
        /// Volatile because these flags are read by the request processor's thread while Init and
        /// Close run on the caller's thread.
        /// </summary>
        private volatile bool _initialised;
        private volatile bool _closingDriver;
        private IDriverDataManager _driverDataManager;
        private IModbusRequestProcessor _requestProcessor;
        private Action<uint> _commsStatusAvailableHandler;

        public ModbusCommsDriver(IDriverDataManager driverDataManager, IModbusRequestProcessor requestProcessor)
        {
            _closingDriver = false;

            _driverDataManager = driverDataManager;
            _requestProcessor = requestProcessor;
            // The subscription is never removed, so the request processor keeps this driver
            // reachable for as long as it lives.
            _requestProcessor.ExceededDeviceErrorCount += ExceededDeviceErrors;
        }

        public event Action<uint, uint> ExceededDeviceErrorCount;

        /// <summary>
        /// To Initialise and connect comms
        /// </summary>
        /// <param name="deviceInfo">A device info Interface</param>
        /// <param name="deviceAddress">The slave address</param>
        /// <returns>If the driver has been initialised</returns>
        public bool Init(ISerialDeviceInfo deviceInfo, ushort deviceAddress)
        {
            // Cleared before connecting so the request processor is not left in closing mode after
            // an earlier Close.
            ClosingDriver = false;
            // With null device info Initialised keeps its previous value, so a second Init after a
            // good one still returns true.
            if (deviceInfo != null)
            {
                Initialised = Connect(deviceInfo, deviceAddress);
            }

            return Initialised;
        }

        /// <summary>
        /// Obtain the comms baud rate for the specified channel.
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <returns>The current baud rate for the specified channel. Returns 0 if no matching channel.</returns>
        public int GetCommsBaudRate(string channelName)
        {
            return _requestProcessor.GetCommsBaudRate(channelName);
        }

        /// <summary>
        /// Update the comms baud rate for the specified channel.
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="baudRate">the new baud rate</param>
        public void SetCommsBaudRate(string channelName, int baudRate)
        {
            _requestProcessor.SetCommsBaudRate(channelName, baudRate);
        }
        /// <summary>
        /// Start a Transaction
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="transaction">The Transaction</param>
        public void StartTransaction(string channelName, ITransaction transaction)
        {
            _driverDataManager.StartTransaction(channelName, transaction);
        }

        /// <summary>
        /// End a Transaction
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="transactionId">The Transaction</param>
        public void EndTransaction(string channelName, ulong transactionId)
        {
            _driverDataManager.EndTransaction(channelName, transactionId);
        }

        /// <summary>
        /// Find a Transaction
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="transactionId">The Transaction ID</param>
        /// <returns>The Transaction</returns>
        public ITransaction FindTransaction(string channelName, ulong transactionId)
        {
            return _driverDataManager.FindTransaction(channelName, transactionId);
        }

        /// <summary>
        /// To Add a Modbus Request
        /// </summary>
        /// <param name="request">The Modbus message</param>
        public void AddModbusRequest(IModbusRequest request)
        {
            _driverDataManager.AddModbusRequest(request);
        }

        /// <summary>
        /// To start closing the comm port
        /// </summary>
        /// <remarks>
        /// Used when needing to closed a channel
        /// </remarks>
        /// <param name="channel">The channel to disconnect from</param>
        /// <returns>If channel is disconnected yet</returns>
        public bool DisconnectChannel(string channel)
        {
            var disconnected = false;
            try
            {
                // Any exception from closing is reported as "not disconnected" rather than
                // rethrown.
                disconnected = _driverDataManager.CloseChannel(channel);
            }
            catch
            {
                disconnected = false;
            }

            return disconnected;
        }

        /// <summary>
        /// To Close the comms driver
        /// </summary>
        public void Close()
        {
            // Closing is flagged before the processor is disposed so its loop can see the
            // shutdown; the data manager is closed last, after nothing more reads from it.
            ClosingDriver = true;
            _requestProcessor.Dispose();
            _driverDataManager.Close();
        }

        /// <summary>
        /// Allows a way of adding a channel to connect with
        /// </summary>
        /// <param name="deviceInfo">The device info</param>
        /// <param name="deviceAddress">slave address</param>
        /// <returns>If the channel is connected</returns>
        public bool Connect(ISerialDeviceInfo deviceInfo, ushort deviceAddress)
        {
            var connected = false;
            try
            {
                // Serialises concurrent Connect calls so comms-entry setup and starting the
                // processor are not interleaved.
                lock (this)
                {
                    // Processing starts only when the comms entry was created; a failure or
                    // exception returns false and leaves the processor untouched.
                    if (_driverDataManager.InitCommsDataEntry(deviceInfo, deviceAddress))
                    {
                        ClosingDriver = false;
                        //Start the processing of data from the request queue
                        _requestProcessor.StartRequestProcessing();
                        connected = true;
                    }
                }
            }
            catch
            {
                connected = false;
            }

            return connected;
        }

        /// <summary>
        /// To start a communication session on a channel that has high priority
        /// and will be the only low priority requests being processed at any given time
        /// </summary>
        /// <param name="channel">channel</param>
        /// <param name="responseHandler">One time Response Handler</param>
        public void StartTopPrioritySession(string channel, IModbusResponseHandler responseHandler)
        {
            _requestProcessor.StartTopPrioritySession(channel, responseHandler);
        }

        /// <summary>
        /// To End a communication session on a channel that has high priority
        /// </summary>
        public void EndTopPrioritySession()
        {
            _requestProcessor.EndTopPrioritySession();
        }

        /// <summary>
        /// To Add a Modbus Request
        /// </summary>
        /// <remarks>
        /// Used when a priority - channel session has been instigated to ensure the request is processed along with any other requests.
        /// </remarks>
        /// <param name="request">The request</param>
        public void AddRequestToTopPrioritySession(IModbusRequest request)
        {
            _requestProcessor.AddRequestToTopPrioritySession(request);
        }

        /// <summary>
        /// Dispose and close everything down
        /// </summary>
        public void Dispose() // don't change this to use ~ModbusCommsDriver as it will be overridden incorrectly
        {
            // Close is not guarded, so Dispose after Close disposes the processor and closes the
            // data manager a second time.
            Close();
        }

        /// <summary>
        /// Update the read timeout for the specified channel.
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="timeoutMs">the read timeout in ms</param>
        public void SetReadTimeoutMs(string channelName, int timeoutMs)
        {
            _requestProcessor.SetReadTimeoutMs(channelName, timeoutMs);
        }

        /// <summary>
        /// Update the amount of retries for a timeout for the channel.
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="retries">the amount of retries</param>
        public void SetRetryAttempts(string channelName, int retries)
        {
            _requestProcessor.SetRetryAttempts(channelName, retries);
        }

        #region privates

        /// <summary>
        /// Passes on the exceeded device error count event of the request processor
        /// </summary>
        /// <param name="deviceID">The device ID</param>
        /// <param name="deviceAddress">The slave address</param>
        private void ExceededDeviceErrors(uint deviceID, uint deviceAddress)
        {
            ExceededDeviceErrorCount?.Invoke(deviceID, deviceAddress);
        }

        /// <summary>
        /// To indicate if the Driver has been initialised
        /// </summary>
        private bool Initialised
        {
            get => _initialised;
            // Keeps the request processor's copy of the flag in step with the driver's own.
            set
            {
                _initialised = value;
                _requestProcessor.Initialised = value;
            }
        }

        /// <summary>
        /// To indicate if the driver is closing down
        /// </summary>
        private bool ClosingDriver
        {
            get => _closingDriver;
            set
            {
                _closingDriver = value;
                _requestProcessor.Closing = value;
            }
        }

        /// <summary>
        /// Update the communication error count
        /// </summary>
        /// <remarks>
        /// This error count counts the times a driver has exceeded it's limit in a row for each channel.
        /// </remarks>
        /// <param name="statusAvailableHandler">The handler for the comms status</param>
        public void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler)
        {
            _commsStatusAvailableHandler = statusAvailableHandler;
            // Registers this driver as the processor's status callback so counts pass through to
            // whichever handler was last supplied here.
            _requestProcessor.UpdateCommsErrorStatus(CommErrorStatus);
        }

        /// <summary>
        /// Raises a CommsStatus update event if the comms status has changed
        /// </summary>
        /// <param name="errorCount">The current error count</param>
        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount);
        }

        #endregion
    }
}
