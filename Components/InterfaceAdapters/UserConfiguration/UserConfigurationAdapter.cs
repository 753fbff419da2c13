/*
 * Drives the user configuration view for the active pump: it builds the list of displayed
 * parameters, requests configuration and default values through the interactor, converts the
 * returned raw register data to display text, and builds write requests from edited values. A
 * device change clears cached data, rebuilds the display items, creates a file handler for that
 * device and starts a read, so the lookup of display items exists before any values arrive.
 * Incoming values are cached by parameter name because percentage and power parameters are shown
 * relative to another parameter's value. When that reference value has not arrived yet, the item
 * is parked and retried after each later value. Presenters added through AddPresenter receive
 * every display update.
 */
using Access;
using ConfigurationSettingsInterfaces;
using ConnectionManagerInterfaces;
using CoreComponents;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using DeviceDataModel.Profile;
using InterfaceAdapters.Converters;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.Resources;
using PumpDataInterfaces;
using SystemLogger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterfaceAdapters.UserConfiguration
{
    public class UserConfigurationAdapter : IUserConfigurationAdapter
    {
        /// <summary>
        /// The lock is static, so all adapter instances serialize their reads of parameter user
        /// access through the same lock.
        /// </summary>
        private static readonly object _lock = new object();

        private readonly IFilePathLocator _filePath;
        private DeviceData _activeDevice;
        private IAppSettingsConfig _appConfig;
        private ConfigurationFileHandler _configFileHandler;

        private IDeviceConnectionBroker _connectionBroker;
        private UserConfigurationDataConverter _converter;
        /// <summary>
        /// Holds the last raw register values received, keyed by parameter name. They serve as
        /// reference values for percentage and power items and as range bounds, and are cleared on
        /// every device change.
        /// </summary>
        private Dictionary<string, ushort[]> _dataItemValuesCache = new Dictionary<string, ushort[]>();
        /// <summary>
        /// Holds items that arrived before the value they are relative to; they are retried
        /// whenever a new value is received.
        /// </summary>
        private List<DeferredProcessingItem> _deferredProcessingItems = new List<DeferredProcessingItem>();

        private struct DeferredProcessingItem
        {
            public string ItemName;
            public ushort[] Data;
            public string ConvertedValue;
        }

        private IEnumerable<Element> _displayDataCollection;
        /// <summary>
        /// Maps a parameter name to its position and title in the view; InitDisplayItems fills it,
        /// and it is read when values arrive.
        /// </summary>
        private Dictionary<string, DisplayDataItem> _displayDataItemLookup = new Dictionary<string, DisplayDataItem>();
        private struct DisplayDataItem
        {
            /// <summary>
            /// False marks a parameter that has no display entry, so its updates are not passed to
            /// presenters.
            /// </summary>
            public bool dataAvailable;
            public string displayTitle;
            public ushort itemIndex;
        }

        public event Action<PumpStatusData> OnPumpStatusData;

        private IList<IUserConfigurationDisplay> _presenters = new List<IUserConfigurationDisplay>();

        private IAccessControl _accessControl;
        private ISystemLogWrapper _logger;

        public UserConfigurationAdapter(UserConfigurationDataConverter converter, IUserConfigurationInteractor requestHandler, IAppSettingsConfig appConfig, IDeviceConnectionBroker connectionBroker, IFilePathLocator filePath, IAccessControl accessControl, ISystemLogWrapper logger)
        {
            _converter = converter;
            _requestHandler = requestHandler;
            _appConfig = appConfig;
            _connectionBroker = connectionBroker;
            _filePath = filePath;
            _accessControl = accessControl;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _requestHandler.OnPumpStatusData += HandlePumpStatusData;
            _logger = logger;
        }

        private IUserConfigurationInteractor _requestHandler { get; set; }

        public void AddPresenter(IUserConfigurationDisplay presenter)
        {
            _presenters.Add(presenter);
        }

        /// <summary>
        /// Converts a value that has no reference-relative conversion and sends it to the
        /// presenters.
        /// </summary>
        public void ConvertDataForDisplay(string itemName, ushort[] data)
        {
            string converted_value = _converter.ConvertDataToDisplayFormat(itemName, data);
            UpdateItemDisplay(itemName, converted_value);
        }

        /// <summary>
        /// Handles one default value. The received parameter's reference names the parameter it is
        /// the default for: that parameter's display title labels the value, and its name selects
        /// the conversion. Any failure, such as no display element for that parameter on the active
        /// device, is logged and the value is dropped.
        /// </summary>
        public void DefaultDataRetreived(IPumpDataParameter rxData)
        {
            try
            {
                string reference = _appConfig.UserParameters.GetDataParameter(rxData.Name).reference;
                var referenceParam = _appConfig.UserParameters.GetDataParameter(reference);
                string default_param_name = GetDisplayNameForReferencedParameter(referenceParam);
                string default_value = _converter.ConvertDataToDisplayFormat(reference, rxData.RawData);

                foreach (var presenter in _presenters)
                {
                    presenter.AddDefaultParameterValue(default_param_name, default_value);
                }
            }
            catch
            {
                _logger.Debug("Problem adding default parameter value in user config data processing");
            }
        }

        public void ErrorHandler()
        {
            _logger.Debug(ResourceStrings.UserConfigCommsErrorMessage);
        }

        /// <summary>
        /// Does nothing until a device is active. Each default value arrives separately through
        /// DefaultDataRetreived, and errors arrive through ErrorHandler.
        /// </summary>
        public void GetDefaults()
        {
            if (_activeDevice != null)
            {
                var config_request = new UserConfigurationRequestMessage(UserConfigRequestType.RequestTypeReadDefaults, _activeDevice);
                config_request.UserConfigDataAvailableHandler = DefaultDataRetreived;
                config_request.ErrorResponseHandler = ErrorHandler;
                _requestHandler?.Handle(config_request);

                
            }
        }

        /// <summary>
        /// Looks up the parameter's user access text by lower-cased identifier and parses it. The
        /// lookup is repeated, up to 20 attempts, while no result has been obtained, whether
        /// because the parameter was not found or because an exception was thrown; null is returned
        /// if all attempts fail.
        /// </summary>
        public UserAccess.UserAccessSpecifier ReadParamUserAccess(string item)
        {
            UserAccess.UserAccessSpecifier userAccessStr = null;

            for (int loopCount = 0; loopCount < 20 && userAccessStr == null; loopCount++)
            {
                lock (_lock)  
                {
                    try
                    {
                        DeviceParameterProfile userDeviceParam = _appConfig.DeviceParameterConfig.DeviceParameters?.FirstOrDefault(x => x.Identifier == item.ToLower());

                        if (userDeviceParam != null)
                        {
                            // The access characters are joined back into one string for the
                            // parser.
                            char[] charArray = userDeviceParam.UserAccess.ToArray();
                            userAccessStr = UserAccess.UserAccessSpecifier.ParseAccess(string.Join("", charArray));
                        }
                        else
                        {
                            _logger.Warn("Could not read parameter user access - failed to find item: " + item);
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Warn($"Problem occurred in read user access parameter ({item}): {e.ToString()}");
                    }
                }
            }

            return userAccessStr;
        }

        /// <summary>
        /// Rebuilds the view: presenters are cleared, the elements of the user configuration view
        /// for the active device's family and variant are loaded, and each element is registered in
        /// the lookup and added to every presenter.
        /// </summary>
        public void InitDisplayItems()
        {
            _ = _accessControl.Current;
            foreach (var presenter in _presenters) { presenter.RemoveDisplayParameters(); }

            string displayViewText = DisplayViewDefinitions.GetDisplayViewTextRepresentation(DisplayViewDefinitions.DisplayViewId.UserConfiguration);
            _displayDataCollection = GetDisplayDataCollection(displayViewText);

            if (_displayDataCollection != null)
            {
                foreach (var item in _displayDataCollection)
                {
                    // Each rebuild gets a fresh map, which GetParameterRanges fills with each
                    // range label and its raw value; WriteConfig later uses it to turn a selected
                    // label back into a number.
                    item.ValueDescriptionMap = new Dictionary<string, ushort>();
                    var displayItem = new DisplayDataItem
                    {
                        dataAvailable = true, itemIndex = item.Index, displayTitle = item.Title
                    };

                    // Re-registering an existing parameter replaces its entry, so repeated device
                    // changes do not fail on duplicate keys.
                    if (_displayDataItemLookup.ContainsKey(item.Parameter))
                    {
                        _displayDataItemLookup[item.Parameter] = displayItem;
                    }
                    else
                    {
                        _displayDataItemLookup.Add(item.Parameter, displayItem);
                    }

                    foreach (var presenter in _presenters)
                    {
                        InitDisplayDataItem(item, displayItem, presenter);
                    }
                }
            }
            else
            {
                _logger.Error("No user configuration parameter display data available");
            }
        }

        /// <summary>
        /// Builds one presenter entry. Elements with a nonzero max_range get a numeric range list,
        /// and other elements get the value descriptions of the matching user parameter. If
        /// building the options fails, the entry is added with only its index, its title and the
        /// empty placeholder text, without options or access information.
        /// </summary>
        private void InitDisplayDataItem(Element item, DisplayDataItem displayItem, IUserConfigurationDisplay presenter)
        {
            UserAccess.UserAccessSpecifier elemVisibleAccess = ReadParamUserAccess(item.Parameter);
            ParameterDisplayData display_data;
            
            bool isRWSetting = false;
            if (item.max_range != 0)
            {
                // Get range from display model
                try
                {
                    IEnumerable<string> rangeCollection = new List<string>();
                    rangeCollection = GetParameterRanges(item);
                    display_data = new ParameterDisplayData(item.Index, item.Title, ResourceStrings.DefaultEmptyUserConfigDisplayItem, rangeCollection, elemVisibleAccess, isRWSetting);
                }
                catch
                {
                    display_data = new ParameterDisplayData(item.Index, item.Title, ResourceStrings.DefaultEmptyUserConfigDisplayItem);
                }
            }
            else
            {
                // Get enumeration options (ranges/descriptions) from data model
                try
                {
                    List<EnumeratedValueInRange> valuesList = _appConfig.UserParameters.parameters.First(x => x.name == item.Parameter).values;
                    display_data = new ParameterDisplayData(item.Index, item.Title, ResourceStrings.DefaultEmptyUserConfigDisplayItem, valuesList.Select(x => x.description), elemVisibleAccess, isRWSetting);
                }
                catch
                {
                    display_data = new ParameterDisplayData(item.Index, item.Title, ResourceStrings.DefaultEmptyUserConfigDisplayItem);
                }
            }
            presenter.AddDataParameterDisplayData(display_data);
        }

        /// <summary>
        /// Lists range labels from min_range to max_range in steps of Increment and records each
        /// label's raw value in the element's map. Example: min 10, max 30, increment 10, units "%"
        /// and scale_factor 2 give "10 %", "20 %" and "30 %", mapped to 20, 40 and 60; a
        /// scale_factor of 0 leaves values unscaled. Errors are logged, and the labels built so far
        /// are returned.
        /// </summary>
        private IEnumerable<string> GetParameterRanges(Element item)
        {
            List<string> range_list = new List<string>();

            try
            {
                for (int i = item.min_range; i <= item.max_range; i += item.Increment)
                {
                    string range = i.ToString() + " " + item.Units;
                    range_list.Add(range);
                    double value = i;

                    if (item.scale_factor != 0)
                    {
                        value *= item.scale_factor;
                    }

                    // Rounding to the nearest whole number gives the raw register value stored for
                    // the label.
                    var ndx = (ushort)Math.Round(value);

                    // An existing label is overwritten on a rebuild instead of throwing on a
                    // duplicate key.
                    item.ValueDescriptionMap[range] = ndx;
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{ResourceStrings.ErrorConvertingRangesUnits}{e.ToString()}");
            }

            return range_list;
        }

        /// <summary>
        /// Uses the handler created for the device at the last device change.
        /// </summary>
        public IDictionary<string, object> LoadConfigFromFile()
        {
            return _configFileHandler.LoadConfigFromFile();
        }

        /// <summary>
        /// Does nothing without an active device; each value arrives separately through
        /// UserConfigurationDataAvailable.
        /// </summary>
        public void ReadConfig()
        {
            if (_activeDevice != null)
            {
                var config_request = new UserConfigurationRequestMessage(UserConfigRequestType.RequestTypeReadConfig, _activeDevice);
                config_request.UserConfigDataAvailableHandler = UserConfigurationDataAvailable;
                config_request.ErrorResponseHandler = ErrorHandler;
                _requestHandler?.Handle(config_request);
            }
        }

        public void SaveConfigToFile(IEnumerable<ParameterDisplayData> data)
        {
            _configFileHandler.SaveConfigToFile(data);
        }

        /// <summary>
        /// Caches the raw value before processing it, so that this parameter can serve as the
        /// reference for the parameters that depend on it. It then retries any parked items, which
        /// may now find their reference.
        /// </summary>
        public void UserConfigurationDataAvailable(IPumpDataParameter rxData)
        {
            if (_dataItemValuesCache.ContainsKey(rxData.Name))
            {
                _dataItemValuesCache[rxData.Name] = rxData.RawData;
            }
            else
            {
                _dataItemValuesCache.Add(rxData.Name, rxData.RawData);
            }

            ProcessConfigDataItemUpdate(rxData.Name, rxData.RawData, rxData.Value);

            if (_deferredProcessingItems.Count > 0)
            {
                ProcessDeferredItems();
            }
        }

        /// <summary>
        /// Builds write data only for entries whose selected value is non-empty and differs from
        /// the current value, matching each entry to a display element by title. Percentage values
        /// are converted from the selected label's stored value relative to the cached reference
        /// value; power values are parsed from the text; other values are mapped from description
        /// to raw key. A failure on one entry is logged and the other entries continue, and the
        /// request is sent only when at least one write was built.
        /// </summary>
        public void WriteConfig(IEnumerable<ParameterDisplayData> parameterData)
        {
            
            if (_activeDevice != null)
            {
                var config_request = new UserConfigurationRequestMessage(UserConfigRequestType.RequestTypeWriteConfig, _activeDevice);
                
                List<ParameterWriteData> parameter_write_collection = new List<ParameterWriteData>();
                foreach (var data in parameterData)
                {
                    try
                    {
                        string selected_value = data.SelectedValue;
                        ushort[] param_value = { 0 };
                        foreach (var item in _displayDataCollection)
                        {
                            if (item.Title == data.Item)
                            {
                                if (!string.IsNullOrEmpty(selected_value))
                                {
                                    if (data.Value != selected_value)
                                    {
                                        ParameterMetaData param_data = _appConfig.GetParameterMetaData(item.Parameter);
                                        if (param_data.Conversion == ConversionType.Percentage)
                                        {
                                            if (!_dataItemValuesCache.ContainsKey(param_data.Reference))
                                            {
                                                // Without the current reference value the percentage
                                                // cannot be converted, so this entry is left out of
                                                // the write.
                                                break;
                                            }

                                            var currentMaxValue = _dataItemValuesCache[param_data.Reference];
                                            ushort newMaxValue = item.ValueDescriptionMap[selected_value];
                                            param_value[0] = _converter.ConvertPercentageToRawValue(newMaxValue, currentMaxValue[0]);
                                            parameter_write_collection.Add(new ParameterWriteData
                                            {
                                                paramName = item.Parameter, dataToWrite = param_value
                                            });
                                            break;
                                        }
                                        else if (param_data.Conversion == ConversionType.Power)
                                        {
                                            param_value[0] = (ushort)_converter.ExtractNumericValueFromText(selected_value);
                                            // The power write goes to the user parameter whose
                                            // reference is this display parameter, not to the
                                            // display parameter itself.
                                            var param = _appConfig.UserParameters.parameters.First(x => x.reference == item.Parameter);
                                            parameter_write_collection.Add(new ParameterWriteData
                                            {
                                                paramName = param.name, dataToWrite = param_value
                                            });
                                            break;
                                        }
                                        else
                                        {
                                            var nesting = param_data.GetValuesDescriptions();
                                            // Throws if the selected text is not one of the
                                            // descriptions; the catch below logs it and skips the
                                            // entry.
                                            param_value[0] = nesting.First(x => x.Value == selected_value).Key;
                                            parameter_write_collection.Add(new ParameterWriteData
                                            {
                                                paramName = item.Parameter, dataToWrite = param_value
                                            });
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error($"{ResourceStrings.ParameterParseError}{e.ToString()}");
                    }
                }

                if (parameter_write_collection.Count > 0)
                {
                    config_request.ParamDataToWrite = parameter_write_collection;
                    _requestHandler?.Handle(config_request);
                }
                else
                {
                    _logger.Error(ResourceStrings.NothingToWrite);
                }
            }
        }

        /// <summary>
        /// Registered with the connection broker in the constructor. Caches are cleared first so
        /// that values from the previous device are never used as references. Display items are
        /// built before ReadConfig so the lookup exists when values arrive. A null device only
        /// clears state.
        /// </summary>
        private void DeviceChangedHandler(DeviceData device)
        {
            _activeDevice = device;
            _dataItemValuesCache.Clear();
            _deferredProcessingItems.Clear();
            if (device != null)
            {
                InitDisplayItems();
                _configFileHandler = new ConfigurationFileHandler(_filePath, device);
                ReadConfig();
            }
        }

        /// <summary>
        /// Returns a default item with dataAvailable false for unknown names, so callers test that
        /// flag instead of handling a missing key.
        /// </summary>
        private DisplayDataItem FindDisplayDataItem(string itemName)
        {
            var display_data_item = new DisplayDataItem();

            if (_displayDataItemLookup.ContainsKey(itemName))
            {
                display_data_item = _displayDataItemLookup[itemName];
            }
            else
            {
                display_data_item.dataAvailable = false;
            }

            return display_data_item;
        }

        /// <summary>
        /// Returns the elements of the first display with the given view id that lists the active
        /// device's family and variant. It returns an empty list when no device is active or no
        /// display matches.
        /// </summary>
        private List<Element> GetDisplayDataCollection(string displayViewText)
        {
            List<Element> display_data_collection = new List<Element>();
            if (_activeDevice != null)
            {
                try
                {
                    display_data_collection = _appConfig.DisplaySettings.Displays.First(x => x.Id == displayViewText && x.Pumps.Any(y => y.Family == _activeDevice.DeviceFamily && y.Variant == _activeDevice.DeviceVariant)).Elements;
                }
                catch
                {
                    _logger.Error("Error getting user config info from app settings for active device.");
                }
            }

            return display_data_collection;
        }

        /// <summary>
        /// Finds the title of this parameter's element in the first display that contains it and
        /// supports the active device; throws when there is none.
        /// </summary>
        private string GetDisplayNameForReferencedParameter(DataParamModel param)
        {
            return _appConfig.DisplaySettings.Displays
                .First(x => x.Elements.Any(y => y.Parameter == param.name) && x.Pumps.Any(a => a.Family == _activeDevice.DeviceFamily && a.Variant == _activeDevice.DeviceVariant))
                .Elements.First(z => z.Parameter == param.name).Title;
        }

        /// <summary>
        /// Chooses the conversion from the parameter metadata: percentage and power values depend
        /// on a reference parameter, and all other values are converted directly.
        /// </summary>
        private void ProcessConfigDataItemUpdate(string itemName, ushort[] rawData, string convertedValue)
        {
            ParameterMetaData param = _appConfig.GetParameterMetaData(itemName);
            if (param.Conversion == ConversionType.Percentage)
            {
                ProcessPercentageValue(itemName, rawData, param.Reference);
            }
            else if (param.Conversion == ConversionType.Power)
            {
                ProcessPowerValue(itemName, rawData, convertedValue, param.Reference);
            }
            else
            {
                ConvertDataForDisplay(itemName, rawData);
            }
        }

        /// <summary>
        /// Iterates a copy so that items can be removed during the loop. An item whose reference is
        /// still missing is parked again by the update call before its old entry is removed, so it
        /// stays pending.
        /// </summary>
        private void ProcessDeferredItems()
        {
            foreach (var item in _deferredProcessingItems.ToList())
            {
                ProcessConfigDataItemUpdate(item.ItemName, item.Data, item.ConvertedValue);
                _deferredProcessingItems.Remove(item);
            }
        }

        /// <summary>
        /// Shows the value as a percentage of the first register of the reference, or parks it
        /// until the reference arrives. When there is no reference name, nothing is shown.
        /// </summary>
        private void ProcessPercentageValue(string itemName, ushort[] data, string referenceItemName)
        {
            if (referenceItemName != null)
            {
                if (_dataItemValuesCache.ContainsKey(referenceItemName))
                {
                    ushort max_rate_value = _dataItemValuesCache[referenceItemName][0];
                    ProcessPercentageValueForDisplay(itemName, data[0], max_rate_value);
                }
                else
                {
                    _deferredProcessingItems.Add(new DeferredProcessingItem
                    {
                        ItemName = itemName, Data = data
                    });
                }
            }
        }

        private void ProcessPercentageValueForDisplay(string itemName, ushort value, ushort maxValue)
        {
            string converted_value_text = _converter.ConvertDataToPercentageText(value, maxValue);
            UpdateItemDisplay(itemName, converted_value_text);
        }

        /// <summary>
        /// The wattage text is shown on the reference parameter's display entry, not under this
        /// parameter's name, and only once the reference value has been cached. Otherwise the item
        /// is parked together with its converted text. When there is no reference name, nothing is
        /// shown.
        /// </summary>
        private void ProcessPowerValue(string name, ushort[] data, string convertedValue, string referenceItemName)
        {
            if (referenceItemName != null)
            {
                if (_dataItemValuesCache.ContainsKey(referenceItemName))
                {
                    UpdateItemDisplay(referenceItemName, $"{convertedValue} W");
                }
                else
                {
                    _deferredProcessingItems.Add(new DeferredProcessingItem
                    {
                        ItemName = name, Data = data, ConvertedValue = convertedValue
                    });
                }
            }
        }

        /// <summary>
        /// Ranges are recalculated on every update, and the update goes to all presenters only when
        /// the parameter has a display entry.
        /// </summary>
        private void UpdateItemDisplay(string itemName, string displayText)
        {
            var display_data_item = FindDisplayDataItem(itemName);
            IEnumerable<string> ranges = UpdateParameterRanges(itemName);
            if (display_data_item.dataAvailable)
            {
                foreach (var presenter in _presenters)
                {
                    presenter.UserConfigDataAvailable(display_data_item.itemIndex, display_data_item.displayTitle, displayText, ranges);
                }
            }
        }

        /// <summary>
        /// For elements that define both min_range_parameter and max_range_parameter, recalculates
        /// min_range as a percentage of the two cached values and rebuilds the range labels. Other
        /// elements return an empty list. If either bound value is not cached yet, the lookup
        /// throws, the error is logged and an empty list is returned.
        /// </summary>
        private IEnumerable<string> UpdateParameterRanges(string itemName)
        {
            IEnumerable<string> new_ranges = new List<string>();
            try
            {
                Element item = _displayDataCollection.FirstOrDefault(x => x.Parameter == itemName);  //Allow to continue as default even if null, correct farther along if statements
                if (item != null && itemName == item.Parameter && item.min_range_parameter != null && item.max_range_parameter != null)
                {
                    int min_value = (int)Math.Round(_converter.CalculateDefaultDataPercentage(_dataItemValuesCache[item.min_range_parameter][0], _dataItemValuesCache[item.max_range_parameter][0]));
                    // Changes the shared element itself, so later range builds and WriteConfig see
                    // the new minimum.
                    _displayDataCollection.FirstOrDefault(x => x.Parameter == itemName).min_range = min_value;
                    Element modifiedItem = _displayDataCollection.FirstOrDefault(x => x.Parameter == itemName);
                    new_ranges = GetParameterRanges(modifiedItem);
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{ResourceStrings.ParameterCollectionUpdateRangesError}{e.ToString()}");
            }
            return new_ranges;
        }

        /// <summary>
        /// Relays status from the interactor to the subscribers of OnPumpStatusData.
        /// </summary>
        private void HandlePumpStatusData(PumpStatusData statusData)
        {
            OnPumpStatusData?.Invoke(statusData);
        }
    }
}
