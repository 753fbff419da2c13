/*
 * Saves and loads JSON files through Windows file dialogs for three kinds of data: user
 * configuration, operational history (pump and drive) and data parameter logs. Saving builds a
 * contract struct tagged with the active device's identity, serialises it indented, asks for a
 * path and writes the text. Loading asks for a file, turns its text into the matching struct,
 * checks device family and variant against the active device, and returns the stored values as a
 * dictionary. Each load returns an empty dictionary when the dialog is cancelled and null when
 * reading, parsing or the device check fails.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DeviceDataModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using InterfaceAdapters.Presenters;
using System.IO;
using Common;
using InterfaceAdapters.Resources;

namespace InterfaceAdapters
{
    public class ConfigurationFileHandler
    {
        private IFilePathLocator _filePath;
        /// <summary>
        /// Written into every saved file as its identity, and compared against the identity read
        /// back from configuration and history files.
        /// </summary>
        private DeviceData _activeDevice;

        public ConfigurationFileHandler(IFilePathLocator filePath, DeviceData activeDevice)
        {
            _filePath = filePath;
            _activeDevice = activeDevice;
        }

        /// <summary>
        /// Pump entries are added first, then drive entries, into one flat dictionary keyed as the
        /// save wrote them.
        /// </summary>
        public IDictionary<string, Object> LoadHistoryFromFile()
        {
            try
            {
                IDictionary<string, Object> loadedConfig = new Dictionary<string, Object>();
                OpenFileDialog fileBrowser = new OpenFileDialog() {InitialDirectory = _filePath.GetDefaultFilePath(FileDataType.OPERATIONAL_HISTORY)};
                bool? result = fileBrowser.ShowDialog();

                if(result == true)
                {
                    string fileText = File.ReadAllText(fileBrowser.FileName);
                    // Held as dynamic so the ValidateHistory call and the ExpandoObject
                    // enumeration below are bound at run time.
                    dynamic settings = TryDeserialiseText(fileText, ResourceStrings.OperationalHistory);

                    if(ValidateHistory(settings))
                    {
                        // Enumerating an ExpandoObject yields key/value pairs, so each stored
                        // entry is copied under its own key.
                        foreach(dynamic item in settings.PumpHistory)
                        {
                            loadedConfig[item.Key] = item.Value;
                        }
                        // Assignment through the indexer means a drive key equal to a pump key
                        // replaces the pump value instead of throwing.
                        foreach (dynamic item in settings.DriveHistory)
                        {
                            loadedConfig[item.Key] = item.Value;
                        }

                        return loadedConfig;
                    }
                }
                else
                {
                    return loadedConfig;
                }
            }
            catch(Exception) 
            {
            }

            // Reached when the file does not match the active device or when any step above threw,
            // including the VestException from TryDeserialiseText.
            return null;
        }

        /// <summary>
        /// The text is serialised before the dialog opens, so a failing serialisation shows no
        /// dialog. Cancelling writes nothing. File write errors are not caught here.
        /// </summary>
        public void SaveHistoryToFile(IEnumerable<ParameterDisplayData> pumpHistory, IEnumerable<ParameterDisplayData> driveHistory)
        {
            string configurationToWrite = JsonConvert.SerializeObject(CreateObjectToSerialise(pumpHistory, driveHistory), Formatting.Indented);
            // SetUp is called before the default path and file name are read for the dialog.
            _filePath.SetUp();
            SaveFileDialog fileBrowser = new SaveFileDialog() { InitialDirectory = _filePath.GetDefaultFilePath(FileDataType.OPERATIONAL_HISTORY), RestoreDirectory = true, FileName = _filePath.GetDefaultFileName(FileDataType.OPERATIONAL_HISTORY), DefaultExt = "json" };
            bool? result = fileBrowser.ShowDialog();

            if(result == true)
            {
                File.WriteAllText(fileBrowser.FileName, configurationToWrite);
            }
        }

        private bool ValidateHistory(OperationalHistory settings)
        {
            return settings.DeviceIdentity.DeviceFamily == _activeDevice.DeviceFamily && settings.DeviceIdentity.DeviceVariant == _activeDevice.DeviceVariant;
        }

        public void SaveConfigToFile(IEnumerable<ParameterDisplayData> data)
        {
            string configurationToWrite = JsonConvert.SerializeObject(CreateObjectToSerialise(data), Formatting.Indented);
            _filePath.SetUp();
            SaveFileDialog fileBrowser = new SaveFileDialog() { InitialDirectory = _filePath.GetDefaultFilePath(FileDataType.USER_CONFIGURATION), RestoreDirectory = true, FileName = _filePath.GetDefaultFileName(FileDataType.USER_CONFIGURATION), DefaultExt = "json" };
            bool? result = fileBrowser.ShowDialog();

            if (result == true)
            {
                File.WriteAllText(fileBrowser.FileName, configurationToWrite);
            }
        }

        /// <summary>
        /// The ExpandoObject stored under ParameterSettings implements IDictionary&lt;string,
        /// object&gt;, so it is returned as is.
        /// </summary>
        public IDictionary<string, Object> LoadConfigFromFile()
        {
            try
            {
                OpenFileDialog fileBrowser = new OpenFileDialog() { InitialDirectory = _filePath.GetDefaultFilePath(FileDataType.USER_CONFIGURATION) };
                bool? result = fileBrowser.ShowDialog();

                if(result == true)
                {
                    string fileText = File.ReadAllText(fileBrowser.FileName);
                    dynamic settings = TryDeserialiseText(fileText, ResourceStrings.UserConfiguration);

                    // Overload resolution happens at run time on the dynamic value, so the
                    // ConfigurationSettings version is chosen here.
                    if(ValidateSettings(settings))
                    {
                        return settings.ParameterSettings;
                    }
                }
                else
                {
                    return new Dictionary<string, dynamic>();
                }
                
            }
            catch(Exception)
            { 
            }

            return null;
        }

        /// <summary>
        /// A log file passes the DataParameterLogging overload of ValidateSettings, which performs
        /// no device check.
        /// </summary>
        public IDictionary<string, Object> LoadDataLoggingFromFile()
        {
            try
            {
                OpenFileDialog fileBrowser = new OpenFileDialog() { InitialDirectory = _filePath.GetDefaultFilePath(FileDataType.DATA_PARAMETER_LOG) };
                bool? result = fileBrowser.ShowDialog();

                if (result == true)
                {
                    string fileText = File.ReadAllText(fileBrowser.FileName);
                    dynamic settings = TryDeserialiseText(fileText, ResourceStrings.DataParameterLog);

                    if (ValidateSettings(settings))
                    {
                        // If the JSON has no ParamData property this is null, which the caller
                        // cannot tell apart from a failed load.
                        return settings.ParamData;
                    }
                }
                else
                {
                    return new Dictionary<string, dynamic>();
                }

            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// The operation string picks the target struct. Any value other than the configuration or
        /// history string falls through to the data parameter log contract.
        /// </summary>
        private dynamic TryDeserialiseText(string rawText, string operation)
        {

            try
            {
                dynamic message;
                // Nested JSON objects become ExpandoObject instances, matching the ExpandoObject
                // properties of the contract structs.
                var converter = new ExpandoObjectConverter();
                if (operation.Equals(ResourceStrings.UserConfiguration))
                {
                    message = JsonConvert.DeserializeObject<ConfigurationSettings>(rawText, converter);
                }
                else if (operation.Equals(ResourceStrings.OperationalHistory))
                {
                    message = JsonConvert.DeserializeObject<OperationalHistory>(rawText, converter);
                }
                else
                {
                    message = JsonConvert.DeserializeObject<DataParameterLogging>(rawText, converter);
                }

                return message;
            }
            catch
            {
                // Every parse failure becomes this exception, which each Load method catches and
                // turns into a null result.
                throw new VestException(ResourceStrings.ConfigFileError, VestErrorCode.ConnectionError);
            }
        }

        private bool ValidateSettings(ConfigurationSettings settings)
        {
            return settings.DeviceIdentity.DeviceFamily == _activeDevice.DeviceFamily && settings.DeviceIdentity.DeviceVariant == _activeDevice.DeviceVariant;
        }

        /// <summary>
        /// A data parameter log carries no device identity, so there is nothing to compare.
        /// </summary>
        private bool ValidateSettings(DataParameterLogging settings)
        {
            return true;
        }

        /// <summary>
        /// Flattens each display item by reflection: every non-null public property becomes a key
        /// of the form "&lt;Item&gt; &lt;PropertyName&gt;". For example, Item "Speed" with property
        /// Value 1500 gives the key "Speed Value" with value 1500.
        /// </summary>
        private OperationalHistory CreateObjectToSerialise(IEnumerable<ParameterDisplayData> pumpHistory, IEnumerable<ParameterDisplayData> driveHistory)
            {
                OperationalHistory operationalHistory = new OperationalHistory()
                {
                    DeviceIdentity = _activeDevice,
                    PumpHistory = new ExpandoObject(),
                    DriveHistory = new ExpandoObject()
                };

                // ExpandoObject implements IDictionary<string, object>, so this cast gives Add
                // access to the dynamic object.
                var pumpDictionary = operationalHistory.PumpHistory as IDictionary<string, dynamic>;
                foreach (ParameterDisplayData pumpData in pumpHistory.ToList())
                {
                    foreach (var prop in pumpData.GetType().GetProperties())
                    {
                        var val = prop.GetValue(pumpData, null);
                        if (val != null)
                        {
                            // A repeated key throws here and the exception leaves
                            // SaveHistoryToFile.
                            pumpDictionary.Add(pumpData.Item + " " + prop.Name, val);
                        }
                    }
                }

                var driveDictionary = operationalHistory.DriveHistory as IDictionary<string, dynamic>;
                foreach (ParameterDisplayData data in driveHistory.ToList())
                {
                    foreach (var prop in data.GetType().GetProperties())
                    {
                        var val = prop.GetValue(data, null);
                        if (val != null)
                        {
                            // A repeated drive key is skipped, so the first value for it is kept.
                            try
                            {
                                driveDictionary.Add(data.Item + " " + prop.Name, val);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                return operationalHistory;
            }

            /// <summary>
            /// Stores one entry per item, with Item as key and Value as value. A repeated Item
            /// throws from Add.
            /// </summary>
            private ConfigurationSettings CreateObjectToSerialise(IEnumerable<ParameterDisplayData> data)
            {
                ConfigurationSettings settings = new ConfigurationSettings()
                {
                    DeviceIdentity = _activeDevice,
                    ParameterSettings = new ExpandoObject()
                };

                var dict = settings.ParameterSettings as IDictionary<string, dynamic>;
                data.ToList().ForEach(x => dict.Add(x.Item, x.Value));

                return settings;
            }
        /// <summary>
        /// The data contract for the JSON file written.
        /// Property names are a collection of parameter keys, display names and the current or assigned value.
        /// This class can be extended to include additional configuration settings.
        /// </summary>
        internal struct ConfigurationSettings
        {
            /// <summary>
            /// Filled from the display items' Item and Value and returned unchanged by
            /// LoadConfigFromFile.
            /// </summary>
            public ExpandoObject ParameterSettings { get; set; }
            public DeviceData DeviceIdentity { get; set; }
        }

        /// <summary>
        /// Shares the DeviceIdentity shape with ConfigurationSettings, so ValidateHistory applies
        /// the same family and variant comparison.
        /// </summary>
        internal struct OperationalHistory
        {
            public ExpandoObject PumpHistory { get; set; }
            public ExpandoObject DriveHistory { get; set; }
            public DeviceData DeviceIdentity { get; set; }
        }

        /// <summary>
        /// Carries only the logged values and no identity, matching the ValidateSettings overload
        /// that always passes.
        /// </summary>
        internal struct DataParameterLogging
        {
            public ExpandoObject ParamData { get; set; }
        }
    }
} 
