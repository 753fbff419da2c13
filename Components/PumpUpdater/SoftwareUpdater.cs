/*
 * Runs a pump software update by giving the files to a downloader and routing every Modbus reply,
 * error and timeout into an ISoftwareUpdateStateManager. Open must come first: it stores the
 * driver and address, initialises the state manager and subscribes to driver events. Update then
 * sets up the downloader, starts a top-priority session whose response handler feeds the same
 * callbacks, and starts the state manager. Abort and Dispose both stop the state manager and
 * detach from the driver.
 */
using System;
using PumpUpdater.DownloadFiles;
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;

namespace PumpUpdater
{
    public class SoftwareUpdater : ISoftwareUpdater, IDisposable
    {
        private ISoftwareUpdateStateManager _updateStateManager;
        private IUpgradeFileDownloader _fileDownloader;
        private IModbusDriverWrapper _driver;
        private IResponseHandlerFactory _responseHandlerFactory;

        public SoftwareUpdater(ISoftwareUpdateStateManager updateStateManager, IUpgradeFileDownloader fileDownloader, IResponseHandlerFactory responseHandlerFactory)
        {
            _updateStateManager = updateStateManager;
            _fileDownloader = fileDownloader;
            _responseHandlerFactory = responseHandlerFactory;
        }

        /// <summary>
        /// Calling Open twice subscribes every handler twice, so each reply would be processed
        /// twice.
        /// </summary>
        public void Open(IModbusDriverWrapper driver, byte address)
        {
            Address = address;
            _driver = driver;
            _updateStateManager.Init(driver, address);
            
            _driver.GotDataFromRegisters += GotInputRegisters;
            _driver.UpdatedRegisters += GotInputRegisters;
            _driver.NoReply += HandleNoReply;
            _driver.ErrorReply += HandleErrorReply;
            _driver.WroteFileRecords += GotFileRecords;
        }

        public void Update(byte[] binFile, byte[] datFile = null)
        {
            _fileDownloader.Setup(binFile, datFile);
            StartUpdateSession();
        }

        /// <summary>
        /// The session and its handlers are in place before the state manager begins its update
        /// process.
        /// </summary>
        private void StartUpdateSession()
        {
            SetupModbusSession();
            _updateStateManager.StartUpdateProcess();
        }

        private void SetupModbusSession()
        {
            // The factory is asked for key 0, the same key SoftwareUpdater2 uses.
            var responseHandler = _responseHandlerFactory.GetResponseHandler(0);
            
            // Assign our handlers to the session
            responseHandler.GotInputRegister += GotInputRegister;
            responseHandler.GotInputRegisters += GotInputRegisters;            
            // Holding and input replies share callbacks, and WroteHoldingRegisters is handled like
            // a read, so the state manager sees writes and reads in the same form.
            responseHandler.GotHoldingRegister += GotInputRegister;
            responseHandler.GotHoldingRegisters += GotInputRegisters;
            responseHandler.WroteHoldingRegisters += GotInputRegisters;
            responseHandler.WroteFileRecord += GotFileRecords;
            responseHandler.NoReply += HandleNoReply;
            responseHandler.ErrorReply += HandleErrorReply;

            // Start the session
            _driver.StartTopPrioritySession(responseHandler);
        }

        public void Abort()
        {
            //Dispose will abort as this class currently doesn't have the ability 
            //to differentiate between dispose and abort.
            Dispose();
        }
        
        /// <summary>
        /// Aborts the state manager even if Open was never called, and skips the driver part when
        /// _driver is null. _driver is not cleared, so a second call ends the session again, and
        /// removing handlers that are not attached does nothing.
        /// </summary>
        public void Dispose()
        {
            _updateStateManager.Abort();
			if (_driver != null)
			{
				EndSession();
				// Deregister handlers
				_driver.GotDataFromRegisters -= GotInputRegisters;
				_driver.UpdatedRegisters -= GotInputRegisters;
				_driver.WroteFileRecords -= GotFileRecords;
				_driver.NoReply -= HandleNoReply;
				_driver.ErrorReply -= HandleErrorReply;
			}
        }

        public byte Address { get; private set; }

        private void EndSession()
        {
            _driver?.EndTopPrioritySession();
        }

        private void HandleErrorReply(object sender, ErrorReplyEventArgs e)
        {
            _updateStateManager.ProcessErrorResponse(e.RequestAddress);
        }

        private void HandleNoReply(object sender, NoReplyEventArgs e)
        {
            // The second argument is always 0.
            _updateStateManager.ProcessNoReplyResponse(e.RequestAddress, 0);
        }

        private void GotInputRegister(object sender, ReadWriteEventArgs e)
        {
            _updateStateManager.ProcessResponseData(e.RegisterAddress, e.RegisterValue);
        }

        private void GotInputRegisters(object sender, ReadWriteMultiEventArgs e)
        {
            // Only e.RegisterAddress and the first value are forwarded, so an eight-word reply
            // reaches the state manager as one value. RegisterValues must hold at least one
            // element.
            _updateStateManager.ProcessResponseData(e.RegisterAddress, e.RegisterValues[0]);
        }

        private void GotFileRecords(object sender, FileRecordEventArgs e)
        {
            // A finished file-record write is reported as address 0 and value 0; nothing from e is
            // passed on.
            _updateStateManager.ProcessResponseData(0,0);
        }

    }
}
