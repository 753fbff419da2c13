/*
 * Holds one configured alert: its value, title, meaning, action, flags text and four extended
 * values. AlertsConfig and AppSettingsConfig copy these field by field into AlertDetailsData.
 */
namespace ConfigurationSettings
{
    public class AlertsElementModel
    {
        public ushort value { get; set; }          

        public string title { get; set; }

        public ushort extended_value1 { get; set; }

        public ushort extended_value2 { get; set; }

        public ushort extended_value3 { get; set; }

        public ushort extended_value4 { get; set; }

        public string meaning { get; set; }

        public string action { get; set; }

        public string flags { get; set; }        
    }
}
