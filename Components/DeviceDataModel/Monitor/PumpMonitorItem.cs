namespace DeviceDataModel.Monitor
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Responsible for holding a set of pump monitor parameters read at one time.
    /// </summary>
    public class PumpMonitorItem
    {
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets the params.
        /// </summary>
        /// <value>
        /// The params.
        /// </value>
        public ICollection<PumpMonitorParameter> Params { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpMonitorItem"/> class.
        /// </summary>
        public PumpMonitorItem()
        {
            // PumpMonitorParameter does not override Equals or GetHashCode, so the set compares by
            // reference. Two parameters with the same name are both kept, and enumeration order is
            // not guaranteed.
            this.Params = new HashSet<PumpMonitorParameter>();
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public void AddParameter(string parameterName, object parameterValue)
        {
            // Every call creates a new object, so a repeated name is added again rather than
            // replaced.
            this.Params.Add(new PumpMonitorParameter(parameterName, parameterValue));
        }
    }
}
