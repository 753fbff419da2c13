/*
 * Gives the application one place to read its configuration. It holds the injected section objects
 * (about-box, scan settings, device profiles, parameters, displays, sequences, user parameters,
 * alerts, extended history) and answers lookups against them. The about-box getters wrap any
 * failure in AppSettingsConfigException, while most lookup methods log and return null instead of
 * throwing. The warning and fault helpers filter by the DeviceFamily and DeviceVariant properties,
 * so callers set those first. DeviceParameterConfig is built on its first read by pairing each
 * configured parameter with its display element, then cached until the setter replaces it.
 */
using ConfigurationSettingsInterfaces;
using DeviceDataModel;
using System;
using System.Linq;
using System.Collections.Generic;
using DeviceDataModel.Profile;
using SystemLogger;
using ConfigurationSettings.Resources;
using DeviceDataModel.Alerts;
using System.Web.Script.Serialization;

namespace ConfigurationSettings
{
    public class AppSettingsConfig : IAppSettingsConfig
    {
        #region Private Members

        /// <summary>
        /// Records the device last passed to GetSequenceForActiveDevice or
        /// GetExtendedHistoryParamsForActiveDevice; the shown lookups read their argument, not this
        /// field.
        /// </summary>
        private DeviceData _activeDevice;
        /// <summary>
        /// Cache filled on the first read of DeviceParameterConfig; null means it has not been
        /// built yet.
        /// </summary>
        private DeviceParameterGroup<DeviceParameterProfile> _deviceParameterGroup;
        /// <summary>
        /// Alert group ids looked up in the alerts config for warnings and faults; they must equal
        /// the group id text exactly.
        /// </summary>
        private const string WARNINGS_ID_TAG = "warnings";
        private const string FAULTS_ID_TAG = "faults";
        private IExtendedHistoryConfig _extendedHistoryConfig;
        private IOperationSequenceConfig _sequenceConfig;
        private IUserParameterConfig _userParameterConfig;
        private IDisplayProfileConfig _displayConfig;
        private IDeviceParameterConfig _deviceParameterConfig;
        private IExternalConfigFileReader _configFileReader;
        private IAboutBoxConfigModel _versionInfoConfig;
        private IDeviceScanSettingsConfig _scanSettingsConfig;
        private IDeviceProfilesConfig _deviceProfilesConfig;
        private IAlertConfig _alertConfig;
        private ISystemLogWrapper _logger;

        #endregion // Private Members

        #region Public Application Methods

        /// <summary>
        /// Each about-box property below reads one label from the loaded about info. Any exception,
        /// such as a NullReferenceException when AppVersionInfo is null, becomes an
        /// AppSettingsConfigException carrying that property's own message. A null label is
        /// returned as null.
        /// </summary>
        public string VersionNumber
        {
            get
            {
                var version = "";
                try
                {
                    version = _versionInfoConfig.AppVersionInfo.app_version_label;
                }
                catch (Exception ex)
                {
                    throw new AppSettingsConfigException(ResourceStrings.VersionNoConfigReadFailure, ex);
                }
                return version;
            }
        }

        public string ApplicationName
        {
            get
            {
                string appName = string.Empty;
                try
                {
                    appName = _versionInfoConfig.AppVersionInfo.app_name_label;
                }
                catch (Exception ex)
                {
                    throw new AppSettingsConfigException(ResourceStrings.ApplicatonNameNoConfigReadFailure, ex);
                }
                return appName;
            }
        }

        public string Copyright
        {
            get
            {
                string copyright = string.Empty;
                try
                {
                    copyright = _versionInfoConfig.AppVersionInfo.copyright_label;
                }
                catch (Exception ex)
                {
                    throw new AppSettingsConfigException(ResourceStrings.CopyrightNoConfigReadFailure, ex);
                }
                return copyright;
            }
        }

        public string ApplicationDescription
        {
            get
            {
                string appDescription = string.Empty;
                try
                {
                    appDescription = _versionInfoConfig.AppVersionInfo.app_description_label;
                }
                catch (Exception ex)
                {
                    throw new AppSettingsConfigException(ResourceStrings.ApplicatonDescNoConfigReadFailure, ex);
                }
                return appDescription;
            }
        }

