/*
 * Builds Modbus read, write-holding-register and write-file-record requests for the currently
 * selected device and channel, and queues them on the comms driver. Each request carries a
 * transaction ID, and a new transaction forwards its response-handler events to this class's
 * events. Outside a top-priority session, every request starts a fresh transaction. Inside a
 * session, requests share the first transaction created after the session began and go to the
 * session queue. DeviceChanged must run first, because requests and the timeout setter use the
 * stored channel name.
 */
using System;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.Messages;
using ModbusFramework.Resources;
using ModbusFramework.Transactions;
using SystemLogger;

namespace ModbusFramework
{
    public class ModbusDriverWrapper : IModbusDriverWrapper
    {
        private int _timeout;
        private IModbusCommsDriver _modbusDriver;
        private volatile uint _deviceId;
        /// <summary>
        /// The device ID and channel are set only by DeviceChanged. Until then the channel is null,
        /// so TimeoutMs ignores sets and requests carry a null channel.
        /// </summary>
        private volatile string _channelName;
        /// <summary>
        /// A value of zero is treated as "no session transaction yet" by GetTransactionId.
        /// </summary>
        private ulong _currentTransactionId;
        private volatile bool _startedTopPrioritySession;
        private ISystemLogWrapper _logger;

        public int CommsBaudRate
        {
            // The baud rate is not cached here. Each get or set goes to the driver for whatever
            // channel is current at that moment.
            get => _modbusDriver.GetCommsBaudRate(_channelName);
            set => _modbusDriver.SetCommsBaudRate(_channelName, value);
        }

        public int TimeoutMs
        {
            get => _timeout;
            set
            {
                // Ignores non-positive values, a repeat of the stored value, and any set before a
                // channel exists. _timeout changes only after the driver was told, so setting 500
                // twice calls the driver once.
                if (value > 0 && value != _timeout && !string.IsNullOrEmpty(_channelName))
                {
                    _modbusDriver.SetReadTimeoutMs(_channelName, value);
                    _timeout = value;
                }
            }
        }

        public event EventHandler<ErrorReplyEventArgs> ErrorReply;
        public event EventHandler<ReadWriteMultiEventArgs> GotDataFromRegisters;
        public event EventHandler<NoReplyEventArgs> NoReply;
        public event EventHandler<FileRecordEventArgs> WroteFileRecords;
        public event EventHandler<ReadWriteMultiEventArgs> UpdatedRegisters;

        /// <summary>
        /// The stored ID is zeroed so that the next request creates one new transaction, which all
        /// later session requests then reuse.
        /// </summary>
        public void StartTopPrioritySession(IModbusResponseHandler responseHandler)
        {
            _modbusDriver.StartTopPrioritySession(_channelName, responseHandler);
            _currentTransactionId = 0;
            _startedTopPrioritySession = true;
        }

        public void EndTopPrioritySession()
        {
            _modbusDriver.EndTopPrioritySession();
            // The stored transaction ID is not cleared here; the next session start resets it.
            _startedTopPrioritySession = false;
        }

        public TransactionPriority RequestPriority { get; set; }

        /// <summary>
        /// Request the Read Input Registers
        /// </summary>
        /// <param name="deviceAddress">the slave device address we wish to send this message to.</param>
        /// <param name="regAddress">The 16 bit address for the register</param>
        /// <param name="regCount">The number of registers.</param>
        /// <param name="waitIntervalMs">Wait time in ms. Defaults to a single transaction per wait internal of 0ms.</param>
        public void ReadRegisters(byte deviceAddress, ushort regAddress, ushort regCount, ulong waitIntervalMs = 0)
        {
            // Any failure while building or queuing the request is logged at debug level and
            // swallowed. The caller gets neither an exception nor an event.
            try
            {
                // The transaction ID argument is evaluated before the request constructor runs, so
                // a transaction may already be started with the driver even if construction then
                // fails.
                var request = new ModbusReadRequest(GetTransactionId(_deviceId, _channelName), ModbusMessageType.ReadInputRegisters, _channelName, regAddress, regCount, deviceAddress)
                {
                    WaitIntervalMs = waitIntervalMs
                };

                AddRequest(request);
            }
            catch
            {
                _logger.Debug(ResourceStrings.ReadInputRegisterIssue);
            }
        }

