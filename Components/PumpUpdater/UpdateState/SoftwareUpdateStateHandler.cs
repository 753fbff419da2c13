/*
 * Carries out a pump firmware update over Modbus as a chain of states: it puts the pump into
 * service mode and resets it, polls the status until the pump reports the bootloader, and unlocks
 * flash. It then sends the bin file and the optional dat file record by record, and finishes by
 * sending the Go command and a general reset and checking the result. Enter methods send a step's
 * requests and set the UpdateState, while Handle methods react to each reply, error reply or
 * missing reply, as chosen by the state manager. A single retry counter, reset at several state
 * entries and after each acknowledged record, limits how often a request is repeated. Address and
 * baud rate are switched to bootloader settings at the start and restored before the final status
 * and latched-fault checks, which report completion or an error once.
 */
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;
using PumpUpdater.DownloadFiles;

namespace PumpUpdater.UpdateState
{
    public class SoftwareUpdateStateHandler: ISoftwareUpdateStateHandler
    {
        #region private vars

        /// <summary>
        /// Set once the no-reply fallback has gone from the alternative address back to the
        /// default; the next time retries run out at the alternative address, the update errors out
        /// instead of cycling again.
        /// </summary>
        private bool _triedAlternativeAddress;

        /// <summary>
        /// Set once an error or completion has been reported for this update, so completion is
        /// reported at most once and never after an error.
        /// </summary>
        private bool _updateResultReported;

        #endregion

        #region private constants

        /// <summary>
        /// Rate used while talking to the bootloader; the application rate is kept in _baudRate and
        /// put back at the end.
        /// </summary>
        const int BOOTLOADER_COMMS_BAUD_RATE = 38400;

        const int ONE_SECOND_IN_MS = 1000;
        const int THREE_SECONDS_IN_MS = 3000;
        const int SIX_SECONDS_IN_MS = 6000;

        // Hard coded for the Next device
        const byte DEFAULT_SLAVE_ADDRESS = 0x01;
        /// <summary>
        /// Used only by the no-reply fallback while polling status in the initialise state.
        /// </summary>
        const byte ALTERNATIVE_SLAVE_ADDRESS = 0x02;
        /// <summary>
        /// Each handler decrements before it tests, so 10 allows the first request plus nine
        /// repeats: 10→9 on the first failure, and the tenth failure reaches 0 and gives up.
        /// </summary>
        const int RETRY_ATTEMPTS = 10;

        #endregion

        #region private properties

        /// <summary>
        /// Application address and baud rate, captured by SaveApplicationComParameters and put back
        /// by RestoreApplicationComParameters.
        /// </summary>
        private byte _savedAddress;
        private int _baudRate;

        /// <summary>
        /// One counter for whatever request is being retried in the current state; in the complete
        /// state, the status and latched-fault checks count down the same budget.
        /// </summary>
        private ushort _retryCount;
        /// <summary>
        /// Last record sent, resent unchanged on an error or missing reply; it is null once the
        /// reader has passed the end of the file, and a resend then sends nothing.
        /// </summary>
        private FileRecord _currentRecord;

        #endregion

        #region dependancy objects

        private IPumpMessageDispatcher _messageDispatcher;
        private IUpgradeFileDownloader _fileDownloader;
        private ISoftwareUpdateProgressNotifier _updateProgressNotifier;
        /// <summary>
        /// CurrentState written here decides which Handle method the state manager calls for the
        /// next event.
        /// </summary>
        private UpdateState _updateState;

        /// <summary>
        /// The slave address lives only in the dispatcher; the setter writes it only when the value
        /// changes.
        /// </summary>
        public byte Address
        {
            get                {
                return _messageDispatcher.SlaveAddress;
            }
            private set
            {
                if (value != _messageDispatcher.SlaveAddress)
                {
                    _messageDispatcher.SlaveAddress = value;
                }
            }
        }

        public void Init(IModbusDriverWrapper driver, byte address = DEFAULT_SLAVE_ADDRESS)
        {
            Address = address;
            _savedAddress = address;
            _triedAlternativeAddress = false;

            // From Modbus
            _messageDispatcher.Open(driver, address);
        }
        #endregion



        #region constructors

        public SoftwareUpdateStateHandler(IPumpMessageDispatcher messageDispatcher, IUpgradeFileDownloader fileDownloader,  ISoftwareUpdateProgressNotifier updateProgressNotifier, UpdateState updateState)
        {
            _messageDispatcher = messageDispatcher;
            _fileDownloader = fileDownloader;
            _updateProgressNotifier = updateProgressNotifier;
            _updateState = updateState;
        }

