/*
 * Connects an operational-history view to a request handler for the connected device. Setup stores
 * the device, rebuilds a lookup from the configured display elements, registers empty parameter
 * rows with each presenter added so far, and starts a read. Each value the read returns comes back
 * through OperationalHistoryDataAvailable. That method caches the raw words by parameter name,
 * converts them to text, and sends the text to the presenters according to the element's flag.
 * Percentage items whose reference value has not arrived yet are held in a deferred list and
 * retried after every later arrival. Writes go the other way: edited rows are matched to elements
 * by title, converted back to raw words and sent as one write request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PumpDataInterfaces;
using InterfaceAdapters.Converters;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using DeviceDataModel.Profile;
using ConfigurationSettingsInterfaces;
using ConnectionManagerInterfaces;
using Access;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using CoreComponents.BoundaryInterfaces;
using Newtonsoft.Json.Converters;
using SystemLogger;
using InterfaceAdapters.Presenters;

using InterfaceAdapters.UserAccess;
using InterfaceAdapters.Resources;
using System.ServiceModel;

namespace InterfaceAdapters.OperationalHistory
{
    public class OperationalHistoryAdapter : IOperationalHistoryAdapter
    {
        /// <summary>
        /// Receives read, write, reset and extended-history requests; the read and write calls use
        /// a null-conditional, while Close, Reset, ChangeDeviceIdentity and ReadExtendedHistory
        /// call it directly.
        /// </summary>
        private IOperationalHistoryInteractor _requestHandler { get; set; }
        private IFilePathLocator _filePath;
        /// <summary>
        /// Null until Setup receives a device; while it is null, ReadHistory and
        /// ReadExtendedHistory send nothing.
        /// </summary>
        private DeviceData _activeDevice;
        private IAppSettingsConfig _appConfig;
        private OperationalHistoryDataConverter _converter;


        /// <summary>
        /// Configured display elements for the active device family and variant; null when loading
        /// them failed, in which case GetUpdatedParameterData logs an error for every row it is
        /// given.
        /// </summary>
        private IEnumerable<Element> _displayDataCollection;
        private IEnumerable<DeviceParameterProfile> _deviceParameterProfiles;
        /// <summary>
        /// Length of the parameter behind the most recently received value, set just before that
        /// value is processed so a pump ID item can record it.
        /// </summary>
        private int _paramLength;
        /// <summary>
        /// Maps a pump ID display title to the parameter length seen when that item last arrived;
        /// SetPumpIdParamLength reads it back.
        /// </summary>
        private Dictionary<string, int> _pumpIdParamLengthCollection;

        /// <summary>
        /// Created in Setup for the active device; LoadHistoryFromFile depends on it, while
        /// SaveHistory silently skips when it is missing.
        /// </summary>
        private ConfigurationFileHandler _configFileHandler;
        private IAccessControl _accessControl;
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Sends a read request whose callback is OperationalHistoryDataAvailable, so results flow
        /// back into this adapter one parameter at a time; before Setup has supplied a device
        /// nothing is sent.
        /// </summary>
        public void ReadHistory()
        {
            if (_activeDevice != null)
            {
                var operRequest = new OperationalHistoryRequestMessage(OperationalHistoryRequestType.READ)
                {
                    DataAvailableHandler = OperationalHistoryDataAvailable
                };
                _requestHandler?.ProcessReadRequest(operRequest);
            }
        }

        /// <summary>
        /// Builds raw write data for the edited rows and sends it as a single request; when no row
        /// produced data, nothing is sent and a warning is logged instead.
        /// </summary>
        public void WriteHistory(IEnumerable<ParameterDisplayData> parameterData)
        {
            var operRequest = new OperationalHistoryRequestMessage(OperationalHistoryRequestType.WRITE);
            List<CoreComponents.BoundaryInterfaces.ParameterWriteData> paramWriteDataCollection = GetUpdatedParameterData(parameterData);


            if (paramWriteDataCollection.Count > 0)
            {
                operRequest.ParamDataToWrite = paramWriteDataCollection;
                _requestHandler?.ProcessWriteRequest(operRequest);
            }
            else
            {
                // Log the paramWriteCollection is empty
                _logger.Warn(ResourceStrings.OperationalHistoryWriteError);
            }
        }

        /// <summary>
        /// Requires Setup to have run with a device, because the file handler is only created
        /// there; before that this call throws a NullReferenceException.
        /// </summary>
        public IDictionary<string, object> LoadHistoryFromFile()
        {
            return _configFileHandler.LoadHistoryFromFile();
        }

        /// <summary>
        /// For each updated row, finds the first display element with the same title, converts the
        /// row's Value text to raw words using that element's conversion, and pairs them with the
        /// element's parameter name. Rows not marked Updated, or with no matching title, contribute
        /// nothing, so the result can be empty.
        /// </summary>
        public List<ParameterWriteData> GetUpdatedParameterData(IEnumerable<ParameterDisplayData> parameterData)
        {
            List<ParameterWriteData> writeCollection = new List<ParameterWriteData>();
            foreach (var item in parameterData)
            {
                // Failures are caught per row, so a missing lookup entry or a conversion error
                // drops only that row and logs it, and the remaining rows are still processed.
                try
                {
                    string value = item.SelectedValue;
                    ushort[] data = new ushort[1];

                    foreach (var display in _displayDataCollection)
                    {
                        if (display.Title == item.Item && item.Updated)
                        {
                            // The lookup is keyed by parameter name and filled by
                            // InitDisplayItems; a parameter that is absent from it throws here and
                            // ends up in the catch below.
                            var dataItem = _displayDataItemLookup[display.Parameter];
                            data = _converter.ConvertDisplayFormatTextToRawData(item.Value, dataItem.conversion);
                        
                            writeCollection.Add(new ParameterWriteData { paramName = display.Parameter, dataToWrite = data });
                            // Stops at the first matching title, so duplicate titles never produce
                            // two writes for one row.
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(
                        ResourceStrings.ErrorParsingHistoryParams + e.ToString());
                }
            }
            return writeCollection;
        }

        public void Cancel()
        {
        }

        #region Local Data Container Declarations

        /// <summary>
        /// Percentage items waiting for their reference value; the synchronized collection locks
        /// each single operation, not the whole loop in ProcessDeferredItems.
        /// </summary>
        private SynchronizedCollection<DeferredProcessingItem> _deferredProcessingItems = new SynchronizedCollection<DeferredProcessingItem>();
        
        /// <summary>
        /// Latest raw words per parameter name; supplies reference values for percentages and is
        /// cleared on each Setup.
        /// </summary>
        private Dictionary<string, ushort[]> _dataItemValuesCache = new Dictionary<string, ushort[]>();
        /// <summary>
        /// Display settings per parameter name, built in InitDisplayItems; entries are added or
        /// replaced by key.
        /// </summary>
        private Dictionary<string, DisplayDataItem> _displayDataItemLookup = new Dictionary<string, DisplayDataItem>();

        private class DeferredProcessingItem
        {
            public string ItemName { get; set; }

            public ushort[] Data { get; set; }
        }

        /// <summary>
        /// A value type, so every lookup hands out a copy; FindDisplayDataItem returns one with
        /// dataAvailable false to mean the name is not configured.
        /// </summary>
        struct DisplayDataItem
        {
            /// <summary>
            /// True for every entry built in InitDisplayItems and false only for the default
            /// returned for an unknown name, which makes UpdateItemDisplay skip that name.
            /// </summary>
            public bool dataAvailable;
            /// <summary>
            /// At most one of the six flags is true, because each is set from an equality test on
            /// the same Flags string; for any other flag value none is true and the item is never
            /// shown.
            /// </summary>
            public bool isPumpIdData;
            public bool isDriveIdData;
            public bool isPumpHistory1Data;
            public bool isPumpHistory2Data;
            public bool isPumpHistory3Data;
            public bool isDriveHistoryData;
            public CustomConversionType conversion;
            public ushort itemIndex;
            public string displayTitle;
            public string units;
        }

        /// <summary>
        /// Every presenter receives each update, but only presenters added before InitDisplayItems
        /// runs get the parameter rows registered.
        /// </summary>
        IList<IOperationalHistoryDisplay> _presenters = new List<IOperationalHistoryDisplay>();

        #endregion



        /// <summary>
        /// The device, file handler and display data stay empty until Setup; only the profile list
        /// and the pump ID length map are created here.
        /// </summary>
        public OperationalHistoryAdapter(OperationalHistoryDataConverter converter, IOperationalHistoryInteractor requestHandler, IAppSettingsConfig appConfig, 
                                         IDeviceConnectionBroker connectionBroker, IFilePathLocator filePath, IAccessControl accessControl, ISystemLogWrapper logger)
        {
            _converter = converter;
            _requestHandler = requestHandler;
            _appConfig = appConfig;
            _filePath = filePath;
            _accessControl = accessControl;
            _logger = logger;

            _deviceParameterProfiles = new List<DeviceParameterProfile>();
            _pumpIdParamLengthCollection = new Dictionary<string, int>();
        }
        
        /// <summary>
        /// Passes straight to the request handler with no null check.
        /// </summary>
        public void Close()
        {
            _requestHandler.Close();
        }

        /// <summary>
        /// A null device leaves all current state as it is. The order matters: profiles must be
        /// loaded before InitDisplayItems reads user access from them, and the caches and lookup
        /// must be ready before ReadHistory starts delivering values into them.
        /// </summary>
        public void Setup(DeviceData deviceData)
        {
            if(deviceData != null)
            { 
                _activeDevice = new DeviceData(deviceData);

                _deviceParameterProfiles = _appConfig.DeviceParameterConfig.DeviceParameters;

                // Cached values and deferred items from the previous device are dropped before the
                // display is rebuilt and a new read starts.
                _dataItemValuesCache.Clear();
                _deferredProcessingItems.Clear();
                InitDisplayItems();
                _configFileHandler = new ConfigurationFileHandler(_filePath, _activeDevice);

                ReadHistory();
            }
        }

        /// <summary>
        /// Looks up the extended-history parameters configured for the active device and passes
        /// them, possibly null, to the request handler together with the target file path; without
        /// a device it completes without doing anything.
        /// </summary>
        public async Task ReadExtendedHistory(string extendedHistoryFilePath)
        {
            if (_activeDevice != null)
            {
                var extendedHistoryParams = _appConfig.GetExtendedHistoryParamsForActiveDevice(_activeDevice)?.HistoryParams;

                // Nothing after the await needs the caller's context, so the continuation is not
                // sent back to it.
                await _requestHandler.ReadExtendedHistory(extendedHistoryFilePath, extendedHistoryParams)
                    .ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Static, so all adapter instances share this one lock; it serialises only
        /// ReadParamUserAccess.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Callback for read results. The raw words are cached before processing, so the value can
        /// serve as a percentage reference both for itself and for the deferred items retried right
        /// after. For example, if item A with reference R arrives before R, A is deferred; when R
        /// arrives it is cached and displayed, and the retry then finds R and shows A.
        /// </summary>
        public void OperationalHistoryDataAvailable(IPumpDataParameter rxData)
        {
            // Inserting or overwriting by name keeps only the newest value for each parameter.
            if (_dataItemValuesCache.ContainsKey(rxData.Name))
            {
                _dataItemValuesCache[rxData.Name] = rxData.RawData;
            }
            else
            {
                _dataItemValuesCache.Add(rxData.Name, rxData.RawData);
            }

            // Looks the parameter up by its raw address; its Length is kept for the pump ID
            // bookkeeping in UpdateItemDisplay.
            _paramLength = _appConfig.GetDeviceParameter(rxData.RawAddress).Length;
            ProcessDataItemUpdate(rxData.Name, rxData.RawData);
            if (_deferredProcessingItems.Count > 0)
            {
                ProcessDeferredItems();
            }
        }

        /// <summary>
        /// Picks the path from the parameter metadata: percentage items need a second cached value,
        /// and every other conversion goes through ConvertDataForDisplay.
        /// </summary>
        private void ProcessDataItemUpdate(string itemName, ushort[] data)
        {
            var dataItem = _appConfig.GetParameterMetaData(itemName);
            if (dataItem.Conversion == ConversionType.PERCENTAGE)
            {
                ProcessPercentageValue(itemName, data, dataItem.Reference);
            }
            else
            {
                ConvertDataForDisplay(itemName, data);
            }
        }

        /// <summary>
        /// Uses only the first word of both the value and the reference, so data [50] with a cached
        /// reference [200, ...] passes 50 and 200 to the converter. If the reference has not been
        /// cached yet, the item is deferred; if the metadata names no reference, it is neither
        /// shown nor deferred.
        /// </summary>
        private void ProcessPercentageValue(string itemName, ushort[] data, string referenceItemName)
        {
            if (referenceItemName != null)
            {
                if (_dataItemValuesCache.ContainsKey(referenceItemName))
                {
                    ushort referenceValue = _dataItemValuesCache[referenceItemName][0];
                    ProcessPercentageValueForDisplay(itemName, data[0], referenceValue);
                }
                else
                {
                    _deferredProcessingItems.Add(
                        new DeferredProcessingItem { ItemName = itemName, Data = data });
                }
            }
        }

        private void ProcessPercentageValue(string itemName, ushort data, string referenceItemName)
        {
            if (referenceItemName != null && _dataItemValuesCache.ContainsKey(referenceItemName))
            {
                ushort referenceValue = _dataItemValuesCache[referenceItemName][0];
                ProcessPercentageValueForDisplay(itemName, data, referenceValue);
            }
        }

        /// <summary>
        /// Takes the custom conversion from the display lookup; for a name with no entry, the
        /// default struct's conversion is used and UpdateItemDisplay then drops the result.
        /// </summary>
        public void ConvertDataForDisplay(string itemName, ushort[] data)
        {
            var dataItem = FindDisplayDataItem(itemName);
            var displayDataItems = _converter.ConvertDataToDisplayFormat(_appConfig.GetParameterMetaData(itemName), data, dataItem.conversion);
            UpdateItemDisplay(itemName, displayDataItems);
        }

        /// <summary>
        /// Returns the configured entry or a default copy marked unavailable, so callers need no
        /// separate existence check.
        /// </summary>
        private DisplayDataItem FindDisplayDataItem(string itemName)
        {
            var displayDataItem = new DisplayDataItem();
            if (_displayDataItemLookup.ContainsKey(itemName))
            {
                displayDataItem = _displayDataItemLookup[itemName];
            }
            else
            {
                displayDataItem.dataAvailable = false;
            }
            return displayDataItem;
        }

        /// <summary>
        /// Wraps the single percentage string in an array so it goes through the same routing as
        /// multi-line conversions.
        /// </summary>
        private void ProcessPercentageValueForDisplay(string itemName, ushort value, ushort maxValue)
        {
            var displayValue = _converter.ConvertDataToPercentageText(value, maxValue);

            var displayDataItems = new string[] { displayValue };
            UpdateItemDisplay(itemName, displayDataItems);
        }

        /// <summary>
        /// Sends the text to each presenter through the method that matches the item's flag: ID
        /// items pass only the first line, and history items pass every line together with units.
        /// </summary>
        private void UpdateItemDisplay(string itemName, string[] displayText)
        {
            var dataItem = FindDisplayDataItem(itemName);
            if (dataItem.dataAvailable)
            {
                foreach (var display in _presenters)
                {
                    if (dataItem.isPumpIdData)
                    {
                        // The presenter receives the trimmed text, while the identity change below
                        // receives it untrimmed.
                        display.IdDataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText[0].TrimEnd());

                        // The identity change and the length record run inside the presenter loop,
                        // so they happen once per presenter and not at all when no presenter is
                        // registered.
                        _requestHandler.ChangeDeviceIdentity(dataItem.displayTitle, displayText[0]);

                        if (_pumpIdParamLengthCollection.ContainsKey(dataItem.displayTitle))
                        {
                            _pumpIdParamLengthCollection[dataItem.displayTitle] = _paramLength;
                        }
                        else
                        {
                            _pumpIdParamLengthCollection.Add(dataItem.displayTitle, _paramLength);
                        }
                    }
                    else if (dataItem.isDriveIdData)
                    {
                        display.DriveIdDataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText[0]);
                    }
                    else if (dataItem.isPumpHistory1Data)
                    {
                        display.PumpHistory1DataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText,
                            dataItem.units);
                    }
                    else if (dataItem.isPumpHistory2Data)
                    {
                        display.PumpHistory2DataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText,
                            dataItem.units);
                    }
                    else if (dataItem.isPumpHistory3Data)
                    {
                        display.PumpHistory3DataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText,
                            dataItem.units);
                    }
                    else if (dataItem.isDriveHistoryData)
                    {
                        display.DriveHistoryDataAvailable(dataItem.itemIndex, dataItem.displayTitle, displayText,
                            dataItem.units);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the length recorded for a pump ID display title, or 0 when that title has not
        /// arrived yet, because TryGetValue leaves the out value at its default.
        /// </summary>
        public int SetPumpIdParamLength(string paramName)
        {
            int length;
            _pumpIdParamLengthCollection.TryGetValue(paramName, out length);
            return (length);
        }
        
        private void ProcessDeferredItems()
        {
            try
            {
                // The loop walks backwards by index while removing the current element, so no
                // item still to be visited shifts out of reach;
                // ProcessDataItemUpdate can also re-add an item whose reference is still missing,
                // so the list may never drain in one call.
                for (int i = _deferredProcessingItems.Count - 1; i >= 0; i--)
                {
                    var item = _deferredProcessingItems[i];
                    ProcessDataItemUpdate(item.ItemName, item.Data);
                    // Remove deletes the original item by reference, so a new item re-added by the
                    // call above stays in the list for the next retry.
                    _deferredProcessingItems.Remove(item);
                }
            }
            catch
            {
                // Eat-up collection-modified-while-enumerating exceptions
            }
        }

        /// <summary>
        /// Presenters are never removed; add them before Setup so InitDisplayItems registers rows
        /// with them.
        /// </summary>
        public void AddPresenter(IOperationalHistoryDisplay presenter)
        {
            _presenters.Add(presenter);
        }

        /// <summary>
        /// Finds the profile whose identifier equals the lowercased parameter name and joins its
        /// access codes into one string for parsing; when no profile matches, First throws, and
        /// InitDisplayItems does not catch that.
        /// </summary>
        private UserAccessSpecifier ReadParamUserAccess(string item)
        {
            lock (_lock)
            {
                var userAccessCode = _deviceParameterProfiles.First(x => x.Identifier == item.ToLower()).UserAccess.ToList();
                return UserAccessSpecifier.ParseAccess(string.Join("", userAccessCode.ToArray()));

            }
        }

        /// <summary>
        /// Clears every presenter's rows first. When a device is set, it then loads the elements
        /// for the device's family and variant, records each one in the lookup, and registers an
        /// empty row with each presenter in the section its flag names.
        /// </summary>
        public void InitDisplayItems()
        {
            // First, clear display data from Presenters
            foreach (var presenter in _presenters)
            {
                presenter.RemoveDisplayParameters();
            }

            var displayViewTitle = DisplayViewDefinitions.GetDisplayViewTextRepresentation(DisplayViewDefinitions.DisplayViewId.OperationalHistory);

            if (_activeDevice != null)
            {
                try
                {
                    _displayDataCollection = _appConfig.GetFeatureDisplayElements(ResourceStrings.OperationalHistoryDisplayId, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
                }
                catch
                {
                    // A load failure is logged here, and the resulting null is logged again below,
                    // so both errors appear.
                    _logger.Error(ResourceStrings.ErrorReadingHistoryConfig);
                    _displayDataCollection = null;
                }

                if (_displayDataCollection != null)
                {
                    foreach (var display in _displayDataCollection)
                    {
                        // Add display data item to lookup
                        DisplayDataItem ddItem = new DisplayDataItem()
                        {
                            dataAvailable = true,
                            isPumpIdData = display.Flags == "pump_id",
                            isDriveIdData = display.Flags == "drive_id",
                            isPumpHistory1Data = display.Flags == "history1",
                            isPumpHistory2Data = display.Flags == "history2",
                            isPumpHistory3Data = display.Flags == "history3",
                            isDriveHistoryData = display.Flags == "drive_history",
                            itemIndex = display.Index,
                            displayTitle = display.Title,
                            units = display.Units
                        };
                        // Conversion names map to the converter's enum; any other text, including
                        // null, becomes NOT_SPECIFIED.
                        if (display.Conversion == "seconds_to_days_and_time")
                        {
                            ddItem.conversion = CustomConversionType.SECONDS_TO_DAYS_AND_TIME;
                        }
                        else if (display.Conversion == "string")
                        {
                            ddItem.conversion = CustomConversionType.STRING;
                        }
                        else
                        {
                            ddItem.conversion = CustomConversionType.NOT_SPECIFIED;
                        }

                        // Keyed by parameter name, so when two elements share a parameter the
                        // later element's settings win.
                        if (_displayDataItemLookup.ContainsKey(display.Parameter)) // Replace it
                        {
                            _displayDataItemLookup[display.Parameter] = ddItem;
                        }
                        else // Add it
                        {
                            _displayDataItemLookup.Add(display.Parameter, ddItem);
                        }

                        // Add display data to Presenter(s)
                        foreach (var display2 in _presenters)
                        {
                            // Access is looked up inside the presenter loop, so with no presenters
                            // the profiles are never consulted.
                            UserAccessSpecifier param1Access = ReadParamUserAccess(display.Parameter);

                            if (ddItem.isPumpIdData)
                            {
                                // Rows start with an empty value and an empty option list; the
                                // real text arrives later through the matching DataAvailable call.
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddIdDataParameterDisplayData(dpData);
                            }
                            
                            else if (ddItem.isDriveIdData)
                            {
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddDriveIdParameterDisplayData(dpData);
                            }
                            
                            else if (ddItem.isPumpHistory1Data)
                            {
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddPumpHistory1ParamDisplayData(dpData);
                            }
                            
                            else if (ddItem.isPumpHistory2Data)
                            {
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddPumpHistory2ParamDisplayData(dpData);
                            }
                            
                            else if (ddItem.isPumpHistory3Data)
                            {
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddPumpHistory3ParamDisplayData(dpData);
                            }
                            
                            else if (ddItem.isDriveHistoryData)
                            {
                                ParameterDisplayData dpData = 
                                    new ParameterDisplayData((int)display.Index, display.Title, String.Empty, new List<String>(), param1Access, false);
                                display2.AddDriveHistoryParamDisplayData(dpData);
                            }

                        }
                    }
                }
                else
                {
                    _logger.Error(ResourceStrings.ErrorInitializingDisplayItem);
                }
            }
        }

        /// <summary>
        /// Does nothing before Setup has created the file handler.
        /// </summary>
        public void SaveHistory(IEnumerable<ParameterDisplayData> pumpHistory, IEnumerable<ParameterDisplayData> driveHistory)
        {
            _configFileHandler?.SaveHistoryToFile(pumpHistory, driveHistory);
        }

        /// <summary>
        /// Sends the reset with the active device, which is null before Setup, and then reads again
        /// so the presenters show the values after the reset.
        /// </summary>
        public void Reset(ResetType type)
        {
            var request = new OperationalHistoryResetRequest() {Type = type, ActiveDevice = _activeDevice};
            _requestHandler.HandleReset(request);
            ReadHistory();

        }
    }
}
