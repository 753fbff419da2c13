/*
 * Shows a connected pump's identity and version fields next to the proposed release versions, and
 * lets a user start an update of software and parameters or of parameters only, or load a software
 * or parameter file by hand. The constructor hands this object to the update adapter as its
 * presenter and subscribes to access-level changes and active-device changes. A device change
 * either resets every field or re-checks button access. An access change decides whether the
 * update panel shows and whether the adapter starts a device search. Loading any file by hand
 * locks the update-type choice, blanks the proposed numbers of items not loaded by hand, and makes
 * every colour show the manual colour; the choice stays locked until Reset.
 */
namespace nST2.viewmodels
{
    using Access;
    using Caliburn.Micro;
    using ConfigurationSettings;
    using ConnectionManagerInterfaces;
    using DeviceDataModel;
    using InterfaceAdapters.PumpUpdate;
	using InterfaceAdapters.Presenters;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using nST2.Dialog;

    public class SelectPumpUpdateTypeViewModel : Screen, ISelectPumpUpdateTypeViewModel, ViewModelBase, InterfaceAdapters.Presenters.ISelectPumpUpdateTypePresenter
    {
        /// <summary>
        /// Backing field for UpdateTypeButtonEnable; EnableButtonsForUpdateType is the only method
        /// here that writes it.
        /// </summary>
        private bool _updateTypeButtonEnable;
        /// <summary>
        /// Written by the CurrentReleaseCiSoftwareColour getter on every read, so it holds the last
        /// computed colour rather than an independent setting.
        /// </summary>
        private string _currentReleaseCiSoftwareColour;
        private bool _softwareUpdatePanel;
        private bool _hideProposedClientInterfaceFirmware;
        private bool _hideProposedFirmware;
        private bool _hideProposedParamSet;
        private DeviceData _activeDevice;
        private IDeviceConnectionBroker _connectionBroker;
        /// <summary>
        /// Replaced, not appended to, on each access-level change by the list read for the
        /// flash-upgrade feature; it is empty until the first change.
        /// </summary>
        private List<Operations> _enableOperationControls;
        private IFeatureAccessLevelReader _featureAccess;
        private IAccessControl _accessControl;
        private IPumpUpdaterAdapter _adapter;
        /// <summary>
        /// Each manual-load flag is set by its matching Selected...Loaded method. While any of the
        /// three is true, all three colour getters return the manual colour. Only
        /// InhibitLoadedSoftwareDisplay clears them, and it raises no change notice.
        /// </summary>
        private bool _manuallyLoadedSoftware;
        private bool _manuallyLoadedClientInterfaceSoftware;
        private bool _manuallyLoadedParamSet;
        /// <summary>
        /// Starts true so the update-type choice is available before any file has been loaded by
        /// hand.
        /// </summary>
        private bool _isSelectUpgradeTypeEnabled = true;

        public SelectPumpUpdateTypeViewModel(
            IPumpUpdaterAdapter adapter,
            IAccessControl accessControl,
            IDeviceConnectionBroker connection,
            IFeatureAccessLevelReader featureAccess)
        {
            // A null adapter throws here, before any subscription is made. accessControl and
            // connection are dereferenced at once below, so they must also be non-null.
            this._adapter = adapter ?? throw new NullReferenceException("Pump adapter parameter is null in view model constructor");
            // Passes this instance to the adapter as its pump-update-type presenter.
            this._adapter.AddPumpUpdateTypePresenter(this);

            this._accessControl = accessControl;
            // Until the first access-level change arrives, the update panel stays hidden and no
            // device search is started from this class.
            accessControl.AccessLevelChanged += new EventHandler<AccessLevelChangedEventArgs>(this.OnAccessLevelChanged);

            this._connectionBroker = connection;
            this._connectionBroker.RegisterForActiveDeviceNotification(new Action<DeviceData>(this.DeviceChangedHandler));

            this._enableOperationControls = new List<Operations>();
            this._featureAccess = featureAccess;
        }

