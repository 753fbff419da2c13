namespace DeviceDataModel.Identity
{
    /// <summary>
    /// Contains identification information for hardware
    /// </summary>
    public class HardwareIdentifier
    {
        /// <summary>
        /// Full pump name
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// Description of the hardware component
        /// </summary>
        public string Description = string.Empty;

        /// <summary>
        /// The drawing number
        /// </summary>
        public string DrawingNumber = string.Empty;

        /// <summary>
        /// Serial number for (e.g.) PCAs, format 7 digit string
        /// </summary>
        public string SerialNumber = string.Empty;

        /// <summary>
        /// Provides a string representation of the object's values
        /// </summary>
        /// <returns>A string containing the current command name and parameter representation</returns>
        public override string ToString()
        {
            // The values are inserted without quoting, and a null field prints as empty.
            // DrawingNumber appears as "Drawing" and SerialNumber as "Serial".
            return string.Format("Name={0},Description={1},Drawing={2},Serial={3}",
                Name, Description, DrawingNumber, SerialNumber);
        }
    }
}
