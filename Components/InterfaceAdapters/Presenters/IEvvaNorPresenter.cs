/*
 * Reports a staged sync to a presenter: the start, completion or error of each stage, and
 * cancellation.
 */
namespace InterfaceAdapters.Presenters
{
    public enum SyncStage
    {
        None,

        Firmware,

        ParameterSet,

        FileType,

        FileData,

        All,

        /// <summary>
        /// The upper-case names are aliases with the same values, so NONE equals None and COMPLETE
        /// equals All.
        /// </summary>
        NONE = None,
        SYNC_SOFTWARE = Firmware,
        SYNC_PARAM_SETS = ParameterSet,
        ADD_FILE_TYPES = FileType,
        UPDATE_FILE_DATA = FileData,
        COMPLETE = All
    }

    public interface IEvvaNorPresenter
    {
        void ErrorOccurred(SyncStage syncStage);

        void StartedSyncUpdateStage(SyncStage syncStage);

        void CompletedSyncUpdateStage(SyncStage syncStage);

        void Cancelled();
    }
}
