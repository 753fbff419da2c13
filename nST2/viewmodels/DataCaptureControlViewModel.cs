/*
 * Runs the data-capture toolbar: the user sets Log and Chart flags on the parameters in
 * DisplayParameters, then one start/stop command hands a filter built from that list to the
 * capture adapter and starts it, asking for a save path first when anything is logged; a second
 * press stops it. The constructor wires this instance to the capture adapter and to the device
 * broker, and a null active device resets all capture state. CurrentViewModel switches between the
 * resolved chart and tabular view models. The icon, tooltip and text properties are recomputed
 * from _startedDataCapture and ChartPaused whenever those flags raise change notifications.
 */
using Caliburn.Micro;
using CoreComponents.DomainEntities;
using DeviceDataModel;
using InterfaceAdapters;
using InterfaceAdapters.Presenters;
using MoreLinq;
using nST2.Dialog;
using nST2.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using ConnectionManagerInterfaces;
using MaterialDesignThemes.Wpf;

namespace nST2.viewmodels
{
    /// <summary>
    /// Acts as its own presenter: the adapter is given this instance through
    /// RegisterControlPresenter, so the adapter's reports come back to members of this class.
    /// </summary>
    public class DataCaptureControlViewModel : Screen, IDataCaptureControlViewModel, IDataCapturePresenter
    {
        private readonly IDataCaptureAdapter _dataCaptureAdapter;
        private bool _logAllParams;
        /// <summary>
        /// Defaults to one second and reaches the parameters only while the matching all-flag is
        /// on.
        /// </summary>
        private TimeSpan _logAllParamsInterval = TimeSpan.FromSeconds(1);
        private bool _chartAllParams;
        private TimeSpan _chartAllParamsInterval = TimeSpan.FromSeconds(1);
        private bool _startedDataCapture;
        /// <summary>
        /// Starts as the data-table icon because _displayingChart starts true; the icon always
        /// names the view that the next DataDisplay press switches to.
        /// </summary>
        public string _dataDisplayIconKind = ResourceStrings.DataTableDisplayIconKind;
        /// <summary>
        /// DataDisplay flips this flag, and ChartDisplay forces it back to true.
        /// </summary>
        private bool _displayingChart = true;
        private bool _enableControls = true;
        private bool _enableCheckboxes = true;

        private IParameterChartViewModel _parameterChartViewModel;
        private IDataCaptureTabularViewModel _dataCaptureViewModel;
        private string _pauseToolTip = ResourceStrings.PauseDataCaptureTooltip;
        private string _startToolTip = ResourceStrings.StartDataCaptureTooltip;
        private bool _enableStartOption;

        /// <summary>
        /// Compared against each parameter's Title; any parameter that matches is locked out of
        /// charting by DisableChartOptionForNonApplicableItems.
        /// </summary>
        private string[] nonChartableItems = { ResourceStrings.FaultCountTitle, ResourceStrings.SystemStatusTitle };

        public DataCaptureControlViewModel(IDataCaptureAdapter dataLoggingAdapter, IDeviceConnectionBroker connection,
            IFilePathLocator filePathLocator = null)
        {
            _dataCaptureAdapter = dataLoggingAdapter;
            // From here on, the adapter keeps this instance as its control presenter.
            _dataCaptureAdapter.RegisterControlPresenter(this);

            FilePathLocator = filePathLocator;

            DisplayParameters = new ObservableCollection<IDataCaptureSelectedParameter>();
            // Register object for cross-threading
            BindingOperations.EnableCollectionSynchronization(DisplayParameters, _lock);

            _connectionBroker = connection;
            // The handler runs on every active-device change, including when it changes to null.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

            _parameterChartViewModel = DependencyInjector.Instance.Resolve<IParameterChartViewModel>();
            _dataCaptureViewModel = DependencyInjector.Instance.Resolve<IDataCaptureTabularViewModel>();

            LoadPageForParameterChart();
            // Each call replaces CurrentViewModel, so the tabular view model is the one left set
            // after construction.
            LoadPageForDataCapture();
        }

        private void LoadPageForParameterChart()
        {
            CurrentViewModel = _parameterChartViewModel;
        }

        private void LoadPageForDataCapture()
        {
            CurrentViewModel = _dataCaptureViewModel;
        }

        private void DeviceChangedHandler(DeviceData deviceData)
        {
            // Any device change switches the display back to the chart view. A null device means
            // no device is active, so capture state and the parameter list are cleared.
            _activeDevice = deviceData;
            LoadPageForParameterChart();
            if (_activeDevice == null)
            {
                Reset();
            }
        }

