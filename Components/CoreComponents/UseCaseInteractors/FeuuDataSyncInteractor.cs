/*
 * Wraps the sync gateway for the use-case layer. StartSyncProcess, Cancel and Close go straight to
 * the gateway, and the gateway's stage events are raised again as this class's own.
 */
using System;
using System.Threading.Tasks;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Runs the database sync through the gateway and passes its stage events on.
    /// </summary>
    public class FeuuDataSyncInteractor : IFeuuDataSyncInteractor
    {
        private IFeuuDataSyncGateway _gateway;

        public event Action<EvvaNorDataStage> OnError;

        public event Action<string> OnResultsReport;

        public event Action<EvvaNorDataStage> OnStarted;

        public event Action<EvvaNorDataStage> OnCompleted;

        public event Action OnCancelled;

        public FeuuDataSyncInteractor(IFeuuDataSyncGateway gateway)
        {
            _gateway = gateway;
            // Subscribed once, here in the constructor. The lambdas read the event when the
            // gateway fires, so handlers added later still receive it, and when no handler is
            // attached nothing is raised.
            _gateway.OnError += stage => OnError?.Invoke(stage);
            _gateway.OnStarted += stage => OnStarted?.Invoke(stage);
            _gateway.OnCompleted += stage => OnCompleted?.Invoke(stage);
            _gateway.OnCancelled += () => OnCancelled?.Invoke();
        }

        public async Task StartSyncProcess()
        {
            await _gateway.StartSync();
        }

        public void Cancel()
        {
            _gateway.Cancel();
        }

        public void Close()
        {
            _gateway.Close();
        }
    }
}
