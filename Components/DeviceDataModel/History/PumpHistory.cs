namespace DeviceDataModel.History
{
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Defines all of the pump history data which are counters incremented during operation
    /// </summary>
    public class PumpHistory
    {
        /// <summary>
        /// Run seconds measurement
        /// </summary>
        public uint RunSeconds;

        /// <summary>
        /// Run seconds remaining measurement
        /// </summary>
        public uint RunSecondsRemaining;

        /// <summary>
        /// Run seconds since major service measurement
        /// </summary>
        public uint SecsSinceMajSvc;

        /// <summary>
        /// Run seconds since minor service measurement
        /// </summary>
        public uint SecsSinceMinSvc;

        /// <summary>
        /// Run seconds remaining until major service measurement
        /// </summary>
        public uint SecsToMajSvc;

        /// <summary>
        /// Run seconds remaining until minor service measurement
        /// </summary>
        public uint SecsToMinSvc;

        /// <summary>
        /// Start stop cycles since production
        /// </summary>
        public uint StartStopCycles;

        /// <summary>
        /// SStart stop cycles remaining until the minor service measurement
        /// </summary>
        public uint StartStopRemain;

        /// <summary>
        /// Creates a string containing all of the data values within this class to aid in debug
        /// </summary>
        /// <returns>Pump history data in a string</returns>
        public override string ToString()
        {
            StringBuilder returnString = new StringBuilder();
            // Only public fields are listed, so a counter added as a property would be missing
            // from the output. All fields are uint value types, so GetValue never returns null
            // here.
            FieldInfo[] allFields = GetType().GetFields();
            foreach (FieldInfo field in allFields)
            {
                returnString.Append(field.Name + ":");
                // Each counter appears on its own line as name, colon and value, for example
                // "RunSeconds:3600" for one hour of running.
                returnString.AppendLine(field.GetValue(this).ToString());
            }
            return returnString.ToString();
        }
    }
}
