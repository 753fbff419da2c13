/*
 * Reports update progress as a current and maximum count plus a stage.
 */
namespace PumpUpdater2
{
    public interface IProgress
    {
        int Max { get; set; }
        int Current { get; set; }
        Status Status { get; set; }
    }

    public enum Status
    {
        Init,
        DownloadBin,
        DownloadDat,
        Failed,
        Complete,
        /// <summary>
        /// These aliases share values with earlier members, so FlashingBoot equals DownloadBin.
        /// </summary>
        FlashingBoot = DownloadBin,
        FlashingCustomer = DownloadDat,
        Rebooting = Complete,
    }
}
