/*
 * Declares recording of DataCaptureItem values to DestinationFile. It covers start and stop, a
 * check on whether recording has started, and the choice of which parameters to log.
 */
using DeviceDataModel;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IDataRecorderGateway
    {
        string DestinationFile { get; set; }

        void StartRecording();
        void StopRecording();
        bool StartedRecording();
        void ApplySelectedLoggingParameters(string[] logParams);
        void SaveDataItem(DataCaptureItem item);
    }
}
