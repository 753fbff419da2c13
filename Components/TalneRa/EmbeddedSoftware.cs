/*
 * Entity row for one embedded software record, read and written by SqlCompactRepo through the
 * EmbeddedSoftwares set and mapped to and from nEXTEmbeddedSoftware.
 */
namespace TalneRa
{
    using System;

    public class EmbeddedSoftware
    {
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FirmwareName { get; set; }
        public string FirmwareNumber { get; set; }
        /// <summary>
        /// SqlCompactRepo selects whole lists of records by this value.
        /// </summary>
        public System.Guid DNumberID { get; set; }
        public string GeneratedBy { get; set; }
        public string GeneratedOn { get; set; }
        public string CompatibleProcessorBoard { get; set; }
        public string CompatibleBootLoader { get; set; }
        public string CompatibleDriveFirmware { get; set; }
        public string CompatibleDriveModule { get; set; }
        public string FileInformation { get; set; }
        public string FileCRC { get; set; }
        public bool ReleaseVersion { get; set; }
        public bool CurrentReleaseVersion { get; set; }
        public System.Guid HeaderID { get; set; }
        public System.Guid BinFileID { get; set; }
        public System.Guid DatFileID { get; set; }
        /// <summary>
        /// CreatenEXTEmbeddedSoftware and UpdatenEXTEmbeddedSoftwareByID overwrite this with
        /// DateTime.UtcNow; InsertnEXTEmbeddedSoftwareWithTimeStampSet does not.
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
        public string CompatiblePumpModel { get; set; }
    }
}
