/*
 * Holds one alert read from a device. AlertType names the kind of alert, and AlertsData keeps its
 * time, its texts and its raw ushort register values, all filled in by the constructor.
 */
using System;

namespace CoreComponents.BoundaryInterfaces
{
    public enum AlertType
    {
        UNDEFINED = 0,
        WARNING = 1,
        FAULT = 2,
        SW_UPGRADE_OCCURRED = 3,
        OTHER = 4,
        /// <summary>
        /// WarningAlert and FaultAlert share the values 1 and 2 with WARNING and FAULT, so
        /// comparisons treat each pair as one value, and Enum.ToString may return either name.
        /// </summary>
        WarningAlert = WARNING,
        FaultAlert = FAULT
    }

    public class AlertsData
    {
        public AlertsData(
            AlertType type, 
            DateTime time, 
            string title, 
            string meaning, 
            string action, 
            ushort[] rawDataValues)
        {
            Type = type;
            Time = time;
            Title = title;
            Meaning = meaning;
            Action = action;
            RawDataValues = rawDataValues;
        }

        public AlertType Type { get; set; }
        public DateTime Time { get; set; }
        public string Title { get; set; }
        public string Meaning { get; set; }
        public string Action { get; set; }
        public ushort[] RawDataValues { get; set; }
    }
}
