/*
 * Wraps the sync data controller behind the core gateway interface. Start, close and cancel are
 * passed to the controller. The controller's stage events are raised again as this class's own
 * events, with the library SyncStage mapped to the domain EvvaNorDataStage.
 */
namespace InterfaceAdapters.DataSync
{
    using CoreComponents.BoundaryInterfaces;
    using CoreComponents.DomainEntities;
    using FeuuDataInterfaces;
    using System;
    using System.Threading.Tasks;

    public class FeuuDataSyncGateway : IFeuuDataSyncGateway
    {
        private ISyncDataController _syncController;

        /// <summary>
        /// Awaits the controller's DoSync, so an exception from the sync reaches whoever awaits
        /// StartSync.
        /// </summary>
        public async Task StartSync()
        {
            await _syncController.DoSync();
        }

        public void Close()
        {
            _syncController.Close();
        }

        public void Cancel()
        {
            _syncController.Cancel();
        }

        /// <summary>
        /// Each event starts with an empty handler, so the Invoke calls below need no null check
        /// even when nothing else has subscribed.
        /// </summary>
        public event Action<EvvaNorDataStage> OnError = (EvvaNorDataStage e) => { };

        public event Action<EvvaNorDataStage> OnStarted = (EvvaNorDataStage s) => { };

        public event Action<EvvaNorDataStage> OnCompleted = (EvvaNorDataStage s) => { };

        public event Action OnCancelled = () => { };

        /// <summary>
        /// A null controller throws ArgumentNullException. The handlers are attached here, so only
        /// controller events raised after construction reach this gateway's subscribers.
        /// </summary>
        public FeuuDataSyncGateway(ISyncDataController syncController)
        {
            _syncController = syncController
                ?? throw new ArgumentNullException("Failed to create EvvaNor gateway - null parameter supplied");
            _syncController = syncController;
            _syncController.OnError += ErrorHandler;
            _syncController.OnStarted += StartedStageHandler;
            _syncController.OnCompleted += CompletedStageHandler;
            _syncController.OnCancelled += CancellationHandler;
        }

        //  this is where we convert the FeuuDataInterfaces.SyncStage and raise our own event OnError
        private void ErrorHandler(FeuuDataInterfaces.SyncStage syncStage)
        {
            OnError.Invoke(ConvertSyncStage(syncStage));
        }

        private void CancellationHandler()
        {
            OnCancelled.Invoke();
        }

        private void StartedStageHandler(FeuuDataInterfaces.SyncStage stage)
        {
            EvvaNorDataStage evvaNorStage = ConvertSyncStage(stage);
            OnStarted.Invoke(evvaNorStage);
        }

        private void CompletedStageHandler(FeuuDataInterfaces.SyncStage stage)
        {
            EvvaNorDataStage evvaNorStage = ConvertSyncStage(stage);
            OnCompleted.Invoke(evvaNorStage);
        }

        /// <summary>
        /// Maps each library stage to its domain counterpart. All and any unlisted value become
        /// SYNC_ALL_DATA.
        /// </summary>
        private EvvaNorDataStage ConvertSyncStage(FeuuDataInterfaces.SyncStage stage)
        {
            EvvaNorDataStage toRet;
            switch (stage)
            {
                case SyncStage.Firmware:
                    toRet = EvvaNorDataStage.FIRMWARE;
                    break;
                case SyncStage.ParameterSet:
                    toRet = EvvaNorDataStage.PARAMETER_SET;
                    break;
                case SyncStage.FileType:
                    toRet = EvvaNorDataStage.FILE_TYPE;
                    break;
                case SyncStage.FileData:
                    toRet = EvvaNorDataStage.FILE_DATA;
                    break;
                case SyncStage.All:
                default:
                    toRet = EvvaNorDataStage.SYNC_ALL_DATA;
                    break;
            }
            return toRet;
        }

        
    }
}
