/*
 * Runs the update of a connected pump and its client interface. A device change triggers a search,
 * and the search controller's callbacks fill the volatile fields (identities, proposed software,
 * bootloader and found flags) and are re-raised as public events. The user may also hand-load
 * software or parameter files; these pass compatibility, access-level and checksum checks before
 * they become the proposed items. The shared _pumpUpdateSettings holds UpdateType and
 * UpdateProcessStage, which decide what FindCandidateUpdateOptions and StartUpdateRequest run.
 * SelectNextUpdateInProgressStep moves the stage from client interface firmware to pump firmware
 * to parameter set, then to completion, while gateway progress callbacks are relayed as events.
 */
using System;
using System.Collections.Generic;

using ConnectionManagerInterfaces;
using DeviceDataModel;
using ZalneVan;
using FeuuDataInterfaces;
using PumpUpdaterInterfaces;
using CoreComponents.DomainEntities;
using CoreComponents.BoundaryInterfaces;
using PumpUpdateManagersInterfaces;
using SystemLogger;
using Access;
using System.Linq;
using System.Collections.Concurrent;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Holds no locks. Each step reads and writes the stage in _pumpUpdateSettings, so the order of
    /// calls and gateway callbacks decides which branch later methods take.
    /// </summary>
    public class PumpUpdaterInteractor : IPumpUpdaterInteractor
    {
        public event Action OnClientInterfaceNotFound;
        public event Action<IPumpIdentity> OnClientInterfaceIdentified;
        public event Action<IPumpIdentity> OnPumpIdentified;

        public event Action OnClientInterfaceIsRunningBootloaderSoftware;
        public event Action OnPumpIsRunningBootloaderSoftware;

        public event Action<string> OnProposedClientInterfaceFirmwareCurrentName;
        public event Action<bool> OnProposedClientInterfaceFirmwareIsUpToDate;

        public event Action<string> OnProposedFirmwareCurrentName;
        public event Action<bool> OnFirmwareIsUpToDate;

        public event Action<string> OnProposedParameterSetName;
        public event Action<bool> OnParameterSetIsUpToDate;

        public event Action<InEXTEmbeddedSoftware> OnSelectedClientInterfaceSoftwareLoaded;
        public event Action<InEXTEmbeddedSoftware> OnSelectedFirmwareLoaded;
        public event Action<InEXTParameterInformation> OnSelectedParameterSetLoaded;

        public event Action OnSelectedClientInterfaceFirmareLoadError;
        public event Action OnSelectedFirmwareLoadError;
        public event Action OnSelectedParamSetLoadError;

        /// <summary>
        /// Passes the gateway's file index and count through unchanged (see UpdateBegin).
        /// </summary>
        public event Action<int, long> OnUpdateBegin;
        /// <summary>
        /// Arguments are file, record and file count. During a parameter set update they are
        /// reduced to file 1 of 1 (see UpdateProgress).
        /// </summary>
        public event Action<int, int, int> OnUpdateProgress;
        public event Action OnFirmwareUpdateComplete;
        public event Action OnParameterSetUpdateComplete;
        public event Action OnFullUpdateComplete;
        public event Action<ErrorReason> OnUpdateError;

        /// <summary>
        /// Changes only the update type. The stage stays as it is until a find or select step sets
        /// it.
        /// </summary>
        public void SelectUpdateFirmwareAndParameters()
        {
            _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_SOFTWARE_AND_PARAMETERS;
        }

        public void SelectUpdateParameters()
        {
            _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_PARAMETERS_ONLY;
        }

        /// <summary>
        /// Loads a hand-picked software file through the gateway. A non-null result goes through
        /// CanProcessManuallyLoadedFirmware, which may store it as the proposed firmware and raise
        /// the name, refusal or checksum events. Only accepted files set the type and stage and
        /// raise a loaded event.
        /// </summary>
        public void SelectSoftwareFile(string fileName)
        {
            bool couldNotProcess = false;

            InEXTEmbeddedSoftware firmware = null;

            try
            {
                firmware = _pumpUpdaterGateway.LoadSoftwareFile(fileName);

                if (firmware != null)
                {
                    // When CanProcessManuallyLoadedFirmware refuses the file, it has already
                    // raised its own event, so nothing more is raised below for that case.
                    couldNotProcess = !CanProcessManuallyLoadedFirmware(firmware, fileName );
                }

                // This is asked before the null check, so for a failed load the gateway's answer
                // for a null firmware decides which load-error event fires.
                bool isClientInterfaceFirmware = _pumpUpdaterGateway.IsClientInterfaceFirmware(firmware);

                if (firmware == null)
                {
                    if (isClientInterfaceFirmware)
                    {
                        OnSelectedClientInterfaceFirmareLoadError?.Invoke();
                    }
                    else
                    {
                        OnSelectedFirmwareLoadError?.Invoke();
                    }
                }
                else if (!couldNotProcess)
                {
                    // Assume update is for software and Parameter set to start with
                    _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_SOFTWARE_AND_PARAMETERS;

                    if (isClientInterfaceFirmware)
                    {
                        _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_CLIENT_INTERFACE_FIRMWARE;
                        OnSelectedClientInterfaceSoftwareLoaded?.Invoke(firmware);
                    }
                    else
                    {
                        _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_FIRMWARE;
                        OnSelectedFirmwareLoaded?.Invoke(firmware);
                    }
                }
            }
            catch
            {
                OnSelectedFirmwareLoadError?.Invoke();
            }
        }

        /// <summary>
        /// The client interface and pump branches mirror each other. The compatibility check uses
        /// the client interface identity (flag false) or the pump identity (flag true). A failed
        /// check can be overridden by a developer-level user. Otherwise the matching
        /// user-cannot-update event fires. Returns true only if the firmware was accepted and its
        /// checksums validate.
        /// </summary>
        private bool CanProcessManuallyLoadedFirmware(InEXTEmbeddedSoftware firmware, string headerFileName, bool checkCompatible = true)
        {
            bool couldNotProcess = false;
            bool isFirmwareOk = true;

            if (_pumpUpdaterGateway.IsClientInterfaceFirmware(firmware))
            {
                if (checkCompatible)
                {
                    // If the search cleared _clientInterfaceIdentity, a null identity is handed to
                    // the gateway here.
                    isFirmwareOk = _pumpUpdaterGateway.IsFirmwareCompatibilityCheckOk(_clientInterfaceIdentity, firmware, false);
                }

                if (isFirmwareOk)
                {
                    _proposedClientInterfaceFirmware = firmware;
                    _manuallyLoadClientInterfaceFirmware = true;

                    // This private handler also sets _compatibleClientInterfaceFirmwareFound, so a
                    // hand-loaded client interface file makes UpdateSoftwareAndParameters route to
                    // the client interface when an interface was identified.
                    ProposedClientInterfaceFirmwareCurrentName((string)firmware.FirmwareNumber.Clone());
                }
                else if (_accessLevelsGateway.CheckUserLevelDeveloper(_accessControl.Current.Name))
                {
                    _proposedClientInterfaceFirmware = firmware;
                    _manuallyLoadClientInterfaceFirmware = true;

                    isFirmwareOk = true;

                    ProposedClientInterfaceFirmwareCurrentName((string)firmware.FirmwareNumber.Clone());
                }
                else
                {
                    OnUserCannotUpdateCIFirmware?.Invoke();
                    couldNotProcess = true;
                }
            }
            else
            {
                if (checkCompatible)
                {
                    isFirmwareOk = _pumpUpdaterGateway.IsFirmwareCompatibilityCheckOk(_pumpIdentity, firmware, true);
                }

                if (isFirmwareOk)
                {
                    _proposedFirmware = firmware;
                    _manuallyLoadFirmware = true;

                    // The name event fires before the checksum check below, so listeners can
                    // receive a name for firmware that is then rejected.
                    ProposedFirmwareCurrentName((string)firmware.FirmwareNumber.Clone());
                }
                else if (_accessLevelsGateway.CheckUserLevelDeveloper(_accessControl.Current.Name))
                {
                    _proposedFirmware = firmware;
                    _manuallyLoadFirmware = true;

                    isFirmwareOk = true;

                    ProposedFirmwareCurrentName((string)firmware.FirmwareNumber.Clone());
                }
                else
                {
                    OnUserCannotUpdateFirmware?.Invoke();
                    couldNotProcess = true;
                }
            }

            // Filled by the gateway through ref with text that is only logged when validation
            // fails.
            string info = default;
            // Checksums are checked only for firmware that passed the access checks. A failure
            // undoes the proposed item and manual flag of the matching kind, so later find steps
            // fall back to the gateway.
            if ((!couldNotProcess) && (!_pumpUpdaterGateway.ValidateFirmwareChecksums(headerFileName, firmware, ref info)))
            {
                _logger.Trace(info);

                if (_pumpUpdaterGateway.IsClientInterfaceFirmware(firmware))
                {
                    _proposedClientInterfaceFirmware = null;
                    _manuallyLoadClientInterfaceFirmware = false;
                }
                else
                {
                    _proposedFirmware = null;
                    _manuallyLoadFirmware = false;
                }

                couldNotProcess = true;
                OnChecksumFailure?.Invoke();
            }

            return !couldNotProcess;
        }

        /// <summary>
        /// Works like the firmware check with the pump identity, but has no checksum step. A
        /// refused set raises OnUserCannotUpdateParamSet and returns false.
        /// </summary>
        private bool CanProcessManuallyLoadedParamSet(InEXTParameterInformation paramInfo, string headerFileName, bool checkCompatible = true)
        {
            bool couldNotProcess = false;
            bool isParamSetOk = true;

            if (checkCompatible)
            {
                isParamSetOk = _pumpUpdaterGateway.IsParamSetCompatibilityCheckOk(_pumpIdentity, paramInfo);
            }

            if (isParamSetOk)
            {
                _proposedParameterSet = paramInfo;
                _manuallyLoadParamSet = true;

                // Raises OnProposedParameterSetName with the set number; SelectParameterFile
                // raises it again with the set name, so listeners get the number first and then
                // the name.
                ProposedParamSetName((string)paramInfo.ParameterSetNumber.Clone());
            }
            else if (_accessLevelsGateway.CheckUserLevelDeveloper(_accessControl.Current.Name))
            {
				_proposedParameterSet = paramInfo;
				_manuallyLoadParamSet = true;

				isParamSetOk = true;

                ProposedParamSetName((string)paramInfo.ParameterSetNumber.Clone());
			}
            else
            {
                OnUserCannotUpdateParamSet?.Invoke();
                couldNotProcess = true;
            }
 
            return !couldNotProcess;
        }

        /// <summary>
        /// Has no try/catch, so exceptions from LoadParameterFile or the checks reach the caller.
        /// </summary>
        public void SelectParameterFile(string fileName)
        {
            InEXTParameterInformation paramInfo = _pumpUpdaterGateway.LoadParameterFile(fileName);

            if (paramInfo == null)
            {
                OnSelectedParamSetLoadError?.Invoke();

            }
            else if (CanProcessManuallyLoadedParamSet(paramInfo, fileName))
            {
                // These repeat what CanProcessManuallyLoadedParamSet already stored on acceptance.
                _proposedParameterSet = paramInfo;
                _manuallyLoadParamSet = true;
                OnProposedParameterSetName?.Invoke((string)paramInfo.ParameterSetName.Clone());

                // The update drops to parameters only when no software was loaded by hand; a set
                // chosen after hand-loaded software stays part of the full update.
                if (((!_manuallyLoadFirmware) && (!_manuallyLoadClientInterfaceFirmware)) ||
                    (_pumpUpdateSettings.UpdateType == PumpUpdateType.UPDATE_PARAMETERS_ONLY))
                {
                    // Example: with no software loaded by hand and type
                    // UPDATE_SOFTWARE_AND_PARAMETERS, the type becomes parameters-only and the
                    // stage SELECT_PARAMETER_SET, so StartUpdateRequest will call
                    // UpdateParameters.
                    _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_PARAMETERS_ONLY;
                    _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_PARAMETER_SET;

                    OnSelectedParameterSetLoaded?.Invoke(paramInfo);
                }
            }
        }

        /// <summary>
        /// Routes the user's choice by stage. SELECT_FIRMWARE, or SELECT_CLIENT_INTERFACE_FIRMWARE
        /// under a software-and-parameters update, starts software. SELECT_PARAMETER_SET starts
        /// parameters. Any other stage does nothing, and the success flag from UpdateParameters is
        /// dropped.
        /// </summary>
        public void StartUpdateRequest(Guid selectedItemID)
        {
            if ((IsUpdateSoftwareAndParamsRequest() &&
                _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_CLIENT_INTERFACE_FIRMWARE)
                || _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_FIRMWARE)
            {
                UpdateSoftwareAndParameters(selectedItemID);
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_PARAMETER_SET)
            {
                UpdateParameters(selectedItemID);
            }
        }

        /// <summary>
        /// Clears the proposed items, manual flags and bootloader flags, then aborts the gateway.
        /// The stage, type, identities and the two client interface found flags are left as they
        /// are.
        /// </summary>
        public void Cancel()
        {
            _proposedClientInterfaceFirmware = null;
            _proposedFirmware = null;
            _proposedParameterSet = null;
            _manuallyLoadClientInterfaceFirmware = false;
            _manuallyLoadFirmware = false;
            _manuallyLoadParamSet = false;
            _inBootLoader = false;
            _inClientInterfaceBootLoader = false;
            _pumpUpdaterGateway.Abort();
        }

        /// <summary>
        /// Decides whether the whole update is finished or the next part should be found. Example:
        /// with nothing loaded by hand, no bootloader and stage UPDATE_CLIENT_INTERFACE_FIRMWARE,
        /// the stage becomes SELECT_FIRMWARE and pump firmware is searched. From UPDATE_FIRMWARE it
        /// becomes SELECT_PARAMETER_SET. From a parameter set stage the update completes.
        /// </summary>
        public void SelectNextUpdateInProgressStep()
        {
            bool complete = false;

            // Finishes at once when exactly one kind of file was loaded by hand, or when exactly
            // one of the two devices is in its bootloader, or when both are and the pump firmware
            // step is reached. Example: pump firmware and a parameter set both loaded by hand at
            // UPDATE_FIRMWARE match none of these, so the code falls through to the parameter set
            // step.
            if ((_manuallyLoadFirmware && !_manuallyLoadClientInterfaceFirmware && !_manuallyLoadParamSet) ||
                (_manuallyLoadClientInterfaceFirmware && !_manuallyLoadFirmware && !_manuallyLoadParamSet) ||
                (_manuallyLoadParamSet && !_manuallyLoadClientInterfaceFirmware && !_manuallyLoadFirmware) ||
                (_inClientInterfaceBootLoader && !_inBootLoader) ||
                (!_inClientInterfaceBootLoader && _inBootLoader) ||
                (_inClientInterfaceBootLoader && _inBootLoader &&
                 (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_FIRMWARE ||
                  _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_FIRMWARE) ))
            {
                complete = true;
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE ||
                     _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_CLIENT_INTERFACE_FIRMWARE)
            {
                _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_SOFTWARE_AND_PARAMETERS;
                _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_FIRMWARE;
                FindCandidateUpdateOptions();
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_FIRMWARE ||
                    _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_FIRMWARE)
            {
                _pumpUpdateSettings.UpdateType = PumpUpdateType.UPDATE_PARAMETERS_ONLY;
                _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_PARAMETER_SET;
                FindCandidateUpdateOptions();
            }
            else if (_manuallyLoadFirmware || _manuallyLoadClientInterfaceFirmware ||
                     _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_PARAMETER_SET ||
                     _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.SELECT_PARAMETER_SET )
            {
                complete = true;
            }

            if (complete)
            {
                _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_COMPLETE;
                // Read before Cancel clears _inBootLoader, so the connection is still dropped
                // after a pump bootloader update. A client-interface-only bootloader does not drop
                // it.
                bool wasInBootLoader = _inBootLoader;
                Cancel();
                OnFullUpdateComplete?.Invoke();
                if (wasInBootLoader)
                {
                    _connectionBroker.DropConnection();
                }
            }
        }

        /// <summary>
        /// Sets the stage before the display event and the gateway call so UpdateProgress and
        /// UpdateComplete report it as a parameter set update. Returns false when the gateway
        /// reports failure or throws, and raises no event for that here.
        /// </summary>
        private bool UpdateParameters(Guid parameterSetID)
        {
            bool couldNotUpdate = false;
            try
            {
                _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_PARAMETER_SET;

                SetupParameterSetUpdateInProgressDisplay?.Invoke();

                if (!_pumpUpdaterGateway.UpdateParameterSet(parameterSetID))
                {
                    couldNotUpdate = true;
                }
            }
            catch
            {
                couldNotUpdate = true;
            }

            return !couldNotUpdate;
        }

        /// <summary>
        /// A pump in its bootloader while the client interface is not goes straight to pump
        /// firmware. Otherwise the client interface is updated only when it was identified and
        /// compatible firmware was reported. The same ID is passed to whichever path is chosen.
        /// </summary>
        private void UpdateSoftwareAndParameters(Guid selectedItemID)
        {
            if (_inBootLoader && !_inClientInterfaceBootLoader)
            {
                UpdateDriveSoftware(selectedItemID);
            }
            else if (_clientInterfaceFirmwareFound && _compatibleClientInterfaceFirmwareFound)
            {
                UpdateClientInterfaceSoftware(selectedItemID);
            }
            else
            {
                UpdateDriveSoftware(selectedItemID);
            }
        }

        /// <summary>
        /// Sets the client interface stage before starting, which UpdateProgress and UpdateComplete
        /// rely on to classify gateway callbacks.
        /// </summary>
        private void UpdateClientInterfaceSoftware(Guid selectedItemID)
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE;

            SetupClientInterfaceUpdateInProgressDisplay?.Invoke();

            _pumpUpdaterGateway.UpdateClientInterfaceFirmware(selectedItemID);
        }

        /// <summary>
        /// Same as the ID overload but hands the firmware object to the gateway. FindFirmware uses
        /// this form when only one option exists.
        /// </summary>
        private void UpdateClientInterfaceSoftware(InEXTEmbeddedSoftware firmware)
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE;

            SetupClientInterfaceUpdateInProgressDisplay?.Invoke();

            _pumpUpdaterGateway.UpdateClientInterfaceFirmware(firmware);
        }

        /// <summary>
        /// Sets the pump firmware stage before the gateway starts, so callbacks during the transfer
        /// map to firmware.
        /// </summary>
        private void UpdateDriveSoftware(Guid selectedItemID)
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_FIRMWARE;

            SetupFirmwareUpdateInProgressDisplay?.Invoke();

            _pumpUpdaterGateway.UpdateFirmware(selectedItemID);
        }

        private void UpdateDriveSoftware(InEXTEmbeddedSoftware firmware)
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.UPDATE_FIRMWARE;

            SetupFirmwareUpdateInProgressDisplay?.Invoke();

            _pumpUpdaterGateway.UpdateFirmware(firmware);
        }

        /// <summary>
        /// Subscribed to the gateway in SubscribeForUpdateNotifications and forwarded unchanged.
        /// </summary>
        private void UpdateBegin(int file, long count)
        {
            OnUpdateBegin?.Invoke(file, count);
        }

        public event Action SetupClientInterfaceUpdateInProgressDisplay;
        public event Action SetupFirmwareUpdateInProgressDisplay;
        public event Action SetupParameterSetUpdateInProgressDisplay;

        /// <summary>
        /// Firmware stages pass the gateway values through. During a parameter set update only the
        /// record is kept: gateway (3, 120, 5) becomes (1, 120, 1). Callbacks in any other stage
        /// are dropped.
        /// </summary>
        private void UpdateProgress(int file, int record, int files)
        {
            if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE ||
                _pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_FIRMWARE)
            {
                OnUpdateProgress?.Invoke(file, record, files);
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_PARAMETER_SET)
            {
                OnUpdateProgress?.Invoke(1, record, 1);
            }
        }

        /// <summary>
        /// Both firmware stages raise the same event, and the stage is not advanced here;
        /// SelectNextUpdateInProgressStep moves it on. Callbacks in other stages are ignored.
        /// </summary>
        private void UpdateComplete()
        {
            if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE)
            {
                OnFirmwareUpdateComplete?.Invoke();
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_FIRMWARE)
            {
                OnFirmwareUpdateComplete?.Invoke();
            }
            else if (_pumpUpdateSettings.UpdateProcessStage == PumpUpdateProcessStage.UPDATE_PARAMETER_SET)
            {
                OnParameterSetUpdateComplete?.Invoke();
            }
        }

        private void UpdateError(ErrorReason reason)
        {
            OnUpdateError?.Invoke(reason);
        }

        /// <summary>
        /// Every dependency is required; any null throws before any subscription is made.
        /// </summary>
        public PumpUpdaterInteractor( IPumpUpdateSearchController searchController,
                                      IParameterSetUpdateController paramSetUpdateController,
                                      IPumpUpdaterGateway pumpUpdaterGateway,
                                      IDeviceConnectionBroker connectionBroker,
                                      PumpUpdateSettings pumpUpdateSettings,
                                      IAccessLevelsGateway accessLevelsGateway,
                                      IAccessControl accessControl,
                                      ISystemLogWrapper logger)
        {
            if (searchController == null || paramSetUpdateController == null ||
                pumpUpdaterGateway == null || connectionBroker == null || pumpUpdateSettings == null ||
                accessLevelsGateway == null || accessControl == null || logger == null)
            {
                throw new ArgumentNullException("Failed to create Pump Updater Interactor - parameter is null");
            }

            _searchController = searchController;

            _pumpUpdaterGateway = pumpUpdaterGateway;

            _connectionBroker = connectionBroker;

            _pumpUpdateSettings = pumpUpdateSettings;

            _accessLevelsGateway = accessLevelsGateway;

            _accessControl = accessControl;

            _logger = logger;

            // The device change handler stores the device and starts a search, so search results
            // can arrive as soon as a device becomes active.
            _connectionBroker.RegisterForActiveDeviceNotification( DeviceChangedHandler );
            // Search controller callbacks go to private handlers that update the volatile state
            // and re-raise public events. These state changes steer the later find and update
            // steps.
            _searchController.OnClientInterfaceSearchError += ClientInterfaceSearchError;
            _searchController.OnClientInterfaceIdentified += ClientInterfaceIdentified;
            _searchController.OnPumpIdentified += PumpIdentified;
            _searchController.OnMcaError += McaError;
            _searchController.DidNotFindAnyClientInterfaceFirmware += DidNotFindAnyClientInterfaceFirmware;
            _searchController.ClientInterfaceIsRunningBootloaderSoftware += ClientInterfaceIsRunningBootloaderSoftware;
            _searchController.DidNotFindCompatibleClientFirmware += DidNotFindCompatibleClientFirmware;
            _searchController.DidNotFindAnyCompatibleClientInterfaceFirmware += DidNotFindAnyCompatibleClientInterfaceFirmware;
            _searchController.DidNotFindMatchingClientInterfaceFirmware += DidNotFindMatchingClientInterfaceFirmware;
            _searchController.ProposedClientInterfaceFirmwareFound += ProposedClientInterfaceFirmwareFound;
            _searchController.ProposedClientInterfaceFirmwareCurrentName += ProposedClientInterfaceFirmwareCurrentName;
            _searchController.IsProposedClientInterfaceFirmwareUpToDate += IsProposedClientInterfaceFirmwareUpToDate;


            _searchController.DidNotFindAnyFirmware += DidNotFindAnyFirmware;
            _searchController.DidNotFindAnyCompatibleFirmware += DidNotFindAnyCompatibleFirmware;
            _searchController.PumpIsRunningBootloaderSoftware += PumpIsRunningBootloaderSoftware;
            _searchController.ProposedFirmwareFound += ProposedFirmwareFound;
            _searchController.ProposedFirmwareCurrentName += ProposedFirmwareCurrentName;
            _searchController.IsProposedFirmwareUpToDate += IsFirmwareUpToDate;
            _searchController.NoProposedFirmware += NoProposedFirmware;
            _searchController.ProposedParamSetName += ProposedParamSetName;
            _searchController.IsProposedParamSetUpToDate += IsParamSetUpToDate;

            // Wires gateway begin, progress, complete and error callbacks to the relays below.
            SubscribeForUpdateNotifications();
        }

        /// <summary>
        /// Resets the stage and the client interface found flags before searching, so the search
        /// callbacks set them again. Bootloader flags are reset in DeviceChangedHandler and Cancel,
        /// not here.
        /// </summary>
        public void Search()
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SEARCH_FOR_DEVICE_INFO;

            _clientInterfaceFirmwareFound = false;

            _compatibleClientInterfaceFirmwareFound = false;

            byte address = MODBUS_ADDRESS_IAM;

            if (_deviceData != null)
            {
                // Only the low byte of the device address is used: 0x0102 gives 0x02. Without
                // device data the default address is used.
                address = (byte)(_deviceData.DeviceAddress & 0xFF);
            }

            _searchController.Search(address);
        }

        /// <summary>
        /// Picks what to look for next from the update type and stage, then closes the search
        /// controller. The close also happens when a find step has already started an update, and
        /// when the type matches neither branch.
        /// </summary>
        public void FindCandidateUpdateOptions()
        {
            if (IsUpdateSoftwareAndParamsRequest())
            {
                if (UpdateProcessStage == PumpUpdateProcessStage.SELECT_PARAMETER_SET)
                {
                    FindParameterSets();
                }
                else
                {
                    FindFirmware();
                }
            }
            else if (IsUpdateParamsOnlyRequest())
            {
                FindParameterSets();
            }

            _searchController.Close();
        }

        public event Action<ICollection<InEXTEmbeddedSoftware>> OnClientInterfaceFirmwareOptionsAvailable;
        public event Action<ICollection<InEXTEmbeddedSoftware>> OnFirmwareOptionsAvailable;
        public event Action<ICollection<InEXTParameterInformation>> OnParameterSetOptionsAvailable;

        /// <summary>
        /// Chooses client interface firmware when the pump is not in its bootloader alone, an
        /// interface was identified, a client interface firmware is proposed, and the stage is not
        /// already SELECT_FIRMWARE. SelectNextUpdateInProgressStep sets SELECT_FIRMWARE before
        /// calling back, so the second pass goes to pump firmware. A single option starts at once.
        /// Otherwise the de-duplicated list, possibly null, goes to listeners.
        /// </summary>
        private void FindFirmware()
        {
            ICollection<InEXTEmbeddedSoftware> firmwareOptions = null;

            // Every branch below overwrites this starting value.
            bool selectFirmware = true;

            if ((_inBootLoader) && (!_inClientInterfaceBootLoader))
            {
                selectFirmware = false;
            }
            else if (_clientInterfaceFirmwareFound && _proposedClientInterfaceFirmware != null &&
                UpdateProcessStage != PumpUpdateProcessStage.SELECT_FIRMWARE)
            {
                selectFirmware = true;
            }
            else
            {
                selectFirmware = false;
            }

            if (selectFirmware)
            {
                firmwareOptions = FindClientInterfaceFirmware();

                if ((firmwareOptions != null) && (firmwareOptions.Count == 1))
                {
                    InEXTEmbeddedSoftware firmware = firmwareOptions.First();

                    UpdateClientInterfaceSoftware(firmware);
                }
                else
                {
                    // ignore duplicates
                    firmwareOptions = firmwareOptions?.Distinct()?.ToList();

                    OnClientInterfaceFirmwareOptionsAvailable?.Invoke(firmwareOptions);
                }
            }
            else
            {
                firmwareOptions = FindMainFirmware();

                if (firmwareOptions != null && firmwareOptions.Count == 1)
                {
                    InEXTEmbeddedSoftware firmware = firmwareOptions.First();

                    UpdateDriveSoftware(firmware);
                }
                else
                {
                    // ignore duplicates
                    firmwareOptions = firmwareOptions?.Distinct()?.ToList();

                    OnFirmwareOptionsAvailable?.Invoke(firmwareOptions);
                }
            }
        }

        /// <summary>
        /// Moves to the client interface selection stage and returns a list holding only the
        /// proposed entry. That list always has one element, so FindFirmware takes its
        /// single-option path and starts the client interface update at once.
        /// </summary>
        private ICollection<InEXTEmbeddedSoftware> FindClientInterfaceFirmware()
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_CLIENT_INTERFACE_FIRMWARE;

            // With no proposed firmware the conditional access yields null, which is not
            // Guid.Empty, so the property is not touched. An empty ID is replaced by BinFileLink
            // so the entry can be selected by ID.
            if (_proposedClientInterfaceFirmware?.ID == Guid.Empty)
            {
                _proposedClientInterfaceFirmware.ID = _proposedClientInterfaceFirmware.BinFileLink;
            }

            var file = new List<InEXTEmbeddedSoftware>();
            file.Add(_proposedClientInterfaceFirmware);
            return file.Distinct()?.ToList();
        }

        /// <summary>
        /// Hand-loaded firmware takes precedence and gives a one-item list, or null if the checksum
        /// step cleared it. Otherwise the gateway supplies bootloader-specific or normal
        /// candidates, de-duplicated by Distinct.
        /// </summary>
        private ICollection<InEXTEmbeddedSoftware> FindMainFirmware()
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_FIRMWARE;

            List<InEXTEmbeddedSoftware> firmwareOptions = null;

            if (_manuallyLoadFirmware)
            {
                if (_proposedFirmware != null)
                {
                    firmwareOptions = new List<InEXTEmbeddedSoftware>();
                    firmwareOptions.Add(_proposedFirmware);
                }
            }
            else if (_inBootLoader)
            {
                firmwareOptions = _pumpUpdaterGateway.FindFirmwareForInBootLoader( true )?.Distinct()?.ToList();
            }
            else
            {
                firmwareOptions = _pumpUpdaterGateway.FindFirmware()?.Distinct()?.ToList();
            }

            return firmwareOptions;
        }

        /// <summary>
        /// A hand-loaded set gives a one-item list. Otherwise service or developer users see every
        /// set from the gateway and other users only the compatible ones. Exactly one option starts
        /// the update at once. Otherwise listeners get the list, which may be null or empty.
        /// </summary>
        private void FindParameterSets()
        {
            _pumpUpdateSettings.UpdateProcessStage = PumpUpdateProcessStage.SELECT_PARAMETER_SET;

            List<InEXTParameterInformation> parameterSetOptions = null;

            if (_manuallyLoadParamSet)
            {
                if (_proposedParameterSet != null)
                {
                    parameterSetOptions = new List<InEXTParameterInformation>();

                    if (_proposedParameterSet?.ID == Guid.Empty)
                    {
                        // An entry with an empty ID is given FileDataID so UpdateParameters
                        // receives a usable ID.
                        _proposedParameterSet.ID = _proposedParameterSet.FileDataID;
                    }

                    parameterSetOptions.Add(_proposedParameterSet);
                }
            }
            else
            {
                if (_accessLevelsGateway.CheckUserLevelServiceOrDeveloper(_accessControl.Current.Name))
                {
                    parameterSetOptions = _pumpUpdaterGateway.FindParameterSets()?.Distinct()?.ToList();
                }
                else
                {
                    parameterSetOptions = _pumpUpdaterGateway.FindCompatibleParameterSets()?.Distinct()?.ToList();
                }
            }

            if (parameterSetOptions != null && parameterSetOptions.Count == 1)
            {
                InEXTParameterInformation parameterInformation = parameterSetOptions.First();

                UpdateParameters(parameterInformation.ID);
            }
            else
            {
                OnParameterSetOptionsAvailable?.Invoke(parameterSetOptions);
            }
        }

        /// <summary>
        /// The device is stored before Search reads its address, and both bootloader flags are
        /// cleared so the new search sets them afresh. A null device clears the flags but starts no
        /// search.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _deviceData = deviceData;

            _inBootLoader = false;
            _inClientInterfaceBootLoader = false;

            if (deviceData != null)
            {
                _pumpUpdaterGateway.DeviceChanged(deviceData.DeviceId, deviceData.Channel );

                Search();
            }
        }

        private void SubscribeForUpdateNotifications()
        {
            _pumpUpdaterGateway.OnUpdateBegin += UpdateBegin;
            _pumpUpdaterGateway.OnUpdateProgress += UpdateProgress;
            _pumpUpdaterGateway.OnUpdateComplete += UpdateComplete;
            _pumpUpdaterGateway.OnUpdateError += UpdateError;
        }

        private PumpUpdateType UpdateType
        {
            get
            {
                return _pumpUpdateSettings.UpdateType;
            }
        }

        private PumpUpdateProcessStage UpdateProcessStage
        {
            get
            {
                return _pumpUpdateSettings.UpdateProcessStage;
            }
        }

        private bool IsUpdateSoftwareAndParamsRequest()
        {
            return UpdateType == PumpUpdateType.UPDATE_SOFTWARE_AND_PARAMETERS;
        }

        private bool IsUpdateParamsOnlyRequest()
        {
            return UpdateType == PumpUpdateType.UPDATE_PARAMETERS_ONLY;
        }

        private bool IsClientInterfaceBeingUpdated()
        {
            return UpdateProcessStage == PumpUpdateProcessStage.UPDATE_CLIENT_INTERFACE_FIRMWARE;
        }

        private bool IsFirmwareBeingUpdated()
        {
            return UpdateProcessStage == PumpUpdateProcessStage.UPDATE_FIRMWARE;
        }

        private bool IsParamSetBeingUpdated()
        {
            return UpdateProcessStage == PumpUpdateProcessStage.UPDATE_PARAMETER_SET;
        }

        /// <summary>
        /// Clearing the found flag makes UpdateSoftwareAndParameters and FindFirmware skip the
        /// client interface.
        /// </summary>
        private void ClientInterfaceSearchError()
        {
            _clientInterfaceIdentity = null;
            _clientInterfaceFirmwareFound = false;

            OnClientInterfaceNotFound?.Invoke();
        }

        /// <summary>
        /// Marks the interface as present; client interface firmware is chosen only if compatible
        /// firmware is also reported.
        /// </summary>
        private void ClientInterfaceIdentified(IPumpIdentity identity)
        {
            _clientInterfaceIdentity = identity;
            _clientInterfaceFirmwareFound = true;
            OnClientInterfaceIdentified?.Invoke(identity);
        }

        private void PumpIdentified(IPumpIdentity identity)
        {
            _pumpIdentity = identity;
            OnPumpIdentified?.Invoke(identity);
        }

        /// <summary>
        /// Clears the pump identity without raising an event; a later hand-loaded compatibility
        /// check then gets a null identity.
        /// </summary>
        private void McaError()
        {
            _pumpIdentity = null;
        }

        private void DidNotFindAnyClientInterfaceFirmware()
        {
            _clientInterfaceIdentity = null;
            _clientInterfaceFirmwareFound = false;
        }

        /// <summary>
        /// Together with _inBootLoader, this decides routing in UpdateSoftwareAndParameters,
        /// FindFirmware and the completion test.
        /// </summary>
        private void ClientInterfaceIsRunningBootloaderSoftware()
        {
            _inClientInterfaceBootLoader = true;
            OnClientInterfaceIsRunningBootloaderSoftware?.Invoke();
        }

        private void DidNotFindCompatibleClientFirmware()
        {
        }

        /// <summary>
        /// With this flag false, UpdateSoftwareAndParameters sends the selected item to the pump
        /// firmware path.
        /// </summary>
        private void DidNotFindAnyCompatibleClientInterfaceFirmware()
        {
            _compatibleClientInterfaceFirmwareFound = false;
        }

        /// <summary>
        /// Also drops the proposed client interface firmware, so FindFirmware goes to pump
        /// firmware.
        /// </summary>
        private void DidNotFindMatchingClientInterfaceFirmware()
        {
            _proposedClientInterfaceFirmware = null;
            _compatibleClientInterfaceFirmwareFound = false;
        }

        public event Action OnUserCannotUpdateCIFirmware;
        public event Action OnUserCannotUpdateFirmware;
        public event Action OnUserCannotUpdateParamSet;

        /// <summary>
        /// Stores the search result as the proposed client interface firmware; a null result
        /// reports a null name.
        /// </summary>
        private void ProposedClientInterfaceFirmwareFound(InEXTEmbeddedSoftware proposedFirmware)
        {
            _proposedClientInterfaceFirmware = proposedFirmware;
            _compatibleClientInterfaceFirmwareFound = true;

            ProposedClientInterfaceFirmwareCurrentName(proposedFirmware?.FirmwareNumber);
        }

        /// <summary>
        /// Every name report sets the compatible flag, whether it comes from the search controller,
        /// a search result or a hand-loaded file.
        /// </summary>
        private void ProposedClientInterfaceFirmwareCurrentName(string firmwareName)
        {
            _compatibleClientInterfaceFirmwareFound = true;
            OnProposedClientInterfaceFirmwareCurrentName?.Invoke(firmwareName);
        }

        private void IsProposedClientInterfaceFirmwareUpToDate(bool isFirmwareUpToDate)
        {
            OnProposedClientInterfaceFirmwareIsUpToDate?.Invoke(isFirmwareUpToDate);
        }

        /// <summary>
        /// Clears the pump identity so later compatibility checks run against null.
        /// </summary>
        private void DidNotFindAnyFirmware()
        {
            _pumpIdentity = null;
        }

        private void DidNotFindAnyCompatibleFirmware()
        {
        }

        /// <summary>
        /// Setting this makes SelectNextUpdateInProgressStep drop the connection once the whole
        /// update completes.
        /// </summary>
        private void PumpIsRunningBootloaderSoftware()
        {
            _inBootLoader = true;
            OnPumpIsRunningBootloaderSoftware?.Invoke();
        }

        /// <summary>
        /// The manual flag is not set, so FindMainFirmware still asks the gateway rather than using
        /// this value.
        /// </summary>
        private void ProposedFirmwareFound(InEXTEmbeddedSoftware proposedFirmware)
        {
            _proposedFirmware = proposedFirmware;

            ProposedFirmwareCurrentName(proposedFirmware?.FirmwareNumber);
        }

        private void ProposedFirmwareCurrentName(string firmwareName)
        {
            OnProposedFirmwareCurrentName?.Invoke(firmwareName);
        }

        private void IsFirmwareUpToDate(bool isFirmwareUpToDate)
        {
            OnFirmwareIsUpToDate?.Invoke(isFirmwareUpToDate);
        }

        private void NoProposedFirmware()
        {
        }

        private void ProposedParamSetName(string paramSetName)
        {
            OnProposedParameterSetName?.Invoke(paramSetName);
        }

        private void IsParamSetUpToDate(bool isParamSetUpToDate)
        {
            OnParameterSetIsUpToDate?.Invoke(isParamSetUpToDate);
        }

        public event Action OnChecksumFailure;

        /// <summary>
        /// Default address passed to Search when no device data has arrived.
        /// </summary>
        private const byte MODBUS_ADDRESS_IAM = 1;

        private IPumpUpdateSearchController _searchController;
        private IPumpUpdaterGateway _pumpUpdaterGateway;
        private IDeviceConnectionBroker _connectionBroker;
        private PumpUpdateSettings _pumpUpdateSettings;

        /// <summary>
        /// The volatile fields can be written by search, gateway and device-change callbacks and
        /// read by the public methods. Each read sees the latest write to that one field, but
        /// conditions over several fields read them one at a time.
        /// </summary>
        private volatile DeviceData _deviceData;
        private volatile IPumpIdentity _pumpIdentity;
        private volatile IPumpIdentity _clientInterfaceIdentity;
        private volatile InEXTEmbeddedSoftware _proposedClientInterfaceFirmware;
        private volatile InEXTEmbeddedSoftware _proposedFirmware;
        private volatile InEXTParameterInformation _proposedParameterSet;

        /// <summary>
        /// Set by the search bootloader callbacks and cleared by DeviceChangedHandler and Cancel.
        /// </summary>
        private volatile bool _inBootLoader;
        private volatile bool _inClientInterfaceBootLoader;

        /// <summary>
        /// Set only when a hand-loaded item passes its checks, and cleared by a checksum failure
        /// and Cancel. They decide completion in SelectNextUpdateInProgressStep and the sources
        /// used in FindMainFirmware and FindParameterSets.
        /// </summary>
        private volatile bool _manuallyLoadClientInterfaceFirmware;
        private volatile bool _manuallyLoadFirmware;
        private volatile bool _manuallyLoadParamSet;
        /// <summary>
        /// The first means a client interface was identified, and the second that compatible
        /// firmware for it was reported. Search resets both, and the client interface is updated
        /// only when both are true.
        /// </summary>
        private volatile bool _clientInterfaceFirmwareFound;
        private volatile bool _compatibleClientInterfaceFirmwareFound;

        private IAccessLevelsGateway _accessLevelsGateway;
        private IAccessControl _accessControl;

        private ISystemLogWrapper _logger;
    }
}
