/*
 * Describes one alert group from config: the registers it is read from, the alert elements it
 * defines and the pump family/variant pairs it applies to. IsDeviceSupported matches exactly and
 * case-sensitively, so a null variant matches only an entry whose variant is also null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationSettings
{
    public class AlertsDataModel
    {
        public List<PumpTypeModel> pumps = new List<PumpTypeModel>();

        public List<AlertsElementModel> elements = new List<AlertsElementModel>();

        public string id { get; set; }

        public UInt16 register { get; set; }

        public UInt16 extended_register1 { get; set; }

        public UInt16 extended_register2 { get; set; }

        public bool IsDeviceSupported(string family, string variant)
        {
            return this.pumps.Where(d => d.family == family && d.variant == variant).Any();
        }

        public struct PumpTypeModel
        {
            public string family { get; set; }
            public string variant { get; set; }
        }       
    }
}
