/*
 * Connects the fault log use cases to an IFaultLogAccessor. Get turns each request type into an
 * accessor call. The accessor reports results back through the IFaultLogDataConsumer methods,
 * which convert device-model records with a FaultLogDataConverter and pass them to callbacks
 * stored by earlier requests. Two callbacks are shared state. The entry callback is replaced on
 * every Get, and the identity-and-history handler only on ReadIdentityAndHistory requests. Results
 * that arrive while the matching callback is null are converted and then dropped.
 */
namespace InterfaceAdapters.FaultLog
{
    using System;
    using System.Collections.Generic;
    using CoreComponents.DomainEntities;
    using CoreComponents.UseCaseInteractors;

    public class FaultLogGateway : IFaultLogGateway, IFaultLogDataConsumer
    {
        public FaultLogGateway(IFaultLogAccessor faultLogAccessor)
        {
            // A null accessor throws here, on the DataConsumer assignment.
            _faultLogAccessor = faultLogAccessor;

            // Registers this instance as the accessor's DataConsumer. This is the only route, in
            // the shown code, by which the accessor's results reach the consumer methods below.
            _faultLogAccessor.DataConsumer = this;
        }

        /// <summary>
        /// A null device entry converts to null and is still passed on.
        /// ReadFaultLogAdapter.FaultLogEntryExtracted treats that null as the end of the log.
        /// </summary>
        public void FaultLogEntryAvailable(DeviceDataModel.FaultLog.FaultLogEntry faultLogEntry)
        {
            FaultLogEntry convertedEntry = _dataConverter.ConvertFaultLogEntry(faultLogEntry);
            _entryAvailableCallback?.Invoke(convertedEntry);
        }

        public void IdentityAndHistoryDataAvailable(DeviceDataModel.Identity.PumpIdData idData, DeviceDataModel.History.PumpHistory pumpHistory, DeviceDataModel.History.DriveHistory driveHistory, DeviceDataModel.FullScaleValues fullScaleValues)
        {
            PumpIdData convertedIdData = _dataConverter.ConvertPumpIdData(idData);
            PumpHistory convertedPumpHistory = _dataConverter.ConvertPumpHistory(pumpHistory);
            DriveHistory convertedDriveHistory = _dataConverter.ConvertDriveHistory(driveHistory);
            CoreComponents.DomainEntities.FullScaleValues convertedFullScaleValues = _dataConverter.ConvertFullScaleValues(fullScaleValues);

            // Has to be captured because this may be null on first read and will be picked up by a separate get request
            if (_idAndHistoryHandler != null)
            {
                _idAndHistoryHandler.Invoke(convertedIdData, convertedPumpHistory, convertedDriveHistory, 
                    convertedFullScaleValues);
            }
        }

        public void Get(ReadFaultLogParameters requestData)
        {
            // Assigned before the switch, so every request replaces the entry callback, possibly
            // with null. This includes requests that fall to the default case.
            _entryAvailableCallback = requestData.EnumerateLogEntriesHandler;

            switch (requestData.RequestType)
            {
                case FaultLogRequestType.ReadIdentityAndHistory:
                    // Stored before Start so the handler is already in place for identity data
                    // reported as a result of starting.
                    _idAndHistoryHandler = requestData.IdentityAndHistoryDataHandler;
                    _faultLogAccessor.Start();
                    break;

                case FaultLogRequestType.ReadFaultLog:
                    // A ReadFaultLog request stops the accessor.
                    // ReadFaultLogAdapter.StopReadProcess is the sender of this request type.
                    _faultLogAccessor.Stop();
                    break;

                case FaultLogRequestType.IdentifyClient:
                    _faultLogAccessor.IdentifyClient();
                    break;

                case FaultLogRequestType.EnumerateLog:
                    _faultLogAccessor.EnumerateLogEntries();
                    break;

                default:
                    // Unknown request types cause no accessor call, though the entry callback has
                    // already been replaced.
                    return;
            }
        }

        public IEnumerable<IFaultLog> GetAll()
        {
            return null;
        }

        public IFaultLog Save(IFaultLog entity)
        {
            return null;
        }

        public void Save(string path, string text)
        {
            _faultLogAccessor.Save(path, text);
        }

        /// <summary>
        /// ClientIdentified and DeviceInfoAvailable share the identity path below, and
        /// FaultLogEntryExtracted shares the entry path. Whichever consumer method the accessor
        /// uses, the same conversion and callbacks apply.
        /// </summary>
        public void ClientIdentified(DeviceDataModel.Identity.PumpIdData idData, DeviceDataModel.History.PumpHistory pumpHistory, DeviceDataModel.History.DriveHistory driveHistory, DeviceDataModel.FullScaleValues fullScaleValues)
        {
            IdentityAndHistoryDataAvailable(idData, pumpHistory, driveHistory, fullScaleValues);
        }

        public void FaultLogEntryExtracted(DeviceDataModel.FaultLog.FaultLogEntry faultLogEntry)
        {
            FaultLogEntryAvailable(faultLogEntry);
        }

        public void DeviceInfoAvailable(DeviceDataModel.Identity.PumpIdData idData, DeviceDataModel.History.PumpHistory pumpHistory, DeviceDataModel.History.DriveHistory driveHistory, DeviceDataModel.FullScaleValues fullScaleValues)
        {
            IdentityAndHistoryDataAvailable(idData, pumpHistory, driveHistory, fullScaleValues);
        }

        /// <summary>
        /// The converter holds no fields, so one instance serves every callback.
        /// </summary>
        private FaultLogDataConverter _dataConverter = new FaultLogDataConverter();
        private IFaultLogAccessor _faultLogAccessor;

        private Action<FaultLogEntry> _entryAvailableCallback;
        private Action<PumpIdData, PumpHistory, DriveHistory, CoreComponents.DomainEntities.FullScaleValues> _idAndHistoryHandler;
    }
}