        public string Hyperlink
        {
            get
            {
                string hyperlink = string.Empty;
                try
                {
                    hyperlink = _versionInfoConfig.AppVersionInfo.hyperlink_label;
                }
                catch (Exception ex)
                {
                    throw new AppSettingsConfigException(ResourceStrings.HyperlinkNoConfigReadFailure, ex);
                }
                return hyperlink;
            }
        }

        /// <summary>
        /// Returns the first configured sequence with the given id whose pump list contains the
        /// device's family and variant. Returns null when the device is null or nothing matches.
        /// </summary>
        public Sequence GetSequenceForActiveDevice(DeviceData activeDevice, string sequenceId)
        {
            _activeDevice = activeDevice;
            Sequence sequence = null;

            if (activeDevice != null)
            {
                try
                {
                    // First throws InvalidOperationException when no sequence matches. The catch
                    // below turns that, and any null along the chain, into a logged null result.
                    // Id, family and variant are compared exactly and case-sensitively.
                    sequence = (from x in OperationSequences.Sequences where x.Id == sequenceId && x.Pumps.Any(y => y.Family == activeDevice.DeviceFamily && y.Variant == activeDevice.DeviceVariant) select x).First();
                }
                catch (Exception)
                {
                    _logger.Error(string.Format("Failed to get active device sequence from app settings - {0}.", sequenceId));
                }
            }
            return sequence;
        }

