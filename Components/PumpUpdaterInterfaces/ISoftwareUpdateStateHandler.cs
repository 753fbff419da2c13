/*
 * Declares per-state behaviour for the flash update sequence, covering these states: initialise
 * upload, flash erase in an initial and a main step, bin file download, dat file download, and
 * flash complete. Most states have separate handlers for a register reply, an error reply and no
 * reply. Init binds a driver and an address that defaults to 1, and Abort is the exit path.
 */
using ModbusDeviceInterfaces;

namespace PumpUpdaterInterfaces
{
    public interface ISoftwareUpdateStateHandler
    {
        void Init(IModbusDriverWrapper driver, byte address = 1); 
        void Abort();
        void EnterInitialiseUploadState();
        void EnterFlashEraseInitialState();
        /// <summary>
        /// The delay defaults to 0.
        /// </summary>
        void CompleteFlashDownload(ulong delay = 0);
        void HandleInputInInitialiseUploadState(ushort registerAddress, ushort registerValue);
        void HandleErrorReplyInInitialiseUploadState(ushort registerAddress);
        void HandleNoReplyInInitialiseUploadState(ushort registerAddress);
        void HandleInputInFlashEraseInitialState(ushort registerAddress, ushort registerValue);
        void HandleInputInFlashEraseMainState(ushort registerAddress, ushort registerValue);
        /// <summary>
        /// The download-state input handlers take no register address or value, unlike the input
        /// handlers of the other states.
        /// </summary>
        void HandleInputInFlashDownloadBinFileState();
        void HandleErrorReplyInFlashDownloadBinFileState(ushort registerAddress);
        void HandleNoReplyInFlashDownloadBinFileState(ushort registerAddress);
        void HandleInputInFlashDownloadDatFileState();
        void HandleErrorReplyInFlashDownloadDatFileState(ushort registerAddress);
        void HandleNoReplyInFlashDownloadDatFileState(ushort registerAddress);
        void HandleInputInFlashCompleteState(ushort registerAddress, ushort registerValue);
        void HandleStatusInFlashCompleteState(ushort registerValue);
        void HandleLatchedFaultInFlashCompleteState(ushort registerValue);
        void HandleNoReplyInFlashCompleteState(ushort registerAddress);
    }
}
