/*
 * Shows captured device parameters as a table of up to eleven fixed columns, the first being the
 * time. A capture adapter drives it through the presenter methods: a session start or a new
 * selection rebuilds HeaderParams, and each display item becomes one row in ParamDisplay whose
 * cells line up by index with HeaderParams. The view binds to fixed HeaderParamN and
 * ParamNVisibility properties that read HeaderParams by position, so every in-place change to that
 * list must be followed by RefreshColumnsDisplay. Both collections are registered with a shared
 * lock so WPF bindings can read them while updates arrive on other threads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Caliburn.Micro;
using InterfaceAdapters;
using InterfaceAdapters.Presenters;
using DeviceDataModel;
using nST2.Resources;
using nST2.models;
using ConnectionManagerInterfaces;
using ConfigurationSettingsInterfaces;
using SystemLogger;

namespace nST2.viewmodels
{
    public class DataCaptureTabularViewModel : Screen, IDataCaptureTabularViewModel, ViewModelBase, IDataParamChartPresenter
    {
        private ISystemLogWrapper _logger;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        private IDataCaptureAdapter _dataCaptureAdapter;
        private IAppSettingsConfig _appConfig;
        /// <summary>
        /// Display settings entries whose Id matches the data capture parameters config id, filled
        /// once in the constructor.
        /// </summary>
        private List<Display> _displayData;
        private DataCaptureItem _captureItem;
        /// <summary>
        /// Column titles in display order; after UpdateHeaders index 0 holds "Time", and cell
        /// positions in each row use the same indices.
        /// </summary>
        private List<string> _headerParams;
        private List<string> _value;
        private List<Visibility> _visibilityParams;
        /// <summary>
        /// Number of columns the view exposes; UpdateHeaders pads HeaderParams with empty titles up
        /// to this count, and HeaderParam1 to HeaderParam11 cover indices 0 to 10.
        /// </summary>
        private const int MAX_HEADER_PARAMS = 11;

        private IEnumerable<Element> _displayElements;
        /// <summary>
        /// Static, so every instance shares one lock object for collection synchronization.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// One entry per table row, built by UpdateDataDisplay; cleared on reset, on a new
        /// selection and when MAX_NUMBER_OF_ENTRIES is reached.
        /// </summary>
        public ObservableCollection<DataCaptureTabularDisplayData> ParamDisplay { get; set; }

        public DataCaptureItem CaptureItem
        {
            get
            {
                return _captureItem;
            }
            set
            {
                _captureItem = value;
                NotifyOfPropertyChange(() => CaptureItem);
            }
        }
        public List<string> HeaderParams
        {
            get
            {
                return _headerParams;
            }
            set
            {
                _headerParams = value;
                NotifyOfPropertyChange(() => HeaderParams);
            }
        }
        public List<string> Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                NotifyOfPropertyChange(() => Value);
            }
        }
        public List<Visibility> VisibilityParams
        {
            get
            {
                return _visibilityParams;
            }
            set
            {
                _visibilityParams = value;
                NotifyOfPropertyChange(() => VisibilityParams);
            }
        }

        /// <summary>
        /// Returns the title at index, or an empty string when HeaderParams is shorter, so columns
        /// beyond the current list show no title instead of throwing.
        /// </summary>
        private string GetHeaderValueOrDefault(in ushort index)
        {
            var param = string.Empty;
            if (HeaderParams.Count > index)
            {
                param = HeaderParams[index];
            }
            return param;
        }
        /// <summary>
        /// Collapsed unless a non-empty title exists at index; padded empty titles and indices past
        /// the end both hide their column. For example, with Time plus three selected parameters,
        /// indices 0 to 3 are Visible and 4 to 10 Collapsed.
        /// </summary>
        private Visibility GetVisibilityValue(in ushort index)
        {
            var param = Visibility.Collapsed;
            if (HeaderParams.Count > index && !string.IsNullOrEmpty(HeaderParams[index]))
            {
                param = Visibility.Visible;
            }
            return param;
        }
      
        /// <summary>
        /// Fixed, position-based column titles for the view; each reads HeaderParams live and
        /// raises no change event itself, so updates reach the view only through
        /// RefreshColumnsDisplay.
        /// </summary>
        public string HeaderParam1
        {
            get
            {
               return GetHeaderValueOrDefault(0);
            }
            set { }
        }      

        public string HeaderParam2
        {
            get
            {
                return GetHeaderValueOrDefault(1);
            }
            set { }
        }

        public string HeaderParam3
        {
            get
            {
                return GetHeaderValueOrDefault(2);
            }
            set { }

        }

        public string HeaderParam4
        {
            get
            {
                return GetHeaderValueOrDefault(3);
            }
            set { }

        }

        public string HeaderParam5
        {
            get
            {
                return GetHeaderValueOrDefault(4);
            }
            set { }

        }
        public string HeaderParam6
        {
            get
            {
                return GetHeaderValueOrDefault(5);
            }
            set { }

        }
        public string HeaderParam7
        {
            get
            {
                return GetHeaderValueOrDefault(6);
            }
            set { }

        }
        public string HeaderParam8
        {
            get
            {
                return GetHeaderValueOrDefault(7);
            }
            set { }

        }
        public string HeaderParam9
        {
            get
            {
                return GetHeaderValueOrDefault(8);
            }
            set { }

        }
        public string HeaderParam10
        {
            get
            {
                return GetHeaderValueOrDefault(9);
            }
            set { }

        }
        public string HeaderParam11
        {
            get
            {
                return GetHeaderValueOrDefault(10);
            }
            set { }

        }


        /// <summary>
        /// Column visibilities matching HeaderParam1 to HeaderParam11 by position, refreshed by the
        /// same RefreshColumnsDisplay call.
        /// </summary>
        public Visibility Param1Visibility
        {
            get
            {
                return GetVisibilityValue(0);
            }
            set { }

        }
        public Visibility Param2Visibility
        {
            get
            {
                return GetVisibilityValue(1);
            }
            set { }

        }
        public Visibility Param3Visibility
        {
            get
            {
                return GetVisibilityValue(2);
            }
            set { }

        }
        public Visibility Param4Visibility
        {
            get
            {
                return GetVisibilityValue(3);
            }
            set { }

        }
        public Visibility Param5Visibility
        {
            get
            {
                return GetVisibilityValue(4);
            }
            set { }

        }

        public Visibility Param6Visibility
        {
            get
            {
                return GetVisibilityValue(5);
            }
            set { }

        }

        public Visibility Param7Visibility
        {
            get
            {
                return GetVisibilityValue(6);
            }
            set { }

        }

        public Visibility Param8Visibility
        {
            get
            {
                return GetVisibilityValue(7);
            }
            set { }

        }

        public Visibility Param9Visibility
        {
            get
            {
                return GetVisibilityValue(8);
            }
            set { }

        }

        public Visibility Param10Visibility
        {
            get
            {
                return GetVisibilityValue(9);
            }
            set { }

        }

        public Visibility Param11Visibility
        {
            get
            {
                return GetVisibilityValue(10);
            }
            set { }

        }

        /// <summary>
        /// When the row count reaches this limit the whole table is cleared rather than trimmed.
        /// </summary>
        private readonly int MAX_NUMBER_OF_ENTRIES = 72000; // 20 hours worth of 1s entries
        /// <summary>
        /// Timestamp of the previous display item, used to throttle rows; it is updated for every
        /// item that gets through without an exception, whether or not a row was added.
        /// </summary>
        private DateTime _lastTimeStamp = DateTime.Now;
        /// <summary>
        /// Appended to the system status column title to widen that column; the data lookup for
        /// system status values searches for a title ending in this same padding.
        /// </summary>
        private readonly string SystemStatusHeaderPadding = "             ";

        public DataCaptureTabularViewModel(ISystemLogWrapper logger, IAppSettingsConfig appConfig,
                    IDeviceConnectionBroker connectionBroker, IDataCaptureAdapter dataCaptureAdapter)
        {
            _appConfig = appConfig;
            _logger = logger;
            _dataCaptureAdapter = dataCaptureAdapter;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            HeaderParams = new List<string>();
            // Lets WPF bindings read HeaderParams from other threads while holding _lock.
            BindingOperations.EnableCollectionSynchronization(HeaderParams, _lock);
            ParamDisplay = new BindableCollection<DataCaptureTabularDisplayData>();
            BindingOperations.EnableCollectionSynchronization(ParamDisplay, _lock);
            _displayData = _appConfig.DisplaySettings.Displays.Where(x => x.Id == ResourceStrings.DataCaptureParametersConfigId).ToList();
            // Registered last, after the collections exist, so presenter callbacks from the
            // adapter find them created.
            _dataCaptureAdapter.RegisterCaptureDataPresenter(this);
        }

        /// <summary>
        /// Turns one capture item into at most one table row. A row is added only when headers
        /// exist, the item's second or minute differs from the previous item's, and at least 0.5 s
        /// have passed. Example: previous 10:00:05.900, item 10:00:06.200 differs in second but is
        /// 0.3 s later, so it is dropped and _lastTimeStamp becomes 06.200; an item at 10:00:07.100
        /// is then 0.9 s later and produces a row.
        /// </summary>
        private void UpdateDataDisplay(DataCaptureDisplayItem item)
        {
            try
            {
                if (ParamDisplay.Count >= MAX_NUMBER_OF_ENTRIES)
                {
                    // The whole history is dropped at once, so the table restarts empty.
                    ParamDisplay.Clear();
                }
                var captureData = new DataCaptureTabularDisplayData();
                var timeStamp = item.TimeStamp;
                // Compares only the second and minute fields; hours and sub-second parts are not
                // part of this test.
                if (timeStamp.Second != _lastTimeStamp.Second || timeStamp.Minute != _lastTimeStamp.Minute)
                {
                    if (HeaderParams.Count >= 1)
                    {
                        if (timeStamp.Subtract(_lastTimeStamp).TotalSeconds > 0.5)
                        {
                            // Cell 0 holds the time; the empty cells fill the row to exactly
                            // HeaderParams.Count so each later cell can be set by header index.
                            captureData.ParamList.Add($"{timeStamp.ToLongTimeString()}");
                            for (int index = 0; index < HeaderParams.Count - 1; index++)
                            {
                                captureData.ParamList.Add(string.Empty);
                            }
                            // Parameters are matched to columns by exact name; names with no
                            // matching column are ignored, except the system status entry.
                            foreach (var param in item.Parameters.OrderBy(x => x.Name))
                            {
                                var index = HeaderParams.FindIndex(x => x == param.Name);
                                if (index >= 0)
                                {
                                    var value = string.Empty;
                                    // Numeric values are rounded to three decimals with halves
                                    // away from zero, e.g. 2.34567 becomes 2.346 and 1.0005
                                    // becomes 1.001; anything that does not parse is shown as its
                                    // string form.
                                    if (decimal.TryParse(param.Value.ToString(), out decimal paramValue))
                                    {
                                        value = $"{Decimal.Round(paramValue, 3, MidpointRounding.AwayFromZero)}";
                                    }
                                    else
                                    {
                                        value = param.Value.ToString();
                                    }
                                    captureData.ParamList[index] = value;
                                }
                                else if (param.Name == ResourceStrings.SystemStatusTitle)
                                {
                                    // The system status column title carries
                                    // SystemStatusHeaderPadding, so the lookup appends the same
                                    // padding.
                                    index = HeaderParams.FindIndex(x => x == (ResourceStrings.SystemStatusTitle + SystemStatusHeaderPadding));
                                    if (index >= 0)
                                    {
                                        captureData.ParamList[index] = param.Value.ToString();
                                    }
                                }
                            }
                            ParamDisplay.Add(captureData);
                        }
                    }
                }
                _lastTimeStamp = timeStamp;
            }
            catch (Exception ex)
            {
                // A failure while building the row is logged at debug level and the item is
                // skipped; since this happens before _lastTimeStamp is set, the timestamp does not
                // advance then.
                _logger.Debug("Problem updating tabular data display: " + ex.ToString());
            }
   
        }

        /// <summary>
        /// Rebuilds HeaderParams in place as Time followed by the given titles, pads it to
        /// MAX_HEADER_PARAMS with empty titles, then refreshes the bound column properties. With
        /// more than ten titles the list grows past eleven entries, and only the first eleven reach
        /// the view.
        /// </summary>
        private void UpdateHeaders(IEnumerable<string> headerTitles)
        {
            try
            {
                HeaderParams.Clear();
                HeaderParams.Add("Time");
                HeaderParams.AddRange(headerTitles);
                if(HeaderParams.Contains(ResourceStrings.SystemStatusParamName))
                {
                    var index = HeaderParams.FindIndex(x => x == ResourceStrings.SystemStatusParamName);
                    HeaderParams[index] += SystemStatusHeaderPadding; // System Status takes up twice the space as other columns so extend other column width
                }
                var numAdded = HeaderParams.Count;
                // Padding keeps indices 0 to 10 present so each HeaderParamN has an entry to read.
                while (MAX_HEADER_PARAMS > HeaderParams.Count)
                {
                    HeaderParams.Add(string.Empty);
                    ++numAdded;
                }
                RefreshColumnsDisplay();
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem updating headers in tabular data display: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the value unchanged with Visible when it is non-empty; otherwise returns an
        /// empty string with Hidden, which in WPF keeps the cell's layout space, unlike Collapsed.
        /// </summary>
        private string CheckVisibility(string paramValue, out Visibility paramCellVisibility)
        {
            var returnValue = string.Empty;
            paramCellVisibility = Visibility.Hidden;

            if (!string.IsNullOrEmpty(paramValue))
            {
                paramCellVisibility = Visibility.Visible;
                returnValue = paramValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Stores the new active device and, when one is present, loads its display elements for
        /// the data capture feature by family and variant; a null device keeps the previous
        /// elements.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            if(_activeDevice != null)
            {
               _displayElements = _appConfig.GetFeatureDisplayElements(ResourceStrings.DataCaptureParametersConfigId, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
            }
        }

        #region IDataParamChartPresenter

        /// <summary>
        /// Begins a session by clearing all rows and titles, then building headers from the
        /// selected parameters.
        /// </summary>
        public void StartPresentationSession(ICollection<string> selectedParameters, bool active = false)
        {
            Reset();
            UpdateHeaders(selectedParameters);
        }

        public void StopPresentationSession()
        {
            Reset();
        }

        /// <summary>
        /// A null selection leaves rows and headers as they are; otherwise existing rows are
        /// dropped first, since their cell positions follow the old header order.
        /// </summary>
        public void UpdateSelectedParameters(ICollection<string> selectedParameters = null)
        {
            if (selectedParameters != null)
            {
                ParamDisplay.Clear();
                UpdateHeaders(selectedParameters);
            }
         }

        /// <summary>
        /// Clears rows and titles; RefreshColumnsDisplay then makes every column read empty and
        /// Collapsed.
        /// </summary>
        public void Reset()
        {
            ParamDisplay.Clear();
            HeaderParams.Clear();
            RefreshColumnsDisplay();
        }

        /// <summary>
        /// Locks on this instance so concurrent item callbacks build rows one at a time and
        /// _lastTimeStamp is read and written in order.
        /// </summary>
        public void DisplayItemUpdateAvailable(DataCaptureDisplayItem item)
        {
            lock (this)
            {
                UpdateDataDisplay(item);
            }
        }

        #endregion

        /// <summary>
        /// HeaderParams is changed in place, which raises no change for the positional properties,
        /// so each of them is announced here for the view to read again.
        /// </summary>
        private void RefreshColumnsDisplay()
        {
            NotifyOfPropertyChange(() => HeaderParam1);
            NotifyOfPropertyChange(() => HeaderParam2);
            NotifyOfPropertyChange(() => HeaderParam3);
            NotifyOfPropertyChange(() => HeaderParam4);
            NotifyOfPropertyChange(() => HeaderParam5);
            NotifyOfPropertyChange(() => HeaderParam6);
            NotifyOfPropertyChange(() => HeaderParam7);
            NotifyOfPropertyChange(() => HeaderParam8);
            NotifyOfPropertyChange(() => HeaderParam9);
            NotifyOfPropertyChange(() => HeaderParam10);
            NotifyOfPropertyChange(() => HeaderParam11);
            NotifyOfPropertyChange(() => Param1Visibility);
            NotifyOfPropertyChange(() => Param2Visibility);
            NotifyOfPropertyChange(() => Param3Visibility);
            NotifyOfPropertyChange(() => Param4Visibility);
            NotifyOfPropertyChange(() => Param5Visibility);
            NotifyOfPropertyChange(() => Param6Visibility);
            NotifyOfPropertyChange(() => Param7Visibility);
            NotifyOfPropertyChange(() => Param8Visibility);
            NotifyOfPropertyChange(() => Param9Visibility);
            NotifyOfPropertyChange(() => Param10Visibility);
            NotifyOfPropertyChange(() => Param11Visibility);

        }
    }


}
