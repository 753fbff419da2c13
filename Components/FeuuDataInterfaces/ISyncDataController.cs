using System;
using System.Threading.Tasks;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// Syncs the local update database from the server, stage by stage.
    /// </summary>
    public interface ISyncDataController
    {
        event Action<SyncStage> OnError;
        event Action<SyncStage> OnStarted;
        event Action<SyncStage> OnCompleted;
        event Action OnCancelled;

        Task DoSync();
        void Cancel();
        void Close();
    }
}
