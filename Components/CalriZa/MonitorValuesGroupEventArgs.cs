/*
 * Event data for OnMonitors: monitored values as objects keyed by string.
 */
using System;
using System.Collections.Generic;

namespace CalriZa
{
    public class MonitorValuesGroupEventArgs : EventArgs
    {
        public IDictionary<string, Object> MonitoredParameters { get; set; }
    }
}
