/*
 * Runs a four-page server data sync wizard. Next and Back move _processStage between the initial,
 * running, completed and results pages. Each page method rewrites the status, progress, label and
 * button state as one set. The sync itself runs in the adapter, which the constructor registers
 * this view model with; the adapter reports back through StartedSyncUpdateStage,
 * CompletedSyncUpdateStage, ErrorOccurred and Cancelled. Each reported completion advances
 * CurrentSyncUpdateStage, whose setter re-raises the four indicator properties, and their getters
 * derive visibility from that stage alone. Access level changes decide whether the sync panel is
 * shown, using the data sync feature's operations list.
 */
using Access;
using Caliburn.Micro;
using ConfigurationSettings;
using DeviceDataModel;
using InterfaceAdapters;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.DataSync;
using InterfaceAdapters.UserAccess;
using nST2.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace nST2.viewmodels
{
    /// <summary>
    /// Step-by-step wizard for syncing with the server. _processStage tracks the wizard page
    /// (initial, running, completed, results). CurrentSyncUpdateStage tracks the sync step the
    /// adapter has reached and drives the four stage indicators. The adapter reports progress back
    /// through the IEvvaNorPresenter methods.
    /// </summary>
    public class FeuuDataSyncViewModel : Screen, IFeuuDataSyncViewModel, IEvvaNorPresenter
    {
        /// <summary>
        /// Wizard pages in the order Next walks them; INITIAL is zero, so an unassigned field
        /// already reads as the first page, and Next wraps from SHOW_RESULTS back to INITIAL.
        /// </summary>
        private enum ProcessStage
        {
            INITIAL = 0,
            STARTED_UPDATE,
            COMPLETED_UPDATE,
            SHOW_RESULTS
        }

        private string _softwareIndicatorVisibility;
        private string _paramSetsIndicatorVisibility;
        private string _fileTypesIndicatorVisibility;
        private string _fileDataIndicatorVisibility;
        /// <summary>
        /// Starts false, so the sync panel stays hidden until an access level change finds the data
        /// sync enable entry set.
        /// </summary>
        private bool _syncPanel = false;
        private IDataSyncSettings _dataSyncSettings;
        /// <summary>
        /// Replaced on every access level change with the data sync feature's operations for the
        /// current level, then searched by title for the enable entry.
        /// </summary>
        private List<Operations> _enableOperationControls;
        private IAccessControl _accessControl;

        private bool _isBackOptionEnabled;
        private bool _isNextOptionEnabled;
        private bool _isCancelEnabled;
        private string _nextStageText;
        private string _statusText;
        private string _progressText;
        private string _errorText;
        private string _softwareText;
        private string _parameterSetsText;
        private string _fileTypesText;
        private string _fileDataText;
        /// <summary>
        /// Current wizard page; only the Process...Stage methods assign it, and Back and Next
        /// switch on it.
        /// </summary>
        private ProcessStage _processStage;
        private SyncStage _currentSyncUpdateStage;
        private IFeuuDataSyncAdapter _feuuDataSyncAdapter;
        private IFeatureAccessLevelReader _featureAccess;

        public string SoftwareText
        {
            get
            {
                return _softwareText;
            }
            private set
            {
                if (_softwareText != value)
                {
                    _softwareText = value;
                    NotifyOfPropertyChange(() => SoftwareText);
                }
            }
        }

        public string ParameterSetsText
        {
            get
            {
                return _parameterSetsText;
            }
            private set
            {
                if (_parameterSetsText != value)
                {
                    _parameterSetsText = value;
                    NotifyOfPropertyChange(() => ParameterSetsText);
                }
            }
        }

        public string FileTypesText
        {
            get
            {
                return _fileTypesText;
            }
            private set
            {
                if (_fileTypesText != value)
                {
                    _fileTypesText = value;
                    NotifyOfPropertyChange(() => FileTypesText);
                }
            }
        }

        public string FileDataText
        {
            get
            {
                return _fileDataText;
            }
            private set
            {
                if (_fileDataText != value)
                {
                    _fileDataText = value;
                    NotifyOfPropertyChange(() => FileDataText);
                }
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                if (_statusText != value)
                {
                    _statusText = value;
                    NotifyOfPropertyChange(() => StatusText);
                }
            }
        }

        public string ProgressText
        {
            get
            {
                return _progressText;
            }
            set
            {
                if (_progressText != value)
                {
                    _progressText = value;
                    NotifyOfPropertyChange(() => ProgressText);
                }
            }
        }

        /// <summary>
        /// Visible for every stage except NONE, including COMPLETE. The getter does not read the
        /// stored field, so assigning a value only raises a change notification that makes bindings
        /// call the getter again.
        /// </summary>
        public string SoftwareIndicatorVisibility
        {
            get
            {
                if (CurrentSyncUpdateStage == SyncStage.NONE)
                    return ResourceStrings.GuiElementNotVisible;

                return ResourceStrings.GuiElementVisible;
            }
            set
            {
                _softwareIndicatorVisibility = value;
                NotifyOfPropertyChange(() => SoftwareIndicatorVisibility);
            }
        }

        /// <summary>
        /// Hidden at NONE and SYNC_SOFTWARE, so it appears once software is reported done and the
        /// stage moves on to SYNC_PARAM_SETS.
        /// </summary>
        public string ParamSetsIndicatorVisibility
        {
            get
            {
                if ((CurrentSyncUpdateStage == SyncStage.SYNC_SOFTWARE) || (CurrentSyncUpdateStage == SyncStage.NONE))
                    return ResourceStrings.GuiElementNotVisible;

                return ResourceStrings.GuiElementVisible;
            }
            set
            {
                _paramSetsIndicatorVisibility = value;
                NotifyOfPropertyChange(() => ParamSetsIndicatorVisibility);
            }
        }

        /// <summary>
        /// Shown only at UPDATE_FILE_DATA or COMPLETE, which is after ADD_FILE_TYPES has been
        /// reported complete; it is still hidden while the stage is ADD_FILE_TYPES.
        /// </summary>
        public string FileTypesIndicatorVisibility
        {
            get
            {
                if (CurrentSyncUpdateStage == SyncStage.UPDATE_FILE_DATA || CurrentSyncUpdateStage == SyncStage.COMPLETE)
                    return ResourceStrings.GuiElementVisible;

                return ResourceStrings.GuiElementNotVisible;
            }
            set
            {
                _fileTypesIndicatorVisibility = value;
                NotifyOfPropertyChange(() => FileTypesIndicatorVisibility);
            }
        }

        /// <summary>
        /// Shown only at COMPLETE. Example trace: after param sets finish the stage is
        /// ADD_FILE_TYPES, so software and param sets are visible while file types and file data
        /// are hidden.
        /// </summary>
        public string FileDataIndicatorVisibility
        {
            get
            {
                if (CurrentSyncUpdateStage == SyncStage.COMPLETE)
                    return ResourceStrings.GuiElementVisible;

                return ResourceStrings.GuiElementNotVisible;
            }
            set
            {
                _fileDataIndicatorVisibility = value;
                NotifyOfPropertyChange(() => FileDataIndicatorVisibility);
            }
        }

        public bool IsBackOptionEnabled
        {
            get
            {
                return _isBackOptionEnabled;
            }
            set
            {
                if (_isBackOptionEnabled != value)
                {
                    _isBackOptionEnabled = value;
                    NotifyOfPropertyChange(() => IsBackOptionEnabled);
                }
            }
        }

        public bool IsNextOptionEnabled
        {
            get
            {
                return _isNextOptionEnabled;
            }
            set
            {
                if (_isNextOptionEnabled != value)
                {
                    _isNextOptionEnabled = value;
                    NotifyOfPropertyChange(() => IsNextOptionEnabled);
                }
            }
        }

        public bool IsCancelEnabled
        {
            get
            {
                return _isCancelEnabled;
            }
            private set
            {
                if (_isCancelEnabled != value)
                {
                    _isCancelEnabled = value;
                    NotifyOfPropertyChange(() => IsCancelEnabled);
                }
            }
        }

        public string NextStageText
        {
            get
            {
                return _nextStageText;
            }
            private set
            {
                if (_nextStageText != value)
                {
                    _nextStageText = value;
                    NotifyOfPropertyChange(() => NextStageText);
                }
            }
        }

        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                if (_errorText != value)
                {
                    _errorText = value;
                    NotifyOfPropertyChange(() => ErrorText);
                }
            }
        }
        
        public SyncStage CurrentSyncUpdateStage
        {
            get
            {
                return _currentSyncUpdateStage;
            }
            private set
            {
                if (_currentSyncUpdateStage != value)
                {
                    _currentSyncUpdateStage = value;
                    NotifyOfPropertyChange(() => CurrentSyncUpdateStage);
                    // Runs only when the stage really changes; the four indicator getters depend
                    // on this value, so they must be re-raised here for the view to update.
                    RefreshSyncStageDisplay();
                }
            }
        }

        /// <summary>
        /// Bound to the panel's visibility; the setter notifies even when the value is unchanged.
        /// </summary>
        public bool SyncPanel
        {
            get { return _syncPanel; }
            set
            {
                _syncPanel = value;
                NotifyOfPropertyChange(() => SyncPanel);
            }
        }

        /// <summary>
        /// From the completed page Back reruns the whole sync; from the running or results page, or
        /// any other page, it returns to the initial page and clears the labels.
        /// </summary>
        public async void Back()
        {
            switch (_processStage)
            {
                case ProcessStage.COMPLETED_UPDATE:
                    // Restart the update process
                    await ProcessStartedStage().ConfigureAwait(false);
                    break;

                case ProcessStage.STARTED_UPDATE:
                case ProcessStage.SHOW_RESULTS:
                default:
                    ProcessInitialStage();
                    break;
            }
        }

        /// <summary>
        /// Advances one page: initial starts the sync, running jumps to completed, completed shows
        /// results, and results returns to the initial page.
        /// </summary>
        public async void Next()
        {
            switch (_processStage)
            {
                case ProcessStage.INITIAL:
                    await ProcessStartedStage().ConfigureAwait(false);
                    break;

                case ProcessStage.STARTED_UPDATE:
                    // Moves to the completed page without waiting for the adapter;
                    // ProcessStartedStage keeps Next disabled while the sync runs.
                    ProcessCompletedStage();
                    break;

                case ProcessStage.COMPLETED_UPDATE:
                    ProcessShowResultsStage();
                    // The last-sync log is written only when the user moves past the completed
                    // page, not when the adapter reports completion, so a rerun started with Back
                    // records nothing until Next is pressed.
                    _dataSyncSettings.UpdateLastSyncLog();
                    break;

                case ProcessStage.SHOW_RESULTS:
                default:
                    // Restart the update process from the beginning
                    ProcessInitialStage();
                    break;
            }
        }

        public void Cancel()
        {
            // Only asks the adapter to cancel; the wizard resets when the adapter calls Cancelled.
            _feuuDataSyncAdapter.Cancel();
        }

        #region IEvvaNorPresenter interface

        /// <summary>
        /// Called by the adapter when a stage fails. Progress shows the generic sync error,
        /// ErrorText names the failing stage and StatusText repeats it. For NONE, COMPLETE or any
        /// other unlisted stage, ErrorText keeps its previous value, so the status shows that
        /// earlier text. Cancel is enabled, and Back and Next are left as they were.
        /// </summary>
        public void ErrorOccurred(SyncStage syncStage)
        {
            ProgressText = ResourceStrings.SyncErrorMessage;
            switch (syncStage)
            {
                case SyncStage.SYNC_SOFTWARE:
                    ErrorText = ResourceStrings.FirmwareSyncErrorMessage;
                    break;

                case SyncStage.SYNC_PARAM_SETS:
                    ErrorText = ResourceStrings.ParamSetsSyncErrorMessage;
                    break;
                case SyncStage.ADD_FILE_TYPES:
                    ErrorText = ResourceStrings.FileTypesSyncErrorMessage;
                    break;
                case SyncStage.UPDATE_FILE_DATA:
                    ErrorText = ResourceStrings.FileDataSyncErrorMessage;
                    break;
            }
            StatusText = ErrorText;
            IsCancelEnabled = true;
        }

        /// <summary>
        /// Only updates the progress line. For SYNC_SOFTWARE it shows the checking text, a space
        /// and the software text. Indicators move on completion, not on start, and unlisted stages
        /// leave the progress text unchanged.
        /// </summary>
        public void StartedSyncUpdateStage(SyncStage syncStage)
        {
            switch (syncStage)
            {
                case SyncStage.SYNC_SOFTWARE:
                    ProgressText = string.Format("{0} {1}", ResourceStrings.CheckingText, ResourceStrings.SoftwareText);
                    break;

                case SyncStage.SYNC_PARAM_SETS:
                    ProgressText = string.Format("{0} {1}", ResourceStrings.CheckingText, ResourceStrings.ParameterSetsText);
                    break;

                case SyncStage.ADD_FILE_TYPES:
                    ProgressText = string.Format("{0} {1}", ResourceStrings.CheckingText, ResourceStrings.FileTypesText);
                    break;

                case SyncStage.UPDATE_FILE_DATA:
                    ProgressText = string.Format("{0} {1}", ResourceStrings.CheckingText, ResourceStrings.FileDataText);
                    break;
            }
        }

        /// <summary>
        /// The adapter reports the stage it just finished, and the view model advances to the next
        /// one; for example, SYNC_PARAM_SETS done sets ADD_FILE_TYPES. Finishing UPDATE_FILE_DATA,
        /// or any unlisted stage such as COMPLETE, moves to the completed page, which sets COMPLETE
        /// and enables Back and Next.
        /// </summary>
        public void CompletedSyncUpdateStage(SyncStage syncStage)
        {
            switch (syncStage)
            {
                case SyncStage.NONE:
                    CurrentSyncUpdateStage = SyncStage.SYNC_SOFTWARE;
                    break;

                case SyncStage.SYNC_SOFTWARE:
                    CurrentSyncUpdateStage = SyncStage.SYNC_PARAM_SETS;
                    break;

                case SyncStage.SYNC_PARAM_SETS:
                    CurrentSyncUpdateStage = SyncStage.ADD_FILE_TYPES;
                    break;
                    
                case SyncStage.ADD_FILE_TYPES:
                    CurrentSyncUpdateStage = SyncStage.UPDATE_FILE_DATA;
                    break;

                case SyncStage.UPDATE_FILE_DATA:
                default:
                    ProcessCompletedStage();
                    break;
            }
        }

        /// <summary>
        /// The adapter's cancel confirmation returns the wizard to its first page.
        /// </summary>
        public void Cancelled()
        {
            ProcessInitialStage();
        }

        #endregion IEvvaNorPresenter interface

        public FeuuDataSyncViewModel(IFeuuDataSyncAdapter feuuDataSyncAdapter, IAccessControl accessControl,
            IFeatureAccessLevelReader featureAccess, IDataSyncSettings dataSyncSettings)
        {
            _accessControl = accessControl;
            // Only a null adapter is rejected with ArgumentNullException; the other dependencies
            // are stored as given.
            _feuuDataSyncAdapter = feuuDataSyncAdapter ?? throw new ArgumentNullException("Failed to create EvvaNor view model - null parameter supplied");
            // Registers this instance so the adapter's progress, completion, error and cancel
            // reports reach the presenter methods below.
            _feuuDataSyncAdapter.RegisterPresenter(this);
            // Runs before _featureAccess and _dataSyncSettings are assigned. It uses only
            // _accessControl, which is set first, for the access denied check.
            ProcessInitialStage();
            accessControl.AccessLevelChanged += OnAccessLevelChanged;
            _enableOperationControls = new List<Operations>();
            _featureAccess = featureAccess;
            _dataSyncSettings = dataSyncSettings;
        }

        /// <summary>
        /// Cancels any running sync through the adapter, clears the stage labels and error, hides
        /// the indicators, leaves only Next enabled and restores the initial status.
        /// </summary>
        private void ResetControls()
        {
            Cancel();
            SoftwareText = string.Empty;
            ParameterSetsText = string.Empty;
            FileTypesText = string.Empty;
            FileDataText = string.Empty;
            ErrorText = string.Empty;
            SoftwareIndicatorVisibility = ResourceStrings.GuiElementNotVisible;
            ParamSetsIndicatorVisibility = ResourceStrings.GuiElementNotVisible;
            FileTypesIndicatorVisibility = ResourceStrings.GuiElementNotVisible;
            FileDataIndicatorVisibility = ResourceStrings.GuiElementNotVisible;
            IsBackOptionEnabled = false;
            IsNextOptionEnabled = true;
            IsCancelEnabled = false;
            StatusText = ResourceStrings.ServerSyncInitialText;
        }

        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            // Looks up the data sync feature's operations for the name of the current access
            // level.
            _enableOperationControls = _featureAccess.GetFeatureAccessLevel(ResourceStrings.DataSyncFeature, _accessControl.Current.Name);
            // An empty list or a missing enable entry counts as disabled: FirstOrDefault yields
            // null, the null-conditional gives null, and the ?? falls back to false.
            var dataSyncStatus = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.DataSyncEnable))?.Value ?? false;

            // When disabled, the panel hides, and users who pass the basic level check also get
            // the access denied status. When enabled, the status returns to the initial sync text
            // and the wizard page is left unchanged.
            if (!dataSyncStatus)
            {
                SyncPanel = false;
                ShowAccessDeniedMessage();
            }
            else
            {
                SyncPanel = true;
                StatusText = ResourceStrings.ServerSyncInitialText;
            }
        }

        private void ShowAccessDeniedMessage()
        {
            // Changes the status only when an access control exists and the current level passes
            // the basic user check; otherwise the existing status is kept.
            if (_accessControl != null && AccessLevels.CheckBasicUserLevelAccess(_accessControl.Current.Name))
                StatusText = ResourceStrings.AccessDeniedMessage;
        }

        /// <summary>
        /// Resets the view to the initial stage, before the process has started
        /// </summary>
        private void ProcessInitialStage()
        {
            StatusText = ResourceStrings.ServerSyncInitialText;
            ProgressText = ResourceStrings.ClickNextToStartText;
            ErrorText = "";
            NextStageText = ResourceStrings.NextStageText;
            SoftwareText = "";
            ParameterSetsText = "";
            FileTypesText = "";
            FileDataText = "";
            _processStage = ProcessStage.INITIAL;
            // NONE makes all four indicator getters return not visible.
            CurrentSyncUpdateStage = SyncStage.NONE;
            IsBackOptionEnabled = false;
            IsNextOptionEnabled = true;
            IsCancelEnabled = false;

            // Called last, so an access denied status replaces the initial text set above.
            ShowAccessDeniedMessage();
        }

        #region Process Stage events

        /// <summary>
        /// Shows all four stage labels and starts the indicators at SYNC_SOFTWARE before the
        /// adapter runs. Back and Next stay disabled during the run, leaving Cancel as the only
        /// option until a completion or cancel report changes the page.
        /// </summary>
        private async Task ProcessStartedStage()
        {
            StatusText = ResourceStrings.ServerSyncStartedText;
            ProgressText = "";
            ErrorText = "";
            NextStageText = ResourceStrings.NextStageText;
            SoftwareText = ResourceStrings.SoftwareText;
            ParameterSetsText = ResourceStrings.ParameterSetsText;
            FileTypesText = ResourceStrings.FileTypesText;
            FileDataText = ResourceStrings.FileDataText;
            _processStage = ProcessStage.STARTED_UPDATE;
            CurrentSyncUpdateStage = SyncStage.SYNC_SOFTWARE;
            IsBackOptionEnabled = false;
            IsNextOptionEnabled = false;
            IsCancelEnabled = true;
            // Awaited so the caller resumes only after the adapter's start call returns; progress
            // arrives meanwhile through the presenter callbacks.
            await _feuuDataSyncAdapter.StartSyncProcess();
        }

        /// <summary>
        /// Reached from the adapter's final completion report or from Next. COMPLETE makes all four
        /// indicators visible, and Back (rerun) and Next (results) are both offered.
        /// </summary>
        private void ProcessCompletedStage()
        {
            ProgressText = ResourceStrings.ClickNextToContinueText;
            StatusText = ResourceStrings.ServerSyncCompletedText;
            _processStage = ProcessStage.COMPLETED_UPDATE;
            CurrentSyncUpdateStage = SyncStage.COMPLETE;
            IsBackOptionEnabled = true;
            IsNextOptionEnabled = true;
            IsCancelEnabled = true;
        }

        /// <summary>
        /// NONE hides every indicator and the stage labels are blanked. Next now carries the finish
        /// text, and the following Next returns to the initial page.
        /// </summary>
        private void ProcessShowResultsStage()
        {
            ProgressText = "Click 'Finish' to continue";
            NextStageText = ResourceStrings.FinishUpdateText;
            _processStage = ProcessStage.SHOW_RESULTS;
            CurrentSyncUpdateStage = SyncStage.NONE;
            IsBackOptionEnabled = false;
            IsNextOptionEnabled = true;
            IsCancelEnabled = true;
            SoftwareText = "";
            ParameterSetsText = "";
            FileTypesText = "";
            FileDataText = "";
        }

        #endregion Process Stage events

        /// <summary>
        /// Sets the indicator visibility for each recent update stage (complete, current or pending)
        /// </summary>
        private void RefreshSyncStageDisplay()
        {
            // Raising these makes bindings call the getters again, which recompute visibility from
            // CurrentSyncUpdateStage.
            NotifyOfPropertyChange(() => SoftwareIndicatorVisibility);
            NotifyOfPropertyChange(() => ParamSetsIndicatorVisibility);
            NotifyOfPropertyChange(() => FileTypesIndicatorVisibility);
            NotifyOfPropertyChange(() => FileDataIndicatorVisibility);
        }

        public void Close()
        {
            // Only closes the adapter; the wizard fields keep their current values.
            _feuuDataSyncAdapter.Close();

        }
    }
}