        /// <summary>
        /// Handles the broker's active-device notice. A null device means there is no pump: every
        /// field is reset, and the buttons are not re-checked, so UpdateTypeButtonEnable keeps its
        /// previous value.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            this._activeDevice = deviceData;

            if (this._activeDevice is null)
            {
                this.Reset();
                return;
            }

            this.EnableButtonsForUpdateType();
        }

        public bool UpdateTypeButtonEnable
        {
            get => this._updateTypeButtonEnable;

            set
            {
                this._updateTypeButtonEnable = value;
                this.NotifyOfPropertyChange(() => this.UpdateTypeButtonEnable);
            }
        }

        private bool _isClientInterfaceModuleSupported;
        /// <summary>
        /// Raises notices only on an actual change. It also refreshes
        /// ClientInterfaceModuleVisibility, because that string is derived from this flag.
        /// </summary>
        public bool IsClientInterfaceModuleSupported
        {
            get => this._isClientInterfaceModuleSupported;
            set
            {
                if (value != this._isClientInterfaceModuleSupported)
                {
                    this._isClientInterfaceModuleSupported = value;
                    this.NotifyOfPropertyChange(() => this.IsClientInterfaceModuleSupported);
                    this.NotifyOfPropertyChange(() => this.ClientInterfaceModuleVisibility);
                }
            }
        }

        /// <summary>
        /// Maps the support flag to one of two resource strings for binding: visible when
        /// supported, not visible otherwise.
        /// </summary>
        public string ClientInterfaceModuleVisibility
        {
            get
            {
                var returnValue = Resources.ResourceStrings.GuiElementNotVisible;
                if (this.IsClientInterfaceModuleSupported)
                {
                    returnValue = Resources.ResourceStrings.GuiElementVisible;
                }

                return returnValue;
            }
        }

        public string CurrentReleaseText => Resources.ResourceStrings.CurrentReleaseText;

