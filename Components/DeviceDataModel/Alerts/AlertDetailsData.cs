/*
 * Carries the data for one alert: a ushort value, a title, four extra ushort values and text for
 * meaning, action and flags. All of it is set through one constructor and can be changed
 * afterwards through the setters.
 */
using System;

namespace DeviceDataModel.Alerts
{
    public class AlertDetailsData
    {
        public ushort Value { get; set; }

        public string Title { get; set; }

        public ushort ExtendedValue1 { get; set; }
        public ushort ExtendedValue2 { get; set; }
        public ushort ExtendedValue3 { get; set; }
        public ushort ExtendedValue4 { get; set; }
        
        public string Meaning { get; set; }

        public string Action { get; set; }

        public string Flags { get; set; }

        /// <summary>
        /// The four extended values are optional and default to 0, so an alert that needs only the
        /// primary value passes just the five leading arguments.
        /// </summary>
        public AlertDetailsData(ushort value, string title, string meaning, string action, string flags, ushort extendedValue1 = 0, ushort extendedValue2 = 0, ushort extendedValue3 = 0, ushort extendedValue4 = 0)
        {
            this.Value = value;
            this.Title = title;

            this.ExtendedValue1 = extendedValue1;
            this.ExtendedValue2 = extendedValue2;
            this.ExtendedValue3 = extendedValue3;
            this.ExtendedValue4 = extendedValue4;

            this.Meaning = meaning;
            this.Action = action;
            this.Flags = flags;
        }
    }
}
