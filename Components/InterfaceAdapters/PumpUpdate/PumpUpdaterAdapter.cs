/*
 * Connects a pump update interactor to four groups of UI presenters. User actions such as
 * searching for devices, choosing an update type, picking an item, and starting or cancelling an
 * update are passed to the interactor. The interactor's events come back through private handlers,
 * which pass the results on to every registered presenter. The presenter groups cover the wizard
 * frame (status text plus the Next, Back and Cancel buttons), the update-type page, the
 * configuration options list and the in-progress page. Several pieces of state are recorded from
 * events and user choices: the proposed current-release names, whether the client interface
 * reported bootloader software, the chosen update type and the selected item ID. Together they
 * decide which proposed rows are hidden, which options are highlighted and when Next is enabled.
 */
using System;
using System.Collections.Generic;
using CoreComponents.UseCaseInteractors;
using ZalneVan;
using PumpUpdaterInterfaces;
using FeuuDataInterfaces;
using InterfaceAdapters.Presenters;
using System.Windows;
using Access;
using InterfaceAdapters.UserAccess;

namespace InterfaceAdapters.PumpUpdate
{
    /// <summary>
    /// Handlers read the presenter lists when each event fires. A presenter added after an event
    /// has been raised never sees that event, although the fields recorded from it stay in place.
    /// </summary>
    public class PumpUpdaterAdapter : IPumpUpdaterAdapter
    {        
        /// <summary>
        /// Set once in the constructor. Every user action below ends in a call to it, and each
        /// event it raises is routed to a handler in this class.
        /// </summary>
        IPumpUpdaterInteractor _updaterInteractor;

        /// <summary>
        /// Wizard-frame presenters: they receive status text, the Next/Back/Cancel enable flags,
        /// stage changes and the final completion call.
        /// </summary>
        IList<IPumpUpdaterPresenter> _pumpUpdaterPresenters = new List<IPumpUpdaterPresenter>();
        /// <summary>
        /// Update-type page presenters: they receive device identity, proposed release names,
        /// up-to-date flags and which proposed rows to hide.
        /// </summary>
        IList<ISelectPumpUpdateTypePresenter> _pumpUpdateTypePresenters = new List<ISelectPumpUpdateTypePresenter>();
        /// <summary>
        /// Receive the option lists built by the three Show...Options methods.
        /// </summary>
        IList<IPumpUpdateConfigOptionsPresenter> _configOptionsPresenters = new List<IPumpUpdateConfigOptionsPresenter>();
        /// <summary>
        /// Receive per-file and per-record progress, error text and completion text while an update
        /// runs.
        /// </summary>
        IList<IPumpUpdateInProgressPresenter> _updateInProgressPresenters = new List<IPumpUpdateInProgressPresenter>();

        /// <summary>
        /// Set true by every Selected...Loaded and Proposed...NameAvailable handler, and set false
        /// by RequestCandidateUpdateOptions and Cancel. StartDeviceSearch skips its search while
        /// this is true unless it is forced.
        /// </summary>
        public bool AreSearchResultsUpToDate { get; private set; }

        /// <summary>
        /// Set only when the interactor reports client interface bootloader software, and cleared
        /// only at the start of a device search. While it is true,
        /// EnableDisplayOfProposedCurrentRelease keeps the proposed firmware and parameter set rows
        /// hidden.
        /// </summary>
        bool _clientInferfaceIsRunningBootloaderSoftware = false;

        /// <summary>
        /// Last proposed names received from the interactor; empty means none was proposed. The
        /// client interface and firmware values gate Next in SelectUpdateSoftwareAndParameters. The
        /// firmware and parameter set values also mark the matching option green in the option
        /// lists.
        /// </summary>
        string _currentReleaseClientInterfaceSoftwareNumber = string.Empty;
        string _currentReleaseFirmwareNumber = string.Empty;
        string _currentReleaseParamSetNumber = string.Empty;

        /// <summary>
        /// Zero Guid until SelectUpdateItem runs. StartUpdate sends whatever value is held here, so
        /// starting without a selection sends Guid.Empty.
        /// </summary>
        private Guid _selectedUpdateItemID;
        /// <summary>
        /// Holds the enum's default value until one of the two Select methods runs. It decides
        /// whether firmware rows are shown and whether a proposed firmware name can enable Next.
        /// </summary>
        public PumpUpdateType CurrentPumpUpdateType { get; private set; }

