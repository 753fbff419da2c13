using Caliburn.Micro;
using DeviceDataModel;
using InterfaceAdapters;
using InterfaceAdapters.Presenters;
using nST2.models;
using OxyPlot;
using OxyPlot.Axes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace nST2.viewmodels
{
    /// <summary>
    /// View model for data parameter chart view. 
    /// Supporting up to Max_SERIES (8 as at 2019-10-31) of user-selected parameters.
    /// Can operate in "active" means "live", or "passive" means "history".
    /// </summary>
    public class ParameterChartViewModel : Screen, IParameterChartViewModel, ViewModelBase, IDataParamChartPresenter
    {
        #region data members
        private IDataCaptureAdapter _adapter;
        private DataSeriesSet<OxyPlot.DataPoint> _dataSeriesSet;
        private ObservableCollection<DisplaySeriesMetaDataElement> _displayMetaDataSet;
        private ParameterDisplayNames _selectedParamNames;
        private ConnectionManagerInterfaces.IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        private Visibility _enableScalling = Visibility.Hidden;
        #endregion

        #region Presentation details for each series and its contents
        /// <summary>
        /// These getters index slots 0 to 7 directly. They rely on InitSeriesMetaData having filled
        /// exactly MAX_SERIES elements, which the constructor does before the view can bind.
        /// </summary>
        public bool Series1Enabled => _displayMetaDataSet[0].IsEnabled;
        public bool Series2Enabled => _displayMetaDataSet[1].IsEnabled;
        public bool Series3Enabled => _displayMetaDataSet[2].IsEnabled;
        public bool Series4Enabled => _displayMetaDataSet[3].IsEnabled;
        public bool Series5Enabled => _displayMetaDataSet[4].IsEnabled;
        public bool Series6Enabled => _displayMetaDataSet[5].IsEnabled;
        public bool Series7Enabled => _displayMetaDataSet[6].IsEnabled;
        public bool Series8Enabled => _displayMetaDataSet[7].IsEnabled;
        public string TitleSeries1 => _displayMetaDataSet[0].Title;
        public string TitleSeries2 => _displayMetaDataSet[1].Title;
        public string TitleSeries3 => _displayMetaDataSet[2].Title;
        public string TitleSeries4 => _displayMetaDataSet[3].Title;
        public string TitleSeries5 => _displayMetaDataSet[4].Title;
        public string TitleSeries6 => _displayMetaDataSet[5].Title;
        public string TitleSeries7 => _displayMetaDataSet[6].Title;
        public string TitleSeries8 => _displayMetaDataSet[7].Title;
        /// <summary>
        /// Each property returns the point collection for a fixed slot. Slot order matches the
        /// order of names in the selected parameter list.
        /// </summary>
        public ObservableCollection<DataPoint> Series1 => _dataSeriesSet.GetDataSeries(0);
        public ObservableCollection<DataPoint> Series2 => _dataSeriesSet.GetDataSeries(1);
        public ObservableCollection<DataPoint> Series3 => _dataSeriesSet.GetDataSeries(2);
        public ObservableCollection<DataPoint> Series4 => _dataSeriesSet.GetDataSeries(3);
        public ObservableCollection<DataPoint> Series5 => _dataSeriesSet.GetDataSeries(4);
        public ObservableCollection<DataPoint> Series6 => _dataSeriesSet.GetDataSeries(5);
        public ObservableCollection<DataPoint> Series7 => _dataSeriesSet.GetDataSeries(6);
        public ObservableCollection<DataPoint> Series8 => _dataSeriesSet.GetDataSeries(7);
        #endregion

        /// <summary>
        /// The maximum number of plottable data series
        /// </summary>
        private readonly int MAX_SERIES = 8;
        private readonly string UNASSIGNED_LABEL = "";

        /// <summary>
        /// Invoked by IoC. Creates default parameter chart view model and subscribes to notifications from data adapter.
        /// </summary>
        /// <param name="adapter">data source providing data capture</param>
        /// <param name="connection">connection manager</param>
        public ParameterChartViewModel(IDataCaptureAdapter adapter, ConnectionManagerInterfaces.IDeviceConnectionBroker connection)
        {
            _adapter = adapter;
            _connectionBroker = connection;
            // The broker reports a null device on disconnect, and DeviceChangedHandler turns that
            // into a full chart reset.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _dataSeriesSet = new DataSeriesSet<OxyPlot.DataPoint>();
            _displayMetaDataSet = new ObservableCollection<DisplaySeriesMetaDataElement>();

            // The eight metadata slots must exist before the adapter is given this presenter,
            // because the SeriesN and TitleSeriesN getters index them unchecked.
            InitSeriesMetaData();

            _adapter.RegisterChartPresenter(this);
        }

        /// <summary>
        /// Only a null device clears the chart. Switching to another non-null device keeps the
        /// plotted points and labels.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            if (_activeDevice == null)
            {
                // device has disconnected, clear chart
                Reset();
            }
        }
      
        public Visibility EnableScalling
        {
            get
            {
                return _enableScalling;
            }

            set
            {
                _enableScalling = value;
                NotifyOfPropertyChange(() => EnableScalling);
            }
        }

        /// <summary>
        /// Signal the chart display view model that a presentation session has started (active or passive)
        /// </summary>
        /// <param name="selectedParameters">optional collection of names parameters to display</param>
        /// <param name="active">true if session is live AND capture is in progress, false if passive</param>
        public void StartPresentationSession(ICollection<string> selectedParameters = null, bool active = false)
        {
            // clear plotted data
            Reset();

            // This is set after Reset, so incoming items are only appended to freshly emptied
            // series.
            SessionStarted = true;

            if (active)
            {
                // Only live sessions show the scaling controls. A passive start leaves the current
                // visibility unchanged, and only StopPresentationSession hides it again.
                EnableScalling = Visibility.Visible;
            }

            if (selectedParameters != null)
            {
                // With an empty collection this is the only assignment, because
                // UpdateSelectedParameters then resets and returns early.
                _selectedParamNames = new ParameterDisplayNames(selectedParameters);
                // update UI
                UpdateSelectedParameters(selectedParameters);
            }
        }

        /// <summary>
        /// Signal the end of a live presentation session
        /// </summary>
        public void StopPresentationSession()
        {
            SessionStarted = false;
            EnableScalling = Visibility.Hidden;
        }

        /// <summary>
        /// Tell the chart display UI which parameters to display
        /// </summary>
        /// <param name="selectedParameters">The list of selected parameters</param>
        public void UpdateSelectedParameters(ICollection<string> selectedParameters)
        {
            // A null or empty selection erases already plotted points as well as disabling every
            // slot.
            if (selectedParameters == null || (selectedParameters != null && selectedParameters.Count == 0))
            {
                Reset();
                return;
            }

            // update the display names
            _selectedParamNames = new ParameterDisplayNames(selectedParameters);

            // update series common characteristics
            UpdateSeriesEnabledState(selectedParameters);

            // update series common labels
            UpdateSeriesLabels(selectedParameters);

            // update display elements
            RefreshDisplayElements();
        }

        /// <summary>
        /// Reset view (chart)
        /// </summary>
        public void Reset()
        {
            // The order is metadata first, then points, then notifications, so the view reads
            // disabled, empty slots in one refresh.
            InitSeriesMetaData();
            _dataSeriesSet.EraseAllDataPoints();
            RefreshDisplayElements();
        }

        /// <summary>
        /// Notification from DataCaptureAdapter
        /// </summary>
        /// <param name="item">captured data item with its parameters</param>
        public void DisplayItemUpdateAvailable(DataCaptureDisplayItem item)
        {
            // Items arriving outside a session are dropped, not buffered for later.
            if (SessionStarted)
            {
                // The series collections are bound to the view, so points are added on the UI
                // thread. Invoke blocks the capture caller until the append is done. With no
                // current Application, the item is dropped.
                System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                {
                    // Update data series
                    UpdateDataSeries(_dataSeriesSet, item);
                });
            }
        }

        /// <summary>
        /// Session started/stopped status of the view model
        /// </summary>
        public bool SessionStarted { get; private set; }

        #region private methods

        private void InitSeriesMetaData()
        {
            // Clearing and re-adding creates new element objects, so any reference held to an old
            // element stops reflecting the chart.
            _displayMetaDataSet.Clear();

            // initialise all series as disabled with "unassigned" text
            for (int i = 0; i < MAX_SERIES; i++)
            {
                _displayMetaDataSet.Add(new DisplaySeriesMetaDataElement(false, UNASSIGNED_LABEL));
            }
        }

        /// <summary>
        /// Refresh all UI elements (metadata for presentation)
        /// </summary>
        private void RefreshDisplayElements()
        {
            // Series metadata for presentation elements
            NotifyOfPropertyChange(() => Series1Enabled);
            NotifyOfPropertyChange(() => Series2Enabled);
            NotifyOfPropertyChange(() => Series3Enabled);
            NotifyOfPropertyChange(() => Series4Enabled);
            NotifyOfPropertyChange(() => Series5Enabled);
            NotifyOfPropertyChange(() => Series6Enabled);
            NotifyOfPropertyChange(() => Series7Enabled);
            NotifyOfPropertyChange(() => Series8Enabled);
            NotifyOfPropertyChange(() => TitleSeries1);
            NotifyOfPropertyChange(() => TitleSeries2);
            NotifyOfPropertyChange(() => TitleSeries3);
            NotifyOfPropertyChange(() => TitleSeries4);
            NotifyOfPropertyChange(() => TitleSeries5);
            NotifyOfPropertyChange(() => TitleSeries6);
            NotifyOfPropertyChange(() => TitleSeries7);
            NotifyOfPropertyChange(() => TitleSeries8);

            // Collections of data points
            RefreshDataSeries();
        }

        /// <summary>
        /// Refreshes data series presentation
        /// </summary>
        private void RefreshDataSeries()
        {
            NotifyOfPropertyChange(() => Series1);
            NotifyOfPropertyChange(() => Series2);
            NotifyOfPropertyChange(() => Series3);
            NotifyOfPropertyChange(() => Series4);
            NotifyOfPropertyChange(() => Series5);
            NotifyOfPropertyChange(() => Series6);
            NotifyOfPropertyChange(() => Series7);
            NotifyOfPropertyChange(() => Series8);
        }

        /// <summary>
        /// Updates the labels attached to each of the series
        /// </summary>
        /// <param name="parameters">list of parameter names to show</param>
        private void UpdateSeriesLabels(ICollection<string> parameters)
        {
            try
            {
                // update series that are mapped by the parameter list
                for (ushort i = 0; i < parameters.Count && i < MAX_SERIES; i++)
                {
                    string parameterName = parameters.ElementAt(i);
                    UpdateSeriesLabel(i, parameterName);
                }

                // update all remaining series that aren't in the parameter list
                if (parameters.Count < MAX_SERIES)
                {
                    // This blanks slots left over from a longer earlier selection. For example, 3
                    // names after a previous 5 resets the labels of slots 3 to 7.
                    for (ushort i = (ushort)parameters.Count; i < MAX_SERIES; i++)
                    {
                        UpdateSeriesLabel(i, UNASSIGNED_LABEL);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// updates the series enabled status - set to true for all matched parameters by index, false for all others
        /// </summary>
        /// <param name="parameters">list of parameters to display</param>
        private void UpdateSeriesEnabledState(ICollection<string> parameters)
        {
            if (parameters != null && _displayMetaDataSet.Count > 0)
            {
                int matchedSetSize = parameters.Count;
                // The count is clamped to the slot count. For example, 10 parameters enable all 8
                // slots and none beyond.
                if (matchedSetSize > _displayMetaDataSet.Count)
                {
                    matchedSetSize = _displayMetaDataSet.Count;
                }

                // set enabled state for the subset of matched labels/parameters
                for (int i = 0; i < matchedSetSize; i++)
                {
                    _displayMetaDataSet[i].IsEnabled = true;
                }

                // set disabled state for all other parameters (those not in the subset)
                for (int i = matchedSetSize; i < _displayMetaDataSet.Count; i++)
                {
                    _displayMetaDataSet[i].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Indexes at or past the slot count are ignored rather than thrown on.
        /// </summary>
        private void UpdateSeriesLabel(ushort itemIndex, string labelText)
        {
            // protect overflow
            if (itemIndex < _displayMetaDataSet.Count)
            {
                _displayMetaDataSet[itemIndex].Title = labelText;
            }
        }

        /// <summary>
        /// Updates the series by appending a new data point. Parameters are skipped if no parameters are selected for display
        /// </summary>
        /// <param name="setOfDataSeries">set of data series to update</param>
        /// <param name="itemToAdd">data item to add to its matching data series</param>
        private void UpdateDataSeries(DataSeriesSet<OxyPlot.DataPoint> setOfDataSeries, DataCaptureDisplayItem itemToAdd)
        {
            try
            {
                foreach (var parameterElement in itemToAdd.Parameters)
                {
                    try
                    {
                        // only if there are parameters selected for display, can we proceed and process
                        // this parameter
                        if (_selectedParamNames != null)
                        {
                            // convert the timestamp to an equivalent double value to plot on the date-time axis
                            var pointToAdd = new DataPoint(DateTimeAxis.ToDouble(itemToAdd.TimeStamp), double.Parse(parameterElement.Value.ToString()));

                            // map the parameter name to a series index and update collection of data points
                            int parameterIndex = _selectedParamNames.GetItemIndex(parameterElement.Name);
                            // A result of -1 means the parameter is not among the selected names,
                            // so it is not plotted.
                            if (parameterIndex != -1)
                            {
                                setOfDataSeries.AddDataPointToSeries(parameterIndex, parameterElement.Name, pointToAdd);
                            }
                        }
                    }
                    catch (FormatException) { }
                    catch (OverflowException) { }
                }

                // Refresh all the data series
                RefreshDataSeries();
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
