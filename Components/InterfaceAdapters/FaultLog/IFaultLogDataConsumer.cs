/*
 * Defines callbacks that hand a consumer the device identity, pump and drive history and
 * full-scale values, and then each fault log entry as it is extracted.
 */
namespace InterfaceAdapters.FaultLog
{
    using DeviceDataModel;
    using DeviceDataModel.FaultLog;
    using DeviceDataModel.History;
    using DeviceDataModel.Identity;

    public interface IFaultLogDataConsumer
    {
        void DeviceInfoAvailable(PumpIdData idData, PumpHistory pumpHistory, DriveHistory driveHistory, FullScaleValues fullScaleValues);

        void ClientIdentified(PumpIdData idData, PumpHistory pumpHistory, DriveHistory driveHistory, FullScaleValues fullScaleValues);

        void FaultLogEntryExtracted(FaultLogEntry faultLogEntry);
    }
}
