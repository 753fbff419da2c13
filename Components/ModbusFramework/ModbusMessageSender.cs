using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.Messages;
using System;
using SystemLogger;
using ModbusMaster;
using ModbusFramework.Resources;


namespace ModbusFramework
{
    /// <summary>
    /// Runs each request against the Modbus master and turns results into response-handler events.
    /// A success resets the device's failure count; only error code NO_REPLY_ERROR_CODE counts
    /// towards the limit.
    /// </summary>
    public class ModbusMessageSender : IModbusMessageSender
    {
        private const uint NO_ERROR_COUNT = 0;
        /// <summary>
        /// Only errors carrying this code are counted; exceptions without an error code pass 0 and
        /// never count.
        /// </summary>
        private const uint NO_REPLY_ERROR_CODE = 11;

        public event Action<uint, uint> ExceededDeviceErrorCount;

        private readonly ISystemLogWrapper _logger;
        private readonly IErrorCountLookUpCollection _errorCountLookUpCollection;
        private Action<uint> _commsStatusAvailableHandler;

        public ModbusMessageSender(ISystemLogWrapper logger, IErrorCountLookUpCollection errorCountLookUpCollection)
        {
            _logger = logger;
            _errorCountLookUpCollection = errorCountLookUpCollection;
        }

        /// <summary>
        /// Read a Holding Register
        /// </summary>
        /// <param name="master">The Modbus master used to send the message</param>
        /// <param name="request">The read request holding the slave address and register address</param>
        /// <param name="responseHandler">The handler to handle any replies</param>
        /// <remarks>
        /// Will create and log any additional messages.
        /// </remarks>
        public void ReadHoldingRegister(IModbusMaster master, IModbusReadRequest request, IModbusResponseHandler responseHandler)
        {
            try
            {
                var register = master.ReadHoldingRegister(request.SlaveAddress, request.StartAddress);
                responseHandler.RaiseGotHoldingRegisterEvent(new ReadWriteEventArgs(request.TransactionId, request.SlaveAddress, request.StartAddress, register));
                // Status 0 is reported before the count is reset, so listeners see the recovery as
                // soon as the reply is handled.
                CommErrorStatus(NO_ERROR_COUNT);
                _errorCountLookUpCollection.ResetErrorCount(responseHandler.DeviceId);
            }
            catch (ModbusMasterException modbusMasterException)
            {
                RaiseErrorEvent(request, ResourceStrings.ModbusReadException, request.StartAddress, responseHandler,
                    null, (uint)modbusMasterException.ErrorInfo);
            }
            catch (Exception)
            {
                RaiseErrorEvent(request, ResourceStrings.ModbusReadException, request.StartAddress, responseHandler,
                    null);
            }
        }

        /// <summary>
        /// Read the Input Registers
        /// </summary>
        /// <param name="master">The Modbus master used to send the message</param>
        /// <param name="request">The read request holding the slave address, start address and length</param>
        /// <param name="responseHandler">The handler to handle any replies</param>
        /// <remarks>
        /// Will create and log any additional messages.
        /// </remarks>
        public void ReadInputRegisters(IModbusMaster master, IModbusReadRequest request, IModbusResponseHandler responseHandler)
        {
            try
            {
                var registers = master.ReadInputRegisters(request.SlaveAddress, request.StartAddress, request.Length);
                responseHandler.RaiseGotInputRegistersEvent(new ReadWriteMultiEventArgs(responseHandler.DeviceId, responseHandler.TransactionId, request.SlaveAddress,
                    request.StartAddress, registers));
                CommErrorStatus(NO_ERROR_COUNT);
                _errorCountLookUpCollection.ResetErrorCount(responseHandler.DeviceId); //reset the error count
            }
            catch (ModbusMasterException modbusMasterException)
            {
                _logger.Log(LogLevel.Debug, modbusMasterException.Message);
                RaiseErrorEvent(request, ResourceStrings.ModbusReadException, request.StartAddress, responseHandler,
                    null, (uint)modbusMasterException.ErrorInfo);
            }
            catch (Exception exception)
            {
                _logger.Log(LogLevel.Debug, exception.Message);
                RaiseErrorEvent(request, ResourceStrings.ModbusReadException, request.StartAddress, responseHandler, null);
            }
        }

