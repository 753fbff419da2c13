/*
 * Declares the update progress callbacks and a notifier that stores registered handlers and
 * invokes them through the matching Notify methods.
 */
namespace PumpUpdaterInterfaces
{
    public delegate void UpdateBegin(int file, long count);
    public delegate void UpdateProgress(int file, int record, int files);
    /// <summary>
    /// The reason's Description extension gives its display text.
    /// </summary>
    public delegate void UpdateError(ErrorReason reason);
    public delegate void UpdateComplete();

    public interface ISoftwareUpdateProgressNotifier
    {
        void RegisterUpdateBeginHandler(UpdateBegin updateBeginHandler);
        void RegisterUpdateProgressHandler(UpdateProgress updateProgressHandler);
        void RegisterUpdateErrorHandler(UpdateError updateErrorHandler);
        void RegisterUpdateCompleteHandler(UpdateComplete updateCompleteHandler);
        void NotifyUpdateBegin(int file,long count);
        void NotifyUpdateProgress(int file,int record, int files);
        void NotifyUpdateError(ErrorReason errorReason);
        void NotifyUpdateComplete();
    }
}
