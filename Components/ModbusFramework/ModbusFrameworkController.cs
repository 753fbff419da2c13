using System.Collections.Generic;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusFramework.Messages;
using PumpDataInterfaces;
using SerialComms;
using SerialDeviceInterfaces;
using System;
using System.Collections.Concurrent;
using Common;
using ModbusFramework.Resources;
using ModbusFramework.Transactions;

namespace ModbusFramework
{
    /// <summary>
    /// This object will manage the Modbus protocol communications between the master and slave
    /// </summary>
    public class ModbusFrameworkController : IModbusFrameworkController
    {
        /// <summary>
        /// Per-transaction callbacks supplied by the caller, looked up by transaction ID when a
        /// reply arrives.
        /// </summary>
        private struct DataHandlers
        {
            public Action<IPumpDataParameter> dataAvailableHandler;
            public Action errorHandler;
        };

        private Action<uint> _commsStatusAvailableHandler;
        private ModbusDeviceInterfaces.IModbusCommsDriver _commsDriver;

        private ushort _currentRegister;

        public event Action<uint, uint> ExceededDeviceErrorCount;

        /// <summary>
        /// Entries are added per transaction and removed when that transaction is ended.
        /// </summary>
        private IDictionary<ulong, DataHandlers> _dataHandlersDictionary = new ConcurrentDictionary<ulong, DataHandlers>();

        //list of consumers of the pump data.
        private IList<IPumpDataConsumer> _dataConsumers = new List<IPumpDataConsumer>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ModbusFrameworkController(ModbusDeviceInterfaces.IModbusCommsDriver commsDriver)
        {
            _commsDriver = commsDriver;
            _commsDriver.ExceededDeviceErrorCount += ExceededDeviceErrors;
        }

        public bool Connect(string channelId, uint baudRate, uint dataBits, LinkParity parity, LinkStopBits stopBits, ushort address)
        {
            // Serial settings arrive unsigned and are cast to int; values above int.MaxValue would
            // become negative.
            return _commsDriver.Init(new SerialDeviceInfo(channelId, (int)baudRate, (int)dataBits, parity, stopBits), address);
        }

        /// <summary>
        /// Register a consumer for Data from the pump
        /// Data is sent to all registered consumers when received from the pump
        /// </summary>
        /// <param name="dataConsumer">The consumer of the pump data</param>
        public void RegisterDataConsumer(IPumpDataConsumer dataConsumer)
        {
            if (null != dataConsumer)
            {
                // Contains is checked outside the lock, so two concurrent registrations of one
                // consumer can both add it.
                if (!_dataConsumers.Contains(dataConsumer))
                {
                    lock (this)
                    {
                        _dataConsumers.Add(dataConsumer);
                    }
                }
            }
        }

        /// <summary>
        /// Start a Transaction
        /// </summary>
        /// <param name="deviceId">The device ID related to the transaction</param>
        /// <param name="channelName">the port name</param>
        /// <param name="priority">the priority</param>
        /// <param name="dataAvailableHandler">The handler callback that will be called with the data received</param>
        /// <param name="errorHandler">THe handler for no reply received after retries</param>
        /// <returns>The started transaction</returns>
        public ITransaction StartTransaction(uint deviceId, string channelName, TransactionPriority priority = TransactionPriority.Normal, Action<IPumpDataParameter> dataAvailableHandler = null, Action errorHandler = null)
        {
            var transaction = new ModbusTransaction(deviceId, priority);
            SetupResponseHandling(transaction, dataAvailableHandler, errorHandler);
            _commsDriver.StartTransaction(channelName, transaction);
            return transaction;
        }

        /// <summary>
        /// End a Transaction
        /// </summary>
        /// <param name="channelName">the port name</param>
        /// <param name="transactionId">The Transaction Identifier</param>
        public void EndTransaction(string channelName, ulong transactionId)
        {
            _commsDriver.EndTransaction(channelName, transactionId);
            _dataHandlersDictionary.Remove(transactionId);
        }