        #endregion


        #region transition methods

        /// <summary>Enter initialisation state</summary>
        public void EnterInitialiseUploadState()
        {
            // Starts a fresh run: the retry budget and both flags are reset, so an earlier run's
            // reported result can't suppress this run's completion report.
            _retryCount = RETRY_ATTEMPTS;
            _triedAlternativeAddress = false;
            _updateResultReported = false;
            _updateState.CurrentState = UpdateStateType.InitialiseUploadState;

            // The six-second pause comes before the address and baud switch, so the service-key
            // and reset writes are sent with the application settings.
            _messageDispatcher.SetServiceMode();

            _messageDispatcher.SetServiceCommand(ServiceCommandType.Reset);
            PauseProcessing(SIX_SECONDS_IN_MS);

            // Must run before the switch; otherwise the saved values would be the bootloader ones,
            // and the final restore would not return to the application settings.
            SaveApplicationComParameters();
            SwitchToBootloaderComParameters(DEFAULT_SLAVE_ADDRESS);

            // First status poll, passed a 1000 ms wait delay; its reply, error or absence drives
            // the InitialiseUploadState handlers.
            ReadStatus(ONE_SECOND_IN_MS);
        }

        /// <summary>Enter flash erase initial state</summary>
        public void EnterFlashEraseInitialState()
        {
            _updateState.CurrentState = UpdateStateType.FlashEraseInitialState;

            // First timeout needs to be longer than main timeout
            // experimentation shows it need to be longer than 3 seconds.
            _messageDispatcher.SetCommsTimeout(SIX_SECONDS_IN_MS);

            // The reply to this step is handled in HandleInputInFlashEraseInitialState; the
            // six-second timeout stays in force until CompleteFlashDownload or Abort sets three
            // seconds.
            _messageDispatcher.SetServiceCommand(ServiceCommandType.UnlockFlash);

            PauseProcessing(SIX_SECONDS_IN_MS);
        }


        /// <summary>
        /// Only changes state and sends nothing; the next reply on the service command register
        /// starts the bin download.
        /// </summary>
        public void EnterFlashEraseMainState()
        {
            _updateState.CurrentState = UpdateStateType.FlashEraseMainState;
        }

        public void EnterDownloadBinFileState()
        {
            // Record numbers start at 0, and record 0 is sent here; its acknowledgement arrives as
            // an input reply in FlashDownloadBinFileState.
            _fileDownloader.RecordsProcessedCount = 0;

            _updateState.CurrentState = UpdateStateType.FlashDownloadBinFileState;

            _currentRecord = _fileDownloader.DownloadBinFileRecord(Address, (ushort)MemoryFileOrder.FileOne);

            _updateProgressNotifier.NotifyUpdateBegin((int)MemoryFileOrder.FileOne, _fileDownloader.BinFileRecordCount);
        }

        public void EnterDownloadDatFileState()
        {
            _updateState.CurrentState = UpdateStateType.FlashDownloadDatFileState;
            _fileDownloader.RecordsProcessedCount = 0;
            // Unlike the bin entry, this also restores the full retry budget for the new file.
            _retryCount = RETRY_ATTEMPTS;
            _currentRecord = _fileDownloader.DownloadDatFileRecord(Address, (ushort)MemoryFileOrder.FileTwo);

            _updateProgressNotifier.NotifyUpdateBegin((int)MemoryFileOrder.FileTwo, _fileDownloader.DatFileRecordCount);
        }

        #endregion


        #region state-specific event handler methods

        /// <summary>
        /// Step initial state
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="registerValue"></param>
        public void HandleInputInInitialiseUploadState(ushort registerAddress, ushort registerValue)
        {
            if (registerAddress == _messageDispatcher.StatusRegister)
            {
                // Per the comment below, bit 0x0800 set in the status value means the pump is in
                // the bootloader; only status replies are acted on.
                if ((registerValue & 0x0800) == 0x0800)
                {
                    EnterFlashEraseInitialState();
                }
                else
                {
                    // Status NOT set to say we're in bootloader
                    // try again until we've run out of attempts
                    if (--_retryCount <= 0)
                    {
                        // Marking the result as reported before CompleteFlashDownload keeps its
                        // final status check from also reporting completion; the Go and reset
                        // writes are still queued and the settings restored before the error is
                        // reported.
                        _updateResultReported = true;
                        CompleteFlashDownload();
                        _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                    }
                    else
                    {
                        // Each non-bootloader status reply costs one retry, so after the first
                        // poll up to nine more polls are made.
                        ReadStatus();
                    }
                }
            }
        }

