/*
 * Loads the alert definitions during construction: it reads the alerts config file through the
 * injected reader and deserializes it with JavaScriptSerializer into AlertsModel, which
 * AppSettingsConfig queries per device. Empty text or any load error ends construction with
 * AppSettingsConfigException. AlertClone turns one configured alert element into an
 * AlertDetailsData and can take its value from a display element instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceDataModel.Alerts;
using ConfigurationSettings.Resources;
using System.Web.Script.Serialization;
using SystemLogger;

namespace ConfigurationSettings
{
    public class AlertsConfig : IAlertConfig
    {
        #region Private Members

        private IExternalConfigFileReader _configFileReader;
        private ISystemLogWrapper _logger;

        #endregion // Private Members

        #region Public Members

        public AlertsConfigModel Alerts { get; set; }
        public AlertsConfigModel AlertsModel { get; set; }

        #endregion // Public Members

        #region Constructor

        public AlertsConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;

            LoadAlertConfiguration();
        }

        #endregion //Constructor

        #region Public Methods       
        /// <summary>
        /// Copies the element into a new AlertDetailsData. Zeros go into the four extended
        /// constructor positions, and the initializer then sets ExtendedValue1 to 4 from the
        /// element.
        /// </summary>
        public AlertDetailsData AlertClone(AlertsElementModel element, IEnumerable<DeviceDataModel.Element> displayNames)
        {
            AlertDetailsData alertData = new AlertDetailsData(element.value, element.title, element.meaning, element.action, element.flags, 0,0,0,0)
            {
                ExtendedValue1 = element.extended_value1,
                ExtendedValue2 = element.extended_value2,
                ExtendedValue3 = element.extended_value3,
                ExtendedValue4 = element.extended_value4,
            };
            // When display elements are given, the first one's Title replaces Value. A title of
            // "12" gives 12. A non-numeric title, or one above 65535, makes Convert.ToUInt16
            // throw. A null sequence throws from Any.
            if (displayNames.Any())
            {
                alertData.Value = Convert.ToUInt16(displayNames.First().Title);
            }

            return alertData;
        }

        #endregion

        private void LoadAlertConfiguration()
        {
            try
            {
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.AlertsConfigFileName);
                if (string.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.AlertsReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.AlertsReadFailure);
                }

                var jsonSerializer = new JavaScriptSerializer();
                AlertsModel = jsonSerializer.Deserialize<AlertsConfigModel>(rawConfigData);
            }
            catch (Exception ex)
            {
                _logger.Error(ResourceStrings.AlertsLoadError);
                throw new AppSettingsConfigException(ResourceStrings.AlertsLoadError, ex);
            }
        }
    }
}
