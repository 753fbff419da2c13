using SystemLogger;
using System;
using System.Linq;
using DeviceDataModel;
using System.Web.Script.Serialization;

namespace ConfigurationSettings
{
    /// <summary>
    /// User defined register definitions; unlike the other loaders failures are only logged.
    /// </summary>
    public class UserParameterConfig : IUserParameterConfig
    {
        /// <summary>
        /// Variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        /// <summary>
        /// logger variable for the class
        /// </summary>
        private ISystemLogWrapper _logger;

        /// <summary>
        /// public property to be used to get the user defined register config
        /// </summary>
        public UserParameterDefinitionModel ParamDefinitionModel { get; set; }

        #region constructors
        /// <summary>
        /// Never throws for load problems; ParamDefinitionModel stays null instead.
        /// </summary>
        public UserParameterConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            LoadRegisterDefinitions();
        }
        #endregion constructors


        #region private methods

        /// <summary>
        /// This private method is used to read user  defined
        /// register definitions.
        /// </summary>
        private void LoadRegisterDefinitions()
        {
            // All exceptions are logged and swallowed, including a missing resource.
            try
            {
                //  load the raw data from the resource file
                // using the file reader
                string rawConfigData = _configFileReader.LoadRawConfigData("user_params.json");

                // verify data was pulled successfuly
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    // Logged only; construction carries on with a null model.
                    _logger.Error("Failed to load device parameters configuration");
                }
                else
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    ParamDefinitionModel = serializer.Deserialize<UserParameterDefinitionModel>(rawConfigData);
                    _logger.Info(String.Format("Parsed application config parameter definitions"));
                }
            }
            catch (Exception e)
            {
                _logger.Error("Error parsing application config: " + e.ToString());
            }
        }

        #endregion private methods
    }
}
