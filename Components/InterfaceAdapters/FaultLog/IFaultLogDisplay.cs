/*
 * Describes the state a fault log view exposes: drive identity, drive and pump operational
 * history, scaling factors, a running flag, raw and split log entries, the current entry, report
 * lines, text and a save directory.
 */
namespace InterfaceAdapters.FaultLog
{
    using CoreComponents.DomainEntities;
    using DeviceDataModel.FaultLog;
    using DeviceDataModel.History;
    using DeviceDataModel.Identity;
    using System.Collections.Generic;

    public interface IFaultLogDisplay
    {
        DriveIdentityInfo Identity { get; set; }

        DriveOperationalHistory DriveHistory { get; set; }

        PumpOperationalHistory PumpHistory { get; set; }

        InverterFaultLogScalingFactors Fsv { get; set; }

        bool Running { get; set; }

        bool CanSave { get; set; }

        List<InverterLogEntry> LogEntries { get; set; }

        List<CoreComponents.DomainEntities.FaultLogEntry> FaultLogEntries { get; set; }

        ICollection<FaultLogEntryDisplay> Faults { get; set; }
                
        string CurrentEntry { get; set; }

        string[] Report { get; set; }
        
        /// <summary>
        /// Text has only a getter, unlike every other member here, so callers can read it but never
        /// assign it.
        /// </summary>
        string Text { get; }

        string Directory { get; set; }
    }
}
