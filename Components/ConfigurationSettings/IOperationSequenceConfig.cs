namespace ConfigurationSettings
{
    /// <summary>
    /// Defines member variable to get OperationSequenceModel
    /// </summary>
    public interface IOperationSequenceConfig
    {
        /// <summary>
        /// Gets or Sets OperationSequenceModel
        /// </summary>
        OperationSequenceModel OperationSequences { get; set; }
    }
}