        /// <summary>
        /// Toggles between the two views. Starting from the chart, it shows the table and sets the
        /// chart icon and tooltip; the next press does the reverse.
        /// </summary>
        public void DataDisplay()
        {
            if (_displayingChart)
            {
                DataDisplayIconKind = ResourceStrings.ChartDisplayIconKind;
                DataDisplayToolTip = ResourceStrings.ChartDisplayToolTip;
                LoadPageForDataCapture();
            }
            else
            {
                DataDisplayIconKind = ResourceStrings.DataTableDisplayIconKind;
                DataDisplayToolTip = ResourceStrings.DataTableDisplayToolTip;
                LoadPageForParameterChart();
            }

            _displayingChart = !_displayingChart;
        }

        /// <summary>
        /// Forces the chart view and restores the table icon, so the next DataDisplay press moves
        /// to the table.
        /// </summary>
        public void ChartDisplay()
        {
            DataDisplayIconKind = ResourceStrings.DataTableDisplayIconKind;
            DataDisplayToolTip = ResourceStrings.DataTableDisplayToolTip;
            _displayingChart = true;
            LoadPageForParameterChart();
        }
        /// <summary>
        /// Order matters here. The LogAllParams and ChartAllParams setters clear the Log and Chart
        /// flags on the current items before the list is emptied. ChartDisplay then brings back the
        /// chart view, and the start option is switched off.
        /// </summary>
        private void Reset()
        {
            _dataCaptureAdapter?.Reset();
            LogAllParams = false;
            ChartAllParams = false;
            StartedDataCapture = false;
            EnableControls = true;
            DisplayParameters?.Clear();
            ChartDisplay();
            EnableStartOption = false;
        }

        /// <summary>
        /// Switched off while capture runs or is paused, and back on when capture stops or fails to
        /// start.
        /// </summary>
        public bool EnableControls
        {
            get { return _enableControls; }
            set
            {
                _enableControls = value;
                NotifyOfPropertyChange(() => EnableControls);
            }
        }

        public bool EnableCheckboxes
        {
            get { return _enableCheckboxes; }
            set
            {
                _enableCheckboxes = value;
                NotifyOfPropertyChange(() => EnableCheckboxes);
            }
        }

        public bool EnableStartOption
        {
            get { return _enableStartOption; }
            set
            {
                _enableStartOption = value;
                NotifyOfPropertyChange(() => EnableStartOption);
            }
        }


        /// <summary>
        /// Sets Log on every parameter. The extra DisplayParameters notification asks bindings to
        /// re-read the list after the per-item changes.
        /// </summary>
        public bool LogAllParams
        {
            get => _logAllParams;
            set
            {
                _logAllParams = value;
                if (_logAllParams)
                {
                    DisplayParameters.ForEach(x => x.Log = true);
                }
                else
                {
                    DisplayParameters.ForEach(x => x.Log = false);
                }

                NotifyOfPropertyChange(() => LogAllParams);
                NotifyOfPropertyChange(() => DisplayParameters);
            }
        }

        /// <summary>
        /// The interval is pushed into every parameter only while LogAllParams is true; otherwise
        /// it is just stored. This setter raises no change notification.
        /// </summary>
        public TimeSpan LogAllParamsInterval
        {
            get => _logAllParamsInterval;
            set
            {
                if (LogAllParams)
                {
                    DisplayParameters.ForEach(x => { x.Interval = value; });
                }

                _logAllParamsInterval = value;
            }
        }

        /// <summary>
        /// Turning this on sets Chart only where CanEdit is true, so items locked by
        /// DisableChartOptionForNonApplicableItems stay unticked. Turning it off clears Chart on
        /// every item.
        /// </summary>
        public bool ChartAllParams
        {
            get => _chartAllParams;
            set
            {
                _chartAllParams = value;
                if (_chartAllParams)
                {
                    DisplayParameters.ForEach(x =>
                    {
                        if (x.CanEdit)
                        {
                            x.Chart = true;
                        }
                    });
                }
                else
                {
                    DisplayParameters.ForEach(x => x.Chart = false);
                }

                NotifyOfPropertyChange(() => ChartAllParams);
                NotifyOfPropertyChange(() => DisplayParameters);
            }
        }

        /// <summary>
        /// Writes the same Interval property as LogAllParamsInterval. With both all-flags on, the
        /// interval set last wins for every parameter.
        /// </summary>
        public TimeSpan ChartAllParamsInterval
        {
            get => _chartAllParamsInterval;
            set
            {
                if (ChartAllParams)
                {
                    DisplayParameters.ForEach(x => { x.Interval = value; });
                }

                _chartAllParamsInterval = value;
            }
        }

        public ObservableCollection<IDataCaptureSelectedParameter> DisplayParameters { get; set; }

        public string DataDisplayIconKind
        {
            get => _dataDisplayIconKind;
            set
            {
                _dataDisplayIconKind = value;
                NotifyOfPropertyChange(() => DataDisplayIconKind);
            }
        }


