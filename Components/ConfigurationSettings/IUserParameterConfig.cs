using DeviceDataModel;

namespace ConfigurationSettings
{
    #region IUserParameterConfig

    /// <summary>
    /// Defines member variable to get UserParameterDefinitionModel
    /// </summary>
    public interface IUserParameterConfig
    {
        /// <summary>
        /// Gets and sets UserParameterDefinitionModel
        /// </summary>
        UserParameterDefinitionModel ParamDefinitionModel { get; set; }
    }

    #endregion
}