        public void DeviceChanged(uint deviceId, string channelName)
        {
            _deviceId = deviceId;
            _channelName = channelName;
        }

        public void WriteFileRecord(byte deviceAddress, ushort fileNumber, ushort recordNumber, byte[] newValues, ulong waitIntervalMs = 0)
        {
            try
            {
                var request = new ModbusWriteFileRecord(GetTransactionId(_deviceId, _channelName), _channelName, deviceAddress, fileNumber, recordNumber, newValues)
                {
                    WaitIntervalMs = waitIntervalMs
                };
                AddRequest(request);
            }
            catch
            {
                _logger.Debug(ResourceStrings.WriteFileRecordIssue);
            }
        }

        /// <summary>
        /// Request the write Holding Registers
        /// </summary>
        /// <param name="deviceAddress">the slave device address we wish to send this message to.</param>
        /// <param name="regAddress">The 16 bit address for the register</param>
        /// <param name="newValues">Data to be written</param>
        /// <param name="waitIntervalMs">Wait time in ms. Defaults to a single transaction per wait internal of 0ms.</param>
        public void WriteRegisters(byte deviceAddress, ushort regAddress, ushort[] newValues, ulong waitIntervalMs = 0)
        {
            try
            {
                var request = new ModbusWriteRequest(GetTransactionId(_deviceId, _channelName), ModbusMessageType.WriteHoldingRegisters, _channelName, deviceAddress, regAddress, newValues)
                {
                    WaitIntervalMs = waitIntervalMs
                };

                AddRequest(request);
            }
            catch
            {
                _logger.Debug(ResourceStrings.WriteHoldingRegistersIssue);
            }
        }

        private void AddRequest(IModbusRequest request)
        {
            // This flag alone decides the queue, so a request made during a session never enters
            // the normal queue.
            if (_startedTopPrioritySession)
            {
                _modbusDriver.AddRequestToTopPrioritySession(request);
            }
            else
            {
                _modbusDriver.AddModbusRequest(request);
            }
        }

        private ulong GetTransactionId(uint deviceId, string channelName)
        {
            // Outside a session, every call starts a new transaction. Inside one, the first call
            // (ID 0) creates it and later calls return the same ID until EndTopPrioritySession.
            if (!_startedTopPrioritySession || _currentTransactionId == 0)
            {
                //start a transaction - single
                _currentTransactionId = StartTransaction(deviceId, channelName).TransactionId;
            }

            return _currentTransactionId;
        }

        private ModbusTransaction StartTransaction(uint deviceId, string channelName)
        {
            // RequestPriority is read at creation, so changing it mid-session does not alter the
            // shared transaction.
            var transaction = new ModbusTransaction(deviceId, RequestPriority);
            SetupResponseHandling(transaction);
            _modbusDriver.StartTransaction(channelName, transaction);
            return transaction;
        }

        private void SetupResponseHandling(ModbusTransaction transaction)
        {
            // Inside this class an event name refers to its current delegate, so only the
            // subscribers present now are attached. Handlers added to this wrapper later miss this
            // transaction's replies, and an event with no subscribers attaches nothing.
            transaction.ResponseHandler.WroteHoldingRegisters += UpdatedRegisters;
            transaction.ResponseHandler.GotHoldingRegisters += GotDataFromRegisters;
            // Holding-register and input-register reads both surface through the same
            // GotDataFromRegisters event.
            transaction.ResponseHandler.GotInputRegisters += GotDataFromRegisters;
            transaction.ResponseHandler.ErrorReply += ErrorReply;
            transaction.ResponseHandler.NoReply += NoReply;
            transaction.ResponseHandler.WroteFileRecord += WroteFileRecords;
        }

        /// <summary>
        /// Requests default to Low priority unless the caller passes another value or later sets
        /// RequestPriority.
        /// </summary>
        public ModbusDriverWrapper(IModbusCommsDriver modbusDriver, ISystemLogWrapper logger, TransactionPriority requestPriority = TransactionPriority.Low)
        {
            _modbusDriver = modbusDriver;
            _logger = logger;
            RequestPriority = requestPriority;
        }
    }
}
