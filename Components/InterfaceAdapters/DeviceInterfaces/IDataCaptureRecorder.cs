/*
 * Interface for recording data capture items to a destination file: start, stop, a started flag
 * and the list of captured fields.
 */
using DeviceDataModel;

namespace InterfaceAdapters.DeviceInterfaces
{
    public interface IDataCaptureRecorder
    {
        void StartRecording();

        void StopRecording();

        void StoreDataItem(DataCaptureItem item);

        bool StartedRecording { get; }

        string DestinationFile { get; set; }

        string[] DataCaptureFields { get; set; }
    }
}