        IAccessControl _accessControl;

        /// <summary>
        /// Only the interactor is checked for null. All handlers are attached before any presenter
        /// can be added, so events raised in between update only the recorded fields.
        /// </summary>
        public PumpUpdaterAdapter(IPumpUpdaterInteractor updaterInteractor, IAccessControl accessControl)
        {
            if (updaterInteractor == null) throw new ArgumentNullException("Failed to create Pump updater adapter - parameter is null");

            _updaterInteractor = updaterInteractor;
            // Identification, proposed release names and up-to-date flags all feed the update-type
            // page.
            _updaterInteractor.OnClientInterfaceNotFound += ClientInterfaceNotFound;
            _updaterInteractor.OnClientInterfaceIdentified += ClientInterfaceIdentified;
            _updaterInteractor.OnPumpIdentified += PumpIdentified;
            _updaterInteractor.OnClientInterfaceIsRunningBootloaderSoftware += ReportClientInterfaceRunningBootloaderSoftware;
            _updaterInteractor.OnPumpIsRunningBootloaderSoftware += ReportPumpRunningBootloaderSoftware;
            _updaterInteractor.OnProposedClientInterfaceFirmwareCurrentName += ProposedClientInterfaceSoftwareNameAvailable;
            _updaterInteractor.OnProposedFirmwareCurrentName += ProposedFirmwareNameAvailable;
            _updaterInteractor.OnProposedParameterSetName += ProposedParamSetNameAvailable;
            _updaterInteractor.OnProposedClientInterfaceFirmwareIsUpToDate += ClientInterfaceSoftwareIsUptoDate;
            _updaterInteractor.OnFirmwareIsUpToDate += FirmwareIsUpToDate;
            _updaterInteractor.OnParameterSetIsUpToDate += ParamSetIsUpToDate;
            // Begin, progress, completion and error events feed the in-progress page and the
            // wizard buttons.
            _updaterInteractor.OnUpdateBegin += UpdateBegin ;
            _updaterInteractor.OnUpdateProgress += UpdateProgress;
            _updaterInteractor.OnFirmwareUpdateComplete += FirmwareUpdateComplete ;
            _updaterInteractor.OnParameterSetUpdateComplete += ParamSetUpdateComplete;
            _updaterInteractor.OnFullUpdateComplete += FullUpdateComplete ;
            _updaterInteractor.OnUpdateError += UpdateError ;
            // Option lists, in-progress setup and selected-file load results drive the
            // configuration stages.
            _updaterInteractor.OnClientInterfaceFirmwareOptionsAvailable += ShowClientInterfaceFirmwareOptions;
            _updaterInteractor.OnFirmwareOptionsAvailable += ShowPumpFirmwareOptions;
            _updaterInteractor.OnParameterSetOptionsAvailable += ShowParameterSetOptions;
            _updaterInteractor.SetupClientInterfaceUpdateInProgressDisplay += InitClientInterfaceUpdateInProgressDisplay;
            _updaterInteractor.SetupFirmwareUpdateInProgressDisplay += InitFirmwareUpdateInProgressDisplay;
            _updaterInteractor.SetupParameterSetUpdateInProgressDisplay += InitParamSetUpdateInProgressDisplay;
            _updaterInteractor.OnSelectedClientInterfaceSoftwareLoaded += SelectedClientInterfaceSoftwareLoaded;
            _updaterInteractor.OnSelectedFirmwareLoaded += SelectedSoftwareLoaded;
            _updaterInteractor.OnSelectedParameterSetLoaded += SelectedParamSetLoaded;
            _updaterInteractor.OnSelectedClientInterfaceFirmareLoadError += SelectedClientInterfaceSoftwareLoadError;
            _updaterInteractor.OnSelectedFirmwareLoadError += SelectedFirmwareLoadError;
            _updaterInteractor.OnSelectedParamSetLoadError += SelectedParamSetLoadError;

            // Permission refusals from the interactor change the status text. For firmware and
            // parameter sets they also disable Next.
            _updaterInteractor.OnUserCannotUpdateCIFirmware += DisplayInvalidUserActionForCISoftwareUpdate;
            _updaterInteractor.OnUserCannotUpdateFirmware += DisplayInvalidUserActionForFirmwareUpdate;
            _updaterInteractor.OnUserCannotUpdateParamSet += DisplayInvalidUserActionForParamSetUpdate;

            _accessControl = accessControl;
            // Access changes are handled while the wizard is open, so a level that passes the
            // basic-user check disables Next at once rather than at the next search.
            _accessControl.AccessLevelChanged += new EventHandler<AccessLevelChangedEventArgs>(OnAccessLevelChanged);
        }