        public DataCaptureFilter Filter { get; private set; }

        /// <summary>
        /// Builds a filter over the current DisplayParameters list, keeps it in Filter and hands it
        /// to the adapter.
        /// </summary>
        public void ApplyDataCaptureFilter()
        {
            Filter = new DataCaptureFilter
            {
                ParamsToCapture = DisplayParameters
            };
            _dataCaptureAdapter.SetupDataCapture(Filter);
        }

        /// <summary>
        /// Hands the adapter a filter with nothing set; it is used before stopping, and Filter
        /// keeps the last filter that was applied.
        /// </summary>
        public void ApplyLogNothingFilter()
        {
            var filter = new DataCaptureFilter();
            _dataCaptureAdapter.SetupDataCapture(filter);
        }

        /// <summary>
        /// One command serves as both start and stop. When capture is running, it applies the empty
        /// filter and stops the adapter. It then clears the pause, which resumes the adapter's
        /// chart display if it was paused, re-enables the controls and returns to the chart view.
        /// </summary>
        public void StartDataCapture()
        {
            bool isChartSelected = false;

            if (StartedDataCapture)
            {
                ApplyLogNothingFilter();
                _dataCaptureAdapter.StopDataCapture();
                StartedDataCapture = false;
                ChartPaused = false;
                EnableControls = true;
                EnableCheckboxes = true;
                ChartDisplay();
                return;
            }

            // These are deferred queries, so each Count call re-enumerates the current flags.
            var log = DisplayParameters.Where(x => x.Log);
            var chart = DisplayParameters.Where(x => x.Chart);

            // Controls are disabled before the file dialog opens. After a successful start they
            // stay disabled until the stop branch turns them back on.
            EnableControls = false;
            EnableCheckboxes = false;

            if (chart.Count() > 0)
            {
                isChartSelected = true;
            }

            // Logging takes precedence. For example, with one parameter set to Log and another to
            // Chart, the dialog opens and capture starts with both flags true. With only Chart
            // set, capture starts without a file. With nothing set, nothing starts and the
            // controls come back on.
            if (log.Count() > 0)
            {
                if (!InitiateDataLoggingToFile(isChartSelected))
                {
                    EnableControls = true;
                    EnableCheckboxes = true;
                }
            }
            else if (chart.Count() > 0)
            {
                StartDataCapture(false, isChartSelected);
            }
            else
            {
                EnableControls = true;
                EnableCheckboxes = true;
            }
        }

        /// <summary>
        /// Prepares the locator, then asks for a path, seeding the dialog with the locator's
        /// default data-logging name and folder. An empty or null path returns false without
        /// starting, and the caller then re-enables the controls.
        /// </summary>
        private bool InitiateDataLoggingToFile(bool isChartSelected)
        {
            var status = false;

            FilePathLocator.SetUp();

            var saveFileDialog = new DataLoggingSaveFileDialog();
            var selectedFilePath = saveFileDialog.SelectedFilePath(
                ResourceStrings.SaveFileDialogFileFormats,
                ResourceStrings.SaveFileDialogDefault,
                FilePathLocator.GetDefaultFileName(FileDataType.DataLogging),
                FilePathLocator.GetDefaultFilePath(FileDataType.DataLogging));

            if (!string.IsNullOrEmpty(selectedFilePath))
            {
                StartDataCapture(true, isChartSelected, selectedFilePath);
                status = true;
            }

            return status;
        }

        /// <summary>
        /// The getter derives the icon from _startedDataCapture on every read and sets StartToolTip
        /// as a side effect. The setter ignores its value and only raises the notification. The
        /// StartedDataCapture setter raises this notification so the getter runs again.
        /// </summary>
        public PackIconKind StartStopElementImage
        {
            get
            {
                _startStopElementImage = PackIconKind.Play;
                StartToolTip = ResourceStrings.StartDataCaptureTooltip;
                if (_startedDataCapture)
                {
                    _startStopElementImage = PackIconKind.Stop;
                    StartToolTip = ResourceStrings.StopDataCaptureTooltip;
                }

                return _startStopElementImage;
            }
            set
            {
                NotifyOfPropertyChange(() => StartStopElementImage);
            }
        }

        /// <summary>
        /// Follows the same pattern, keyed on ChartPaused: a Pause icon while charting runs and a
        /// Play icon once paused, with the tooltip updated alongside.
        /// </summary>
        public PackIconKind StartPauseImage
        {
            get
            {               
                _startPauseImage = PackIconKind.Pause;
                PauseToolTip = ResourceStrings.PauseDataCaptureTooltip;

                if (ChartPaused)
                {
                    _startPauseImage = PackIconKind.Play;
                    PauseToolTip = ResourceStrings.ContinueDataCaptureTooltip;
                }

                return _startPauseImage;
            }
            set
            {
                NotifyOfPropertyChange(() => StartPauseImage);
            }
        }

