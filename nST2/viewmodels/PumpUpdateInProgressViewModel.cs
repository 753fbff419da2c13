using Caliburn.Micro;
using InterfaceAdapters.PumpUpdate;
using InterfaceAdapters.Presenters;
using nST2.Resources;
using System;

namespace nST2.viewmodels
{
    /// <summary>
    /// Implements the view model for the pump upgrade in progress stage
    /// </summary>
    public class PumpUpdateInProgressViewModel : Screen, IPumpUpdateInProgressViewModel, ViewModelBase, IPumpUpdateInProgressPresenter
    {
        private float _upgradeProgressPercentage;
        private int _currentFileNumber;
        private int _fileCount;
        private int _currentRecordNumber;
        private long _recordCount;

        /// <summary>
        /// These strings go straight to bindings. "White" is the shown state of the text
        /// backgrounds, while "Visible" and "Hidden" are visibility values.
        /// </summary>
        private const string ELEMENT_WHITE = "White";
        private const string ELEMENT_VISIBLE = "Visible";
        private const string ELEMENT_HIDDEN = "Hidden";

        private bool _updateComplete;

        private IPumpUpdaterAdapter _adapter;
        private string _updateInProgressDescription = "";
        private string _checkFilesText = "";
        private string _preparePumpText = "";
        private string _loadItemsText = "";
        private string _fileBeingProcessedText = "";
        private string _recordBeingProcessedText = "";
        private string _updateProgressText = "";
        private string _errorText = "";
        /// <summary>
        /// Starts hidden, matching ELEMENT_HIDDEN. BeginUpdate is what makes the loading blocks
        /// visible.
        /// </summary>
        private string _loadingUpdateBlocksVisibility = "Hidden";

        /// <summary>
        /// The text that describes what the interface is updating
        /// </summary>
        public string UpdateInProgressDescription
        {
            get => _updateInProgressDescription;
            set
            {
                _updateInProgressDescription = value;
                NotifyOfPropertyChange(() => UpdateInProgressDescription);
            }
        }

        /// <summary>
        /// The text that indicates checking the update files
        /// </summary>
        public string CheckFilesText
        {
            get => _checkFilesText;
            set
            {
                _checkFilesText = value;
                NotifyOfPropertyChange(() => CheckFilesText);
            }
        }

        /// <summary>
        /// The text that indicates preparing the pump for update
        /// </summary>
        public string PreparePumpText
        {
            get => _preparePumpText;
            set
            {
                _preparePumpText = value;
                NotifyOfPropertyChange(() => PreparePumpText);
            }
        }

        /// <summary>
        /// The text that indicates loading items to the pump
        /// </summary>
        public string LoadItemsText
        {
            get => _loadItemsText;
            set
            {
                _loadItemsText = value;
                NotifyOfPropertyChange(() => LoadItemsText);
            }
        }

        /// <summary>
        /// The text that indicates what is file is being processed
        /// </summary>
        public string FileBeingProcessedText
        {
            get => _fileBeingProcessedText;
            // Notifies on every assignment, equal value or not, so each of the back-to-back
            // assignments in ClearProgressIndicators reaches the binding.
            set
            {
                _fileBeingProcessedText = value;
                NotifyOfPropertyChange(() => FileBeingProcessedText);
            }
        }

        /// <summary>
        /// The text that indicates what record is being processed
        /// </summary>
        public string RecordBeingProcessedText
        {
            get => _recordBeingProcessedText;
            set
            {
                _recordBeingProcessedText = value;
                NotifyOfPropertyChange(() => RecordBeingProcessedText);
            }
        }

        /// <summary>
        /// The text that updates the progress (ie % complete, paused)
        /// </summary>
        public string UpdateProgressText
        {
            get => _updateProgressText;
            set
            {
                // Only a real change is published. The background is computed from this text, so
                // it must be announced at the same time.
                if (_updateProgressText != value)
                {
                    _updateProgressText = value;
                    NotifyOfPropertyChange(() => UpdateProgressText);
                    NotifyOfPropertyChange(() => UpdateProgressTextBackground);
                }
            }
        }

