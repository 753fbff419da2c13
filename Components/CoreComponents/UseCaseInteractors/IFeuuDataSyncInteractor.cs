/*
 * Declares a cancellable sync process that reports through events; the start, complete and error
 * events name the EvvaNorDataStage involved, and results arrive as text.
 */
using CoreComponents.DomainEntities;
using System;
using System.Threading.Tasks;

namespace CoreComponents.UseCaseInteractors
{
    public interface IFeuuDataSyncInteractor
    {
        event Action<EvvaNorDataStage> OnError;

        event Action<string> OnResultsReport;

        event Action<EvvaNorDataStage> OnStarted;

        event Action<EvvaNorDataStage> OnCompleted;

        event Action OnCancelled;

        Task StartSyncProcess();
        void Cancel();
        void Close();
    }
}
