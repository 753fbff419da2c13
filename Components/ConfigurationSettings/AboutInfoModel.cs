/*
 * Holds the five about-box strings that AboutBoxConfigModel deserializes from config;
 * AppSettingsConfig exposes each one through a read-only property.
 */
namespace ConfigurationSettings
{
    public class AboutInfoModel
    {
        #region Public Datamembers

        public string app_version_label { get; set; }
        public string app_name_label { get; set; }
        public string copyright_label { get; set; }
        public string app_description_label { get; set; }
        public string hyperlink_label { get; set; }

        #endregion // Public Datamembers
    }
}