        /// <summary>
        /// The value for the percentage of the download that is complete
        /// </summary>
        public float UpgradeProgressPercentage
        {
            get => _upgradeProgressPercentage;
            set
            {
                _upgradeProgressPercentage = value;
                NotifyOfPropertyChange(() => UpgradeProgressPercentage);
            }
        }

        /// <summary>
        /// The value that determines what file is being processed. Changing this value causes an update to the FileBeingProcessed text
        /// </summary>
        public int CurrentFileNumber
        {
            get => _currentFileNumber;
            set
            {
                _currentFileNumber = value;
                NotifyOfPropertyChange(() => CurrentFileNumber);
                // Any change to a file counter rebuilds the whole "file _ of _" text and
                // overwrites whatever was assigned to FileBeingProcessedText directly.
                UpdateFileProgressText(); // update the "file _ of _" text
            }
        }

        /// <summary>
        /// The value that determines the number of files to download. Changing this value causes an update to the FileBeingProcessed text
        /// </summary>
        public int FileCount
        {
            get => _fileCount;
            set
            {
                _fileCount = value;
                NotifyOfPropertyChange(() => FileCount);
                UpdateFileProgressText();
            }
        }

        /// <summary>
        /// The value that determines what record is being processed. Changing this value causes an update to the RecordBeingProcessed text 
        /// </summary>
        public int CurrentRecordNumber
        {
            get => _currentRecordNumber;
            set
            {
                _currentRecordNumber = value;
                NotifyOfPropertyChange(() => CurrentRecordNumber);
                // Records follow the same rule: setting either record counter replaces
                // RecordBeingProcessedText.
                UpdateRecordProgressText();
            }
        }

        /// <summary>
        /// The value that determines the number of records to download. Changing this value causes an update to the RecordBeingProcessed text
        /// </summary>
        public long RecordCount
        {
            get => _recordCount;
            set
            {
                _recordCount = value;
                NotifyOfPropertyChange(() => RecordCount);
                UpdateRecordProgressText();
            }
        }

        /// <summary>
        /// The text that appears during an error condition
        /// </summary>
        public string ErrorText
        {
            get => _errorText;
            set
            {
                // ErrorTextBackground has no setter of its own and is refreshed only from here, as
                // with the progress text.
                if (_errorText != value)
                {
                    _errorText = value;
                    NotifyOfPropertyChange(() => ErrorText);
                    NotifyOfPropertyChange(() => ErrorTextBackground);
                }
            }
        }

        /// <summary>
        /// Determines the text background based on whether the error text is empty or contains text to display
        /// </summary>
        public string ErrorTextBackground
        {
            get
            {
                var visibility = ELEMENT_WHITE; // show the white background when there is a progress message
                if (string.IsNullOrEmpty(_errorText))
                    visibility = ELEMENT_HIDDEN; // hide the white background

                return visibility;
            }
        }

        /// <summary>
        /// Determines the text background based on whether there is progress text to display or not
        /// </summary>
        public string UpdateProgressTextBackground
        {
            get
            {
                var visibility = ELEMENT_WHITE; // show the white background when there is a progress message
                if (string.IsNullOrEmpty(_updateProgressText))
                    visibility = ELEMENT_HIDDEN; // hide the white background

                return visibility;
            }
        }

        /// <summary>
        /// Determines whether the update is configured to use load/lock version of the firmware
        /// </summary>
        public string LoadingUpdateBlocksVisibility
        {
            get => _loadingUpdateBlocksVisibility;
            set
            {
                _loadingUpdateBlocksVisibility = value;
                NotifyOfPropertyChange(() => LoadingUpdateBlocksVisibility);
            }
        }

        /// <summary>
        /// Controls the visibility of the update complete items
        /// </summary>
        public string UpdateCompleteVisibility
        {
            get
            {
                var visibility = ELEMENT_HIDDEN;
                // Derived from UpdateComplete, whose setter raises the notification for this
                // property.
                if (UpdateComplete)
                    visibility = ELEMENT_VISIBLE;

                return visibility;
            }
        }