        /// <summary>
        /// Send a message to request data
        /// </summary>
        /// <param name="deviceAddress">The device slave address related to Modbus messages</param>
        /// <param name="channelName">The channel name</param>
        /// <param name="transactionId">The Modbus Transaction Identifier</param>
        /// <param name="destinationAddress"> the register you wish to read data from</param>
        /// <param name="dataLength">Length of the data to retrieve</param>
        /// <returns>The transaction from which the request is generated</returns>
        public ITransaction ReadData(ushort deviceAddress, string channelName, ulong transactionId, ushort destinationAddress, ushort dataLength)
        {
            var transaction = _commsDriver.FindTransaction(channelName, transactionId);
            if (transaction != null)
            {
                // A request is queued only when the transaction is found; otherwise null is
                // returned and nothing is sent.
                CreateReadDataRequest(channelName, transaction, deviceAddress, destinationAddress, dataLength);
            }

            return transaction;
        }

        /// <summary>
        /// Send a high priority message to request data
        /// </summary>
        /// <param name="deviceId">The device ID related to the transaction</param>
        /// <param name="deviceAddress">The device slave address related to Modbus messages</param>
        /// <param name="channelName">The channel name</param>
        /// <param name="destinationAddress">Position of the start of the data to retrieve</param>
        /// <param name="dataLength">Length of the data to retrieve</param>
        /// <param name="dataAvailableHandler">The handler callback that will be called with the data received</param>
        /// <param name="errorHandler">THe handler for no reply received after retries</param>
        /// <returns>The started transaction</returns>
        public ITransaction ReadHighPriorityData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort dataLength, Action<IPumpDataParameter> dataAvailableHandler, Action errorHandler = null)
        {
            // The data handler is attached here at start-up; the handler passed on to ReadData is
            // not used there.
            var transaction = StartTransaction(deviceId, channelName, TransactionPriority.High, dataAvailableHandler, errorHandler);
            ReadData(transaction, deviceAddress, channelName, destinationAddress, dataLength, dataAvailableHandler);
            return transaction;
        }

        /// <summary>
        /// Send a message to request data
        /// </summary>
        /// <param name="transaction">The Modbus Transaction in which to add the message</param>
        /// <param name="deviceAddress">The device slave address related to Modbus messages</param>
        /// <param name="channelName">The channel name</param>
        /// <param name="destinationAddress">Position of the start of the data to retrieve</param>
        /// <param name="dataLength">Length of the data to retrieve</param>
        /// <param name="dataAvailableHandler">The handler callback that will be called with the data received</param>
        /// <param name="errorHandler">THe handler for no reply received after retries</param>
        /// <returns>The transaction that the request has been added to</returns>
        public ITransaction ReadData(ITransaction transaction, ushort deviceAddress, string channelName, ushort destinationAddress, ushort dataLength, Action<IPumpDataParameter> dataAvailableHandler, Action errorHandler = null)
        {
            try
            {
                // The given transaction is started again before its read is queued.
                _commsDriver.StartTransaction(channelName, transaction);
                CreateReadDataRequest(channelName, transaction, deviceAddress, destinationAddress, dataLength);
            }
            catch (Exception e)
            {
                // The original failure is kept as the inner exception.
                throw new VestException(ResourceStrings.ModbusControllerReadException, e);
            }

            return transaction;
        }

        private void CreateReadDataRequest(string channel, ITransaction transaction, ushort deviceAddress, ushort register, ushort length)
        {
            _currentRegister = register;
            // The device address is cast to byte, so addresses above 255 keep only their low byte,
            // e.g. 256 becomes 0.
            var request = new ModbusReadRequest(transaction.TransactionId, ModbusMessageType.ReadInputRegisters, channel, register, length, (byte)deviceAddress);
            _commsDriver.AddModbusRequest(request);
        }

