using System.Collections.Generic;
using DeviceDataModel;
using DeviceDataModel.Alerts;
using DeviceDataModel.Profile;

namespace ConfigurationSettings
{
    /// <summary>
    /// Defines member variable to get AlertConfigModel
    /// </summary>
    public interface IAlertConfig
    {
        /// <summary>
        /// Gets and sets the AlertConfigModel
        /// </summary>
        AlertsConfigModel AlertsModel { get; set; }

        /// <summary>
        /// Clone constructor for AlertDetails Data
        /// </summary>
        /// <param name="element">control element of AlertDetails data to create AlertDetails Data</param>
        /// <param name="displayNames">List of display names</param>
        /// <returns>AlerDetails Data of type AlertDetailsData</returns>
        AlertDetailsData AlertClone(AlertsElementModel element, IEnumerable<Element> displayNames);
    }
}
