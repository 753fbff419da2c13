using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CoreComponents.BoundaryInterfaces;
using ConnectionManagerInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Routes operational history reads, writes and resets to the gateway for the broker's active
    /// device, gathers the extended history into its file, and passes the pump identity values
    /// read to the status bar.
    /// </summary>
    public class OperationalHistoryInteractor : IOperationalHistoryInteractor
    {
        /// <summary>
        /// How long the gateway is given to receive every extended history value before the
        /// missing ones are written as unknown.
        /// </summary>
        private const int EXTENDED_HISTORY_WAIT_MS = 5000;

        private const int EXTENDED_HISTORY_POLL_MS = 100;

        private IOperationalHistoryGateway _gateway;

        private IDeviceConnectionBroker _connectionBroker;

        private IPumpDetailsStatusBarInteractor _statusBarInteractor;

        private volatile bool _closing;

        public OperationalHistoryInteractor(IOperationalHistoryGateway gateway, IDeviceConnectionBroker connectionBroker,
            IPumpDetailsStatusBarInteractor statusBarInteractor)
        {
            _gateway = gateway;
            _connectionBroker = connectionBroker;
            _statusBarInteractor = statusBarInteractor;
        }

        public void ProcessReadRequest(OperationalHistoryRequestMessage request)
        {
            if (request.RequestType == OperationalHistoryRequestType.READ)
            {
                _gateway.ReadData(request.DataAvailableHandler, _connectionBroker.ActiveDevice);
            }
        }

        public void ProcessWriteRequest(OperationalHistoryRequestMessage request)
        {
            if (request.RequestType == OperationalHistoryRequestType.WRITE && request.ParamDataToWrite != null)
            {
                _gateway.WriteData(request.ParamDataToWrite, _connectionBroker.ActiveDevice);
            }
        }

        public void HandleReset(OperationalHistoryResetRequest request)
        {
            switch (request.Type)
            {
                case ResetType.MinorService:
                    _gateway.ResetMinorService(request.ActiveDevice);
                    break;
                case ResetType.MajorService:
                    _gateway.ResetMajorService(request.ActiveDevice);
                    break;
                case ResetType.RunTimeData:
                    _gateway.ResetRunTimeData(request.ActiveDevice);
                    break;
                case ResetType.DriveHistory:
                    _gateway.ResetDriveHistory(request.ActiveDevice);
                    break;
            }
        }

        /// <summary>
        /// Reads the extended history of the active device into the given file. The gateway writes
        /// the file once every value has arrived; a value still missing after the wait is written
        /// as unknown, titled from the given parameters.
        /// </summary>
        public Task ReadExtendedHistory(string extHistroyFilePath, List<HistoryParams> extHistoryCollection)
        {
            DeviceData device = _connectionBroker.ActiveDevice;
            if (device == null)
            {
                return Task.CompletedTask;
            }

            return Task.Run(() =>
            {
                _gateway.ResetExtendedHistoryData();
                _gateway.ProcessExtendedHistoryRequest(device, extHistroyFilePath);

                for (int waited = 0; !_closing && !_gateway._isExtendedHistoryWritten && waited < EXTENDED_HISTORY_WAIT_MS; waited += EXTENDED_HISTORY_POLL_MS)
                {
                    Thread.Sleep(EXTENDED_HISTORY_POLL_MS);
                }

                if (!_closing && !_gateway._isExtendedHistoryWritten && extHistoryCollection != null)
                {
                    foreach (HistoryParams param in extHistoryCollection)
                    {
                        if (!_gateway.DoesExtendedParameterExist(param.Title))
                        {
                            _gateway.AddExtendedHistoryParameter(param.Title, param.IsIdData);
                        }
                    }

                    _gateway.WriteExtHistoryDataToFile();
                }
            });
        }

        public void Close()
        {
            _closing = true;
        }

        /// <summary>
        /// The pump identity titles (Name, Platform, Part Number, Serial Number) are the ones the
        /// status bar shows, so each value read is passed on to it.
        /// </summary>
        public void ChangeDeviceIdentity(string paramTitle, string paramValue)
        {
            _statusBarInteractor.StatusBarValuesAvailable(paramTitle, paramValue);
        }
    }
}
