/*
 * Entity row describing one parameter set and its compatibility fields, stored through the
 * ParameterInformations set and mapped to and from nEXTParameterInformation.
 */
namespace TalneRa
{
    using System;

    public class ParameterInformation
    {
        public System.Guid ID { get; set; }
        public System.Guid FileDataID { get; set; }
        public string ParameterSetNumber { get; set; }
        public string ParameterSetName { get; set; }
        public string GeneratedBy { get; set; }
        public string GeneratedOn { get; set; }
        public string CompatibleDriveFirmware { get; set; }
        public string CompatibleDriveModule { get; set; }
        public string CompatibleProcessorBoard { get; set; }
        /// <summary>
        /// The Create and Update methods for parameter information overwrite this with the current
        /// UTC time.
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
        public string CompatiblePumpModel { get; set; }
    }
}
