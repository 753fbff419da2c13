/*
 * Loads the communication settings during construction by reading a JSON file directly with
 * StreamReader, bypassing the injected reader, and deserializing it into CommsSettingsDataInfo.
 * SerializeCommsData later rewrites that file: it re-reads and re-parses it, copies four values
 * into the user-type entry and writes the whole object back. That write does not refresh
 * CommsSettingsDataInfo, which keeps the values read at construction.
 */
using System;
using System.IO;
using ConfigurationSettings.Resources;
using SystemLogger;
using System.Text;
using DeviceDataModel;
using System.Linq;
using System.Web.Script.Serialization;

namespace ConfigurationSettings
{
    public class CommsSettingsDataConfigModel : ICommsSettingsDataConfigModel
    {
        #region Private Members

        private IExternalConfigFileReader _configFileReader;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// The file name comes from resources in the constructor and is passed as is to
        /// StreamReader and File.WriteAllText, so a relative name resolves against the process's
        /// current directory.
        /// </summary>
        private string _jsonFileName = string.Empty;

        #endregion // Private Members

        #region Public Members
        public CommsSettingsData CommsSettingsDataInfo { get; private set; }

        #endregion // Public Members

        #region Constructor

        public CommsSettingsDataConfigModel(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            _jsonFileName = ResourceStrings.CommsSettingsDataFileName;
            LoadCommsSettingsData();
        }

        #endregion // Constructor

        #region Private Methods       

        private void LoadCommsSettingsData()
        {
            try
            {
                string fullJsonText = string.Empty;
                // The true argument lets a byte-order mark in the file override the UTF-8 default.
                using (var fileReader = new StreamReader(_jsonFileName, Encoding.UTF8, true))
                {
                    fullJsonText = fileReader.ReadToEnd();
                }
                if (string.IsNullOrEmpty(fullJsonText))
                {
                    _logger.Error(ResourceStrings.CommsSettingsDataReadFailure);
                    // The catch below catches this and wraps it again with the read-failure
                    // message, keeping this exception as the inner one.
                    throw new AppSettingsConfigException(ResourceStrings.CommsSettingsDataConfigReadError);
                }

                var jsonSerializer = new JavaScriptSerializer();
                CommsSettingsDataInfo = jsonSerializer.Deserialize<CommsSettingsData>(fullJsonText);

                _logger.Info(ResourceStrings.CommsSettingsDataLoaded);
            }
            catch (Exception ex)
            {
                _logger.Error(ResourceStrings.CommsSettingsDataReadFailure);
                throw new AppSettingsConfigException(ResourceStrings.CommsSettingsDataReadFailure, ex);
            }
        }


        /// <summary>
        /// Reads the file fresh rather than using CommsSettingsDataInfo, so edits made to the file
        /// since startup are kept.
        /// </summary>
        public void SerializeCommsData(CommsData newCommsData)
        {
            try
            {
                // Read the current Json config file
                string rawConfigData;
                using (var fileReader = new StreamReader(_jsonFileName, Encoding.UTF8, true))
                {
                    rawConfigData = fileReader.ReadToEnd();
                }

                // Deserialize the file into an object
                var jsonSerializer = new JavaScriptSerializer();
                var commsConfigData = jsonSerializer.Deserialize<CommsSettingsData>(rawConfigData);

                // Update it with the new values
                CommsData currentValues = commsConfigData.CommsSettings.Where(x => x.SettingType == ResourceStrings.CommSettingTypeUser).FirstOrDefault().SettingsData;
                // currentValues comes from the first entry whose SettingType equals the user type.
                // If there is none, FirstOrDefault returns null and the line above throws
                // NullReferenceException, which the catch logs and rethrows. Only DeviceID,
                // BaudRate, MinDeviceID and MaxDeviceID change; other entries and fields are
                // written back as parsed.
                currentValues.DeviceID = newCommsData.DeviceID;
                currentValues.BaudRate = newCommsData.BaudRate;
                currentValues.MinDeviceID = newCommsData.MinDeviceID;
                currentValues.MaxDeviceID = newCommsData.MaxDeviceID;

                // Serialize it back to the file
                string j = jsonSerializer.Serialize(commsConfigData);
                // Overwrites the whole file; any keys that CommsSettingsData has no member for are
                // not written back.
                File.WriteAllText(_jsonFileName, j);

            }
            catch(Exception exp)
            {
                _logger?.Error(exp.Message);
                // The bare throw keeps the original exception and stack trace; unlike the load
                // path, nothing is wrapped.
                throw;
            }
        }

        #endregion // Private Methods
    }
}
