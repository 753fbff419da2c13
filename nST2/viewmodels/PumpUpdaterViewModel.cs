using InterfaceAdapters.PumpUpdate;
using Caliburn.Micro;
using System;
using System.Configuration;
using System.Linq;
using nST2.Resources;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using ConfigurationSettingsInterfaces;
using Access;
using Operations = ConfigurationSettings.Operations;
using IricFeatureAccessLevelReader = ConfigurationSettings.IFeatureAccessLevelReader;
using System.Collections.Generic;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.UserAccess;

namespace nST2.viewmodels
{
    /// <summary>
    /// Implements a view model for the pump upgrade
    /// </summary>
    public class PumpUpdaterViewModel : Screen, IPumpUpdaterViewModel, IPumpUpdaterPresenter
    {
        private ViewModelBase _currentViewModel;
        private string _statusText;
        private bool _isPreviousStageEnabled;
        private bool _isNextStageEnabled;
        private bool _isCancelEnabled;
        private PumpUpdateStage _currentPumpUpdateStage;
        private bool _pumpUpdatePanel;
        private IPumpUpdaterAdapter _adapter;
        /// <summary>
        /// False while the constructor enters the first stage, so the very first page load neither
        /// cancels the adapter nor starts a device search.
        /// </summary>
        private bool _init;
        IAccessControl _accessControl;
        IricFeatureAccessLevelReader _featureAccess;
        private List<Operations> _enableOperationControls;
        IDeviceConnectionBroker _connectionBroker;
        DeviceData _activeDevice;

        /// <summary>
        /// The different stages of the pump update activity
        /// </summary>
        private enum PumpUpdateStage
        {
            SelectUpdateType,          // pump device and software update type
            SelectUpdateConfigurationOption, // selection of updates (eg groups of settings or firmware containers)
            UpdateInProgress,          // currently writing data to pump
            UpdateComplete,            // update complete
        }

        /// <summary>
        /// The visibility of the controls on the SelectUpdateTypeItem
        /// </summary>
        public string SelectUpgradeTypeItemVisibility
        {
            get
            {
                var visibility = ResourceStrings.GuiElementNotVisible;
                if (CurrentPumpUpdateStage == PumpUpdateStage.SelectUpdateType)
                    visibility = ResourceStrings.GuiElementVisible;

                return visibility;
            }
        }

        /// <summary>
        /// The visibility of the controls on the PumpUpdateInProgressItem
        /// </summary>
        public string UpdateInProgressItemVisibility
        {
            get
            {
                var visibility = ResourceStrings.GuiElementNotVisible;
                if (CurrentPumpUpdateStage == PumpUpdateStage.UpdateInProgress)
                    visibility = ResourceStrings.GuiElementVisible;

                return visibility;
            }
        }

        /// <summary>
        /// The text that appears next to the stage choice button, based on the current pump update stage
        /// </summary>
        public string NextStageText
        {
            get
            {
                var nextStageText = ResourceStrings.NextStageText;
                if (CurrentPumpUpdateStage == PumpUpdateStage.UpdateComplete)
                    nextStageText = ResourceStrings.FinishUpdateText;

                return nextStageText;
            }
        }

