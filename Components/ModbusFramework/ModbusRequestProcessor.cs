/*
 * Runs a single background thread that takes Modbus requests and hands each to the message sender,
 * choosing the send call by message type. In normal mode the thread polls every channel's
 * transaction manager for one request per pass. While a top-priority session is active, it instead
 * drains only that session's queue and routes every response to the session's handler. Channel
 * masters and transaction managers come from the driver data manager by channel name. Dispose sets
 * Closing, which the loop checks on each pass, and ends any open session.
 */
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.DriverData;
using ModbusFramework.Transactions;
using ModbusMaster;
using SystemLogger;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ModbusFramework

{
    public class ModbusRequestProcessor : IModbusRequestProcessor
    {
        private const int DEFAULT_COMMS_RATE = 38400;
        private Action<uint> _commsStatusAvailableHandler;
        private IDriverDataManager _driverDataManager;
        private IModbusMessageSender _messageSender;
        private Thread _requestProcessingThread;
        private volatile bool _initialised;
        private volatile bool _closing;
        private volatile bool _inTopPrioritySession;
        private volatile string _topPrioritySessionChannel;
        /// <summary>
        /// Baud rate reported for an empty channel name or an unknown channel. Calling
        /// SetCommsBaudRate with an empty name replaces it.
        /// </summary>
        private int defaultBaudRate = DEFAULT_COMMS_RATE;
        private ConcurrentQueue<IModbusRequest> _topPriorityModbusRequests;
        private IModbusResponseHandler _topPriorityResponseHandler;
        private ISystemLogWrapper _logger;

        public ModbusRequestProcessor(IDriverDataManager driverDataManager, ISystemLogWrapper logger,
            IModbusMessageSender messageSender)
        {
            _driverDataManager = driverDataManager;
            _topPriorityModbusRequests = new ConcurrentQueue<IModbusRequest>();
            _logger = logger;
            _messageSender = messageSender;
            // The sender's device error notifications are re-raised as this class's
            // ExceededDeviceErrorCount, with the same device id and slave address.
            _messageSender.ExceededDeviceErrorCount += ExceededDeviceErrors;
        }
        public event Action<uint, uint> ExceededDeviceErrorCount;
        /// <summary>
        /// Falls back to the default rate when the name is empty, or when GetMaster returns null or
        /// throws; a thrown exception is logged as a warning. Example: with no master for the name
        /// and the default unchanged, 38400 is returned.
        /// </summary>
        public int GetCommsBaudRate(string channelName)
        {
            var baudRate = defaultBaudRate;
            if (!string.IsNullOrEmpty(channelName))
            {
                try
                {
                    var master = GetMaster(channelName);
                    if (master != null)
                    {
                        baudRate = master.BaudRate;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(ex.Message);
                }
            }
            return baudRate;
        }

        /// <summary>
        /// Zero or negative rates are ignored. A named channel changes only that master's rate. An
        /// empty or null name changes the fallback default instead and touches no master.
        /// </summary>
        public void SetCommsBaudRate(string channelName, int baudRate)
        {
            if (baudRate > 0)
            {
                if (!string.IsNullOrEmpty(channelName))
                {
                    try
                    {
                        var master = GetMaster(channelName);
                        if (master != null)
                        {
                            master.BaudRate = baudRate;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn(ex.Message);
                    }
                }
                else
                {
                    defaultBaudRate = baudRate;
                }
            }
        }

        /// <summary>
        /// A null master makes this a no-op; exceptions from GetMaster are not caught here.
        /// </summary>
        public void SetReadTimeoutMs(string channelName, int timeoutMs)
        {
            var master = GetMaster(channelName);
            master?.SetReadTimeoutMs(timeoutMs);
        }

        public void SetRetryAttempts(string channelName, int retries)
        {
            var master = GetMaster(channelName);
            master?.SetRetryAttempts(retries);
        }

        public bool Initialised
        {
            get { return _initialised; }
            set { _initialised = value; }
        }
        /// <summary>
        /// Only signals the loop. The thread stops at its next check of Closing, and a request
        /// already being sent finishes first.
        /// </summary>
        public void Dispose()
        {
            Closing = true;
            if (_inTopPrioritySession)
            {
                EndTopPrioritySession();
            }
        }

        public bool Closing
        {
            get { return _closing; }
            set { _closing = value; }
        }

        public ushort? ActiveDeviceID { get; set; }
        public bool InTopPrioritySession => _inTopPrioritySession;

        /// <summary>
        /// Each session starts with a fresh empty queue, so requests left from an earlier session
        /// are discarded. The flag is set last, after the queue, channel and handler are in place,
        /// so the loop sees a complete session when it switches over.
        /// </summary>
        public void StartTopPrioritySession(string channel, IModbusResponseHandler responseHandler)
        {
            _topPriorityModbusRequests = new ConcurrentQueue<IModbusRequest>();
            _topPrioritySessionChannel = channel;
            _topPriorityResponseHandler = responseHandler;
            _inTopPrioritySession = true;
        }

        /// <summary>
        /// Clears the flag first so the loop leaves the session branch. The queue becomes null, so
        /// AddRequestToTopPrioritySession must not be called until the next
        /// StartTopPrioritySession.
        /// </summary>
        public void EndTopPrioritySession()
        {
            _inTopPrioritySession = false;
            _topPriorityResponseHandler = null;
            _topPriorityModbusRequests = null;
            _topPrioritySessionChannel = null;
        }

        public void AddRequestToTopPrioritySession(IModbusRequest request)
        {
            _topPriorityModbusRequests.Enqueue(request);
        }


        /// <summary>
        /// While a session handler is set, it receives every response, whatever the transaction.
        /// Otherwise the handler comes from the transaction with this id on the channel's manager,
        /// which must be a ModbusTransaction for the cast to succeed. If no such transaction
        /// exists, the result is null.
        /// </summary>
        private IModbusResponseHandler GetResponseHandler(string channelName, ulong transactionId)
        {
            IModbusResponseHandler responseHandler = null;
            if (_topPriorityResponseHandler == null)
            { 
                var transactionManager = GetTransactionManager(channelName);
                var transaction = (ModbusTransaction)transactionManager.FindTransaction(transactionId);
                responseHandler = transaction?.ResponseHandler;
            }
            else
            {
                responseHandler = _topPriorityResponseHandler;
            }
            return responseHandler;
        }

        private ITransactionManager GetTransactionManager(string channelName)
        {
            return _driverDataManager.GetTransactionManager(channelName);
        }

        public void StartRequestProcessing()
        {
            // A new thread is created only when none exists or the previous one has ended, so
            // repeated calls do not start a second loop. As a background thread, it does not keep
            // the process alive.
            if (_requestProcessingThread == null || !_requestProcessingThread.IsAlive)
            {
                _requestProcessingThread = new Thread(ProcessRequests);
                _requestProcessingThread.Name = "modbus_request_processing";
                _requestProcessingThread.IsBackground = true;
                _requestProcessingThread.Start();
            }
        }

        private void ExceededDeviceErrors(uint deviceID, uint slaveAddress)
        {
            ExceededDeviceErrorCount?.Invoke(deviceID, slaveAddress);
        }

        private void ProcessRequests()
        {
            try
            {
                // Any exception escaping a pass is logged and ends the loop, and the thread with
                // it. StartRequestProcessing can then start a new thread because IsAlive is false.
                while (!_closing)
                {
                    if (_inTopPrioritySession)
                    {
                        // The field is read once into a local because EndTopPrioritySession can
                        // set it to null from another thread between the null check and IsEmpty.
                        var topPriorityRequests = _topPriorityModbusRequests;
                        if (topPriorityRequests != null && !topPriorityRequests.IsEmpty)
                        {
                            ProcessNextTopPriorityRequest();
                        }
                        else
                        {
                            Thread.Sleep(1);
                        }
                    }
                    else
                    {
                        // Sleeping 1 ms when no transaction was pending stops the loop from
                        // spinning at full CPU, as in the top-priority branch.
                        if (!ProcessNextTransactionRequest())
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex.Message);
            }
        }

        private void ProcessNextTopPriorityRequest()
        {
            try
            {
                IModbusRequest request = null;
                // Only one request is dequeued per call, so the loop rechecks the session flag and
                // Closing between requests.
                if (_topPriorityModbusRequests.TryDequeue(out request))
                {
                    var master = GetMaster(request.ChannelName);
                    ProcessRequest(master, request);
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex.Message);
            }
        }

        private IModbusMaster GetMaster(string channelName)
        {
            return _driverDataManager.GetMaster(channelName);
        }

        /// <summary>
        /// True when a channel had a transaction request pending.
        /// </summary>
        private bool ProcessNextTransactionRequest()
        {
            var pending = false;
            // Each pass takes at most one request from each channel, so channels are served in
            // turn rather than one channel being drained first.
            foreach (var driverData in _driverDataManager.GetCommsDataEntries())
            {
                try
                {
                    var nextRequest =
                        driverData?.TransactionManager?.ExtractNextTransactionRequest() as IModbusRequest;
                    // A request counts as pending once extracted, even when closing, not being
                    // initialised, or a missing or uninitialised master stops it from being sent.
                    // Such a request is not returned to its manager.
                    pending |= nextRequest != null;
                    if (nextRequest != null && !Closing && Initialised)
                    {
                        var master = GetMaster(nextRequest.ChannelName);
                        if (master != null && master.IsInit)
                        {
                            ProcessRequest(master, nextRequest);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug(ex.Message);
                }
            }
            return pending;
        }

        private void ProcessRequest(IModbusMaster master, IModbusRequest request)
        {
            if (master != null && request != null)
            {
                // The sleep runs on the processing thread, so it delays every later request on all
                // channels, not only this one.
                if (request.WaitIntervalMs > 0)
                {
                    Thread.Sleep((int)request.WaitIntervalMs);
                }

                var responseHandler = GetResponseHandler(request.ChannelName, request.TransactionId);
                // Both write types share one sender call. Any other message type is passed over
                // without sending or calling the handler.
                switch (request.MessageType)
                {
                    case ModbusMessageType.ReadHoldingRegisters:
                        _messageSender.ReadHoldingRegister(master, (IModbusReadRequest)request,
                            responseHandler);
                        break;

                    case ModbusMessageType.ReadInputRegisters:
                        _messageSender.ReadInputRegisters(master, (IModbusReadRequest)request,
                            responseHandler);
                        break;

                    case ModbusMessageType.WriteHoldingRegister:
                    case ModbusMessageType.WriteHoldingRegistersMulti:
                        _messageSender.WriteHoldingRegisters(master, (IModbusWriteRequest)request,
                            responseHandler);
                        break;

                    case ModbusMessageType.WriteFileRecord:
                        _messageSender.WriteFileRecord(master, (Messages.ModbusWriteFileRecord)request, responseHandler);
                        break;
                }
            }
        }

        public void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler)
        {
            // The handler is stored before the sender is given CommErrorStatus, so counts the
            // sender reports reach the new handler.
            _commsStatusAvailableHandler = statusAvailableHandler;
            _messageSender.UpdateCommsErrorStatus(CommErrorStatus);
        }

        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount);
        }
    }
}