        void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
           // Acts only when the new level passes CheckBasicUserLevelAccess. A change to any other
           // level leaves the presenters alone, so Next is not re-enabled here.
           if(AccessLevels.CheckBasicUserLevelAccess(_accessControl.Current.Name)) DisplayInvalidUserActionForFirmwareUpdate();
        }

        // ------- User Instructions

        public void SelectUpdateSoftwareAndParameters()
        {
            // The interactor is told first. The type is then recorded before
            // EnableDisplayOfProposedCurrentRelease runs, because that method reveals the firmware
            // rows only when the type is not UpdateParametersOnly. Doing it in the other order
            // after leaving parameters-only mode would leave those rows hidden.
            _updaterInteractor.SelectUpdateFirmwareAndParameters();
            CurrentPumpUpdateType = PumpUpdateType.UpdateSoftwareAndParameters;
            EnableDisplayOfProposedCurrentRelease();
            // Next is enabled only when a client interface or pump firmware name has been
            // proposed; a proposed parameter set alone is not enough here. For example, with an
            // empty client interface name and a non-empty firmware name, execution reaches
            // AllowAdvancementToNextStage.
            if (string.IsNullOrEmpty(_currentReleaseClientInterfaceSoftwareNumber) && string.IsNullOrEmpty(_currentReleaseFirmwareNumber)) return;
            if (CurrentPumpUpdateType == PumpUpdateType.UpdateParametersOnly) return;
            AllowAdvancementToNextStage();
        }

        public void SelectUpdateParametersOnly()
        {
            // The type must be set before HideDisplayOfProposedCurrentRelease, which hides the
            // firmware and client interface rows only when it already reads UpdateParametersOnly.
            // Next is left as it was.
            _updaterInteractor.SelectUpdateParameters();
            CurrentPumpUpdateType = PumpUpdateType.UpdateParametersOnly;
            HideDisplayOfProposedCurrentRelease();
        }

        public void SelectSoftwareFile(string fileName)
        {
            // The name is passed straight through. Any result comes back only through the
            // interactor's load or load-error events handled below.
            _updaterInteractor.SelectSoftwareFile(fileName);
        }

        public void SelectParameterFile(string fileName)
        {
            // Same pass-through as SelectSoftwareFile, for a parameter file.
            _updaterInteractor.SelectParameterFile(fileName);
        }


        public void StartUpdate()
        {
            // Back is disabled before the request so the user cannot step back while the update
            // starts. The ID is the one stored by SelectUpdateItem, or Guid.Empty if none was
            // stored.
            Guid idToUse = _selectedUpdateItemID; //the default
            PreventRegressionToPreviousStage();
            _updaterInteractor.StartUpdateRequest(idToUse);
        }