        /// <summary>
        /// The current screen displayed to the user
        /// </summary>
        public ViewModelBase CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                _currentViewModel = value;
                NotifyOfPropertyChange(() => CurrentViewModel);
            }
        }

        /// <summary>
        /// Triggers the popup screen to select the pump update type.
        /// </summary>
        private void LoadPageForSelectPumpUpdateType()
        {
            CurrentViewModel = DependencyInjector.Instance.Resolve<ISelectPumpUpdateTypeViewModel>();

            IsUpdateComplete = false;

            // After construction, each return to the first page cancels any adapter activity and
            // restarts the device search.
            if (_init)
            {
                _adapter.Cancel();
                _adapter.StartDeviceSearch(true);
            }

            // re-trigger the communications search process
        }

        /// <summary>
        /// Triggers the loading of the UC to select different containers during an update
        /// </summary>
        private void LoadPageForSelectCandidateUpdateOptions(bool requestOptions)
        {
            CurrentViewModel = DependencyInjector.Instance.Resolve<ISelectPumpUpdateConfigViewModel>();
            IsUpdateComplete = false;

            if (requestOptions)
                _adapter.RequestCandidateUpdateOptions();
        }

        /// <summary>
        /// Makes the loading of the progress screen viewable
        /// </summary>
        public void LoadPageForUpdateInProgress()
        {
            CurrentViewModel = DependencyInjector.Instance.Resolve<IPumpUpdateInProgressViewModel>();
            // Entering the stage also calls _adapter.StartUpdate, so this method starts the write
            // as well as showing the progress screen.
            EnterUpdateInProgressStage();
        }

        /// <summary>
        /// The text that describes the current state of the upgrade
        /// </summary>
        public string StatusText
        {
            get => _statusText;
            set
            {
                if (_statusText != value)
                {
                    _statusText = value;
                    NotifyOfPropertyChange(() => StatusText);
                }
            }
        }

        /// <summary>
        /// Determines whether the previous button is to be enabled or disabled
        /// </summary>
        public bool IsPreviousStageEnabled
        {
            get => _isPreviousStageEnabled;
            set
            {
                if (_isPreviousStageEnabled != value)
                {
                    _isPreviousStageEnabled = value;
                    NotifyOfPropertyChange(() => IsPreviousStageEnabled);
                }
            }
        }

        /// <summary>
        /// Determines whether the next stage button is to be enabled or disabled
        /// </summary>
        public bool IsNextStageEnabled
        {
            get => _isNextStageEnabled;
            set
            {
                if (_isNextStageEnabled != value)
                {
                    _isNextStageEnabled = value;
                    NotifyOfPropertyChange(() => IsNextStageEnabled);
                }
            }
        }

        /// <summary>
        /// Determines whether the cancel button is to be enabled or disabled
        /// </summary>
        public bool IsCancelEnabled
        {
            get => _isCancelEnabled;
            set
            {
                if (_isCancelEnabled != value)
                {
                    _isCancelEnabled = value;
                    NotifyOfPropertyChange(() => IsCancelEnabled);
                }
            }
        }

        /// <summary>
        /// Moves to the previous stage if possible
        /// </summary>
        public void PreviousStage()
        {
            PreviousPumpUpdateStage();
        }

        /// <summary>
        /// Moves to the next stage if one exists, this is a wizard type screen so moves forward in sequence
        /// </summary>
        public void NextStage()
        {
            NextPumpUpdateStage();
        }

        /// <summary>
        /// Cancels the update process and closes the view
        /// </summary>
        public void Cancel()
        {
            // call adapter cancel operation
            _adapter.Cancel();

            // move to first window on wizard
            EnterSelectUpdateTypeStage();
        }

        /// <summary>
        /// Progresses to the stage where candidate updates are selected for update
        /// </summary>
        public void EnterSelectUpdateConfigurationOptionStage(bool requestOptions = false)
        {
            CurrentPumpUpdateStage = PumpUpdateStage.SelectUpdateConfigurationOption;
            StatusText = ResourceStrings.UpdaterStageSelectUpdateConfigStatus;
            IsPreviousStageEnabled = true;
            // Next starts disabled here. Within this class, only a non-null device notification
            // sets it back to true.
            IsNextStageEnabled = false;
            IsCancelEnabled = true;

            LoadPageForSelectCandidateUpdateOptions(requestOptions);
        }

        /// <summary>
        /// Called by the update manager when the pump or client interface update has completed successfully
        /// </summary>
        public void UpdateComplete()
        {
            IsUpdateComplete = true;
            EnterUpdateCompleteStage();
        }

        /// <summary>
        /// Constructor for the view model for update UC, initiates the update finding process
        /// </summary>
        /// <param name="adapter">The adapter for controlling candidate update load/save and client interface software update</param>
        /// <param name="accessControl">Parameter with access control settings</param>
        /// <param name="connection">Reference to the connection broker for controlling connection state</param>
        public PumpUpdaterViewModel(IPumpUpdaterAdapter adapter, IAccessControl accessControl, IDeviceConnectionBroker connection, IricFeatureAccessLevelReader featureAccess)
        {
            _accessControl = accessControl;
            _adapter = adapter ?? throw new ArgumentNullException("Pump adapter parameter is null in view model constructor");
            _adapter.AddPumpUpdaterPresenter(this);

            // get started
            EnterSelectUpdateTypeStage();
            // Set only after the first stage has been entered. See
            // LoadPageForSelectPumpUpdateType.
            _init = true;

            _accessControl.AccessLevelChanged += OnAccessLevelChanged;

            _connectionBroker = connection;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

            // These override the Cancel button enabled by EnterSelectUpdateTypeStage. Next and
            // Cancel stay off until a device or access level notification arrives.
            IsCancelEnabled = false;
            IsNextStageEnabled = false;

            // Replaces the detecting-device status set by the first stage whenever the check in
            // ShowAccessDeniedMessage passes.
            ShowAccessDeniedMessage();

            // Stays empty until the first access level change fills it.
            _enableOperationControls = new List<Operations>();
            _featureAccess = featureAccess;
        }

        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            _enableOperationControls = _featureAccess.GetFeatureAccessLevel(ResourceStrings.FlashUpgradeFeature, _accessControl.Current.Name);

            // Only the UpdateFirmwareEnable entry decides here. Other operations returned for the
            // feature are not consulted.
            if (!(_enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.UpdateFirmwareEnable))?.Value ?? false))
            {
                PumpUpdatePanel = false;
                IsCancelEnabled = false;
                IsNextStageEnabled = false;
                ShowAccessDeniedMessage();
            }
            else
            {
                PumpUpdatePanel = true;
                IsCancelEnabled = true;
                // Cancel returns the wizard to the first stage and restarts the device search.
                // Next stays disabled until a device is reported.
                Cancel();
            }
        }

        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;

            if (_activeDevice == null)
            {
                ResetControls();
            }
            else
            {
                IsNextStageEnabled = true;
                IsCancelEnabled = true;
            }
        }

        private void ResetControls()
        {
            // Cancel must come first. Entering the first stage enables the Cancel button, and the
            // assignments below switch it off again.
            Cancel();

            IsPreviousStageEnabled = false;
            IsNextStageEnabled = false;
            IsCancelEnabled = false;
        }

        private void ShowAccessDeniedMessage()
        {
            // The status is replaced only when AccessLevels.CheckBasicUserLevelAccess accepts the
            // current level name. Otherwise the stage's own status text stays.
            if (_accessControl != null && AccessLevels.CheckBasicUserLevelAccess(_accessControl.Current.Name))
                StatusText = ResourceStrings.AccessDeniedMessage;
        }

        /// <summary>
        /// Determines whether the process is complete or not
        /// </summary>
        private bool IsUpdateComplete { get; set; }

        /// <summary>
        /// Determines the type of pump update, based on user selection from different options. Flash memory upgrade or parameter set.
        /// </summary>
        private PumpUpdateType CurrentPumpUpdateType => _adapter.CurrentPumpUpdateType;

        /// <summary>
        /// Determines the current stage of the update process, selecting update, selecting candidates, writing candidates, complete
        /// </summary>
        private PumpUpdateStage CurrentPumpUpdateStage
        {
            get => _currentPumpUpdateStage;
            set
            {
                _currentPumpUpdateStage = value;
                // NextStageText is not raised here. The stage entry methods that can change it
                // notify it themselves.
                NotifyOfPropertyChange(() => SelectUpgradeTypeItemVisibility);
                NotifyOfPropertyChange(() => UpdateInProgressItemVisibility);
            }
        }

        public bool PumpUpdatePanel
        {
            get
            {
                return _pumpUpdatePanel;
            }
            set
            {
                _pumpUpdatePanel = value;
                NotifyOfPropertyChange(() => PumpUpdatePanel);
            }
        }

        private void NextPumpUpdateStage()
        {
            switch (CurrentPumpUpdateStage)
            {
                case PumpUpdateStage.SelectUpdateType:
                    EnterSelectUpdateConfigurationOptionStage(true);
                    break;

                case PumpUpdateStage.SelectUpdateConfigurationOption:
                    EnterUpdateInProgressStage();
                    break;

                case PumpUpdateStage.UpdateInProgress:
                    HandlePumpUpdateInProgressNextStep();
                    break;

                // From the complete stage, Next (shown with the finish text) restarts the wizard
                // at the first stage.
                case PumpUpdateStage.UpdateComplete:
                    StatusText = ResourceStrings.UpdaterDetectingDeviceInfo;
                    EnterSelectUpdateTypeStage();
                    break;
            }
        }

        /// <summary>
        /// Updates the state machine for the in-progress upgrade based on user interaction (eg pause, resume, retry)
        /// </summary>
        private void HandlePumpUpdateInProgressNextStep()
        {
            // get the update manager to select a new state based on current state, this assumes state machine in Update Manager
            _adapter.SelectNextUpdateInProgressStep();
        }

        /// <summary>
        /// Goes to the previous procedure stage when the previous stage button is clicked
        /// </summary>
        private void PreviousPumpUpdateStage()
        {
            switch (CurrentPumpUpdateStage)
            {
                case PumpUpdateStage.SelectUpdateType:
                    // Previous on the first stage re-enters it, which reloads the page and, after
                    // construction, restarts the device search.
                    EnterSelectUpdateTypeStage();
                    break;

                case PumpUpdateStage.SelectUpdateConfigurationOption:
                    EnterSelectUpdateTypeStage();
                    break;

                case PumpUpdateStage.UpdateInProgress:
                    // Returns without requesting options again, so the candidates already listed
                    // are kept. No case handles UpdateComplete, so Previous does nothing there.
                    EnterSelectUpdateConfigurationOptionStage();
                    break;
            }
        }

        /// <summary>
        /// Configures the wizard to display the select update type screen
        /// </summary>
        private void EnterSelectUpdateTypeStage()
        {
            CurrentPumpUpdateStage = PumpUpdateStage.SelectUpdateType;
            IsPreviousStageEnabled = false;
            IsNextStageEnabled = false;
            IsCancelEnabled = true;
            StatusText = ResourceStrings.UpdaterDetectingDeviceInfo;
            LoadPageForSelectPumpUpdateType();
            NotifyOfPropertyChange(() => NextStageText);
        }

        /// <summary>
        /// Configures the wizard to enter the update in progress stage.
        /// </summary>
        private void EnterUpdateInProgressStage()
        {
            CurrentPumpUpdateStage = PumpUpdateStage.UpdateInProgress;
            StatusText = ResourceStrings.UpdaterStageUpdateInProgressStatus;
            IsPreviousStageEnabled = false;
            IsNextStageEnabled = false;
            // With Previous, Next and Cancel all off, the wizard's buttons cannot move it on while
            // the adapter writes. The stage and status are set before StartUpdate is called.
            IsCancelEnabled = false;
            _adapter.StartUpdate();
        }

        private void EnterUpdateCompleteStage()
        {
            CurrentPumpUpdateStage = PumpUpdateStage.UpdateComplete;
            StatusText = ResourceStrings.UpdaterStageUpdateComplete;
            IsPreviousStageEnabled = false;
            // Next keeps whatever state it already had. NextStageText now returns the finish text
            // for it.
            IsCancelEnabled = false;
            NotifyOfPropertyChange(() => NextStageText);
        }
    }
}