        public string PauseToolTip
        {
            get => _pauseToolTip;
            set
            {
                _pauseToolTip = value;
                NotifyOfPropertyChange(() => PauseToolTip);
            }
        }

        public string StartToolTip
        {
            get => _startToolTip;
            set
            {
                _startToolTip = value;
                NotifyOfPropertyChange(() => StartToolTip);
            }
        }
        public string DataDisplayToolTip
        {
            get => _dataDisplayToolTip;
            set
            {
                _dataDisplayToolTip = value;
                NotifyOfPropertyChange(() => DataDisplayToolTip);
            }
        }

        /// <summary>
        /// Chooses between the pause and resume texts from ChartPaused on each read; the setter
        /// only raises the notification.
        /// </summary>
        public string PauseElementText
        {
            get
            {
                var text = ResourceStrings.DataCaptureControlPauseText;
                if (ChartPaused)
                {
                    text = ResourceStrings.DataCaptureControlResumeText;
                }
                return text;           
            }
            set
            {
                NotifyOfPropertyChange(() => PauseElementText);
            }
        }


        /// <summary>
        /// Raising the StartStopElementImage notification here is what refreshes the play/stop icon
        /// and the start tooltip.
        /// </summary>
        public bool StartedDataCapture
        {
            get => _startedDataCapture;
            set
            {
                _startedDataCapture = value;
                NotifyOfPropertyChange(() => StartedDataCapture);
                NotifyOfPropertyChange(() => StartStopElementImage);
            }
        }

        /// <summary>
        /// Unticks Chart and sets CanEdit to false on the matching items. Does nothing when the
        /// list is null.
        /// </summary>
        public void DisableChartOptionForNonApplicableItems()
        {
            if (DisplayParameters != null)
            {
                DisplayParameters.Where(x => nonChartableItems.Contains(x.Title)).ForEach(x =>
                {
                    x.Chart = false;
                    x.CanEdit = false;
                });
            }
        }

        /// <summary>
        /// Flips the pause state, and the ChartPaused setter passes the change on to the adapter.
        /// Controls are disabled in both directions.
        /// </summary>
        public void PauseChartDisplay()
        {
            if (ChartPaused)
            {
                ChartPaused = false;                
            }
            else
            {
                ChartPaused = true;             
            }

            EnableControls = false;
            EnableCheckboxes = false;

            NotifyOfPropertyChange(() => PauseElementText);
        }

        #region Private Members

        /// <summary>
        /// Start data capture, apply filter to log only the parameters added
        /// To the list to log, and also start chart for the items added to chart.
        /// </summary>
        /// <param name="logToFile"></param>
        /// <param name="chartingActive"></param>
        /// <param name="selectedFilePath"></param>
        private void StartDataCapture(bool logToFile, bool chartingActive, string selectedFilePath = null)
        {
            // The filter is applied before the adapter starts, so capture begins with the current
            // selections. The adapter takes charting first and logging second, the reverse of this
            // method's parameter order; selectedFilePath is null when only charting.
            ApplyDataCaptureFilter();
            _dataCaptureAdapter.StartDataCapture(chartingActive, logToFile, selectedFilePath);
            StartedDataCapture = true;
        }

        /// <summary>
        /// Only a real change reaches the adapter, so setting the same value twice does not pause
        /// or resume it a second time.
        /// </summary>
        private bool ChartPaused
        {
            get => _chartPaused;
            set
            {
                if (_chartPaused != value)
                {
                    _chartPaused = value;
                    NotifyOfPropertyChange(() => PauseElementText);
                    NotifyOfPropertyChange(() => StartPauseImage);

                    if (_chartPaused)
                    {
                        _dataCaptureAdapter.PauseChartDisplay();
                    }
                    else
                    {
                        _dataCaptureAdapter.ResumeChartDisplay();
                    }
                }
            }
        }

        private IFilePathLocator FilePathLocator { get; set; }

        private ViewModelBase _currentViewModel;
        private volatile bool _chartPaused;
        /// <summary>
        /// The view region bound to the screen; it is swapped between the chart and tabular view
        /// models.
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

        private DeviceData _activeDevice;
        private IDeviceConnectionBroker _connectionBroker;

        /// <summary>
        /// Static, so every instance shares one lock object for collection synchronization.
        /// </summary>
        private static readonly object _lock = new object();

        #endregion
        private PackIconKind _startStopElementImage;
        private PackIconKind _startPauseImage;
        private string _dataDisplayToolTip;
    }
}