        /// <summary>
        /// Controls whether the updated is to be displayed as complete when true, in progress when false
        /// </summary>
        public bool UpdateComplete
        {
            get => _updateComplete;
            set
            {
                _updateComplete = value;
                NotifyOfPropertyChange(() => UpdateComplete);
                NotifyOfPropertyChange(() => UpdateCompleteVisibility);
            }
        }

        /// <summary>
        /// Sets up the display for a firmware update or client interface update
        /// </summary>
        /// <param name="clientInterfaceUpdate">true if the update is for the client interface software and false for pump firmware upgrade</param>
        public void SetupDisplayForFirmwareUpdate(bool clientInterfaceUpdate = false)
        {
            // Progress from an earlier run is cleared before the new description is shown.
            ClearProgressIndicators();
            if (clientInterfaceUpdate)
            {
                UpdateInProgressDescription = ResourceStrings.ClientInterfaceUpdateInProgressDescription;
            }
            else
            {
                UpdateInProgressDescription = ResourceStrings.FirmwareUpdateInProgressDescription;
            }
        }

        /// <summary>
        /// Prepares the display screen for a parameter set update
        /// </summary>
        public void SetupDisplayForParamSetUpdate()
        {
            ClearProgressIndicators();
            UpdateInProgressDescription = ResourceStrings.ParameterSetUpdateInProgressDescription;
        }

        /// <summary>
        /// Constructor for the view model, starts the view model
        /// </summary>
        /// <param name="adapter">Pump update adapter that controls the pump and client interface update process</param>
        public PumpUpdateInProgressViewModel(IPumpUpdaterAdapter adapter)
        {
            _adapter = adapter ?? throw new ArgumentNullException("Pump adapter parameter is null in view model constructor");
            // Registers this view model as the in-progress presenter, so the adapter can push
            // progress values into the properties above.
            _adapter.AddPumpUpdateInProgressPresenter(this);

            // set the item descriptions for the view
            CheckFilesText = ResourceStrings.CheckFilesText;
            PreparePumpText = ResourceStrings.PreparePumpText;
            LoadItemsText = ResourceStrings.WritingDataText;
            FileBeingProcessedText = ResourceStrings.InitialFileBeingProcessedText;
            RecordBeingProcessedText = ResourceStrings.InitialRecordBeingProcessedText;
        }

        /// <summary>
        /// Clears all the progress indicators from the display
        /// </summary>
        public void ClearProgressIndicators()
        {
            // The file and record counters are not reset here. The next counter assignment
            // rebuilds its text from whatever the other counter still holds, e.g. file 1 of the
            // previous run's count until FileCount is set again.
            UpgradeProgressPercentage = 0;
            LoadingUpdateBlocksVisibility = ELEMENT_HIDDEN;
            UpdateComplete = false;
            ErrorText = "";
            UpdateProgressText = "";
            FileBeingProcessedText = "";

            // set these default screens in a specific way to prime the binding system, otherwise large numbers (eg 441916) do not display correctly on the second update
            FileBeingProcessedText = ResourceStrings.InitialFileBeingProcessedText;
            RecordBeingProcessedText = ResourceStrings.InitialRecordBeingProcessedText;
        }

        /// <summary>
        /// Leaves the percentage and the counters as they are. It only clears the completion and
        /// error state and reveals the loading blocks.
        /// </summary>
        public void BeginUpdate()
        {
            UpdateComplete = false;
            ErrorText = "";
            LoadingUpdateBlocksVisibility = ELEMENT_VISIBLE;
        }

        /// <summary>
        /// With CurrentFileNumber 2 and FileCount 5 this yields the FileBeingProcessedText
        /// resource, "2", the FileOfText resource and "5", separated by spaces.
        /// </summary>
        private void UpdateFileProgressText()
        {
            FileBeingProcessedText = $@"{ResourceStrings.FileBeingProcessedText} {CurrentFileNumber} {ResourceStrings.FileOfText} {FileCount}";
        }

        private void UpdateRecordProgressText()
        {
            // With record 120 of 441916 this yields the UpdateBlockText resource followed by "120
            // / 441916". RecordCount is a long, so counts beyond the int range still display.
            RecordBeingProcessedText = $@"{ResourceStrings.UpdateBlockText} {CurrentRecordNumber} / {RecordCount}";
        }
    }
}
