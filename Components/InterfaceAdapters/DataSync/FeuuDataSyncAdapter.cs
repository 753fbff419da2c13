/*
 * Connects the sync use case to its presenter. Start, close and cancel calls go straight to the
 * interactor. The interactor's error, started, completed and cancelled events are subscribed in
 * the constructor and forwarded to the presenter after each domain stage is mapped to a presenter
 * stage. RegisterPresenter must run before the interactor raises any event, because the handlers
 * call the presenter without a null check.
 */
namespace InterfaceAdapters.DataSync
{
    using CoreComponents.UseCaseInteractors;
    using System;
    using System.Threading.Tasks;

    public class FeuuDataSyncAdapter : IFeuuDataSyncAdapter
    {
        private IFeuuDataSyncInteractor _evvaNorInteractor;

        private Presenters.IEvvaNorPresenter _evvaNorPresenter;

        /// <summary>
        /// Null is rejected with ArgumentNullException, and a later call replaces the earlier
        /// presenter.
        /// </summary>
        public void RegisterPresenter(Presenters.IEvvaNorPresenter presenter)
        {
            _evvaNorPresenter = presenter
                ?? throw new ArgumentNullException("Failed to register presenter in Sync Adapter - argument is null");
        }        

        /// <summary>
        /// Completes when the interactor's sync task completes; stage progress arrives separately
        /// through the event handlers.
        /// </summary>
        public async Task StartSyncProcess()
        {
            await _evvaNorInteractor.StartSyncProcess();
        }

        public void Close()
        {
            _evvaNorInteractor.Close();
        }

        public void Cancel()
        {
            _evvaNorInteractor.Cancel();
        }

        /// <summary>
        /// A null interactor throws ArgumentNullException before any event is subscribed, so a
        /// failed construction leaves no handlers attached.
        /// </summary>
        public FeuuDataSyncAdapter(IFeuuDataSyncInteractor feuuDataSyncInteractor)
        {
            _evvaNorInteractor = feuuDataSyncInteractor
                ?? throw new ArgumentNullException("Failed to create EvvaNor adapter - null parameter supplied");
            _evvaNorInteractor.OnError += ErrorOccurred;
            _evvaNorInteractor.OnStarted += StartedSyncProcessingStage;
            _evvaNorInteractor.OnCompleted += CompletedSyncProcessingStage;
            _evvaNorInteractor.OnCancelled += Cancelled;
        }

        private void ErrorOccurred(CoreComponents.DomainEntities.EvvaNorDataStage syncStage)
        {
            //  ViewModels respond to this event
            _evvaNorPresenter.ErrorOccurred(ConvertSyncStage(syncStage));
        }

        private void Cancelled()
        {
            //  ViewModels respond to this event
            _evvaNorPresenter.Cancelled();
        }

        private void StartedSyncProcessingStage(CoreComponents.DomainEntities.EvvaNorDataStage evvaNorDataStage)
        {
            Presenters.SyncStage syncStage = ConvertSyncStage(evvaNorDataStage);
            //  ViewModels respond to this event
            _evvaNorPresenter.StartedSyncUpdateStage(syncStage);
        }

        private void CompletedSyncProcessingStage(CoreComponents.DomainEntities.EvvaNorDataStage evvaNorDataStage)
        {
            Presenters.SyncStage syncStage = ConvertSyncStage(evvaNorDataStage);
            //  ViewModels respond to this event
            _evvaNorPresenter.CompletedSyncUpdateStage(syncStage);
        }

        /// <summary>
        /// A one-to-one mapping of stage values. SYNC_ALL_DATA and any unlisted value map to
        /// SyncStage.All, so an unexpected stage is reported as the whole sync rather than
        /// throwing.
        /// </summary>
        private Presenters.SyncStage ConvertSyncStage(CoreComponents.DomainEntities.EvvaNorDataStage evvaNorDataStage)
        {
            Presenters.SyncStage toRet;
            switch (evvaNorDataStage)
            {
                case CoreComponents.DomainEntities.EvvaNorDataStage.FIRMWARE:
                    toRet = Presenters.SyncStage.Firmware;
                    break;
                case CoreComponents.DomainEntities.EvvaNorDataStage.PARAMETER_SET:
                    toRet = Presenters.SyncStage.ParameterSet;
                    break;
                case CoreComponents.DomainEntities.EvvaNorDataStage.FILE_TYPE:
                    toRet = Presenters.SyncStage.FileType;
                    break;
                case CoreComponents.DomainEntities.EvvaNorDataStage.FILE_DATA:
                    toRet = Presenters.SyncStage.FileData;
                    break;
                case CoreComponents.DomainEntities.EvvaNorDataStage.SYNC_ALL_DATA:
                default:
                    toRet = Presenters.SyncStage.All;
                    break;
            }
            return toRet;
        }
    }
}
