using System;
using System.Collections.Generic;
using FeuuDataInterfaces;
using PumpUpdaterInterfaces;
using ZalneVan;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// The one entry to the pump software update: searches with a scanner, loads and checks files
    /// chosen by hand, finds stored firmware and parameter sets, and programs them into the
    /// client interface or the pump found by the last search, reporting through the update events.
    /// </summary>
    public interface IPumpUpdaterGateway
    {
        event UpdateBegin OnUpdateBegin;
        event UpdateProgress OnUpdateProgress;
        event UpdateComplete OnUpdateComplete;
        event UpdateError OnUpdateError;

        void Search(IPumpSoftwareScanner scanner, UpdateError errorHandler, PumpIdentified identifiedHandler, byte address);
        void StopSearch();
        void UnsubscribeToScannerErrorData(UpdateError errorHandler);

        void DeviceChanged(uint deviceId, string serialChannel);
        void Abort();

        InEXTEmbeddedSoftware LoadSoftwareFile(string fileName);
        InEXTParameterInformation LoadParameterFile(string fileName);
        bool IsClientInterfaceFirmware(InEXTEmbeddedSoftware firmware);
        bool IsFirmwareCompatibilityCheckOk(IPumpIdentity id, InEXTEmbeddedSoftware firmware, bool checkModule);
        bool IsParamSetCompatibilityCheckOk(IPumpIdentity id, InEXTParameterInformation parameterInfo);
        bool ValidateFirmwareChecksums(string firmwareHeaderFileName, InEXTEmbeddedSoftware firmware, ref string validationMessage);

        ICollection<InEXTEmbeddedSoftware> FindFirmware();
        ICollection<InEXTEmbeddedSoftware> FindFirmwareForInBootLoader(bool allowMultipleSets);
        ICollection<InEXTParameterInformation> FindParameterSets();
        ICollection<InEXTParameterInformation> FindCompatibleParameterSets();

        void UpdateFirmware(Guid firmwareID);
        void UpdateFirmware(InEXTEmbeddedSoftware firmware);
        void UpdateClientInterfaceFirmware(Guid firmwareID);
        void UpdateClientInterfaceFirmware(InEXTEmbeddedSoftware firmware);
        bool UpdateParameterSet(Guid parameterSetID);
    }
}
