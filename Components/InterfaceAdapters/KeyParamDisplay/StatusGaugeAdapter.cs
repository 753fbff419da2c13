/*
 * Drives up to seven status gauges on every registered display for whichever device is currently
 * active. StartUpdateMonitoring hands two callbacks to the display interactor: ActiveDeviceUpdate
 * for device changes and DataParamsAvailable for live values. On a device change, DeviceSetup maps
 * each presenter's gauge slots from the configured display elements into the shared
 * _itemDataDictionary. It then builds one limit record per element and asks the gauge interactor
 * to read any limits that come from registers; replies return through
 * GaugeLimitValuesDataAvailable. Live values and limits are routed to the Gauge1 to Gauge7
 * properties by matching parameter names in _itemDataDictionary, optionally as a percentage of a
 * cached reference parameter.
 */
using CoreComponents.BoundaryInterfaces;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using PumpDataInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationSettingsInterfaces;
using SystemLogger;
using InterfaceAdapters.Resources;
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters.KeyParamDisplay
{
    public class StatusGaugeAdapter : IStatusGaugeAdapter
    {
        /// <summary>
        /// Divisor used by CalculateInterval: the gauge's max range is split into this many ticks,
        /// so a max of 250 gives an interval of 50.
        /// </summary>
        private readonly int NumberOfIntervalTicks = 5;
        /// <summary>
        /// Values whose magnitude is at or below this count as zero, so the percentage divisions
        /// that use them are skipped.
        /// </summary>
        private const double SMALL_NUMBER_FOR_ZERO_COMPARISON = 0.000001;

        /// <summary>
        /// Strings written to the GaugeN Visibility properties, and to the small and medium group
        /// visibilities in InitDisplayModel.
        /// </summary>
        private static readonly string VisibleElement = ResourceStrings.StatusGaugeVisibleElement;
        private static readonly string HiddenElement = ResourceStrings.StatusGaugeHiddenElement;
        /// <summary>
        /// Placeholder written to gauge values when a gauge is initialised or reset, before any
        /// live data arrives.
        /// </summary>
        private static readonly string DefaultGaugeValue = ResourceStrings.DefaultGaugeValue;

        /// <summary>
        /// Asked in ReadGaugeLimitParams to read register-backed limits; it is called through a
        /// null-conditional, so a null interactor just means no request is made.
        /// </summary>
        IStatusGaugeInteractor _statusGaugeInteractor;
        /// <summary>
        /// Replaced on each device setup, then one entry is appended per configured gauge. Lookups
        /// by title return the earliest entry with that title.
        /// </summary>
        ICollection<StatusGaugeParamLimitValues> _statusGaugeParamCollection = new List<StatusGaugeParamLimitValues>();

        /// <summary>
        /// Set only by LoadGaugeSettings, and only when a device is already active.
        /// </summary>
        private List<DeviceDataModel.Element> _statusGaugeConfigSettings;
        /// <summary>
        /// Set by DeviceSetup. While null, mapping and limit reads are skipped, HideGauge hides
        /// every gauge, and InitDisplayModel cannot handle index 4.
        /// </summary>
        private DeviceDataModel.DeviceData _activeDevice;
        /// <summary>
        /// Holds the latest parameter values, read when a limit or live value must be shown as a
        /// percentage of another parameter.
        /// </summary>
        private IParameterDataCache _paramDataCache;

        /// <summary>
        /// Maps gauge index 1 to 7 to its parameter name and reference register. It is shared by
        /// all presenters and is cleared and rebuilt on every InitDisplayItemMapping call.
        /// </summary>
        private StatusGaugeItemDataDictionary _itemDataDictionary = new StatusGaugeItemDataDictionary();

        /// <summary>
        /// Every registered display; each value, limit and max update is applied to all of them in
        /// turn.
        /// </summary>
        IList<IStatusGaugeDisplay> _presenters = new List<IStatusGaugeDisplay>();

        IUpdateParameterDisplayInteractor _displayInteractor;
        IAppSettingsConfig _appConfig;
        ISystemLogWrapper _logger;

        /// <summary>
        /// Initializes a new instance of the StatusGaugeAdapter
        /// </summary>
        /// <param name="displayInteractor">The interactor used for updating presenter displays</param>
        /// <param name="appConfig">the application configuration settings</param>
        public StatusGaugeAdapter(IUpdateParameterDisplayInteractor displayInteractor, IAppSettingsConfig appConfig, ISystemLogWrapper logger, IStatusGaugeInteractor statusGaugeInteractor, IParameterDataCache paramDataCache)
        {
            _displayInteractor = displayInteractor;
            _appConfig = appConfig;
            _logger = logger;
            _statusGaugeInteractor = statusGaugeInteractor;
            _paramDataCache = paramDataCache;

            // At construction _activeDevice is still null, so this call leaves
            // _statusGaugeConfigSettings unset.
            LoadGaugeSettings();
        }

        public void StartUpdateMonitoring()
        {
            // Must run before any live values or device changes reach this adapter; the third
            // callback slot of the request is passed as null.
            _displayInteractor.StartParameterUpdateMonitoring(new UpdateParamDisplayRequest(DataParamsAvailable,
                                                                                             ActiveDeviceUpdate,
                                                                                             null));
        }

        /// <summary>
        /// Callback form of DeviceSetup. Any exception, including the wrapped one from
        /// InitDisplayItemMapping or the rethrow from ReadGaugeLimitParams, is logged at debug
        /// level and not propagated to the caller.
        /// </summary>
        public void ActiveDeviceUpdate(DeviceDataModel.DeviceData deviceData)
        {
            try
            {
                DeviceSetup(deviceData);
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem in new device status gauge setup: " + ex?.ToString());
            }
        }

        public void DeviceSetup(DeviceDataModel.DeviceData deviceData)
        {
            // Stored first because InitDisplayModel, reached through InitDisplayItemMapping, reads
            // _activeDevice to decide whether gauge 4 is hidden.
            _activeDevice = deviceData;

            // Mapping has to come before the limit read, because UpdateGaugeMaxValue and
            // UpdateGaugeLimitValue only touch gauges whose parameter is already in
            // _itemDataDictionary. With a null device, this loop only clears the dictionary and
            // leaves the presenters' gauges as they were.
            foreach (IStatusGaugeDisplay display in _presenters)
            {
                InitDisplayItemMapping(display, deviceData);
            }

            if (_activeDevice != null)
            {
                ReadGaugeLimitParams(deviceData);
            }
        }

        public void LoadGaugeSettings()
        {
            // Does nothing while no device is active.
            if (_activeDevice != null)
            {
                _statusGaugeConfigSettings = GetStatusGaugeDisplayElements(_activeDevice).ToList();
            }
        }

        /// <summary>
        /// Builds one limit record per configured element, then sends the whole set to the gauge
        /// interactor. Each of min, max and limit is either a fixed config value, applied at once
        /// through UpdateGaugeValues, or a register name stored in the record's LimitParamNames for
        /// the later reply. For example, an element with an empty max_register and a max_range of
        /// 120 gets MaxValue "120", and every presenter's matching gauge gets a max of 120 and an
        /// interval of 24.
        /// </summary>
        private void ReadGaugeLimitParams(DeviceData deviceData)
        {
            try
            {
                if (deviceData != null)
                {
                    // Replaced on each call, so limit replies arriving after this point can only
                    // match records for the new device.
                    _statusGaugeParamCollection = new List<StatusGaugeParamLimitValues>();
                    foreach (Element userParams in GetStatusGaugeDisplayElements(deviceData))
                    {
                        //Name of the gauge
                        _statusGaugeParamCollection.Add(new StatusGaugeParamLimitValues() { Title = userParams.Parameter, Name = userParams.Parameter });

                        // Holds only register-backed limits, keyed by type; a fixed limit has no
                        // entry here.
                        Dictionary<GaugeLimitType, string> limitParamValues = new Dictionary<GaugeLimitType, string>();
                        if (string.IsNullOrEmpty(userParams.min_register))
                        {
                            // A fixed minimum is only stored on the record; UpdateGaugeValues
                            // pushes no minimum to the presenters.
                            UpdateGaugeValues(GaugeLimitType.Minimum, userParams.Parameter, userParams.min_range.ToString());
                        }
                        else
                        {
                            limitParamValues.Add(GaugeLimitType.Minimum, userParams.min_register);
                        }

                        if (string.IsNullOrEmpty(userParams.max_register))
                        {
                            UpdateGaugeValues(GaugeLimitType.Maximum, userParams.Parameter, userParams.max_range.ToString());
                        }
                        else
                        {
                            limitParamValues.Add(GaugeLimitType.Maximum, userParams.max_register);
                        }

                        if (string.IsNullOrEmpty(userParams.limit_register))
                        {
                            // With no limit register, the fixed config limit is applied and no
                            // reference register is considered.
                            UpdateGaugeValues(GaugeLimitType.LimitType, userParams.Parameter, userParams.limit.ToString());
                        }
                        else
                        {
                            limitParamValues.Add(GaugeLimitType.LimitType, userParams.limit_register);

                            // A reference register is only read when the limit itself comes from a
                            // register. Without one, the config limit is passed as LimitReference,
                            // a type UpdateGaugeValues has no branch for, so nothing is stored or
                            // displayed.
                            if (string.IsNullOrEmpty(userParams.limit_reference_register))
                            {
                                UpdateGaugeValues(GaugeLimitType.LimitReference, userParams.Parameter, userParams.limit.ToString());
                            }
                            else
                            {
                                limitParamValues.Add(GaugeLimitType.LimitReference, userParams.limit_reference_register);
                            }
                        }

                        // The record added at the start of this iteration matches this title,
                        // unless an earlier gauge in this setup has the same title. The map goes
                        // from limit type to register name, and
                        // GaugeLimitValuesDataAvailable uses it to route the reply.
                        _statusGaugeParamCollection.Where(x => x.Title == userParams.Parameter).FirstOrDefault().LimitParamNames = limitParamValues;
                    }

                    // Sends the device id, address, channel and all records; each reply comes back
                    // one parameter at a time through GaugeLimitValuesDataAvailable.
                    _statusGaugeInteractor?.ReadGaugeParamData(GaugeLimitValuesDataAvailable, deviceData.DeviceId, deviceData.DeviceAddress, deviceData.Channel, _statusGaugeParamCollection);
                }
            }
            catch (Exception ex)
            {
                // Logged and then rethrown, so ActiveDeviceUpdate logs the same failure again at
                // debug level.
                _logger.Error("Error in reading status gauge limit parameters" + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Handles one register reply. It finds the first record whose LimitParamNames holds the
        /// register name, works out which limit type that register serves, and routes it: Maximum
        /// updates the max and interval on all presenters, while LimitType and LimitReference go to
        /// the percentage handlers. A Minimum reply is matched but no branch acts on it. For
        /// example, with {Maximum: "RegA"} and a reply "RegA" whose RawData[0] is 300, each
        /// presenter's gauge gets a max of 300 and an interval of 60. Any exception is logged as a
        /// warning.
        /// </summary>
        public void GaugeLimitValuesDataAvailable(IPumpDataParameter rxData)
        {
            try
            {
                StatusGaugeParamLimitValues gaugeInfo = _statusGaugeParamCollection.FirstOrDefault(x => x.LimitParamNames.ContainsValue(rxData.Name));

                if (gaugeInfo != null)
                {
                    // Record lookup uses exact value matching, but this key lookup uses substring
                    // Contains, so the first entry whose register name contains the reply name
                    // decides the type.
                    GaugeLimitType keyOfItem = gaugeInfo.LimitParamNames.Where(x => x.Value.Contains(rxData.Name)).Select(x => x.Key).First();
                    string parsedData;
                    // Only the first raw value is used; it is turned back into a number later by
                    // Convert.ToDecimal in the update methods.
                    parsedData = parsedData = rxData.RawData[0].ToString();

                    if (keyOfItem == GaugeLimitType.Maximum)
                    {
                        foreach (IStatusGaugeDisplay display in _presenters)
                        {
                            UpdateGaugeMaxValue(display, gaugeInfo.Title, parsedData);
                        }
                    }
                    else if (keyOfItem == GaugeLimitType.LimitType)
                    {
                        ProcessReceivedLimitParamData(rxData, gaugeInfo, parsedData);
                    }
                    else if (keyOfItem == GaugeLimitType.LimitReference)
                    {
                        ProcessReceivedLimitReferenceParamData(rxData, gaugeInfo, parsedData);
                    }
                }
                else
                {
                    _logger.Warn("Did not process available gauge limit value - corresponding gauge info not found");
                }
            }
            catch (Exception ex)
            {
                _logger.Warn("Problem processing available gauge limit values data: " + ex?.ToString());
            }
        }

        /// <summary>
        /// Handles a register-backed limit. If the gauge also has a reference register with a
        /// cached value, the limit is shown as a percentage of that reference: a limit of 45 with a
        /// cached reference of 180 gives 25. If the reference is not cached yet, nothing is
        /// updated; ProcessReceivedLimitReferenceParamData covers the other arrival order. Without
        /// a reference register, the raw limit is shown as is.
        /// </summary>
        private void ProcessReceivedLimitParamData(IPumpDataParameter rxData, StatusGaugeParamLimitValues gaugeInfo, string parsedData)
        {
            string dataLimitReferenceParam = null;
            double limitReferenceParamValue = 0;

            if (gaugeInfo.LimitParamNames.ContainsKey(GaugeLimitType.LimitReference))
            {
                dataLimitReferenceParam = gaugeInfo.LimitParamNames[GaugeLimitType.LimitReference];

                if (_paramDataCache.ContainsParameter(dataLimitReferenceParam))
                {
                    // This unboxing cast needs the cached value to be a boxed double; anything
                    // else throws, and the caller's catch logs it as a warning.
                    limitReferenceParamValue = (double)_paramDataCache.GetParameter(dataLimitReferenceParam);
                    if (Math.Abs(limitReferenceParamValue) > SMALL_NUMBER_FOR_ZERO_COMPARISON)
                    {
                        double limitValueAsPercent = (rxData.RawData[0] / limitReferenceParamValue) * 100;
                        parsedData = $"{limitValueAsPercent}";
                    }
                    else
                    {
                        // A reference at or near zero falls back to the record's LimitValue.
                        // ReadGaugeLimitParams sets that only for fixed limits, and
                        // Convert.ToDecimal turns a null string into 0.
                        parsedData = gaugeInfo.LimitValue;
                    }

                    foreach (IStatusGaugeDisplay display in _presenters)
                    {
                        UpdateGaugeLimitValue(display, gaugeInfo.Title, parsedData);
                    }
                }
                else
                {
                    _logger.Debug("Gauge limit reference parameter not found in parameter cache");
                    return;
                }
            }
            else
            {
                foreach (IStatusGaugeDisplay display in _presenters)
                {
                    UpdateGaugeLimitValue(display, gaugeInfo.Title, parsedData);
                }
            }
        }

        /// <summary>
        /// Handles a reference register reply, the reverse of ProcessReceivedLimitParamData. It
        /// divides the cached limit by the received reference: a cached limit of 45 and a reference
        /// of 180 give 25. If the limit is not cached yet, only a debug message is logged. If the
        /// reference is zero, nothing is displayed.
        /// </summary>
        private void ProcessReceivedLimitReferenceParamData(IPumpDataParameter rxData, StatusGaugeParamLimitValues gaugeInfo, string parsedData)
        {
            string dataLimitParam = null;
            double limitParamValue = 0;

            if (gaugeInfo.LimitParamNames.ContainsKey(GaugeLimitType.LimitType))
            {
                dataLimitParam = gaugeInfo.LimitParamNames[GaugeLimitType.LimitType];

                if (_paramDataCache.ContainsParameter(dataLimitParam))
                {
                    limitParamValue = (double)_paramDataCache.GetParameter(dataLimitParam);
                    // The reference is truncated to int before the zero test, so any received
                    // value strictly between -1 and 1 counts as zero and skips the update.
                    if (Math.Abs((int)rxData.RawData[0]) > SMALL_NUMBER_FOR_ZERO_COMPARISON)
                    {
                        double limitValueAsPercent = (limitParamValue / rxData.RawData[0]) * 100;
                        parsedData = $"{limitValueAsPercent}";
                        foreach (IStatusGaugeDisplay display in _presenters)
                        {
                            UpdateGaugeLimitValue(display, gaugeInfo.Title, parsedData);
                        }
                    }
                    else
                    {
                        parsedData = gaugeInfo.LimitValue;
                        return;
                    }
                }
                else
                {
                    _logger.Debug("Gauge limit parameter not found in parameter cache");
                }
            }
        }

        /// <summary>
        /// Stores a fixed config value on the first record with this title and pushes max or limit
        /// values to all presenters. The record must already exist; ReadGaugeLimitParams adds it
        /// before making these calls.
        /// </summary>
        private void UpdateGaugeValues(GaugeLimitType limitType, string paramTitle, string gaugeValue)
        {
            StatusGaugeParamLimitValues availableGaugeLimitInfo = _statusGaugeParamCollection.FirstOrDefault(x => x.Title == paramTitle);
            if (limitType == GaugeLimitType.Minimum)
            {
                availableGaugeLimitInfo.MinValue = gaugeValue;
            }
            else if (limitType == GaugeLimitType.Maximum)
            {
                availableGaugeLimitInfo.MaxValue = gaugeValue;

                foreach (IStatusGaugeDisplay display in _presenters)
                {
                    UpdateGaugeMaxValue(display, paramTitle, gaugeValue);
                }
            }
            else if (limitType == GaugeLimitType.LimitType)
            {
                availableGaugeLimitInfo.LimitValue = gaugeValue;

                foreach (IStatusGaugeDisplay display in _presenters)
                {
                    UpdateGaugeLimitValue(display, paramTitle, gaugeValue);
                }
            }
        }

        private void UpdateGaugeLimitValue(IStatusGaugeDisplay display, string paramName, string limitValue)
        {
            // The string is parsed as decimal and rounded half to even: "37.6" becomes 38 and
            // "2.5" becomes 2. A string that cannot be parsed throws here.
            int gaugeLimitValue = Convert.ToInt32(Math.Round(Convert.ToDecimal(limitValue)));

            // Parameters not mapped to any gauge are ignored. Otherwise only the lowest index
            // whose parameter matches receives the value.
            if (_itemDataDictionary.ContainsParameter(paramName))
            {
                if (paramName == _itemDataDictionary.GetParameter(1))
                {
                    display.Gauge1Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(2))
                {
                    display.Gauge2Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(3))
                {
                    display.Gauge3Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(4))
                {
                    display.Gauge4Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(5))
                {
                    display.Gauge5Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(6))
                {
                    display.Gauge6Limit = gaugeLimitValue;
                }
                else if (paramName == _itemDataDictionary.GetParameter(7))
                {
                    display.Gauge7Limit = gaugeLimitValue;
                }
            }
        }

        /// <summary>
        /// Set the gauge max value
        /// </summary>
        private void UpdateGaugeMaxValue(IStatusGaugeDisplay display, string paramName, string maxValue)
        {
            // Same parsing and rounding as UpdateGaugeLimitValue. The tick interval is recomputed
            // from the new max so that both stay consistent.
            int gaugeMaxValue = Convert.ToInt32(Math.Round(Convert.ToDecimal(maxValue)));

            if (_itemDataDictionary.ContainsParameter(paramName))
            {
                if (paramName == _itemDataDictionary.GetParameter(1))
                {
                    display.Gauge1MaxRange = gaugeMaxValue;
                    display.Gauge1Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(2))
                {
                    display.Gauge2MaxRange = gaugeMaxValue;
                    display.Gauge2Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(3))
                {
                    display.Gauge3MaxRange = gaugeMaxValue;
                    display.Gauge3Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(4))
                {
                    display.Gauge4MaxRange = gaugeMaxValue;
                    display.Gauge4Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(5))
                {
                    display.Gauge5MaxRange = gaugeMaxValue;
                    display.Gauge5Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(6))
                {
                    display.Gauge6MaxRange = gaugeMaxValue;
                    display.Gauge6Interval = CalculateInterval(gaugeMaxValue);
                }
                else if (paramName == _itemDataDictionary.GetParameter(7))
                {
                    display.Gauge7MaxRange = gaugeMaxValue;
                    display.Gauge7Interval = CalculateInterval(gaugeMaxValue);
                }
            }
        }

        private ushort CalculateInterval(int maxValue)
        {
            // Half-to-even rounding of max divided by ticks: 62 gives 12.4, so 12; 13 gives 2.6,
            // so 3; 60 gives 12. A negative max makes ToUInt16 throw OverflowException.
            return Convert.ToUInt16(Math.Round(maxValue / (double)NumberOfIntervalTicks));
        }

        /// <summary>
        /// Live data callback. Every parameter of the item goes to every presenter, and errors are
        /// caught per parameter, so one bad value does not stop the rest. A null item is ignored.
        /// </summary>
        public void DataParamsAvailable(DataCaptureItem item)
        {
            if (item != null)
            {
                foreach (IStatusGaugeDisplay display in _presenters)
                {
                    foreach (var param in item.Params)
                    {
                        try
                        {
                            ParseDataParamDisplayUpdate(display, param);
                        }
                        catch (Exception ex)
                        {
                            _logger.Warn($"Problem processing status gauge data parameter display update: {ex.ToString()}");
                        }
                    }
                }
            }
        }

        private string DetermineValueToDisplay(double paramValue, string referenceParam)
        {
            // Without a reference register, the value is simply shown with one decimal, such as
            // 45.25 as "45.3".
            string displayVal = paramValue.ToString("F1");

            // update parameter value with percentage value of equivalent reference value
            if (!string.IsNullOrEmpty(referenceParam))
            {
                double referenceParamValue = 0;

                // A missing or unparsable reference leaves referenceParamValue at 0, so the
                // display shows "0.0".
                if (_paramDataCache.ContainsParameter(referenceParam))
                {
                    object tempObj = _paramDataCache.GetParameter(referenceParam);
                    if (double.TryParse($"{tempObj}", out referenceParamValue))
                    {
                        // At or below this threshold the reference itself is shown unchanged; for
                        // example, a reference of 0 gives "0.0" rather than a division.
                        if (Math.Abs(referenceParamValue) > 0.00001)
                        {
                            // For example, a value of 45 with a cached reference of 180 becomes
                            // 25, displayed as "25.0".
                            referenceParamValue = (paramValue / referenceParamValue) * 100;
                        }
                    }
                }

                displayVal = referenceParamValue.ToString("F1");
            }

            return displayVal;
        }

        /// <summary>
        /// Routes a live value to the gauge slot mapped to its name, passing that slot's reference
        /// register. The unboxing cast needs param.Value to be a boxed double; otherwise
        /// DataParamsAvailable logs the exception.
        /// </summary>
        private void ParseDataParamDisplayUpdate(IStatusGaugeDisplay display, DataCaptureParameter param)
        {
            if (_itemDataDictionary.ContainsParameter(param.Name))
            {
                string referenceParam = null;

                if (param.Name == _itemDataDictionary.GetParameter(1))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(1);
                    display.Gauge1Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(2))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(2);
                    display.Gauge2Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(3))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(3);
                    display.Gauge3Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(4))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(4);
                    display.Gauge4Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(5))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(5);
                    display.Gauge5Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(6))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(6);
                    display.Gauge6Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
                else if (param.Name == _itemDataDictionary.GetParameter(7))
                {
                    referenceParam = _itemDataDictionary.GetReferenceParameter(7);
                    display.Gauge7Value = DetermineValueToDisplay((double)param.Value, referenceParam);
                }
            }
        }

        public void AddPresenter(IStatusGaugeDisplay presenter)
        {
            _presenters.Add(presenter);
            // Maps the new presenter right away for the current device. This clears and rebuilds
            // the shared _itemDataDictionary; with no active device, the dictionary is simply left
            // empty.
            InitDisplayItemMapping(presenter, _activeDevice);
        }

        private void InitDisplayItemMapping(IStatusGaugeDisplay presenter, DeviceDataModel.DeviceData deviceData)
        {
            // Cleared before the null check, so mapping a null device removes every gauge routing
            // until the next device arrives.
            _itemDataDictionary.Clear();
            try
            {
                if (deviceData != null)
                {
                    // All seven gauges are hidden first, so only the indexes present in the new
                    // configuration become visible again.
                    ClearDisplayGauges(presenter);

                    // Same config query as GetStatusGaugeDisplayElements, made separately here for
                    // the presenter mapping.
                    IEnumerable<Element> displayElements = _appConfig.GetFeatureDisplayElements(InterfaceAdapters.Resources.ResourceStrings.StatusGaugeDisplayConfigId,
                                                                                                deviceData.DeviceFamily,
                                                                                                deviceData.DeviceVariant);
                    if (displayElements != null)
                    {
                        InitialiseDisplayElements(presenter, displayElements);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from the config lookup or from InitDisplayModel, is rethrown as
                // this exception type carrying only the original message.
                throw new VestDisplayException(ex.Message);
            }
        }

        /// <summary>
        /// Every element updates the presenter, but only the first element per index is kept in the
        /// dictionary. With duplicate indexes, the label shown comes from the last element while
        /// values are routed by the first.
        /// </summary>
        private void InitialiseDisplayElements(IStatusGaugeDisplay presenter, IEnumerable<DeviceDataModel.Element> displayElements)
        {
            foreach (var displayItem in displayElements)
            {
                InitDisplayModel(displayItem, presenter);

                if (!_itemDataDictionary.ContainsKey(displayItem.Index))
                {
                    _itemDataDictionary.Add(displayItem.Index, displayItem.Parameter, displayItem.reference_register);
                }
            }
        }

        private IEnumerable<Element> GetStatusGaugeDisplayElements(DeviceDataModel.DeviceData deviceData)
        {
            // Returns null when there is no device; callers that iterate the result need a
            // non-null device.
            IEnumerable<Element> displayElements = null;
            if (deviceData != null)
            {
                displayElements = _appConfig.GetFeatureDisplayElements(ResourceStrings.StatusGaugeDisplayConfigId,
                                                                       deviceData.DeviceFamily,
                                                                       deviceData.DeviceVariant);
            }

            return displayElements;
        }

        /// <summary>
        /// Sets displayData to the last display in the list whose Pumps include an entry matching
        /// the active device's family and variant. It is left unchanged if nothing matches or no
        /// device is active.
        /// </summary>
        private void FindDisplayCorrespondingToDevice(IEnumerable<Display> display, ref Display displayData)
        {
            //Find display corresponding to the device
            foreach (Display item in display)
            {
                if (_activeDevice != null && item.Pumps.Any(x => x.Variant == _activeDevice.DeviceVariant && x.Family == _activeDevice.DeviceFamily))
                {
                    displayData = item;
                }
            }
        }

        /// <summary>
        /// Only the seven individual gauges are hidden; the small and medium group visibilities and
        /// the gauge values are left as they were.
        /// </summary>
        private void ClearDisplayGauges(IStatusGaugeDisplay presenter)
        {
            presenter.Gauge1Visibility = HiddenElement;
            presenter.Gauge2Visibility = HiddenElement;
            presenter.Gauge3Visibility = HiddenElement;
            presenter.Gauge4Visibility = HiddenElement;
            presenter.Gauge5Visibility = HiddenElement;
            presenter.Gauge6Visibility = HiddenElement;
            presenter.Gauge7Visibility = HiddenElement;
        }

        /// <summary>
        /// Resets only the displayed values; visibility, labels, limits and ranges are unchanged.
        /// </summary>
        public void ResetGauges(IStatusGaugeDisplay presenter)
        {
            presenter.Gauge1Value = DefaultGaugeValue;
            presenter.Gauge2Value = DefaultGaugeValue;
            presenter.Gauge3Value = DefaultGaugeValue;
            presenter.Gauge4Value = DefaultGaugeValue;
            presenter.Gauge5Value = DefaultGaugeValue;
            presenter.Gauge6Value = DefaultGaugeValue;
            presenter.Gauge7Value = DefaultGaugeValue;
        }

        /// <summary>
        /// Shows and labels the gauge slot named by the element's index and resets its value;
        /// indexes outside 1 to 7 are ignored. A config interval, limit or max_range of 0 leaves
        /// the presenter's existing setting in place. Indexes 3 to 5 also show the small gauge
        /// group, 6 and 7 the medium group, and 1 and 2 neither.
        /// </summary>
        public void InitDisplayModel(DeviceDataModel.Element displayData, IStatusGaugeDisplay presenter)
        {
            switch (displayData.Index)
            {
                case 1:
                    {
                        presenter.Gauge1Visibility = VisibleElement;
                        presenter.Gauge1Label = displayData.Title;
                        presenter.Gauge1Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge1Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge1Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge1MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 2:
                    {
                        presenter.Gauge2Visibility = VisibleElement;
                        presenter.Gauge2Label = displayData.Title;
                        presenter.Gauge2Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge2Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge2Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge2MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 3:
                    {
                        presenter.SmallGaugesVisibility = VisibleElement;
                        presenter.Gauge3Visibility = VisibleElement;
                        presenter.Gauge3Label = displayData.Title;
                        presenter.Gauge3Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge3Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge3Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge3MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 4:
                    {
                        presenter.SmallGaugesVisibility = VisibleElement;
                        presenter.Gauge4Visibility = VisibleElement;

                        // Reads _activeDevice rather than the element, so calling this for index 4
                        // with no active device throws NullReferenceException.
                        if (_activeDevice.DeviceType == (uint)DeviceTypes.Vest)
                        {
                            // Set visible just above and then hidden for this device type, while
                            // its label, value and limits are still filled in.
                            presenter.Gauge4Visibility = HiddenElement;
                        }

                        presenter.Gauge4Label = displayData.Title;
                        presenter.Gauge4Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge4Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge4Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge4MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 5:
                    {
                        presenter.SmallGaugesVisibility = VisibleElement;
                        presenter.Gauge5Visibility = VisibleElement;
                        presenter.Gauge5Label = displayData.Title;
                        presenter.Gauge5Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge5Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge5Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge5MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 6:
                    {
                        presenter.MediumGaugesVisibility = VisibleElement;
                        presenter.Gauge6Visibility = VisibleElement;
                        presenter.Gauge6Label = displayData.Title;
                        presenter.Gauge6Value = DefaultGaugeValue;

                        if (displayData.interval != 0)
                        {
                            presenter.Gauge6Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge6Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge6MaxRange = displayData.max_range;
                        }
                        break;
                    }
                case 7:
                    {
                        presenter.MediumGaugesVisibility = VisibleElement;
                        presenter.Gauge7Visibility = VisibleElement;
                        presenter.Gauge7Label = displayData.Title;
                        presenter.Gauge7Value = DefaultGaugeValue;
                        if (displayData.interval != 0)
                        {
                            presenter.Gauge7Interval = displayData.interval;
                        }
                        if (displayData.limit != 0)
                        {
                            presenter.Gauge7Limit = displayData.limit;
                        }
                        if (displayData.max_range != 0)
                        {
                            presenter.Gauge7MaxRange = displayData.max_range;
                        }
                        break;
                    }
            }
        }

        public void HideGauge(IStatusGaugeDisplay presenter)
        {
            // Has an effect only when no device is active.
            if (_activeDevice == null)
            {
                ClearDisplayGauges(presenter);
            }
        }

        /// <summary>
        /// Both branches rerun ActiveDeviceUpdate with the current device. With a device, every
        /// presenter is remapped and limits are requested again. With none, the mapping is cleared
        /// and this presenter's seven gauges are hidden.
        /// </summary>
        public void ClearGauges(IStatusGaugeDisplay presenter)
        {
            if (_activeDevice == null)
            {
                ActiveDeviceUpdate(_activeDevice);
                HideGauge(presenter);
            }
            else
            {
                ActiveDeviceUpdate(_activeDevice);
            }
        }
    }
}
