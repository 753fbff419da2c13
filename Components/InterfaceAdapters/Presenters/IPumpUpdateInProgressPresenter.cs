/*
 * Progress view for a pump update: a percentage, file and record counters, progress and error
 * text, a completion flag, and setup for a firmware or parameter set update.
 */
namespace InterfaceAdapters.Presenters
{
    public interface IPumpUpdateInProgressPresenter
    {
        float UpgradeProgressPercentage { get; set; }

        int CurrentFileNumber { get; set; }

        int FileCount { get; set; }

        int CurrentRecordNumber { get; set; }

        long RecordCount { get; set; }

        string UpdateProgressText { get; set; }

        bool UpdateComplete { get; set; }

        string ErrorText { get; set; }

        void BeginUpdate();

        void SetupDisplayForFirmwareUpdate(
            bool clientInterfaceUpdate = false);

        void SetupDisplayForParamSetUpdate();
    }
}
