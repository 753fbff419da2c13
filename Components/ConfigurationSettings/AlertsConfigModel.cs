/*
 * Holds the alert groups read from config. It returns the first group whose id matches and whose
 * pump list contains the requested family and variant, or null when no group does.
 */
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationSettings
{
    public class AlertsConfigModel
    {
        public List<AlertsDataModel> alerts = new List<AlertsDataModel>();

        public AlertsDataModel GetAlertsModel(string id, string family, string variant)
        {
            IEnumerable<AlertsDataModel> alertModel = alerts.Where(d => { return d.id == id && d.IsDeviceSupported(family, variant); });
            AlertsDataModel alertRegister = null;
            if (alertModel.Any())
            {
                alertRegister = alertModel.First();
            }

            return alertRegister;
        }
    }
}