        /// <summary>
        /// Write Holding Registers
        /// </summary>
        /// <param name="master">The Modbus master used to send the message</param>
        /// <param name="request">The write request holding the slave address, start address and data to write</param>
        /// <param name="responseHandler">The handler to handle any replies</param>
        /// <remarks>
        /// Will create and log any additional messages.
        /// </remarks>
        public void WriteHoldingRegisters(IModbusMaster master, IModbusWriteRequest request, IModbusResponseHandler responseHandler)
        {
            try
            {
                // A false result raises neither a success nor an error event and leaves the error
                // count unchanged.
                if (master.WriteHoldingRegisters(request.SlaveAddress, request.StartAddress, request.DataToWrite))
                {
                    responseHandler.RaiseWroteHoldingRegistersEvent(new ReadWriteMultiEventArgs(responseHandler.DeviceId, responseHandler.TransactionId, request.SlaveAddress, 
                        request.StartAddress, request.DataToWrite));
                    CommErrorStatus(NO_ERROR_COUNT);
                    _errorCountLookUpCollection.ResetErrorCount(responseHandler.DeviceId); //reset the error count
                }
            }
            catch
            {
                RaiseErrorEvent(request, ResourceStrings.ModbusWriteException, request.StartAddress, responseHandler,
                    null);
            }
        }

        /// <summary>
        /// Write a File Record
        /// </summary>
        /// <param name="master">The Modbus master used to send the message</param>
        /// <param name="request">The request holding the slave address, file number, record number and data to write</param>
        /// <param name="responseHandler">The handler to handle any replies</param>
        /// <remarks>
        /// Will create and log any additional messages.
        /// </remarks>
        public void WriteFileRecord(IModbusMaster master, ModbusWriteFileRecord request, IModbusResponseHandler responseHandler)
        {
            try
            {
                var reply = master.WriteFileRecord(request.SlaveAddress, request.FileNumber, request.RecordNumber, request.NewValues);
                responseHandler.RaiseWroteFileRecordEvent(new FileRecordEventArgs(responseHandler.DeviceId, responseHandler.TransactionId, request.SlaveAddress, request.FileNumber, request.RecordNumber, reply));
                // Unlike the register paths, a file-record success resets the count without
                // reporting status 0.
                _errorCountLookUpCollection.ResetErrorCount(responseHandler.DeviceId); //reset the error count
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Debug, e.Message);
                RaiseErrorEvent(request, ResourceStrings.ModbusWriteFileRecordException, request.RecordNumber, responseHandler,
                    null);
            }
        }

        /// <summary>
        /// Increment the Error Count for the specified Device ID
        /// </summary>
        /// <param name="deviceID">The device ID</param>
        /// <param name="slaveAddress">The slave address of the device</param>
        public void IncrementErrorCount(uint deviceID, uint slaveAddress)
        {
            _errorCountLookUpCollection.IncrementDeviceErrorCount(deviceID);
            // The count is read after incrementing, so the reported status includes this failure,
            // e.g. the first no-reply reports 1.
            var count = _errorCountLookUpCollection.GetErrorCount(deviceID);
            CommErrorStatus(count);


            // At the limit the alert fires and the count restarts at 0, so it fires again every
            // third consecutive no-reply: counts 1, 2, 3, alert, then 1, 2, 3 again.
            if (_errorCountLookUpCollection.IsAtErrorCountLimit(deviceID))
            {
                ExceededDeviceErrorCount?.Invoke(deviceID, slaveAddress);
                _errorCountLookUpCollection.ResetErrorCount(deviceID);
            }
        }

        /// <summary>
        /// Generic Error Event Raiser
        /// </summary>
        /// <param name="request">The Request generating the error</param>
        /// <param name="errorText">The supplied error</param>
        /// <param name="requestAddress">The destination of the request</param>
        /// <param name="reply">Any Data returned in the request</param>
        /// <param name="responseHandler">The Response Handler</param>
        /// <param name="errorCode">(Optional) Error Code</param>
        private void RaiseErrorEvent(IModbusRequest request, string errorText, ushort requestAddress,
            IModbusResponseHandler responseHandler, byte[] reply, uint errorCode = NO_ERROR_COUNT)
        {
            // Without a response handler the error is neither raised nor counted.
            if (responseHandler != null)
            {
                responseHandler.RaiseErrorEvent(new ErrorReplyEventArgs(responseHandler.DeviceId, responseHandler.TransactionId, request.SlaveAddress, errorText, requestAddress, reply, errorCode));

                // Counted after the error event is raised, so handlers see the failure before any
                // limit alert.
                if (errorCode == NO_REPLY_ERROR_CODE)
                {
                    IncrementErrorCount(responseHandler.DeviceId, request.SlaveAddress);
                }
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