        /// <summary>
        /// Response to "first interval" error (a Modbus protocol stack style of error)
        /// </summary>
        /// <param name="registerAddress">The address (register) of the error that just occured</param>
        public void HandleErrorReplyInInitialiseUploadState(ushort registerAddress)
        {
            // Errors on the 'service key high' message are ignored
            if (registerAddress == _messageDispatcher.ServiceKeyHighRegister)
            {
                return;
            }

            // A status error uses the same budget as non-bootloader replies; an error on any other
            // register is reported as a protocol error without changing state or stopping the
            // polls.
            if (registerAddress == _messageDispatcher.StatusRegister)
            {
                // When the count reaches zero the download is completed and an error is reported.
                if (--_retryCount != 0)
                {
                    // Just try again
                    ReadStatus();
                }
                else
                {
                    _updateResultReported = true;
                    CompleteFlashDownload();
                    _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                }
            }
            else
            {
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.ModbusProtocol);
            }
        }


        /// <summary>
        /// Step first "no reply" into bootloader mode
        /// </summary>
        /// <param name="registerAddress"></param>
        public void HandleNoReplyInInitialiseUploadState(ushort registerAddress) {

            // Fallback order over exhausted budgets, starting at address 1 with the flag clear: 1
            // → 2 → 1 (flag set) → 2 → error, so up to 40 missing status replies before failing,
            // with the address left at 1.
            if (registerAddress == _messageDispatcher.StatusRegister)
            {
                if (--_retryCount <= 0)
                {
                    if (Address == DEFAULT_SLAVE_ADDRESS)
                    {
                        // First, try Alternative address
                        SwitchToBootloaderComParameters(ALTERNATIVE_SLAVE_ADDRESS);
                        _retryCount = RETRY_ATTEMPTS;
                        ReadStatus();
                    }
                    else if (Address == ALTERNATIVE_SLAVE_ADDRESS)
                    {
                        // Then, go back to try default, up to 10 more

                        SwitchToBootloaderComParameters();
                        if (_triedAlternativeAddress)
                        {
                            // Running out here reports the error without CompleteFlashDownload, so
                            // no Go or reset is sent, _updateResultReported stays clear and the
                            // bootloader baud rate stays in place.
                            _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                            return;
                        }
                        // Tried default address
                        _triedAlternativeAddress = true;
                        _retryCount = RETRY_ATTEMPTS;
                        ReadStatus();
                    }
                    else
                    {
                        // An address other than the two fixed ones has no fallback and reports an
                        // error as soon as retries run out.
                        _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                    }
                }
                else
                {
                    ReadStatus();
                }
            }
        }

