/*
 * Lists the update states in order from Idle (0) upward; GetId is an alias that shares Identify's
 * value of 1.
 */
namespace PumpUpdater.UpdateState
{
    public enum UpdateStateType
    {
        Idle = 0,
        Identify,
        InitialiseUploadState,
        FlashEraseInitialState,
        FlashEraseMainState,
        FlashDownloadBinFileState,
        FlashDownloadDatFileState,
        FlashCompleteState,
        GetId = Identify
    }

}   