        /// <summary>
        /// To write a message to the device specified
        /// </summary>
        /// <param name="deviceId">The device ID related to the transaction</param>
        /// <param name="deviceAddress">THe device slave address to write the data to.</param>
        /// <param name="channelName">The channel name</param>
        /// <param name="destinationAddress">The register that we are writing to</param>
        /// <param name="dataToWrite">The data that is to be written</param>
        /// <param name="transaction">The transaction in which to do the writing</param>
        /// <returns>The transaction used for the writing</returns>
        public ITransaction WriteData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort[] dataToWrite, ITransaction transaction = null)
        {
            if (transaction == null)
            {
                // A new transaction uses Normal priority and no data or error handlers.
                transaction = StartTransaction(deviceId, channelName);
            }

            // The cast requires the transaction to be a ModbusTransaction; any other ITransaction
            // throws InvalidCastException.
            WriteHoldingRegister(channelName, (ModbusTransaction)transaction, deviceAddress, destinationAddress, dataToWrite);

            return transaction;
        }

        /// <summary>
        /// To write a high priority message to the device specified
        /// </summary>
        /// <param name="deviceId">The device ID related to the transaction</param>
        /// <param name="deviceAddress">THe device slave address to write the data to.</param>
        /// <param name="channelName">The channel name</param>
        /// <param name="destinationAddress">The register that we are writing to</param>
        /// <param name="dataToWrite">The data that is to be written</param>
        /// <returns>The started transaction</returns>
        public ITransaction WriteHighPriorityData(uint deviceId, ushort deviceAddress, string channelName, ushort destinationAddress, ushort[] dataToWrite)
        {
            var transaction = StartTransaction(deviceId, channelName, TransactionPriority.High);
            // Passes the high-priority transaction in, so WriteData adds to it instead of starting
            // a Normal one.
            WriteData(deviceId, deviceAddress, channelName, destinationAddress, dataToWrite, transaction);
            return transaction;
        }

        /// <summary>
        /// To Close the Comms driver
        /// </summary>
        /// <param name="channelId">(Optional) Used for disconnecting a specific channel rather than closing</param>
        public void Disconnect(string channelId = null)
        {
            // Null closes the whole driver; any channel name disconnects just that channel and
            // ignores the result.
            if (channelId == null)
            {
                Close();
            }
            else
            {
                _commsDriver.DisconnectChannel(channelId);
            }
        }

        /// <summary>
        /// To Close the Comms driver
        /// </summary>
        public void Close()
        {
            _commsDriver.Dispose();
        }

        /// <summary>
        /// Used to setup the ResponseHandling to deal replies we read from the device
        /// </summary>
        /// <param name="transaction">The transaction to set the response handling.</param>
        /// <param name="dataAvailableHandler">THe handler - what to do if we receive data from the device</param>
        /// <param name="errorHandler">The handler for no reply from device</param> 
        private void SetupResponseHandling(ModbusTransaction transaction, Action<IPumpDataParameter> dataAvailableHandler = null, Action errorHandler = null)
        {
            //handler for got holding register
            transaction.ResponseHandler.GotHoldingRegisters += GotHoldingRegisters;

            //handler for got input register
            transaction.ResponseHandler.GotInputRegisters += GotHoldingRegisters;

            //handler for error reply
            transaction.ResponseHandler.ErrorReply += ErrorReply;

            //handler for no reply
            transaction.ResponseHandler.NoReply += NoReply;

            var handlers = new DataHandlers
            {
                dataAvailableHandler = dataAvailableHandler,
                errorHandler = errorHandler
            };

            // The indexer overwrites any handlers already stored for the same transaction ID.
            _dataHandlersDictionary[transaction.TransactionId] = handlers;
        }
        /// <summary>
        /// To Write a holding register
        /// </summary>
        /// <param name="channel">The channel without our port</param>
        /// <param name="transaction">The transaction to add the request to</param>
        /// <param name="deviceAddress">The slave address for the device</param>
        /// <param name="register">The register address</param>
        /// <param name="values">Data to write</param>
        private void WriteHoldingRegister(string channel, ModbusTransaction transaction, ushort deviceAddress, ushort register, ushort[] values)
        {
            _currentRegister = register;
            _commsDriver.AddModbusRequest(new ModbusWriteRequest(transaction.TransactionId, ModbusMessageType.WriteHoldingRegister, channel, (byte)deviceAddress, register, values));
        }

        /// <summary>
        /// Event handler if we receive data from a Got Holding Registers call
        /// </summary>
        /// <param name="sender">The caller which will be the response handler</param>
        /// <param name="eventArgs">The arguments received - including data read</param>
        private void GotHoldingRegisters(object sender, ReadWriteMultiEventArgs eventArgs)
        {
            PumpDataParameter modbusDataParam = null;

            // Replies for transactions without stored handlers (unknown or already ended) are
            // dropped quietly.
            DataHandlers handlers;
            if (_dataHandlersDictionary.TryGetValue(eventArgs.TransactionId, out handlers))
            {
                modbusDataParam = new PumpDataParameter(eventArgs.DeviceId, string.Empty, eventArgs.RegisterAddress, eventArgs.RegisterValues);
                handlers.dataAvailableHandler?.Invoke(modbusDataParam);
            }
        }

        /// <summary>
        /// Event handler if we receive an error reply from our request call
        /// </summary>
        /// <param name="sender">The caller, which will be the response handler</param>
        /// <param name="eventArgs"> The arguments recieved - including any error messages</param>
        private void ErrorReply(object sender, ErrorReplyEventArgs eventArgs)
        {
            // A reply for an unknown or already ended transaction has no error handler to call.
            DataHandlers handlers;
            if (_dataHandlersDictionary.TryGetValue(eventArgs.TransactionId, out handlers))
            {
                handlers.errorHandler?.Invoke();
            }

            // The consumer list is iterated without the lock used for adding, so a registration
            // during this loop can throw.
            foreach (IPumpDataConsumer consumer in _dataConsumers)
            {
                consumer?.ErrorResponse(eventArgs.DeviceId, eventArgs.TransactionId, eventArgs.ErrorCode);
            }
        }

        /// <summary>
        /// Event handler if we receive no reply from our request call
        /// </summary>
        /// <param name="sender">The caller</param>
        /// <param name="eventArgs"> The arguments recieved - including any error messages</param>
        private void NoReply(object sender, NoReplyEventArgs eventArgs)
        {
            // Same lookup as ErrorReply; an unknown or ended transaction has no handler to call.
            DataHandlers handlers;
            if (_dataHandlersDictionary.TryGetValue(eventArgs.TransactionId, out handlers))
            {
                handlers.errorHandler?.Invoke();
            }

            foreach (IPumpDataConsumer consumer in _dataConsumers)
            {
                consumer?.NoResponse(eventArgs.TransactionId);
            }
        }

        /// <summary>
        /// Exceeded Device Errors
        /// </summary>
        /// <remarks>
        /// This event is raised if a Modbus Read throws a master exception
        /// </remarks>
        public void ExceededDeviceErrors(uint deviceID, uint slaveAddress)
        {
            ExceededDeviceErrorCount?.Invoke(deviceID, slaveAddress);
        }

        /// <summary>
        /// Update the read timeout for the specified channel.
        /// </summary>
        /// <param name="channelName">The channel name</param>
        /// <param name="timeoutMs">The read timeout in ms</param>
        public void SetReadTimeoutMs(string channelName, int timeoutMs)
        {
            _commsDriver.SetReadTimeoutMs(channelName, timeoutMs);
        }

        public void SetRetryAttempts(string channelName, int retries)
        {
            _commsDriver.SetRetryAttempts(channelName, retries);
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
            _commsDriver.UpdateCommsErrorStatus(CommErrorStatus);
        }

        /// <summary>
        /// Raises a CommsStatus update event if the comms status has changed
        /// </summary>
        /// <param name="errorCount">The current error count</param>
        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount);
        }
    }
}