        private string _pumpModel;
        /// <summary>
        /// Each identity setter from here on passes its value through
        /// SubstituteDefaultIfAppropriate, so null or empty input is stored as the unknown-data
        /// text. For example, setting PumpModel to "" reads back as that resource string, never as
        /// an empty string.
        /// </summary>
        public string PumpModel
        {
            get => this._pumpModel;
            set
            {
                this._pumpModel = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.PumpModel);
            }
        }

        private string _parameterSetNumber;
        public string ParameterSetNumber
        {
            get => this._parameterSetNumber;
            set
            {
                this._parameterSetNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.ParameterSetNumber);
            }
        }

        private string _softwareNumber;
        public string SoftwareNumber
        {
            get => this._softwareNumber;
            set
            {
                this._softwareNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.SoftwareNumber);
            }
        }

        private string _bootLoaderNumber;
        public string BootLoaderNumber
        {
            get => this._bootLoaderNumber;
            set
            {
                this._bootLoaderNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.BootLoaderNumber);
            }
        }

        private string _moduleNumber;
        public string ModuleNumber
        {
            get => this._moduleNumber;
            set
            {
                this._moduleNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.ModuleNumber);
            }
        }

        private string _pcaNumber;
        public string PcaNumber
        {
            get => this._pcaNumber;
            set
            {
                this._pcaNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.PcaNumber);
            }
        }

        private string _modbusAddress;
        public string ModbusAddress
        {
            get => this._modbusAddress;
            set
            {
                this._modbusAddress = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.ModbusAddress);
            }
        }

        private string _clientInterfaceSoftwareNumber;
        public string ClientInterfaceSoftwareNumber
        {
            get => this._clientInterfaceSoftwareNumber;
            set
            {
                this._clientInterfaceSoftwareNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.ClientInterfaceSoftwareNumber);
            }
        }

        private string _clientInterfaceBootloaderNumber;
        public string ClientInterfaceBootloaderNumber
        {
            get => this._clientInterfaceBootloaderNumber;
            set
            {
                this._clientInterfaceBootloaderNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.ClientInterfaceBootloaderNumber);
            }
        }

        private string _currentReleaseParamSetNumber;
        private string _currentReleaseClientInterfaceSoftwareNumber;
        public string CurrentReleaseClientInterfaceSoftwareNumber
        {
            // Returns string.Empty while HideProposedClientInterfaceFirmware is set. The stored
            // value is kept and shows again once the flag is cleared.
            get
            {
                var returnValue = this._currentReleaseClientInterfaceSoftwareNumber;
                if (this.HideProposedClientInterfaceFirmware)
                {
                    returnValue = string.Empty;
                }

                return returnValue;
            }

            set
            {
                this._currentReleaseClientInterfaceSoftwareNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseClientInterfaceSoftwareNumber);
            }
        }

        /// <summary>
        /// Follows the same hiding rule as the client-interface number, keyed to
        /// HideProposedParamSet.
        /// </summary>
        public string CurrentReleaseParamSetNumber
        {
            get
            {
                var returnValue = this._currentReleaseParamSetNumber;
                if (this.HideProposedParamSet)
                {
                    returnValue = string.Empty;
                }

                return returnValue;
            }

            set
            {
                this._currentReleaseParamSetNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetNumber);
            }
        }

        private string _currentReleaseSoftwareNumber;
        /// <summary>
        /// Follows the same hiding rule, keyed to HideProposedFirmware.
        /// </summary>
        public string CurrentReleaseSoftwareNumber
        {
            get
            {
                var returnValue = this._currentReleaseSoftwareNumber;
                if (this.HideProposedFirmware)
                {
                    returnValue = string.Empty;
                }

                return returnValue;
            }

            set
            {
                this._currentReleaseSoftwareNumber = this.SubstituteDefaultIfAppropriate(value);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseSoftwareNumber);
            }
        }

        public string CurrentReleaseCiSoftwareColour
        {
            // Manual loads and hiding are checked before the up-to-date flag. If any of the three
            // items was loaded by hand, or CI firmware is hidden, the manual colour wins even when
            // IsClientInterfaceSoftwareUpToDate is true. Otherwise an up-to-date item gets the
            // up-to-date colour and anything else gets the not-up-to-date colour.
            get
            {
                var color = Resources.ResourceStrings.ColourForUpdateItemIsNotUpToDate;
                if (this._manuallyLoadedSoftware ||
                    this._manuallyLoadedClientInterfaceSoftware ||
                    this._manuallyLoadedParamSet ||
                    this.HideProposedClientInterfaceFirmware)
                {
                    color = Resources.ResourceStrings.ColourForManuallyLoadedUpdateItem;
                }
                else if (this.IsClientInterfaceSoftwareUpToDate)
                {
                    color = Resources.ResourceStrings.ColourForUpdateItemIsUpToDate;
                }

                // The getter recomputes on every read and overwrites the backing field. A value
                // given through the setter therefore only serves to raise the change notice.
                this._currentReleaseCiSoftwareColour = color;
                return this._currentReleaseCiSoftwareColour;
            }
            set
            {
                this._currentReleaseCiSoftwareColour = value;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
            }
        }

        public string CurrentReleaseFirmwareColour
        {
            get
            {
                // Uses the same precedence as the client-interface colour, with
                // HideProposedFirmware and IsFirmwareUpToDate in place of the CI checks.
                var color = Resources.ResourceStrings.ColourForUpdateItemIsNotUpToDate;
                if (this._manuallyLoadedSoftware ||
                    this._manuallyLoadedParamSet ||
                    this._manuallyLoadedClientInterfaceSoftware ||
                    this.HideProposedFirmware)
                {
                    color = Resources.ResourceStrings.ColourForManuallyLoadedUpdateItem;
                }
                else if (this.IsFirmwareUpToDate)
                {
                    color = Resources.ResourceStrings.ColourForUpdateItemIsUpToDate;
                }

                return color;
            }
        }

        public string CurrentReleaseParamSetColour
        {
            get
            {
                // Uses the same precedence, with HideProposedParamSet and IsParamSetUpToDate.
                var color = Resources.ResourceStrings.ColourForUpdateItemIsNotUpToDate;
                if (this._manuallyLoadedParamSet ||
                    this._manuallyLoadedSoftware ||
                    this._manuallyLoadedClientInterfaceSoftware ||
                    this.HideProposedParamSet)
                {
                    color = Resources.ResourceStrings.ColourForManuallyLoadedUpdateItem;
                }
                else if (this.IsParamSetUpToDate)
                {
                    color = Resources.ResourceStrings.ColourForUpdateItemIsUpToDate;
                }

                return color;
            }
        }

        bool _isClientInterfaceSoftwareUpToDate;
        public bool IsClientInterfaceSoftwareUpToDate
        {
            get => this._isClientInterfaceSoftwareUpToDate;
            // Each up-to-date setter also notifies its dependent colour property so the binding
            // re-reads it. There is no equality check, so every assignment raises both notices.
            set
            {
                this._isClientInterfaceSoftwareUpToDate = value;
                this.NotifyOfPropertyChange(() => this.IsClientInterfaceSoftwareUpToDate);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
            }
        }

        bool _isParamSetUpToDate;
        public bool IsParamSetUpToDate
        {
            get => this._isParamSetUpToDate;
            set
            {
                this._isParamSetUpToDate = value;
                this.NotifyOfPropertyChange(() => this.IsParamSetUpToDate);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetColour);
            }
        }

        bool _isFirmwareUpToDate;
        public bool IsFirmwareUpToDate 
        {
            get => this._isFirmwareUpToDate;
            set
            {
                this._isFirmwareUpToDate = value;
                this.NotifyOfPropertyChange(() => this.IsFirmwareUpToDate);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);
            }
        }

        public bool SoftwareUpdatePanel
        {
            get => this._softwareUpdatePanel;

            set
            {
                this._softwareUpdatePanel = value;
                this.NotifyOfPropertyChange(() => this.SoftwareUpdatePanel);
            }
        }

        public bool IsSelectUpgradeTypeEnabled
        {
            get => this._isSelectUpgradeTypeEnabled;

            set
            {
                // Raises a notice only when the value actually changes.
                if (this._isSelectUpgradeTypeEnabled != value)
                {
                    this._isSelectUpgradeTypeEnabled = value;
                    this.NotifyOfPropertyChange(() => this.IsSelectUpgradeTypeEnabled);
                }
            }
        }

        /// <summary>
        /// RefreshSearchResults runs first, so StartDeviceSearch(false) is issued before the
        /// adapter is asked to select the combined software-and-parameters update.
        /// </summary>
        public void UpdateSoftwareAndParameters()
        {
            this.RefreshSearchResults();
            this._adapter.SelectUpdateSoftwareAndParameters();
        }

        /// <summary>
        /// Uses the same order as the combined update, but selects the parameters-only update.
        /// </summary>
        public void UpdateParameters()
        {
            this.RefreshSearchResults();
            this._adapter.SelectUpdateParametersOnly();
        }

        public void SelectSoftware()
        {
            var dialog = new PumpUpgradeSelectFileDialog();
            // The dialog gets the software file formats and an empty second argument. A null or
            // empty result leaves the adapter untouched.
            string filePath = dialog.SelectFile(Resources.ResourceStrings.LoadSoftwareDialogFileFormats, "");

            if (!string.IsNullOrEmpty(filePath))
            {
                this._adapter.SelectSoftwareFile(filePath);
            }
        }

        /// <summary>
        /// Clears the flag first, then sets it only if the current access level's name passes the
        /// service-or-developer check. On success, two notices are raised: first false, then true.
        /// </summary>
        public void EnableButtonsForUpdateType()
        {
            this.UpdateTypeButtonEnable = false;
            if (InterfaceAdapters.UserAccess.AccessLevels.CheckServiceOrDeveloperUserLevelAccess(this._accessControl.Current.Name))
            {
                this.UpdateTypeButtonEnable = true;
            }
        }

        public void SelectParameterSet()
        {
            var pumpUpgradeSelectFileDialog = new PumpUpgradeSelectFileDialog();
            // Works like SelectSoftware but with the parameter-set file formats; a null or empty
            // path is ignored.
            var filePath = pumpUpgradeSelectFileDialog.SelectFile(Resources.ResourceStrings.LoadParamSetDialogFileFormats, "");

            if (!string.IsNullOrEmpty(filePath))
            {
                this._adapter.SelectParameterFile(filePath);
            }
        }

        /// <summary>
        /// Marks the parameter set as loaded by hand and locks the update-type choice. The proposed
        /// software and CI numbers are blanked unless those items were also loaded by hand.
        /// </summary>
        public void SelectedParameterSetLoaded()
        {
            this.IsSelectUpgradeTypeEnabled = false;
            this._manuallyLoadedParamSet = true;
            this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetColour);

            if (!this._manuallyLoadedSoftware)
            {
                // The backing field is written directly, skipping SubstituteDefaultIfAppropriate,
                // so the number reads as empty rather than as the unknown-data text.
                this._currentReleaseSoftwareNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseSoftwareNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);
            }

            if (!this._manuallyLoadedClientInterfaceSoftware)
            {
                this._currentReleaseClientInterfaceSoftwareNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseClientInterfaceSoftwareNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
            }
        }

        /// <summary>
        /// Mirrors SelectedParameterSetLoaded for a software file: the proposed parameter-set and
        /// CI numbers are blanked unless those were loaded by hand.
        /// </summary>
        public void SelectedSoftwareLoaded()
        {
            this.IsSelectUpgradeTypeEnabled = false;
            this._manuallyLoadedSoftware = true;
            this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);

            if (!this._manuallyLoadedParamSet)
            {
                this._currentReleaseParamSetNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetColour);
            }

            if (!this._manuallyLoadedClientInterfaceSoftware)
            {
                this._currentReleaseClientInterfaceSoftwareNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseClientInterfaceSoftwareNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
            }
        }

        /// <summary>
        /// Clears all three manual flags without raising notices. Colours and numbers already on
        /// screen are not refreshed until some other property change makes the binding re-read
        /// them.
        /// </summary>
        public void InhibitLoadedSoftwareDisplay()
        {
            this._manuallyLoadedParamSet = false;
            this._manuallyLoadedSoftware = false;
            this._manuallyLoadedClientInterfaceSoftware = false;
        }

        /// <summary>
        /// Mirrors the other loaded handlers for CI software: the proposed parameter-set and
        /// firmware numbers are blanked unless those were loaded by hand.
        /// </summary>
        public void SelectedClientInterfaceSoftwareLoaded()
        {
            this.IsSelectUpgradeTypeEnabled = false;
            this._manuallyLoadedClientInterfaceSoftware = true;
            this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);

            if (!this._manuallyLoadedParamSet)
            {
                this._currentReleaseParamSetNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetColour);
            }

            if (!this._manuallyLoadedSoftware)
            {
                this._currentReleaseSoftwareNumber = string.Empty;
                this.NotifyOfPropertyChange(() => this.CurrentReleaseSoftwareNumber);
                this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);
            }
        }

        /// <summary>
        /// Changing this flag refreshes both software numbers and both software colours, the
        /// firmware ones as well as the client-interface ones.
        /// </summary>
        public bool HideProposedClientInterfaceFirmware
        {
            get => this._hideProposedClientInterfaceFirmware;
            set
            {
                if (this._hideProposedClientInterfaceFirmware != value)
                {
                    this._hideProposedClientInterfaceFirmware = value;
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseSoftwareNumber);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseClientInterfaceSoftwareNumber);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
                }
            }
        }

        /// <summary>
        /// Raises the same four notices as HideProposedClientInterfaceFirmware.
        /// </summary>
        public bool HideProposedFirmware
        {
            get => this._hideProposedFirmware;
            set
            {
                if (this._hideProposedFirmware != value)
                {
                    this._hideProposedFirmware = value;
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseSoftwareNumber);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseClientInterfaceSoftwareNumber);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseFirmwareColour);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseCiSoftwareColour);
                }
            }
        }

        /// <summary>
        /// Affects only the parameter-set number and colour.
        /// </summary>
        public bool HideProposedParamSet
        {
            get => this._hideProposedParamSet;
            set
            {
                if (this._hideProposedParamSet != value)
                {
                    this._hideProposedParamSet = value;
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetNumber);
                    this.NotifyOfPropertyChange(() => this.CurrentReleaseParamSetColour);
                }
            }
        }

        /// <summary>
        /// Clears the device fields and proposed numbers. Because each assignment goes through
        /// SubstituteDefaultIfAppropriate, the fields end up holding the unknown-data text, not
        /// empty strings.
        /// </summary>
        public void Reset()
        {
            this.PumpModel = string.Empty;
            this.PcaNumber = string.Empty;
            this.BootLoaderNumber = string.Empty;
            this.SoftwareNumber = string.Empty;
            this.ParameterSetNumber = string.Empty;
            this.ModuleNumber = string.Empty;
            this.ModbusAddress = string.Empty;
            this.CurrentReleaseParamSetNumber = string.Empty;
            this.CurrentReleaseSoftwareNumber = string.Empty;
            this.ClientInterfaceSoftwareNumber = string.Empty;
            this.ClientInterfaceBootloaderNumber = string.Empty;
            this.CurrentReleaseClientInterfaceSoftwareNumber = string.Empty;
            // The CI colour getter recomputes from the flags, so this assignment mainly raises a
            // change notice.
            this.CurrentReleaseCiSoftwareColour = Resources.ResourceStrings.ColourForUpdateItemIsNotUpToDate;
            // HideProposedFirmware is the only one of the three hide flags cleared here. The
            // manual-load flags are left as they are, so the colours can still show the manual
            // colour after a reset.
            this.HideProposedFirmware = false;
            // Unlocks the update-type choice that the Selected...Loaded methods lock.
            this.IsSelectUpgradeTypeEnabled = true;
        }

        /// <summary>
        /// Re-evaluates button access first, then reads the flash-upgrade feature's operation list
        /// for the new access level's name.
        /// </summary>
        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            this.EnableButtonsForUpdateType();
            this._enableOperationControls = this._featureAccess.
              GetFeatureAccessLevel(Resources.ResourceStrings.FlashUpgradeFeature, this._accessControl.Current.Name);
            // If no entry has this title, the feature stays disabled.
            var featureEnabled = this._enableOperationControls.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.UpdateFirmwareEnable))?.Value ?? false;
            // When enabled, the panel is shown and a device search is started with true, whereas
            // RefreshSearchResults passes false. When disabled, the panel is hidden and no search
            // call is made.
            if (featureEnabled)
            {
                this.SoftwareUpdatePanel = true;
                this._adapter.StartDeviceSearch(true);
            }
            else
            {
                this.SoftwareUpdatePanel = false;
            }
        }

        /// <summary>
        /// Returns the unknown-data resource string for null or empty input and the text unchanged
        /// otherwise. Whitespace-only text passes through as is.
        /// </summary>
        private string SubstituteDefaultIfAppropriate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = Resources.ResourceStrings.PumpUpdaterUnknownData;
            }

            return text;
        }

        /// <summary>
        /// Both update commands call this before telling the adapter which update type was chosen.
        /// </summary>
        private void RefreshSearchResults()
        {
            this._adapter.StartDeviceSearch(false);
        }
    }
}
