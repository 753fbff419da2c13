using System.Collections.Generic;

namespace DeviceDataModel
{
    /// <summary>
    /// Stores a list of device parameter values to be polled
    /// </summary>
    public class DeviceParameterGroup<T>
    {
        #region Fields

        /// <summary>
        /// List of device parameters to be polled
        /// </summary>
        private IList<T> _deviceParameters;

        #endregion

        /// <summary>
        /// DeviceParameterGroup constructors
        /// </summary>
        public DeviceParameterGroup()
        {
            _deviceParameters = new List<T>();
        }

        /// <summary>
        /// Copies the input, so the group never shares the caller's list.
        /// </summary>
        public DeviceParameterGroup(IEnumerable<T> parameterData)
        {
            _deviceParameters = new List<T>(parameterData);
        }

        /// <summary>
        /// Add a parameter to be read in this group
        /// </summary>
        /// <param name="parameter"></param>
        public void AddParameter(T parameter)
        {
            _deviceParameters.Add(parameter);
        }

        /// <summary>
        /// Extract all device parameters as a list
        /// </summary>
        public IEnumerable<T> DeviceParameters
        {
            // Both the getter and setter copy, so callers can only change the group through
            // AddParameter or by assigning a new sequence.
            get { return new List<T>(_deviceParameters); }
            set { _deviceParameters = new List<T>(value); }
        }
    }
}
