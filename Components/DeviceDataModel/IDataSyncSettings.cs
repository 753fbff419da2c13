/*
 * Gets last-sync days plus a colour, and records new syncs.
 */
namespace DeviceDataModel
{
    public interface IDataSyncSettings
    {
        string GetLastSyncDays(out string syncBackgroundColor);

        void UpdateLastSyncLog();
    }
}
