/*
 * Plain holder of a device id, its description and a tooltip of pump details.
 */
using System;

namespace InterfaceAdapters.Presenters
{
    public class DeviceDisplayInfo
    {
        public UInt32 DeviceId { get; set; }
        public string DeviceDescription { get; set; }
        public string PumpDetailsToolTip { get; set; }
    }
}
