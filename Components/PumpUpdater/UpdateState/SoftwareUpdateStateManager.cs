/*
 * Routes each event of a pump update to the state handler according to the current UpdateState,
 * with separate switches for replies that carry a register value, error replies and requests that
 * got no reply. StartUpdateProcess begins the chain by entering the initialise state, and from
 * then on the handler's state changes decide which Handle method each later event reaches. A state
 * without a case ignores a reply but turns an error or a missing reply into a reported failure.
 */
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;

namespace PumpUpdater.UpdateState
{
    public class SoftwareUpdateStateManager: ISoftwareUpdateStateManager
	{
        private ISoftwareUpdateStateHandler _updateStateHandler;
        private ISoftwareUpdateProgressNotifier _updateProgressNotifier;
        private UpdateState _updateState;

        /// <summary>
        /// The default address of 1 matches the handler's default slave address.
        /// </summary>
        public void Init(IModbusDriverWrapper driver, byte address = 1)
        {
            _updateStateHandler.Init(driver, address);
        }

        // Can call at any time during an upgrade session (or any time at all for that matter),
        // cancels a firmware upgrade, either base on user selection or device state that needs
        // noting
        public void Abort()
        {
            // With SoftwareUpdateStateHandler, this sets the state to Idle and the timeout to
            // three seconds, and sends nothing to the pump.
            _updateStateHandler.Abort();
        }

        public SoftwareUpdateStateManager(ISoftwareUpdateStateHandler updateStateHandler, ISoftwareUpdateProgressNotifier updateProgressNotifier, UpdateState updateState)
        {
            _updateStateHandler = updateStateHandler;
            _updateProgressNotifier = updateProgressNotifier;
            _updateState = updateState;
        }

        /// <summary>Main entry point and start for update process</summary>
        public void StartUpdateProcess()
        {
            try
            {
                // Any exception while entering the first state, including one from the dispatcher
                // calls it makes, is reported as Internal; by then the handler may already have
                // set InitialiseUploadState.
                _updateStateHandler.EnterInitialiseUploadState();
            }
            catch
            {
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.Internal);
            }
        }

        /// <summary>The main update state machine</summary>
        public void ProcessResponseData(ushort registerAddress, ushort registerValue)
        {
            // Idle, or any state without a case, falls through, so replies that arrive before the
            // start or after Abort are ignored.
            switch (_updateState.CurrentState)
            {
                case UpdateStateType.InitialiseUploadState:
                    _updateStateHandler.HandleInputInInitialiseUploadState(registerAddress, registerValue);
                    break;
                case UpdateStateType.FlashEraseInitialState:
                    _updateStateHandler.HandleInputInFlashEraseInitialState(registerAddress, registerValue);
                    break;
                case UpdateStateType.FlashEraseMainState:
                    _updateStateHandler.HandleInputInFlashEraseMainState(registerAddress, registerValue);
                    break;
                // The download states get neither the register nor the value: any reply counts as
                // the acknowledgement of the last record.
                case UpdateStateType.FlashDownloadBinFileState:
                    _updateStateHandler.HandleInputInFlashDownloadBinFileState();
                    break;
                case UpdateStateType.FlashDownloadDatFileState:
                    _updateStateHandler.HandleInputInFlashDownloadDatFileState();
                    break;
                case UpdateStateType.FlashCompleteState:
                    _updateStateHandler.HandleInputInFlashCompleteState(registerAddress, registerValue);
                    break;
            }
        }

        /// <summary>
        /// If here, the uploader failed to make contact with the pump, several reasons
        /// </summary>
        /// <param name="registerAddress">The address of the request that is yelling.</param>
        public void ProcessErrorResponse(ushort registerAddress)
        {
            // The flash erase states and Idle have no case, so an error reply there reaches the
            // default; in FlashCompleteState, error replies go to the no-reply handler.
            switch (_updateState.CurrentState)
            {
                case UpdateStateType.InitialiseUploadState:
                    _updateStateHandler.HandleErrorReplyInInitialiseUploadState(registerAddress);
                    break;
                case UpdateStateType.FlashDownloadBinFileState:
                    _updateStateHandler.HandleErrorReplyInFlashDownloadBinFileState(registerAddress);
                    break;
                case UpdateStateType.FlashDownloadDatFileState:
                    _updateStateHandler.HandleErrorReplyInFlashDownloadDatFileState(registerAddress);
                    break;
                case UpdateStateType.FlashCompleteState:
                    _updateStateHandler.HandleNoReplyInFlashCompleteState(registerAddress);
                    break;
                default:
                    // If in doubt, error out
                    _updateProgressNotifier.NotifyUpdateError(ErrorReason.WriteFlashErase);
                    break;
            }
        }

        public void ProcessNoReplyResponse(ushort registerAddress, ushort registerValue = default)
        {
            // Same routing as for error replies, except that the default reports ModbusProtocol;
            // registerValue is not passed on to any handler.
            switch (_updateState.CurrentState)
            {
                case UpdateStateType.InitialiseUploadState:
                    _updateStateHandler.HandleNoReplyInInitialiseUploadState(registerAddress);
                    break;
                case UpdateStateType.FlashDownloadBinFileState:
                    _updateStateHandler.HandleNoReplyInFlashDownloadBinFileState(registerAddress);
                    break;
                case UpdateStateType.FlashDownloadDatFileState:
                    _updateStateHandler.HandleNoReplyInFlashDownloadDatFileState(registerAddress);
                    break;
                case UpdateStateType.FlashCompleteState:
                    _updateStateHandler.HandleNoReplyInFlashCompleteState(registerAddress);
                    break;
                default:
                    // If in doubt, report a protocol failure
                    _updateProgressNotifier.NotifyUpdateError(ErrorReason.ModbusProtocol);
                    break;
            }
        }
    }
}
