/*
 * Lists the kinds of data that can be reset; the Reset aliases share values with MinorService,
 * MajorService and RunTimeData, while DriveHistory has no alias.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum ResetType
    {
        MinorService,
        MajorService,
        RunTimeData,
        DriveHistory,
        ResetMinor = MinorService,
        ResetMajor = MajorService,
        ResetRunTimeData = RunTimeData,
    }
}
