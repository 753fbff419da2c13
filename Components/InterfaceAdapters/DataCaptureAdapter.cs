/*
 * Coordinates data capture between a capture interactor and three groups of presenters: control
 * presenters that list selectable parameters, chart presenters and capture-data presenters. When
 * the connection broker reports an active device, or when a control presenter registers, the
 * device's configured display elements are queued on the UI dispatcher to fill each control
 * presenter's parameter list. SetupDataCapture turns a filter into sorted title lists for the
 * presenters and hands the filter to the interactor. StartDataCapture then opens presenter
 * sessions and gives the interactor two callbacks, which forward captured items to the presenters.
 * The chart callback renames parameters through the display list taken from the control
 * presenters, and both callbacks drop items while paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

using ConfigurationSettingsInterfaces;

using CoreComponents.DomainEntities;
using CoreComponents.UseCaseInteractors;

using DeviceDataModel;

using InterfaceAdapters.Presenters;
using InterfaceAdapters.Resources;

using ConnectionManagerInterfaces;

using SystemLogger;

namespace InterfaceAdapters
{
    public class DataCaptureAdapter : IDataCaptureAdapter
    {
        public DataCaptureAdapter(IDataCaptureInteractor dataCaptureInteractor,
                            IAppSettingsConfig appConfig,
                            ISystemLogWrapper logger,
                            IDeviceConnectionBroker connectionBroker)
        {

            _dataCaptureInteractor = dataCaptureInteractor;
            _appConfig = appConfig;
            _logger = logger;
            _connectionBroker = connectionBroker;

            // Once registered, a device change can arrive at any time and rebuild the control
            // presenters' parameter lists; if no control presenter is registered yet, that rebuild
            // does nothing.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

        }

        /// <summary>
        /// The device is stored first because InitDisplayParameterSet reads _activeDevice to pick
        /// the display elements for its family and variant.
        /// </summary>
        private void DeviceChangedHandler(DeviceData activeDevice)
        {
            _activeDevice = activeDevice;

            InitDisplayParameterSet();
        }
        #region IDataCaptureAdapter Interface implementation


        #region Panel setup
        public void RegisterControlPresenter(IDataCapturePresenter presenter)
        {
            _controlPresenters.Add(presenter);

            // This re-runs initialisation for every registered control presenter, not only the new
            // one. Rows already present are skipped by title in PopulateContentDisplays, so
            // repeated runs do not duplicate them.
            InitDisplayParameterSet();
        }

        public void RegisterChartPresenter(IDataParamChartPresenter presenter)
        {
            // Duplicate registrations are ignored. A new chart presenter is sent the current chart
            // selection at once, and that selection is null until SetupDataCapture has supplied
            // chartable parameters.
            if (!_chartPresenters.Contains(presenter))
            {
                _chartPresenters.Add(presenter);
                // This pushes the selection to every chart presenter, not only the one just added.
                UpdateChartDisplayParameters(_chartParameters);
            }
        }

        public void RegisterCaptureDataPresenter(IDataParamChartPresenter presenter)
        {
            // The same rules apply as for chart presenters, but the capture-data title list is
            // used.
            if (!_captureDataPresenters.Contains(presenter))

            {
                _captureDataPresenters.Add(presenter);
                UpdateCaptureDataDisplayParameters(_dataCaptureParameters);
            }
        }

        public void Reset()
        {
            // Chart presenters are reset first. StopDataCapture then stops the interactor and ends
            // the sessions of both presenter groups.
            ResetChartDisplay();
            StopDataCapture();
        }

        #endregion

        #region Setup Data Capture methods
        /// <summary>
        /// Nothing happens until a device is known and display settings exist. One work item is
        /// queued on the UI dispatcher for each pair of control presenter and configured element,
        /// so the presenter lists change on the UI thread, and only after this method has returned.
        /// </summary>
        public void InitDisplayParameterSet()
        {
            if (_activeDevice != null)
            {  
                if(_appConfig != null && _appConfig.DisplaySettings!= null)
                {
                    var displayConfigSet = _appConfig.DisplaySettings.Displays;

                    try
                    {
                        // Elements are chosen by the logging-parameters feature id together with
                        // the device family and variant. A failure here happens before anything is
                        // queued and is caught by the outer handler.
                        var elements = _appConfig.GetFeatureDisplayElements(ResourceStrings.LoggingParametersConfigId,
                                                                        _activeDevice.DeviceFamily, 
                                                                        _activeDevice.DeviceVariant);

                        foreach (var presenter in _controlPresenters) 
                        {
                            foreach (var element in elements)
                            {
                                // Each foreach iteration has its own presenter and element
                                // variables, so every queued lambda works on its own pair.
                                // BeginInvoke does not wait, so exceptions raised later on the
                                // dispatcher need the inner catch; the outer catch cannot see
                                // them.
                                Application.Current.Dispatcher.BeginInvoke(
                                   new Action(() =>
                                   {
                                       try
                                       {
                                           PopulateContentDisplays(element, presenter);
                                       }
                                       catch
                                       {
                                           _logger.Error("Error initialising display parameters for active device.");
                                       }
                                   }));
                            }
                        }

                    }
                    catch
                    {
                        _logger.Error("Error initialising display parameters for active device.");
                    }
                }
            }
        }

        /// <summary>
        /// The display name and parameter name are read from the item by reflection, using property
        /// names held in resources, so any element type that exposes those two properties works. If
        /// no title property exists, the item is ignored. When a title property exists, the
        /// parameter property is assumed to exist as well.
        /// </summary>
        public void PopulateContentDisplays<T>(T item, IDataCapturePresenter presenter)
        {

            PropertyInfo[] propertyInfos;

            //get all the properties for T
            propertyInfos = item.GetType().GetProperties();

            IEnumerable<PropertyInfo> title = propertyInfos.Where(x => x.Name == ResourceStrings.DisplayNameConfigId);
            IEnumerable<PropertyInfo> param = propertyInfos.Where(x => x.Name == ResourceStrings.DisplayParameterConfigId);
            if (title.Count() != 0)
            {
                var identifier = title.First().GetValue(item);
                var value = param.First().GetValue(item);

                if (presenter.DisplayParameters != null)
                {
                    // Rows are keyed by title, so an element whose title is already listed is not
                    // added again, whatever its parameter. For example, an element titled Speed
                    // with parameter P1 adds one row with Title Speed, Parameter P1 and a
                    // one-second interval.
                    if (!presenter.DisplayParameters.Any(x => x.Title.Equals(identifier)))
                    {
                        presenter.DisplayParameters?.Add(new DataCaptureDisplayData
                        {
                            Title = identifier.ToString(),
                            Parameter = value.ToString(),
                            Interval = TimeSpan.FromSeconds(1)
                        });
                    }

                    presenter.DisableChartOptionForNonApplicableItems();
                    // _displayParameters ends up holding the collection returned by whichever
                    // control presenter was processed last. ChartDataItemAvailable uses it to map
                    // raw parameter names to titles.
                    _displayParameters = presenter.DisplayParameters;
                }
            }
        }

        public void SetupDataCapture(DataCaptureFilter selectedParams)
        {
            if (selectedParams.ChartableParams != null && selectedParams.ChartableParams.Count > 0)
            {
                // Only entries flagged Chart are kept, as titles in alphabetical order. For
                // example, entries B (Chart), A (Chart) and C (not Chart) give [A, B].
                _chartParameters = selectedParams.ChartableParams
                                                    .Where(x => x.Chart)
                                                    .OrderBy(x => x.Title)
                                                    .Select(x => x.Title).ToList();

                UpdateChartDisplayParameters(_chartParameters);
            }
            else
            {
                // A null or empty chartable list resets the chart presenters but leaves the
                // previous _chartParameters in place, so a later StartDataCapture still passes the
                // old selection.
                ResetChartDisplay();
            }

            // Unlike the chart branch, there is no else here: an empty capture list keeps the
            // earlier _dataCaptureParameters and leaves the capture presenters untouched.
            if (selectedParams.ParamsToCapture != null && selectedParams.ParamsToCapture.Count > 0)
            {
                _dataCaptureParameters = selectedParams.ParamsToCapture
                                                .Where(x => x.Log)
                                                .OrderBy(x => x.Title)
                                                .Select(x => x.Title).ToList();

                UpdateCaptureDataDisplayParameters(_dataCaptureParameters);
            }

            // The interactor receives the whole filter object, including entries with neither the
            // Chart nor the Log flag set.
            _dataCaptureInteractor.SetupDataCapture(new DataCaptureSettings
                                                    {
                                                        Filter = selectedParams
                                                    });
        }
        #endregion

        #region Parameter display setup

        public void UpdateChartDisplayParameters(ICollection<string> parameters)
        {
            foreach (var presenter in _chartPresenters)
            {
                presenter.UpdateSelectedParameters(parameters);
            }
        }

        public void UpdateCaptureDataDisplayParameters(ICollection<string> parameters)
        {
            foreach (var presenter in _captureDataPresenters)
            {
                presenter.UpdateSelectedParameters(parameters);
            }

        }

        public void ResetChartDisplay()
        {
            foreach (var presenter in _chartPresenters)
            {
                presenter.Reset();
            }
        }
        #endregion

        #region Start/Stop Data Capture
        /// <summary>
        /// Presenter sessions are opened before the interactor is started. They receive the title
        /// lists from the last SetupDataCapture, which are still null if it was never called. The
        /// two handlers passed below are the entry points for all later captured data.
        /// </summary>
        public void StartDataCapture(bool chartingActive,  bool logToFile = false, string destinationFile = null)
        {
            foreach (var presenter in _chartPresenters)
            {
                presenter.StartPresentationSession(_chartParameters, chartingActive);
            }

            foreach(var presenter in _captureDataPresenters)
            {
                presenter.StartPresentationSession(_dataCaptureParameters, chartingActive);
            }

            _dataCaptureInteractor.StartDataCapture(new DataCaptureSettings
                                                    {
                                                        DataCaptureDestination = destinationFile,
                                                        CaptureDataHandler = CaptureDataItemAvailable,
                                                        ChartDataHandler = ChartDataItemAvailable,
                                                        RecordData = logToFile
                                                    });

        }

        public void StopDataCapture()
        {
            // The interactor is stopped before the sessions of both presenter groups are closed.
            _dataCaptureInteractor.StopDataCapture();

            foreach (IDataParamChartPresenter presenter in _chartPresenters)
            {
                presenter.StopPresentationSession();
            }

            foreach(var presenter in _captureDataPresenters)
            {
                presenter.StopPresentationSession();
            }
        }
        #endregion

        #region Capture Data Handlers

        /// <summary>
        /// Sends each captured item to every capture-data presenter, keeping the raw parameter
        /// names rather than titles. Items are dropped while paused or when they carry no
        /// parameters. A new display item is built for each presenter, but all of them share the
        /// same parameter list.
        /// </summary>
        public void CaptureDataItemAvailable(DataCaptureItem item)
        {
            if (!PausedChart && item.Params != null && item.Params.Count > 0)
            {
                IList<DataCaptureParameter> displayParams = new List<DataCaptureParameter>();
                foreach (var param in item.Params)
                {
                    displayParams.Add(new DataCaptureParameter(param.Name,  param.Value));
                }

                if (displayParams.Count > 0)
                {
                    foreach(var presenter in _captureDataPresenters)
                    {
                        var displayItem = new DataCaptureDisplayItem(displayParams, item.TimeStamp);
                        presenter.DisplayItemUpdateAvailable(displayItem);
                    }
                }
            }
        }
        #endregion
        #region Chart Data Handlers

        /// <summary>
        /// Builds the chart item by renaming each raw parameter to the title of the first display
        /// row whose Parameter matches, and drops parameters with no match. For example, P1=5 and
        /// P9=2 with one row (Speed, P1) give [Speed=5]; an item with no match is not sent. Nothing
        /// is sent until a control presenter has supplied _displayParameters.
        /// </summary>
        public void ChartDataItemAvailable(DataCaptureItem item)
        {
            if (!PausedChart && item.Params != null && _displayParameters != null && item.Params.Count > 0)
            {
                IList<DataCaptureParameter> displayParams = new List<DataCaptureParameter>();
                foreach (var param in item.Params)
                {
                    foreach (var dparam in _displayParameters)
                    {
                        if (param.Name == dparam.Parameter)
                        {
                            displayParams.Add(new DataCaptureParameter(dparam.Title,  param.Value));
                            break;
                        }
                    }
                }

                if (displayParams.Count > 0)
                {
                    foreach(var presenter in _chartPresenters)
                    {
                        var displayItem = new DataCaptureDisplayItem(displayParams, item.TimeStamp);
                        presenter.DisplayItemUpdateAvailable(displayItem);
                    }
                }
            }
        }
        #endregion

        #region Chart Display Controls
        /// <summary>
        /// Restarts chart sessions with a null parameter collection, unlike StartDataCapture, and
        /// does not touch the interactor.
        /// </summary>
        public void StartChartDisplay()
        {
            foreach (var presenter in _chartPresenters)
            {
                presenter.StartPresentationSession(null);
            }
        }

        public void StopChartDisplay()
        {
            foreach (var presenter in _chartPresenters)
            {
                presenter.StopPresentationSession();
            }
        }

        public void StartDataView()
        {
            foreach(IDataParamChartPresenter presenter in _captureDataPresenters)
            {
                presenter.StartPresentationSession(null);
            }
        }

        public void PauseChartDisplay()
        {
            // Pausing sets the flag, so both data handlers discard items, and also pauses the
            // interactor itself.
            PausedChart = true;
            _dataCaptureInteractor.Pause();
        }

        public void ResumeChartDisplay()
        {
            PausedChart = false;

            _dataCaptureInteractor.Resume();
        }
        #endregion
        /// <summary>
        /// Read by both data handlers, and set only by PauseChartDisplay and ResumeChartDisplay.
        /// </summary>
        private bool PausedChart { get; set; }
        #endregion


        #region Utility methods
        private DataCaptureDisplayItem ConvertDataCaptureItemsForDisplay(DataCaptureItem item)
        {
            return new DataCaptureDisplayItem(item.Params, item.TimeStamp);
        }
        #endregion


        private readonly List<IDataCapturePresenter> _controlPresenters = new List<IDataCapturePresenter>();
        private readonly List<IDataParamChartPresenter> _chartPresenters = new List<IDataParamChartPresenter>();
        private readonly List<IDataParamChartPresenter> _captureDataPresenters = new List<IDataParamChartPresenter>();
        private IAppSettingsConfig _appConfig;
        private IDataCaptureInteractor _dataCaptureInteractor;
        private IDeviceConnectionBroker _connectionBroker;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// Shared between PopulateContentDisplays, which sets it from dispatcher work items, and
        /// ChartDataItemAvailable, which reads it.
        /// </summary>
        private ICollection<IDataCaptureSelectedParameter> _displayParameters;
        /// <summary>
        /// Both title lists stay null until SetupDataCapture sees a non-empty list of the matching
        /// kind.
        /// </summary>
        private ICollection<string> _chartParameters;
        private ICollection<string> _dataCaptureParameters;
        private DeviceData _activeDevice;

    }

}
