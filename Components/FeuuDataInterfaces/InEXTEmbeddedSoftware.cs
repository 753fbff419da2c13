/*
 * Describes one stored embedded software release: its identity, its lists of compatible pump
 * models and drive firmware, its release flags, and Guid links to its header, bin and dat files.
 */
using System;
using System.Collections.Generic;
using FeuuData.DataObjects;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// A firmware release: its identity, what it is compatible with, and links to its stored files.
    /// </summary>
    public interface InEXTEmbeddedSoftware
    {
        Guid ID { get; set; }
        Guid DNumberID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string FirmwareNumber { get; set; }
        string FirmwareName { get; set; }
        string GeneratedBy { get; set; }
        /// <summary>
        /// GeneratedOn is held as text, unlike TimeStamp, so comparing it as a date needs parsing.
        /// </summary>
        string GeneratedOn { get; set; }
        List<CompatiblePumpModel> CompatiblePumpModelList { get; set; }
        List<CompatibleDriveFirmware> CompatibleDriveFirmwareList { get; set; }
        string FileCRC { get; set; }
        /// <summary>
        /// The two flags are independent, so a release can be marked as a release without being the
        /// current one.
        /// </summary>
        bool ReleaseVersion { get; set; }
        bool CurrentReleaseVersion { get; set; }
        Guid HeaderFileLink { get; set; }
        Guid BinFileLink { get; set; }
        Guid DatFileLink { get; set; }
        DateTime TimeStamp { get; set; }
    }
}
