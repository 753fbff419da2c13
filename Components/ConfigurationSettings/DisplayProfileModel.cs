/*
 * Deserialization target for display JSON; DisplayProfileConfig copies its displays list into
 * DisplayConfigSettings.
 */
using DeviceDataModel;
using System.Collections.Generic;

namespace ConfigurationSettings
{
    public class DisplayProfileModel
    {
        /// <summary>
        /// display list
        /// </summary>
        public List<Display> displays { get; set; }
    }
}
