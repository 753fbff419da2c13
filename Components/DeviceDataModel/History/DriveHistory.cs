namespace DeviceDataModel.History
{
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Defines all of the drive history data which are counters incremented during operation
    /// </summary>
    public class DriveHistory
    {
        /// <summary>
        /// Run seconds measurement
        /// </summary>
        public uint RunSeconds;

        /// <summary>
        /// Powered seconds measurement
        /// </summary>
        public uint PoweredSeconds;

        /// <summary>
        /// Lifetime Fault count.
        /// </summary>
        public ushort FaultTotalCount;

        /// <summary>
        /// Latest faults count.
        /// </summary>
        public ushort FaultCount;

        /// <summary>
        /// Life remaining measurement
        /// </summary>
        public uint LifeRemaining;

        /// <summary>
        /// Creates a string containing all of the data values within this class to aid in debug
        /// </summary>
        /// <returns>Drive history data in a string</returns>
        public override string ToString()
        {
            StringBuilder returnString = new StringBuilder();
            // Only public fields are listed, and they are all value types, so ToString cannot meet
            // a null. The ushort counts top out at 65535.
            FieldInfo[] allFields = GetType().GetFields();
            foreach (FieldInfo field in allFields)
            {
                returnString.Append(field.Name + ":");
                // Each line is the field name, a colon and the value, for example "FaultCount:3".
                returnString.AppendLine(field.GetValue(this).ToString());
            }
            return returnString.ToString();
        }
    }
}
