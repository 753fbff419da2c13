using System.Collections.Generic;
using System.Linq;

namespace ConfigurationSettings
{
    /// <summary>
    /// This class holds the raw information to be read from
    /// application configuration scan settinfs.
    /// </summary>
    public class DeviceScanSettingsModel
    {
        /// <summary>
        /// brand hint identifier that is found in the configuration.
        /// </summary>
        public string brand_hint  { get; set; }

        /// <summary>
        /// channel hint identifier that is found in the configuration.
        /// </summary>
        public string channel_hint { get; set; }

        /// <summary>
        /// Each entry is an object with a name, not a bare string, matching the JSON layout.
        /// </summary>
        public List<SupportedBrands> supported_brands { get; set; }

        public class SupportedBrands
        {
            /// <summary>
            /// Field, not property; the JavaScriptSerializer fills public fields too.
            /// </summary>
            public string name;
        }
    }
}
