using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;
using ConnectionManagerInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Class that handles data capture. It begins automatically capturing data
    /// when a device that has the 'Auto' log setting is activated
    /// The data captured is based on the saved data capture settings for that device
    /// The logged data is saved in the designated output file WITH a timestamp. i.e. 
    /// Time at which reading was made
    /// Values at that time
    /// </summary>
    public sealed class DataCaptureInteractor : BaseInteractor, IDataCaptureInteractor, IDisposable
    {
        //Data capture settings
        private volatile bool _handleDataCapture;

        /// <summary>
        /// Pausing affects charting and logging alike: items that arrive while paused are
        /// discarded.
        /// </summary>
        private bool _isPaused;

        //Gateway used to get actual data to be logged
        private IDataCaptureGateway _dataCaptureGateway;

        //Gateway to log data to
        private IDataRecorderGateway _dataRecorder;

        //Broker to check for active device
        private IDeviceConnectionBroker _connectionBroker;

        private DeviceData _activeDevice;

        private ManualResetEvent _processCaptureDataEvent = new ManualResetEvent(false);

        private DateTime _startTime;

        // Minimum interval in seconds
        private double _minIntervalInSecs = 1;

        //Time of the last recorded capture item (either displayed or saved to file)
        private DateTime _lastItemTime = DateTime.MinValue;

        //Time limit applied to the adjustment of csv log time
        private double TIME_ADJUSTMENT_LIMIT_MULTIPLIER = 30;

        //Filter used for displayed chartable parameters at any given time
        private DataCaptureFilter _filter;

        /// <summary>
        /// Starts at construction time, so an item older than this is seen as a non-positive gap by
        /// the chart throttle.
        /// </summary>
        private DateTime _lastChartableItemUpdateTime = DateTime.Now;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataCaptureGateway">Gateway to capture data</param>
        /// <param name="dataRecorder">Recorder to log data</param>
        /// <param name="connectionBroker">Connection broker to serve active connections</param>
        public DataCaptureInteractor(IDataCaptureGateway dataCaptureGateway,
            IDataRecorderGateway dataRecorder, IDeviceConnectionBroker connectionBroker)
        {
            _dataCaptureGateway = dataCaptureGateway;
            _dataRecorder = dataRecorder;
            _connectionBroker = connectionBroker;
            _startTime = DateTime.Now;

            //Register for active device change notifications
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        private Action<DataCaptureItem> CaptureDataHandler { get; set; }

        private Action<DataCaptureItem> ChartDataHandler { get; set; }

        /// <summary>
        /// Start data capture. Note that the data will only be recorded
        /// if the 'Auto' log option is checked for the device
        /// </summary>
        /// <param name="request">Data capture settings</param> 
        public void StartDataCapture(DataCaptureSettings request)
        {
            // Every start resets the chart throttle count and the last-saved time, so a new
            // session begins with unthrottled updates.
            StartRequestDataProcessing("data_logging_interactor");

            //Let's store the handlers
            CaptureDataHandler = request.CaptureDataHandler;
            ChartDataHandler = request.ChartDataHandler;
            _chartUpdateCount = 0;
            _lastItemTime = DateTime.MinValue;

            if (request.Filter != null)
            {
                ConfigureDataCapture(request.Filter);
            }

            //If the destination file has been identified,change it
            if (!string.IsNullOrEmpty(request.DataCaptureDestination))
            {
                _dataRecorder.DestinationFile = request.DataCaptureDestination;
            }

            // Items can be captured and charted without recording; only this flag starts writing
            // to the file.
            if (request.RecordData)
            {
                _dataRecorder.StartRecording();
            }

            //Start capture of data
            _handleDataCapture = true;
            //Switch on event processing
            _processCaptureDataEvent.Set();
        }

        public void StopDataCapture()
        {
            //Stop data capture
            _handleDataCapture = false;
            _processCaptureDataEvent.Reset();
            ChartDataHandler = null;

            //Stop the logger...
            _dataRecorder.StopRecording();
        }

        /// <summary>
        /// Pause graphing of capture items
        /// </summary>
        public void Pause()
        {
            _isPaused = true;
        }

        /// <summary>
        /// Resume capture of chartable items
        /// </summary>
        public void Resume()
        {
            _isPaused = false;
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Alter the data capture settings
        /// </summary>
        public void SetupDataCapture(DataCaptureSettings request)
        {
            //request.Settings contains a subset of the application data capture settings
            _dataCaptureGateway.SetupDataCapture(request.Filter);
            _filter = request.Filter;

            //Determine the minimum log interval so that it can be passed on to the csv generator later
            ConfigureDataCapture(request.Filter);
        }

        /// <summary>
        /// The smallest parameter interval sets the save spacing; for intervals of 2 s and 5 s it
        /// becomes 2. An empty or null filter leaves the previous value.
        /// </summary>
        private void ConfigureDataCapture(DataCaptureFilter filter)
        {
            if (filter != null && filter.ParamsToCapture != null && filter.ParamsToCapture.Count > 0)
            {
                var result = from x in filter.ParamsToCapture select x.Interval;
                _minIntervalInSecs = result.Min().TotalSeconds;
            }
        }

        #region BaseInteractor Functions
        /// <summary>
        /// Function that runs in main processing loop
        /// </summary>
        protected override void ProcessDataAndControl()
        {
            //Check whether to start data capture or stop it
            while (!Closing)
            {
                //Wait for data capture
                if (_processCaptureDataEvent.WaitOne(1000))
                {
                    if (_handleDataCapture)
                    {
                        ProcessFilteredCaptureData();
                    }
                    else
                    {
                        _processCaptureDataEvent.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// This function is used to handle requests to process capture data that is filtered
        /// </summary>
        public void ProcessFilteredCaptureData()
        {
            // Nothing is processed until a filter has been set up, even if capture is running.
            if (_filter != null)
            {
                //Limit the parameters that colled data will be processed for
                var filter = (DataCaptureFilter)_filter.Clone();

                var loggingParams = from x in filter.ParamsToCapture where x.Log select x.Title;
                _dataRecorder.ApplySelectedLoggingParameters(loggingParams.ToArray());

                //Get any available capture data
                DataCaptureItem itemToProcess = _dataCaptureGateway.GetNextItem();

                //Process data items if any
                if (itemToProcess != null && itemToProcess.Params.Count > 0)
                {
                    //If in the paused state, discard the item
                    if (_isPaused)
                    {
                        // The last-saved time is cleared so the first item after resuming is saved
                        // unadjusted instead of being snapped to before the pause.
                        _lastItemTime = DateTime.MinValue;
                        return;
                    }

                    //Then check if there's any chartable item to process
                    if (filter.ChartableParams.Count > 0 && ChartDataHandler != null)
                    {
                        //Create a clone of the selected capture item and remove the non-chartable items from it
                        DataCaptureItem chartableItemToProcess = (DataCaptureItem)itemToProcess.Clone();
                        chartableItemToProcess.FilterAndUpdateChartableParams(filter.ChartableParams, _startTime);

                        //Then process chartable capture request
                        var displayParams = from x in filter.ChartableParams select x.Parameter;
                        HandleChartDisplayParameters(chartableItemToProcess, displayParams);
                    }

                    //Check the data capture filter to see which recordable parameters are to be saved
                    if (_handleDataCapture && filter.ParamsToCapture.Count > 0)
                    {
                        itemToProcess.FilterAndUpdateParams(filter.ParamsToCapture, _startTime);

                        //Then process recordable data
                        HandleRecordableParameters(itemToProcess);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up on dispose
        /// </summary>
        public void Dispose()
        {
            // Dispose stops capture and recording first, then sets the closing flag so the
            // processing loop ends within about a second.
            StopDataCapture();
            Closing = true;
        }
        #endregion

        private void HandleRecordableParameters(DataCaptureItem dataItem)
        {
            //If the data recorder has been activated
            if (_dataRecorder.StartedRecording() && dataItem.Params.Count > 0)
            {
                //Add any additional calculated parameters to the list of recordable items
                DataCaptureItem capturedItem = _dataCaptureGateway.FormatCaptureData(dataItem);

                // The gap is measured against the last saved item, not the last item received, so
                // skipped items widen it.
                double diff = dataItem.TimeStamp.Subtract(_lastItemTime).TotalSeconds;

                //Only process data if the interval has passed
                if ((dataItem.TimeStamp.Second != _lastItemTime.Second) ||
                    (dataItem.TimeStamp.Minute != _lastItemTime.Minute))
                {
                    // Saved only if the wall-clock second has changed and more than half the
                    // minimum interval has passed; with a 2 s minimum, an item 1.2 s later is
                    // saved and one 0.8 s later is not.
                    if (diff > (0.5 * _minIntervalInSecs))
                    {
                        AdjustDataCaptureTime(capturedItem, diff);
                        _dataRecorder.SaveDataItem(capturedItem);

                        //Notify the UI
                        CaptureDataHandler?.Invoke(capturedItem);
                        _lastItemTime = capturedItem.TimeStamp;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps the timestamp to the previous one plus the minimum interval, giving evenly spaced
        /// log rows. For example, with a 1 s minimum, an item 1.4 s after one stamped 10:00:05 is
        /// stamped 10:00:06.
        /// </summary>
        private void AdjustDataCaptureTime(DataCaptureItem dataCaptureItem, double secondsSinceLastCaptureItem)
        {
            //If there was a timing issue and data points are to be discounted then adjust the recorded time by adding the
            //minimum time to set interval
            if (_lastItemTime != DateTime.MinValue)
            {
                double maxTimeSecondsToAdjust = TIME_ADJUSTMENT_LIMIT_MULTIPLIER * _minIntervalInSecs;
                // Gaps of half a second or less, gaps at or beyond the window, and exact intervals
                // keep their real time, so a long outage still shows in the log.
                if ((secondsSinceLastCaptureItem > 0.5) && (secondsSinceLastCaptureItem < maxTimeSecondsToAdjust)
                    && (secondsSinceLastCaptureItem != _minIntervalInSecs))
                {
                    // Later gaps are measured from this adjusted time, so the snapping can carry
                    // forward from one item to the next.
                    dataCaptureItem.TimeStamp = _lastItemTime.AddSeconds(_minIntervalInSecs);
                }
            }
        }

        /// <summary>
        /// Counts chart updates sent since the last start; the more updates, the longer the wait
        /// before the next one.
        /// </summary>
        private ulong _chartUpdateCount;

        private const ulong ITEM_THROTTLING_LEVEL1_THRESHOLD = 50;
        private const ulong ITEM_THROTTLING_LEVEL2_THRESHOLD = 100;
        private const ulong ITEM_THROTTLING_LEVEL3_THRESHOLD = 150;
        private const ulong ITEM_THROTTLING_LEVEL4_THRESHOLD = 200;
        private const ulong ITEM_THROTTLING_LEVEL5_THRESHOLD = 250;
        private const ulong ITEM_THROTTLING_LEVEL6_THRESHOLD = 300;
        private const ulong ITEM_THROTTLING_LEVEL7_THRESHOLD = 350;
        /// <summary>
        /// Each level's threshold pairs with the wait below; after 400 updates the chart gets at
        /// most one update per 50 s.
        /// </summary>
        private const ulong ITEM_THROTTLING_LEVEL8_THRESHOLD = 400;

        private const double FILTER_LEVEL1_WAIT_SECONDS = 3;
        private const double FILTER_LEVEL2_WAIT_SECONDS = 5;
        private const double FILTER_LEVEL3_WAIT_SECONDS = 10;
        private const double FILTER_LEVEL4_WAIT_SECONDS = 15;
        private const double FILTER_LEVEL5_WAIT_SECONDS = 20;
        private const double FILTER_LEVEL6_WAIT_SECONDS = 30;
        private const double FILTER_LEVEL7_WAIT_SECONDS = 40;
        private const double FILTER_LEVEL8_WAIT_SECONDS = 50;


        private void HandleChartDisplayParameters(DataCaptureItem dataItemToProcess,
            IEnumerable<string> displayParameters)
        {
            //Check for minimum wait time interval before updating chart
            if (!DiscardItemUpdate(dataItemToProcess.TimeStamp))
            {
                if (displayParameters != null && dataItemToProcess != null)
                {
                    //make sure to add the parameters according to the received order, i.e. FForce, Power, DP
                    if (dataItemToProcess.Params?.Count > 0)
                    {
                        // Parameters are sorted by name, so the chart always receives series in a
                        // fixed order whatever order the device sends.
                        var itemToDisplay = new DataCaptureItem(dataItemToProcess.Params
                            .Where(x => displayParameters.Contains(x.Name)).OrderBy(x => x.Name));

                        ChartDataHandler?.Invoke(itemToDisplay);
                        // The count stops at its maximum instead of wrapping back to zero, which
                        // would remove the throttling.
                        if (_chartUpdateCount < ulong.MaxValue)
                        {
                            _chartUpdateCount++;
                        }
                    }
                }
            }
        }

        private void DeviceChangedHandler(DeviceData activeDevice)
        {
            _activeDevice = activeDevice;

            _dataCaptureGateway.ActiveDevice = _activeDevice;
        }

        /// <summary>
        /// Below 50 updates only items no newer than the last charted one are dropped. For example,
        /// after 120 updates an item 4 s after the last one is dropped, since 5 s are required.
        /// </summary>
        private bool DiscardItemUpdate(DateTime latestItemTime)
        {
            bool discardUpdate = false;
            TimeSpan diff = latestItemTime - _lastChartableItemUpdateTime;

            double totalSecondsSinceLast = diff.TotalSeconds;

            if (_chartUpdateCount > ITEM_THROTTLING_LEVEL8_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL8_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL7_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL7_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL6_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL6_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL5_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL5_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL4_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL4_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL3_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL3_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL2_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL2_WAIT_SECONDS);
            }
            else if (_chartUpdateCount > ITEM_THROTTLING_LEVEL1_THRESHOLD)
            {
                discardUpdate = (totalSecondsSinceLast < FILTER_LEVEL1_WAIT_SECONDS);
            }
            else if ((_chartUpdateCount > 0) && (totalSecondsSinceLast <= 0))
            {
                discardUpdate = true;
            }

            // The reference time moves only when an update is accepted, so discarded items do not
            // reset the wait.
            if (!discardUpdate)
            {
                _lastChartableItemUpdateTime = latestItemTime;
            }

            return discardUpdate;
        }
    }
}
