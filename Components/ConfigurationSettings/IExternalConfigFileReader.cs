namespace ConfigurationSettings
{
    /// <summary>
    /// Interface for External Config File Reader
    /// </summary>
    public interface IExternalConfigFileReader
    {
        /// <summary>
        /// Method to load raw config data
        /// </summary>
        /// <param name="configResource">Resource of the config file</param>
        /// <returns>Raw string of the file</returns>
        string LoadRawConfigData(string configResource);

        /// <summary>
        /// Template method to deserialize data
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="rawData">Raw data to deserialize</param>
        /// <returns>deserialized object</returns>
        T DeserializeData<T>(string rawData);
    }
}