        /// <summary>
        /// Built lazily. The first read walks every configured parameter, pairs it with a display
        /// element and adds the resulting clone to a new group.
        /// </summary>
        public DeviceParameterGroup<DeviceParameterProfile> DeviceParameterConfig
        {
            get
            {
                if (_deviceParameterGroup == null)
                {
                    // The group is stored before the loop. If an add fails, the outer catch
                    // swallows the rethrown error and the partly filled group stays cached. Later
                    // reads return it without rebuilding.
                    _deviceParameterGroup = new DeviceParameterGroup<DeviceParameterProfile>();
                    // First create parameter address based on the active device profile
                    try
                    {
                        foreach (var parameter in _deviceParameterConfig.DeviceParameters.DeviceParameters)
                        {
                            // Fetched again for each parameter; every pass reads the same display
                            // list.
                            List<Display> displaysElements = _displayConfig.DisplayConfiguration.displays;

                            Element displayValueElement = null;
                            try
                            {
                                // Takes the first display that holds an element for this
                                // parameter, then that display's first such element. Only the
                                // element's Parameter is lower-cased, so an element "Speed"
                                // matches the identifier "speed" but never "Speed". Any exception
                                // here, such as a null Parameter, leaves the element null.
                                displayValueElement = displaysElements.FirstOrDefault(x => x.Elements.Any(y => y.Parameter.ToLower() == parameter.identifier))?.Elements.Where(x => x.Parameter.ToLower() == parameter.identifier)?.FirstOrDefault();
                            }
                            catch
                            {
                            }

                            // Add the device parameter to the device parameter group
                            try
                            {
                                // The parameter is added even when no display element matched;
                                // ParameterClone then receives null.
                                _deviceParameterGroup.AddParameter(_deviceParameterConfig.ParameterClone(parameter, displayValueElement));
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(string.Format("Error adding parameter to device parameter config: {0}", ex));
                                // Rethrown after logging and caught by the outer catch, which
                                // skips all remaining parameters.
                                throw;
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                return _deviceParameterGroup;
            }

            set
            {
                // Replaces the cached group; setting null makes the next read rebuild it from
                // config.
                _deviceParameterGroup = value;
            }
        }

        /// <summary>
        /// Get drive parameter data for parameter specified.
        /// </summary>
        public DeviceParameterProfile GetDeviceParameter(string parameterName)
        {
            DeviceParameterProfile parameterModel = null;
            try
            {
                // Reading DeviceParameterConfig here may trigger its first build. Identifier must
                // match exactly; a miss is logged and returns null.
                parameterModel = DeviceParameterConfig.DeviceParameters.ToList().Where(x => x.Identifier == parameterName).FirstOrDefault();
                if (parameterModel == null)
                {
                    _logger.Error(string.Format("Could not find drive parameter data in config for parameter: {0}", parameterName));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Error in attempt to find drive parameter data in config for parameter {0}: {1}", parameterName, ex.ToString()));
            }

            return parameterModel;
        }

        /// <summary>
        /// Unlike the string overload, this has no catch, so failures propagate. Returns the first
        /// profile whose Register equals the address, or null.
        /// </summary>
        public DeviceParameterProfile GetDeviceParameter(ushort paramAddress)
        {
            return DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => x.Register == paramAddress);
        }

        /// <summary>
        /// Builds metadata from the user parameter definition: address, data type, units,
        /// conversion, reference, decimal places and scale factor, plus the described values from
        /// its value ranges.
        /// </summary>
        public ParameterMetaData GetParameterMetaData(string paramName)
        {
            ParameterMetaData parameterMetaData = null;
            // This lookup runs before the try, so an exception from it reaches the caller. A null
            // definition model only yields a null definition.
            DataParamModel paramDefinition = _userParameterConfig.ParamDefinitionModel?.GetDataParameter(paramName);

            try
            {
                if (paramDefinition != null)
                {
                    ConversionType conversionType = ConversionType.None;
                    // The conversion text is compared exactly: "PERCENTAGE" maps to Percentage,
                    // "WATTS" to Power, and anything else, including "watts" or null, maps to
                    // None.
                    if (paramDefinition.conversion == "PERCENTAGE")
                    {
                        conversionType = ConversionType.Percentage;
                    }
                    else if (paramDefinition.conversion == "WATTS")
                    {
                        conversionType = ConversionType.Power;
                    }

                    parameterMetaData = new ParameterMetaData(paramName, paramDefinition.address, ParseDataDescriptorType(paramDefinition.type), paramDefinition.units, conversionType,
                                                                paramDefinition.reference, paramDefinition.decimal_places, paramDefinition.scale_factor);

                    // Add normal mode descriptors from file
                    foreach (EnumeratedValueInRange mode in _userParameterConfig.ParamDefinitionModel.GetValueRange(paramName))
                    {
                        // If the range lookup throws partway, the catch logs it and the method
                        // still returns the metadata with the entries added so far.
                        parameterMetaData.AddValueDescriptionEntry(mode.value, mode.description);
                    }
                    return parameterMetaData;
                }
                // Reached only when no definition exists; the method then returns null.
                _logger.Error(string.Format("Could not find meta data in config for parameter: {0}", paramName));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Error in attempt to find meta data in config for parameter {0}: {1}", paramName, ex.ToString()));
            }
            return parameterMetaData;
        }

        /// <summary>
        /// These helpers use the DeviceFamily and DeviceVariant properties, which must be set
        /// first; with DeviceFamily null, the specification helpers return null.
        /// </summary>
        public IEnumerable<AlertDetailsData> GetWarningAlertDetailsData()
        {
            return GetAlertsData(WARNINGS_ID_TAG, DeviceFamily, DeviceVariant);
        }

        public IEnumerable<AlertDetailsData> GetFaultAlertDetailsData()
        {
            return GetAlertsData(FAULTS_ID_TAG, DeviceFamily, DeviceVariant);
        }

        public AlertsSpecificationData GetFaultsAlertsSpecification()
        {
            return GetAlertsSpecification(FAULTS_ID_TAG, DeviceFamily, DeviceVariant);
        }

        public AlertsSpecificationData GetWarningAlertsSpecification()
        {
            return GetAlertsSpecification(WARNINGS_ID_TAG, DeviceFamily, DeviceVariant);
        }

        /// <summary>
        /// Makes the same call as GetFaultsAlertsSpecification, so both return the same result.
        /// </summary>
        public AlertsSpecificationData GetFaultAlertsSpecification()
        {
            return GetAlertsSpecification(FAULTS_ID_TAG, DeviceFamily, DeviceVariant);
        }

        public IEnumerable<AlertDetailsData> GetAlertsData(string id)
        {
            return GetAlertsData(id, DeviceFamily, DeviceVariant);
        }
        #endregion

        #region Config Model       
        private AlertsConfigModel AlertsModel { get; set; }

        #endregion

        #region Alert Methods
        /// <summary>
        /// Returns the group's registers plus its alert details. Returns null when the family is
        /// null, no group matches, or the group has no elements.
        /// </summary>
        public AlertsSpecificationData GetAlertsSpecification(string id, string deviceFamily, string variant = null)
        {
            AlertsDataModel alertModel;
            AlertsSpecificationData specificationData = null;
            if (deviceFamily != null)
            {
                alertModel = _alertConfig.AlertsModel.GetAlertsModel(id, deviceFamily, variant);

                if (alertModel == null)
                {
                    _logger.Error("Could not get alerts data from config.");
                    return null;
                }
                // The predicate ignores the element and repeats the device check that
                // GetAlertsModel has already passed. This list therefore holds every element of
                // the group and is empty only when the group defines none.
                IEnumerable<AlertsElementModel> verifiedAlertList = alertModel.elements.Where(d => { return alertModel.IsDeviceSupported(deviceFamily, variant); });

                // Details come from the one-argument overload, which uses the DeviceFamily and
                // DeviceVariant properties rather than this method's arguments.
                IEnumerable<AlertDetailsData> alertDetailsData = GetAlertsData(id);

                if (verifiedAlertList.Any())
                {
                    specificationData = new AlertsSpecificationData(alertModel.register, alertModel.extended_register1, alertModel.extended_register2, alertDetailsData);
                }


            }
            return specificationData;
        }

        /// <summary>
        /// Returns null both when no group matches and when the group has no elements, never an
        /// empty list, so callers must test for null.
        /// </summary>
        public IEnumerable<AlertDetailsData> GetAlertsData(string id, string deviceFamily, string variant = null)
        {
            // There is no null check on deviceFamily here; a null family matches only a pump entry
            // whose family is also null.
            AlertsDataModel alertModel = _alertConfig.AlertsModel.GetAlertsModel(id, deviceFamily, variant);

            if (alertModel == null)
            {
                _logger.Error("Could not get alerts data from config.");
                return null;
            }

            IEnumerable<AlertsElementModel> alertList = alertModel.elements.Where(d => { return alertModel.IsDeviceSupported(deviceFamily, variant); });

            ICollection<AlertDetailsData> alerts = null;

            if (alertList.Any()) {

                alerts = new List<AlertDetailsData>();

                foreach (AlertsElementModel element in alertList)
                {                  
                    // Each element is mapped field for field, including the four extended values,
                    // and the output keeps config order.
                    AlertDetailsData alertData = new AlertDetailsData(element.value, element.title, element.meaning, element.action, element.flags, element.extended_value1, element.extended_value2, element.extended_value3, element.extended_value4);

                    if (!string.IsNullOrEmpty(element.flags))
                    {
                        alertData.Flags = element.flags;
                    }

                    alerts.Add(alertData);
                }
            }

            return alerts;
        }
        #endregion // Alert Methods

        #region Conversion Routines

        /// <summary>
        /// Maps config type text to DataDescriptorType with exact, case-sensitive matching. Unknown
        /// text or null falls back to UInt, so "Enum" gives UInt while "enum" gives Enum.
        /// </summary>
        public DataDescriptorType ParseDataDescriptorType(string type)
        {
            DataDescriptorType returnType = DataDescriptorType.UInt;
            switch (type)
            {
                case "uint":
                    returnType = DataDescriptorType.UInt;
                    break;
                case "enum":
                    returnType = DataDescriptorType.Enum;
                    break;
                case "string":
                    returnType = DataDescriptorType.String;
                    break;
                default:
                    returnType = DataDescriptorType.UInt;
                    break;
            }

            return returnType;
        }

        #endregion // Conversion Routines
        #region Extended History methods
        /// <summary>
        /// Works like GetSequenceForActiveDevice but takes no id. Returns the first
        /// extended-history entry whose pump list contains the device's family and variant, or null
        /// when the device is null or nothing matches.
        /// </summary>
        public DeviceDataModel.ExtendedHistory GetExtendedHistoryParamsForActiveDevice(DeviceData activeDevice)
        {
            _activeDevice = activeDevice;
            DeviceDataModel.ExtendedHistory extendedHistory = null;

            if (activeDevice != null)
            {
                try
                {
                    extendedHistory = (from x in ExtendedHistorySequence.ExtendedHistory where x.Pumps.Any(y => y.Family == activeDevice.DeviceFamily && y.Variant == activeDevice.DeviceVariant) select x).First();
                }
                catch (Exception)
                {
                    _logger.Error(string.Format("Failed to get active device sequence from app settings for Extended History."));
                }
            }
            return extendedHistory;
        }
        #endregion

        #region Properties

        public UserParameterDefinitionModel UserParameters
        {
            get { return _userParameterConfig.ParamDefinitionModel; }
        }

        public DeviceScanSettings DeviceScanSettings
        {
            get { return _scanSettingsConfig.DeviceScanSettings; }
        }

        public DeviceProfileGroup<DeviceReferenceDataProfile> DeviceProfiles
        {
            get { return _deviceProfilesConfig.GetDeviceProfiles(); }
        }

        /// <summary>
        /// Each read calls the display config again, and nothing is cached here;
        /// GetFeatureDisplayElements may read both this and DisplaySettingsForGauges.
        /// </summary>
        public DisplayConfigSettings DisplaySettings
        {
            get { return _displayConfig.DisplaySettingsConvert(); }
        }
        public DisplayConfigSettings DisplaySettingsForGauges
        {
            get { return _displayConfig.DisplayGauges(); }
        }

        public DisplayConfigSettings DisplayParamsForParameterView
        {
            get { return _displayConfig.DisplayParameterView(); }
        }


        /// <summary>
        /// Returns a new wrapper on every read, around the sequence list held by the section
        /// config.
        /// </summary>
        public DeviceOperationSequences OperationSequences
        {
            get { return new DeviceOperationSequences { Sequences = _sequenceConfig.OperationSequences.sequences }; }
        }

        public ExtendedHistoryReader ExtendedHistorySequence
        {
            get { return new ExtendedHistoryReader { ExtendedHistory = _extendedHistoryConfig.ExtendedHistory.ExtendedHistory }; }
        }

        /// <summary>
        /// Set by the caller. Within this class it is read by the warning, fault and one-argument
        /// alert helpers.
        /// </summary>
        public string DeviceFamily { get; set; }

        public string DeviceVariant { get; set; }


        #endregion // Properties

        



        #region Public Methods

        /// <summary>
        /// Searches the display settings first and the gauge settings second for a display with
        /// this id whose pump list contains the family and variant. Returns that display's
        /// elements, or null when neither holds one.
        /// </summary>
        public IEnumerable<Element> GetFeatureDisplayElements(string functionId, string deviceFamily, string deviceVariant)
        {
            IEnumerable<Element> returnedElements = null;


            var runDisplay = DisplaySettings.Displays.FirstOrDefault(x => x.Id == functionId && x.Pumps.Any(y => y.Family == deviceFamily && y.Variant == deviceVariant));
            if (runDisplay == null)
            {
                runDisplay = DisplaySettingsForGauges.Displays.FirstOrDefault(x => x.Id == functionId && x.Pumps.Any(y => y.Family == deviceFamily && y.Variant == deviceVariant));
            }

            if (runDisplay != null)
            {
                returnedElements = runDisplay.Elements;
            }

            return returnedElements;
        }

        #endregion // Public Methods

        #region Constructor

        /// <summary>
        /// Constructor with config file reader, system log wrapper and configuration section objects
        /// </summary>
        public AppSettingsConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger, IAboutBoxConfigModel versionInfoConfig, IDeviceScanSettingsConfig scanSettingsConfig, IDeviceProfilesConfig deviceProfilesConfig, IDeviceParameterConfig deviceParameterConfig, IDisplayProfileConfig displayConfig, IOperationSequenceConfig sequenceConfig, IUserParameterConfig userParameterConfig, IAlertConfig alertConfig, IExtendedHistoryConfig extendedHistoryConfig)
        {
            // Only these four dependencies are checked. A null logger or other section object is
            // accepted and fails only when a member that uses it runs.
            if ((configFileReader == null) || (versionInfoConfig == null) || (scanSettingsConfig == null) ||
                     (deviceProfilesConfig == null))
            {
                throw new AppSettingsConfigException(ResourceStrings.InvalidAppSettingsConfigParams);
            }

            _configFileReader = configFileReader;
            _versionInfoConfig = versionInfoConfig;
            _scanSettingsConfig = scanSettingsConfig;
            _deviceProfilesConfig = deviceProfilesConfig;
            _userParameterConfig = userParameterConfig;
            _deviceParameterConfig = deviceParameterConfig;
            _displayConfig = displayConfig;
            _sequenceConfig = sequenceConfig;
            _alertConfig = alertConfig;
            _logger = logger;
            _extendedHistoryConfig = extendedHistoryConfig;

        }

        #endregion // Constructor
    }
}
