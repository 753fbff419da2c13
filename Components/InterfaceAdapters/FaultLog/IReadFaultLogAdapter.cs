/*
 * Operations a fault log reader offers its view: start, stop or cancel a read, identify the
 * client, enumerate and receive log entries, read the pump serial number, and split inverter
 * entries into display rows.
 */
namespace InterfaceAdapters.FaultLog
{
    using CoreComponents.DomainEntities;
    using DeviceDataModel.FaultLog;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface IReadFaultLogAdapter
    {
        IFaultLogDisplay Display { get; set; }

        void StartReadProcess();

        void StopReadProcess();

        void Cancel();

        void IdentifyClient();

        void EnumerateLogEntries();

        void FaultLogEntryExtracted(CoreComponents.DomainEntities.FaultLogEntry entry);

        string ReadPumpSerialNumber();

        ObservableCollection<FaultLogEntryDisplay> SplitFaultLogReport(List<InverterLogEntry> logEntries);
    }
}
