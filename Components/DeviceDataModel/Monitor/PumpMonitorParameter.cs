namespace DeviceDataModel.Monitor
{
    /// <summary>
    /// Responsible for holding the name and value of a single pump monitor parameter.
    /// </summary>
    public class PumpMonitorParameter
    {
        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <value>
        /// The name of the parameter.
        /// </value>
        public string ParameterName { get; }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        public object ParameterValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpMonitorParameter"/> class.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public PumpMonitorParameter(string parameterName, object parameterValue)
        {
            // Both values are fixed after construction. Neither is checked for null, and the value
            // is kept as an untyped object.
            this.ParameterName = parameterName;
            this.ParameterValue = parameterValue;
        }
    }
}