        public void HandleInputInFlashEraseInitialState(ushort registerAddress, ushort registerValue)
        {
            // A reply on any other register counts as a failed flash erase; the state is not
            // changed.
            if (IsServiceCommandRegister(registerAddress))
            {
                EnterFlashEraseMainState();
            }
            else
            {
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.WriteFlashErase);
            }
        }


        public void HandleInputInFlashEraseMainState(ushort registerAddress, ushort registerValue)
        {
            // Replies from other registers are ignored in this state.
            if (IsServiceCommandRegister(registerAddress))
            {
                EnterDownloadBinFileState();
            }
        }

        private bool IsServiceCommandRegister(ushort registerAddress)
        {
            return registerAddress == _messageDispatcher.ServiceCommandRegister;
        }


        public void HandleInputInFlashDownloadBinFileState()
        {
            // The number of files to download - used for progress reporting only
            int filesCount = _fileDownloader.DownloadFilesCount;

            // Every input reply here, whatever its register, counts as the acknowledgement of the
            // last record: the count goes up, then the next record is read using the new count as
            // its number.
            _fileDownloader.RecordsProcessedCount++;
            _retryCount = RETRY_ATTEMPTS;
            _currentRecord = _fileDownloader.DownloadBinFileRecord(Address, (ushort)MemoryFileOrder.FileOne);
            _updateProgressNotifier.NotifyUpdateProgress((int)MemoryFileOrder.FileOne, (int)_fileDownloader.RecordsProcessedCount, filesCount);

            // Completion is checked after the next read, so the last acknowledgement reads past
            // the end. For 300 bytes, records 0, 1 and 2 are sent; the third acknowledgement
            // raises the count to 3, the reader returns nothing, and 3 × 128 = 384 ≥ 300 ends the
            // file.
            if (_fileDownloader.IsBinFileDownloadComplete())
            {
                if (_fileDownloader.IsDatFileAvailable)
                {
                    EnterDownloadDatFileState();
                }
                else
                {
                    // Without a dat file, finishing the bin file completes the download.
                    CompleteFlashDownload();
                }
            }
        }

        public void HandleErrorReplyInFlashDownloadBinFileState(ushort registerAddress)
        {
            // Exhausted retries end the run as in the initialise state: result marked, Go, reset
            // and restore queued, then the error reported.
            if (--_retryCount <= 0)
            {
                _updateResultReported = true;
                CompleteFlashDownload();
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.WriteFlashErase);
                return;
            }

            // Resends the same record number and data; a null record sends nothing.
            _currentRecord = _fileDownloader.DownloadRecord(Address, (ushort)MemoryFileOrder.FileOne, _currentRecord);
        }

        public void HandleNoReplyInFlashDownloadBinFileState(ushort registerAddress)
        {
            // A missing reply reports ModbusProtocol, while an error reply reports
            // WriteFlashErase; otherwise the two behave alike.
            if (--_retryCount <= 0)
            {
                _updateResultReported = true;
                CompleteFlashDownload();
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.ModbusProtocol);
            }
            else
            {
                _currentRecord = _fileDownloader.DownloadRecord(Address, (ushort)MemoryFileOrder.FileOne, _currentRecord);
            }
        }

        public void HandleInputInFlashDownloadDatFileState()
        {
            _retryCount = RETRY_ATTEMPTS;
            _fileDownloader.RecordsProcessedCount++;
            _currentRecord = _fileDownloader.DownloadDatFileRecord(Address, (ushort)MemoryFileOrder.FileTwo);
            _updateProgressNotifier.NotifyUpdateProgress((int)MemoryFileOrder.FileTwo, (int)_fileDownloader.RecordsProcessedCount, (int)MemoryFileOrder.FileTwo);

            // Same check as the bin file, on the dat length; the dat file is the last one, so
            // completion goes straight to the final step.
            if (_fileDownloader.IsDatFileDownloadComplete())
            {
                CompleteFlashDownload();
            }
        }

        public void HandleErrorReplyInFlashDownloadDatFileState(ushort registerAddress)
        {
            // Error replies during the dat file are handled exactly like missing replies, so both
            // report ModbusProtocol when retries run out.
            HandleNoReplyInFlashDownloadDatFileState(registerAddress);
        }

        public void HandleNoReplyInFlashDownloadDatFileState(ushort registerAddress)
        {
            if (--_retryCount <= 0)
            {
                _updateResultReported = true;
                CompleteFlashDownload();
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.ModbusProtocol);
            }
            else
            {
                _currentRecord = _fileDownloader.DownloadRecord(Address, (ushort)MemoryFileOrder.FileTwo, _currentRecord);
            }
        }

        public void HandleInputInFlashCompleteState(ushort registerAddress, ushort registerValue)
        {
            // Replies from other registers are ignored in this state.
            if (registerAddress == _messageDispatcher.StatusRegister)
            {
                HandleStatusInFlashCompleteState(registerValue);
            }
            else if (registerAddress == _messageDispatcher.LatchedFaultRegister)
            {
                HandleLatchedFaultInFlashCompleteState(registerValue);
            }
        }

        public void HandleStatusInFlashCompleteState(ushort registerValue)
        {
            // Bit 0x0800 still set means the pump still reports bootloader status; each such reply
            // costs one retry from the budget that CompleteFlashDownload reset.
            if ((registerValue & 0x0800) == 0x0800)
            {
                // Still up
                if (--_retryCount <= 0)
                {
                    // The error is reported, but the state stays FlashCompleteState and Abort is
                    // not called.
                    _updateResultReported = true;
                    _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                }
                else
                {
                    ReadStatus();
                }
            }
            else
            {
                // FinalCheck queues both a status read and a latched-fault check, so both handlers
                // can reach this point; only the first reports completion, and neither does if an
                // error was already reported.
                NotifyUpdateCompleteOnce();
            }
        }


        public void HandleLatchedFaultInFlashCompleteState(ushort registerValue)
        {
            // While bit 0x1000 is set the check is repeated; a clear bit or used-up retries ends
            // with Abort, which sets Idle, so the manager ignores later replies.
            if ((registerValue & 0x1000) == 0x1000)
            {
                if (--_retryCount <= 0)
                {
                    _updateResultReported = true;
                    _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
                    Abort();
                }
                else
                {
                    _messageDispatcher.CheckForLatchedFault();
                }
            }
            else
            {
                NotifyUpdateCompleteOnce();
                Abort();
            }
        }

        public void HandleNoReplyInFlashCompleteState(ushort registerAddress)
        {
            // A failed status read after the restore retries the final check at address 1, keeping
            // the restored baud rate; any other case, including a failure already at address 1,
            // reports NoResponse.
            if (registerAddress == _messageDispatcher.StatusRegister && Address != DEFAULT_SLAVE_ADDRESS)
            {
                Address = DEFAULT_SLAVE_ADDRESS;
                FinalCheck();
            }
            else
            {
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.NoResponse);
            }
        }

        /// <summary>
        /// Common end step for success and for exhausted retries. The Go, clear and reset writes
        /// are queued under the bootloader address and baud; the pause lets them go out before the
        /// application settings return, and the final check then runs with those settings.
        /// </summary>
        public void CompleteFlashDownload(ulong delay = 0)
        {
            _updateState.CurrentState = UpdateStateType.FlashCompleteState;
            _retryCount = RETRY_ATTEMPTS;
            _messageDispatcher.SetCommsTimeout(THREE_SECONDS_IN_MS);
            // The delay is passed on to the Go command; every call shown here uses 0.
            _messageDispatcher.SetServiceCommand(ServiceCommandType.Go, delay);
            // Write 0x0000 to Reg 0x051
            _messageDispatcher.ClearSystemCommandRegister();
            // Write 0x0003 to Reg 0x051
            _messageDispatcher.PumpGeneralReset();
            PauseProcessing(SIX_SECONDS_IN_MS);

            RestoreApplicationComParameters();
            FinalCheck();
        }

        #endregion

        #region methods

        // The two main wrappers around comms activity
        // in effect doing all comms activity for most scenarios
        // (using the QueueAction in MessageDispatcher)

        public void ReadStatus(ulong waitDelayMs = 0)
        {
            try
            {
                // Any exception while queuing the read is reported as Uploader_Internal and is not
                // rethrown; the state is left unchanged.
                _messageDispatcher.ReadStatus(waitDelayMs);
            }
            catch
            {
                _updateProgressNotifier.NotifyUpdateError(ErrorReason.Uploader_Internal);
            }
        }

        // Try to restore us to as normal state as possible
        // mostly will just be a status check (read status)
        public void FinalCheck()
        {
            // Regardless of what happens, we just read the status again
            ReadStatus();
            // Queued right after the status read; both replies are handled in FlashCompleteState
            // when the state is set to it.
            _messageDispatcher.CheckForLatchedFault();
        }

        public void PauseProcessing(int waitDelayMs)
        {
            // why thread sleep? because we must not proceed with the next step until we're
            // sure we've sent the currently queued messages (we dont have a means to check they're
            // sent in the next step)
            System.Threading.Thread.Sleep(waitDelayMs);
        }

        /// <summary>
        /// Sends nothing, restores no address or baud rate, and reports nothing.
        /// </summary>
        public void Abort()
        {
            // Stop this update process immediately
            _updateState.CurrentState = UpdateStateType.Idle;
            _messageDispatcher.SetCommsTimeout(THREE_SECONDS_IN_MS);
        }

        private void NotifyUpdateCompleteOnce()
        {
            if (_updateResultReported)
            {
                return;
            }
            _updateResultReported = true;
            _updateProgressNotifier.NotifyUpdateComplete();
        }

        #endregion

        #region communication parameter methods

        // Allow us to save after initialisation
        public void SaveApplicationComParameters()
        {
            // Must happen after initialisation
            _savedAddress = Address;
            // In EnterInitialiseUploadState this runs after the reset and before the bootloader
            // switch, and overwrites the address that Init saved.
            _baudRate = _messageDispatcher.CommsBaudRate;
        }

        // set to bootloader after session setup
        public void SwitchToBootloaderComParameters(byte address = DEFAULT_SLAVE_ADDRESS)
        {
            // The address is written only if it differs, while the baud rate is always written.
            Address = address;
            _messageDispatcher.CommsBaudRate = BOOTLOADER_COMMS_BAUD_RATE;
        }

        // restore to saved, must happen before exit
        public void RestoreApplicationComParameters()
        {
            Address = _savedAddress;
            _messageDispatcher.CommsBaudRate = _baudRate;
        }
        #endregion
    }
}
