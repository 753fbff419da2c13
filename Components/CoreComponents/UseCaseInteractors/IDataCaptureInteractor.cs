/*
 * Declares data capture control: setup and start take the same settings type, alongside pause,
 * resume, stop and close.
 */
namespace CoreComponents.UseCaseInteractors
{


    public interface IDataCaptureInteractor
    {
        void StartDataCapture(DataCaptureSettings request);

        void StopDataCapture();

        void SetupDataCapture(DataCaptureSettings request);

        void Pause();

        void Resume();

        void Close();
    }
}
