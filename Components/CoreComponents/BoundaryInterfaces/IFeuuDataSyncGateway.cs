/*
 * Declares a cancellable sync started by StartSync. Errors, starts and completions are reported
 * per EvvaNorDataStage, while OnCancelled carries no stage.
 */
using System;
using System.Threading.Tasks;
using CoreComponents.DomainEntities;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IFeuuDataSyncGateway
    {
        event Action<EvvaNorDataStage> OnError;
        event Action<EvvaNorDataStage> OnStarted;
        event Action<EvvaNorDataStage> OnCompleted;
        event Action OnCancelled;

        Task StartSync();
        void Cancel();
        void Close();
    }
}
