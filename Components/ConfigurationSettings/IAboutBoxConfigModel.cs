namespace ConfigurationSettings
{
    /// <summary>
    /// Defines member variable to get AppVersionInfo in  AboutBoxConfigModel.
    /// </summary>
    public interface IAboutBoxConfigModel
    {
        /// <summary>
        /// Gets AboutInfoModel
        /// </summary>
        AboutInfoModel AppVersionInfo { get; }
    }
}
