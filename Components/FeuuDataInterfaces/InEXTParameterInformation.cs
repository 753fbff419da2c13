using System;
using System.Collections.Generic;
using FeuuData.DataObjects;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// A parameter set: its identity, what it is compatible with, and a link to its stored file.
    /// </summary>
    public interface InEXTParameterInformation
    {
        Guid ID { get; set; }
        string ParameterSetNumber { get; set; }
        string ParameterSetName { get; set; }
        Guid FileDataID { get; set; }
        string GeneratedBy { get; set; }
        string GeneratedOn { get; set; }
        List<CompatibleDriveFirmware> CompatibleDriveFirmwareList { get; set; }
        List<CompatibleDriveModule> CompatibleDriveModuleList { get; set; }
        DateTime TimeStamp { get; set; }
        string Issue { get; }
        string PartNumber { get; }
    }
}
