namespace DeviceDataModel.Identity
{
    /// <summary>
    /// Contains identification information for software
    /// </summary>
    public class SoftwareIdentifier
    {
        /// <summary>
        /// Full pump name
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// Description of the software
        /// </summary>
        public string Description = string.Empty;

        /// <summary>
        /// The drawing number
        /// </summary>
        public string DrawingNumber = string.Empty;

        /// <summary>
        /// Software date string, format "YYYY-MM-DD"
        /// </summary>
        public string Date = string.Empty;

        /// <summary>
        /// Provides a string representation of the object's values
        /// </summary>
        /// <returns>A string containing the current command name and parameter representation</returns>
        public override string ToString()
        {
            // The values are inserted without quoting, and a null field prints as empty. The
            // labels differ from the field names: DrawingNumber appears as "Drawing".
            return string.Format("Name={0},Description={1},Drawing={2},Date={3}",
                Name, Description, DrawingNumber, Date);
        }
    }

}