        public void InitClientInterfaceUpdateInProgressDisplay()
        {
            // Every wizard presenter is moved to the in-progress page and old error text is
            // cleared before the progress presenters are configured. True marks a client interface
            // update; InitFirmwareUpdateInProgressDisplay passes false for pump firmware.
            ShowUpdateInProgressDisplay();
            ShowUpdateInProgressError(string.Empty);
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.SetupDisplayForFirmwareUpdate(true);
            }
        }

        public void InitFirmwareUpdateInProgressDisplay()
        {
            ShowUpdateInProgressDisplay();
            ShowUpdateInProgressError(string.Empty);
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.SetupDisplayForFirmwareUpdate(false);
            }
        }

        public void InitParamSetUpdateInProgressDisplay()
        {
            // Same page switch and error clearing, but the progress presenters are set up for a
            // parameter set instead of firmware.
            ShowUpdateInProgressDisplay();
            ShowUpdateInProgressError(string.Empty);
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.SetupDisplayForParamSetUpdate();
            }
        }

        // -------- manual actions

        public void StartDeviceSearch(bool forceSearch=false)
        {
            // A level that passes the basic-user check gets the firmware refusal message and Next
            // disabled, and no search is made.
            if (AccessLevels.CheckBasicUserLevelAccess(_accessControl.Current.Name))
            {
                DisplayInvalidUserActionForFirmwareUpdate();
                return;
            }
            // A repeat call while results are current does nothing unless forceSearch is true.
            if (AreSearchResultsUpToDate && !forceSearch) return;
            // Old results are cleared by calling the same handlers the interactor uses, so
            // presenters show nothing as up to date and no proposed names. With empty names none
            // of these handlers enables Next. Each of them does set AreSearchResultsUpToDate to
            // true, so a later unforced call returns early until RequestCandidateUpdateOptions or
            // Cancel clears it.
            ClientInterfaceSoftwareIsUptoDate(false);
            FirmwareIsUpToDate(false);
            ParamSetIsUpToDate(false);
            ProposedClientInterfaceSoftwareNameAvailable(string.Empty);
            ProposedFirmwareNameAvailable(string.Empty);
            ProposedParamSetNameAvailable(string.Empty);
            // The bootloader flag is cleared before EnableDisplayOfProposedCurrentRelease reads
            // it, which unhides the proposed firmware and parameter set rows for the new search.
            _clientInferfaceIsRunningBootloaderSoftware = false;
            EnableDisplayOfProposedCurrentRelease(); // reset these after a search in case we inhibited them
            _updaterInteractor.Search();
        }

        public void AddPumpUpdaterPresenter(IPumpUpdaterPresenter presenter)
        {
            // Null is rejected but duplicates are not, so a presenter added twice receives every
            // update twice. The other three Add methods behave the same way.
            if (presenter == null) throw new ArgumentNullException("Failed to add pump updater presenter - parameter is null");
            _pumpUpdaterPresenters.Add(presenter);
        }

        public void AddConfigOptionsPresenter(IPumpUpdateConfigOptionsPresenter presenter)
        {
            if (presenter == null) throw new ArgumentNullException("Failed to add config options presenter - parameter is null");
            _configOptionsPresenters.Add(presenter);
        }

        public void AddPumpUpdateTypePresenter(ISelectPumpUpdateTypePresenter presenter)
        {
            if (presenter == null) throw new ArgumentNullException("Failed to add pump update type presenter - parameter is null");
            _pumpUpdateTypePresenters.Add(presenter);
        }

        public void AddPumpUpdateInProgressPresenter(IPumpUpdateInProgressPresenter presenter)
        {
            if (presenter == null) throw new ArgumentNullException("Failed to add pump update in progress presenter - parameter is null");
            _updateInProgressPresenters.Add(presenter);
        }

        public void RequestCandidateUpdateOptions()
        {
            // Back is enabled and the interactor is asked for options. Results are marked stale
            // only after that call returns, so a load or proposal event raised inside the call
            // would have its true overwritten with false.
            AllowRegressionToPreviousStage();
            _updaterInteractor.FindCandidateUpdateOptions();
            AreSearchResultsUpToDate = false;
        }

        public void ShowParameterSetOptions(ICollection<InEXTParameterInformation> paramSets)
        {
            // A null collection, or any exception while building items or calling presenters,
            // takes the error path: Cancel is enabled and a selection-issue status is shown. An
            // empty collection is not an error; presenters simply get an empty list.
            bool isError = false;

            if (paramSets != null)
            {
                // For non-null input the wizard presenters move to the option stage before items
                // are built, so even a failed build leaves them on that stage.
                SetupConfigurationOptionsDisplay();

                try
                {
                    var items = new List<PumpUpdateConfigDisplayItem>();
                    foreach (InEXTParameterInformation paramSet in paramSets)
                    {
                        PumpUpdateConfigDisplayItem displayItem = (new PumpUpdateConfigDisplayItem(paramSet.ID, paramSet.ParameterSetNumber, paramSet.ParameterSetName));
                        // An option is shown in lime green when its ParameterSetName equals the
                        // stored proposed value. With no value stored, nothing is highlighted;
                        // with a stored value equal to one set's name, only that item turns green.
                        if (string.IsNullOrEmpty(_currentReleaseParamSetNumber) == false)
                        {
                            if (paramSet.ParameterSetName == _currentReleaseParamSetNumber)
                            {
                               displayItem.ForegroundColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LimeGreen);
                            }
                        }

                        items.Add(displayItem);
                    }

                    // Each presenter is switched to parameter-set mode before it gets the list. An
                    // exception from one presenter ends the loop, so later presenters are skipped
                    // while earlier ones keep the list.
                    foreach (IPumpUpdateConfigOptionsPresenter presenter in _configOptionsPresenters)
                    {
                        presenter.SetupDisplayForParameterSetUpdate();
                        presenter.ShowPumpUpdateDisplayItems(items);
                    }
                }
                catch
                {
                    //failure to convert
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            if (isError)
            {
                foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
                {
                    presenter.IsCancelEnabled = true;
                    presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.IssueSelectingItemForUpgrade;
                }
            }
        }

        public void ShowClientInterfaceFirmwareOptions(ICollection<InEXTEmbeddedSoftware> firmwareOptions)
        {
            // Builds options the same way as ShowParameterSetOptions but without highlighting,
            // then puts the presenters into client interface mode. Null input or any exception
            // gets the same Cancel-and-status handling.
            bool isError = false;
            if (firmwareOptions != null)
            {
                SetupConfigurationOptionsDisplay();
                var items = new List<PumpUpdateConfigDisplayItem>();

                try
                {
                    foreach (InEXTEmbeddedSoftware firmware in firmwareOptions)
                    {
                        items.Add(new PumpUpdateConfigDisplayItem(firmware.ID, firmware.FirmwareNumber, firmware.FirmwareName));
                    }

                    foreach (IPumpUpdateConfigOptionsPresenter presenter in _configOptionsPresenters)
                    {
                        presenter.SetupDisplayForClientInterfaceSoftwareUpdate();
                        presenter.ShowPumpUpdateDisplayItems(items);
                    }
                }
                catch
                {
                    //failure to convert
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }
            if (isError)
            {
                foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
                {
                    presenter.IsCancelEnabled = true;
                    presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.IssueSelectingItemForUpgrade;
                }
            }
        }

        public void ShowPumpFirmwareOptions(ICollection<InEXTEmbeddedSoftware> firmwareOptions)
        {
            // Same flow for pump firmware, using the proposed firmware name for highlighting.
            bool isError = false;
            if (firmwareOptions != null)
            {
                SetupConfigurationOptionsDisplay();
                var items = new List<PumpUpdateConfigDisplayItem>();

                try
                {
                    foreach (InEXTEmbeddedSoftware firmware in firmwareOptions)
                    {
                        PumpUpdateConfigDisplayItem displayItem = new PumpUpdateConfigDisplayItem(firmware.ID, firmware.FirmwareNumber, firmware.FirmwareName);
                        if (string.IsNullOrEmpty(_currentReleaseFirmwareNumber) == false)
                        {
                            // The match is on FirmwareName against the stored proposed value. An
                            // empty stored value turns highlighting off.
                            if (firmware.FirmwareName == _currentReleaseFirmwareNumber)
                            {
                                displayItem.ForegroundColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LimeGreen);
                            }
                        }

                        items.Add(displayItem);
                    }

                    foreach (IPumpUpdateConfigOptionsPresenter presenter in _configOptionsPresenters)
                    {
                        presenter.SetupDisplayForFirmwareUpdate();
                        presenter.ShowPumpUpdateDisplayItems(items);
                    }
                }
                catch
                {
                    //failure to convert
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }
            if (isError)
            {
                foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
                {
                    presenter.IsCancelEnabled = true;
                    presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.IssueSelectingItemForUpgrade;
                }
            }
        }

        void SetupConfigurationOptionsDisplay()
        {
            // Called by each Show...Options method for non-null input, before its list is built.
            // The same false argument is passed to every wizard presenter.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.EnterSelectUpdateConfigurationOptionStage(false);
            }
        }

        void SelectedClientInterfaceSoftwareLoaded(InEXTEmbeddedSoftware software)
        {
            // A successful load of a chosen file updates the status text and the update-type page.
            // It then marks results current, so an unforced device search will not clear the
            // loaded item.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.SelectedClientInterfaceSoftwareLoaded;
            }

            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.SelectedClientInterfaceSoftwareLoaded();
            }

            AreSearchResultsUpToDate = true;
        }

        void SelectedSoftwareLoaded(InEXTEmbeddedSoftware software)
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.SelectedSoftwareLoaded;
            }

            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.SelectedSoftwareLoaded();
            }

            AreSearchResultsUpToDate = true;
        }

        void SelectedParamSetLoaded(InEXTParameterInformation paramSet)
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.SelectedParamSetLoaded;
            }

            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.SelectedParameterSetLoaded();
            }

            AreSearchResultsUpToDate = true;
        }

        void SelectedClientInterfaceSoftwareLoadError()
        {
            // Load failures only change the status text. Next, the update-type page and
            // AreSearchResultsUpToDate are left as they were.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.ClientInterfaceSoftwareLoadError;
            }
        }

        void SelectedFirmwareLoadError()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.FirmareLoadError;
            }
        }

        void SelectedParamSetLoadError()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.ParamSetLoadError;
            }
        }

        void ClientInterfaceNotFound()
        {
            // Marks the client interface module as unsupported on every update-type presenter;
            // nothing else is reset.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsClientInterfaceModuleSupported = false;
            }
        }

        void ClientInterfaceIdentified(IPumpIdentity identity)
        {
            // Copies the client interface application and bootloader numbers. The identity is
            // dereferenced only when at least one presenter is registered.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsClientInterfaceModuleSupported = true;
                presenter.ClientInterfaceSoftwareNumber = identity.Application;
                presenter.ClientInterfaceBootloaderNumber = identity.Bootloader;

            }
        }

        void PumpIdentified(IPumpIdentity identity)
        {
            // Copies the pump identity fields to each update-type presenter. The address is turned
            // into text with String.Format under the current culture.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.PumpModel = identity.Name;
                presenter.PcaNumber = identity.ControlPca;
                presenter.BootLoaderNumber = identity.Bootloader;
                presenter.SoftwareNumber = identity.Application;
                presenter.ParameterSetNumber = identity.ParameterSet;
                presenter.ModuleNumber = identity.Module;
                presenter.ModbusAddress = String.Format("{0}", identity.Address);
            }
        }

        public void ShowUpdateInProgressDisplay()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.LoadPageForUpdateInProgress();
            }
        }

        public void SelectUpdateItem(Guid ID)
        {
            // Stores the ID for StartUpdate and enables Next. The ID is not checked against the
            // options that were shown.
            _selectedUpdateItemID = ID;
            AllowAdvancementToNextStage();
        }

        public void SelectNextUpdateInProgressStep()
        {
            _updaterInteractor.SelectNextUpdateInProgressStep();
        }

        public void Cancel()
        {
            // Marks results stale, hides manually loaded items and re-enables update-type
            // selection (which the bootloader handlers disable) before telling the interactor. The
            // client interface bootloader flag is not cleared, so the parameter set row stays
            // hidden until the next search.
            AreSearchResultsUpToDate = false;
            InhibitDisplayOfManuallyLoadedItems();
            SetUpdateTypeSelectionEnabled(true);
            _updaterInteractor.Cancel();
        }

        void AllowAdvancementToNextStage()
        {
            // This and the next three helpers set one flag on every wizard presenter and keep no
            // state of their own.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.IsNextStageEnabled = true;
            }
        }

        void PreventAdvancementToNextStage()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.IsNextStageEnabled = false;
            }
        }

        void AllowRegressionToPreviousStage()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.IsPreviousStageEnabled = true;
            }
        }

        void PreventRegressionToPreviousStage()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.IsPreviousStageEnabled = false;
            }
        }

        void SetCancelOptionAvailability(bool cancelEnabled = true)
        {
            // Defaults to enabling Cancel, which is how UpdateProgress and UpdateError call it.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.IsCancelEnabled = cancelEnabled;
            }
        }

        void ReportClientInterfaceRunningBootloaderSoftware()
        {
            // Hides the proposed firmware and parameter set rows and locks the update-type choice.
            // It also records the flag, so EnableDisplayOfProposedCurrentRelease keeps those rows
            // hidden afterwards.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.HideProposedFirmware = true;
                presenter.HideProposedParamSet = true;
            }

            SetUpdateTypeSelectionEnabled(false);
            _clientInferfaceIsRunningBootloaderSoftware = true;
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.ClientInterfaceIsRunningBootloaderMessage;
            }
        }

        void ReportPumpRunningBootloaderSoftware()
        {
            // Same hiding and locking for the pump, but no flag is recorded. The next
            // EnableDisplayOfProposedCurrentRelease call, from FullUpdateComplete or
            // SelectUpdateSoftwareAndParameters, shows the rows again.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.HideProposedFirmware = true;
                presenter.HideProposedParamSet = true;
            }

            SetUpdateTypeSelectionEnabled(false);
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.PumpIsRunningBootloaderMessage;
            }
        }

        void ProposedClientInterfaceSoftwareNameAvailable(string name)
        {
            // Publishes and stores the proposed name. A non-empty name enables Next unless the
            // mode is parameters-only, and an empty name leaves Next alone. Results are marked
            // current either way, including for the empty names StartDeviceSearch sends.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.CurrentReleaseClientInterfaceSoftwareNumber = name;
            }

            _currentReleaseClientInterfaceSoftwareNumber = name;

            // if one of the software items has been found, then don't prevent progress to the next stage
            if (!string.IsNullOrEmpty(name))
            {
                if (CurrentPumpUpdateType != PumpUpdateType.UpdateParametersOnly)
                    AllowAdvancementToNextStage();
            }

            AreSearchResultsUpToDate = true;
        }

        void ProposedFirmwareNameAvailable(string name)
        {
            // Same handling as the client interface handler, for the pump firmware name.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.CurrentReleaseSoftwareNumber = name;
            }

            _currentReleaseFirmwareNumber = name;

            // if one of the software items has been found, then don't prevent progress to the next stage
            if (!string.IsNullOrEmpty(name))
            {
                if (CurrentPumpUpdateType != PumpUpdateType.UpdateParametersOnly)
                    AllowAdvancementToNextStage();
            }

            AreSearchResultsUpToDate = true;
        }

        void ProposedParamSetNameAvailable(string name)
        {
            // Unlike the two firmware handlers, a non-empty parameter set name enables Next in
            // every update type.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.CurrentReleaseParamSetNumber = name;
            }

            _currentReleaseParamSetNumber = name;

            // if one of the software items has been found, then don't prevent progress to the next stage
            if (!string.IsNullOrEmpty(name))
                AllowAdvancementToNextStage();

            AreSearchResultsUpToDate = true;
        }

        void ClientInterfaceSoftwareIsUptoDate(bool isUpToDate)
        {
            // The three up-to-date handlers only forward the flag; StartDeviceSearch calls them
            // with false to clear old results.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsClientInterfaceSoftwareUpToDate = isUpToDate;
            }
        }

        void FirmwareIsUpToDate(bool isUpToDate)
        {
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsFirmwareUpToDate = isUpToDate;
            }
        }

        void ParamSetIsUpToDate(bool isUpToDate)
        {
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsParamSetUpToDate = isUpToDate;
            }
        }

        // A message in the UI is not really required since the user can no longer click the Next button, but it is a user friendly thing to do
        void DisplayInvalidUserActionForCISoftwareUpdate()
        {
            // Only the status text changes here. IsNextStageEnabled is left as it is, unlike in
            // the firmware and parameter set variants.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.InvalidUserActionForSoftwareUpdate;
            }
        }

        // A message in the UI is not really required since the user can no longer click the Next button, but it is a user friendly thing to do
        void DisplayInvalidUserActionForFirmwareUpdate()
        {
            // Also used by OnAccessLevelChanged and StartDeviceSearch when the level passes the
            // basic-user check.
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.InvalidUserActionForFirmwareUpdate;
                presenter.IsNextStageEnabled = false;
            }
        }

        void DisplayInvalidUserActionForParamSetUpdate()
        {
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.StatusText = InterfaceAdapters.Resources.ResourceStrings.InvalidUserActionForParamSetUpdate;
                presenter.IsNextStageEnabled = false;
            }
        }

        void UpdateBegin(int number, long count)
        {
            // Runs at the start of each file: number is the file index and count is its record
            // total. Back is disabled, and each progress presenter restarts at record 0 and 0
            // percent with its error text set to null. FileCount is left for UpdateProgress to
            // set.
            PreventRegressionToPreviousStage();
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.BeginUpdate();
                presenter.CurrentFileNumber = number;
                presenter.CurrentRecordNumber = 0;
                presenter.RecordCount = count;
                presenter.UpgradeProgressPercentage = 0;
                presenter.ErrorText = null;
            }
        }

        void UpdateProgress(int file, int record, int files)
        {
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.CurrentFileNumber = file;
                presenter.FileCount = files;
                presenter.CurrentRecordNumber = record;

                // Uses the record total each presenter stored in UpdateBegin. Integer division
                // truncates: record 7 of 30 gives 100*7/30 = 23, and record 30 of 30 gives 100.
                if (presenter.RecordCount > 0)
                {
                    presenter.UpgradeProgressPercentage = 100 * record / presenter.RecordCount;
                }
                // Allow the user to cancel while we wait for the pump controller to erase the flash memory
                // Note that pump seems to take between 20 and 30 seconds to erase memory
                else
                {
                    // While the total is zero, Cancel is enabled on every wizard presenter, once
                    // for each progress presenter in this loop.
                    SetCancelOptionAvailability();
                }
            }
        }

        void FirmwareUpdateComplete()
        {
            // Clears errors, marks the progress page complete, hides manually loaded items,
            // unlocks update-type selection and enables Next so the wizard can move on. Back is
            // not re-enabled here.
            ShowUpdateInProgressError(string.Empty);
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.UpdateProgressText = InterfaceAdapters.Resources.ResourceStrings.PumpFirmwareUpdatedText;
                presenter.UpdateComplete = true;
            }
            
            InhibitDisplayOfManuallyLoadedItems();
            SetUpdateTypeSelectionEnabled(true);
            
            AllowAdvancementToNextStage();
        }

        void ParamSetUpdateComplete()
        {
            // Same completion steps as FirmwareUpdateComplete, with the parameter set text.
            ShowUpdateInProgressError(string.Empty);
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.UpdateProgressText = InterfaceAdapters.Resources.ResourceStrings.ParameterSetUpdatedText;
                presenter.UpdateComplete = true;
            }

            InhibitDisplayOfManuallyLoadedItems();
            SetUpdateTypeSelectionEnabled(true);
            
            AllowAdvancementToNextStage();
        }

        void FullUpdateComplete()
        {
            // Restores the proposed-release rows, subject to the bootloader flag and update type,
            // before each wizard presenter is told the whole update is complete.
            EnableDisplayOfProposedCurrentRelease();
            foreach (IPumpUpdaterPresenter presenter in _pumpUpdaterPresenters)
            {
                presenter.UpdateComplete();
            }
        }

        void UpdateError(ErrorReason reason)
        {
            // Shows the reason's description on the progress page and enables Cancel. Next and
            // Back are left unchanged.
            ShowUpdateInProgressError(reason.Description());
            SetCancelOptionAvailability();
        }

        void ShowUpdateInProgressError(string errorDescription)
        {
            // An empty string clears the error text; UpdateBegin clears it with null instead.
            foreach (IPumpUpdateInProgressPresenter presenter in _updateInProgressPresenters)
            {
                presenter.ErrorText = errorDescription;
            }
        }

        void InhibitDisplayOfManuallyLoadedItems()
        {
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.InhibitLoadedSoftwareDisplay();
            }
        }

        void SetUpdateTypeSelectionEnabled(bool isUpdateTypeSelectionEnabled)
        {
            // Set to false by the bootloader handlers, and to true by Cancel and the two per-item
            // completion handlers.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.IsSelectUpgradeTypeEnabled = isUpdateTypeSelectionEnabled;
            }
        }

        void EnableDisplayOfProposedCurrentRelease()
        {
            // The parameter set row follows the bootloader flag in every mode. The firmware rows
            // are touched only outside parameters-only mode, so in that mode they keep whatever
            // HideDisplayOfProposedCurrentRelease set.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                presenter.HideProposedParamSet = _clientInferfaceIsRunningBootloaderSoftware;
                if (CurrentPumpUpdateType != PumpUpdateType.UpdateParametersOnly)
                {
                    presenter.HideProposedFirmware = _clientInferfaceIsRunningBootloaderSoftware;
                    presenter.HideProposedClientInterfaceFirmware = false;  // client interface software can never be in bootloader
                }
            }
        }

        void HideDisplayOfProposedCurrentRelease()
        {
            // Only ever hides rows: the firmware and client interface rows in parameters-only
            // mode, and the parameter set row while the bootloader flag is set. Its only caller
            // sets the type to UpdateParametersOnly first.
            foreach (ISelectPumpUpdateTypePresenter presenter in _pumpUpdateTypePresenters)
            {
                if (CurrentPumpUpdateType == PumpUpdateType.UpdateParametersOnly)
                {
                    presenter.HideProposedFirmware = true;
                    presenter.HideProposedClientInterfaceFirmware = true;
                }
                
                if (_clientInferfaceIsRunningBootloaderSoftware)
                    presenter.HideProposedParamSet = true;
            }
        }
    }
}
