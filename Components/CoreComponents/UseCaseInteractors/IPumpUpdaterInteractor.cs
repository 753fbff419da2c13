/*
 * Declares the pump updater contract: callers drive each step through void methods such as Search,
 * the Select methods, StartUpdateRequest and Cancel, and every result comes back through events. A
 * handler attached after an event is raised never sees that event.
 */
using CoreComponents.DomainEntities;
using ZalneVan;
using FeuuDataInterfaces;
using PumpUpdaterInterfaces;
using System;
using System.Collections.Generic;

namespace CoreComponents.UseCaseInteractors
{
    public interface IPumpUpdaterInteractor
    {
        /// <summary>
        /// Identification events report a missing client interface, the identities found, and
        /// whether either unit is running bootloader software.
        /// </summary>
        event Action OnClientInterfaceNotFound;
        event Action<IPumpIdentity> OnClientInterfaceIdentified;
        event Action<IPumpIdentity> OnPumpIdentified;
        event Action OnClientInterfaceIsRunningBootloaderSoftware; 
        event Action OnPumpIsRunningBootloaderSoftware;
        event Action<string> OnProposedClientInterfaceFirmwareCurrentName;
        event Action<bool> OnProposedClientInterfaceFirmwareIsUpToDate;
        event Action<string> OnProposedFirmwareCurrentName;
        event Action<bool> OnFirmwareIsUpToDate;
        event Action<string> OnProposedParameterSetName;
        event Action<bool> OnParameterSetIsUpToDate;
        /// <summary>
        /// Loaded events pass the chosen software or parameter set; the matching LoadError events
        /// carry no data.
        /// </summary>
        event Action<InEXTEmbeddedSoftware> OnSelectedClientInterfaceSoftwareLoaded;
        event Action<InEXTEmbeddedSoftware> OnSelectedFirmwareLoaded;
        event Action<InEXTParameterInformation> OnSelectedParameterSetLoaded;
        event Action OnSelectedClientInterfaceFirmareLoadError;
        event Action OnSelectedFirmwareLoadError;
        event Action OnSelectedParamSetLoadError;
        event Action<int, long> OnUpdateBegin;
        event Action<int, int, int> OnUpdateProgress; 
        event Action OnFirmwareUpdateComplete;
        event Action OnParameterSetUpdateComplete;
        event Action OnFullUpdateComplete;
        event Action<ErrorReason> OnUpdateError;
        /// <summary>
        /// Option events pass candidate collections of embedded software and parameter sets.
        /// </summary>
        event Action<ICollection<InEXTEmbeddedSoftware>> OnClientInterfaceFirmwareOptionsAvailable;
        event Action<ICollection<InEXTEmbeddedSoftware>> OnFirmwareOptionsAvailable;
        event Action<ICollection<InEXTParameterInformation>> OnParameterSetOptionsAvailable;
        event Action SetupClientInterfaceUpdateInProgressDisplay;
        event Action SetupFirmwareUpdateInProgressDisplay;
        event Action SetupParameterSetUpdateInProgressDisplay;
        event Action OnUserCannotUpdateCIFirmware;
        event Action OnUserCannotUpdateFirmware;
        event Action OnUserCannotUpdateParamSet;
        event Action OnChecksumFailure;

        /// <summary>
        /// StartUpdateRequest takes the chosen item as a Guid rather than as an object.
        /// </summary>
        void Search();
        void SelectUpdateFirmwareAndParameters();
        void SelectUpdateParameters();
        void SelectSoftwareFile(string fileName);
        void SelectParameterFile(string fileName);
        void StartUpdateRequest(Guid selectedItemID);
        void FindCandidateUpdateOptions();
        void SelectNextUpdateInProgressStep();
        void Cancel();
    }
}
