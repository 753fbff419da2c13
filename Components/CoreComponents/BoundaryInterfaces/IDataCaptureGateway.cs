/*
 * Declares data capture from the active device. A filter sets up the capture, GetNextItem pulls
 * items one at a time, and StopDataCapture ends the run.
 */
using CoreComponents.DomainEntities;
using DeviceDataModel;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IDataCaptureGateway
    {
        DeviceData ActiveDevice { get; set; }
        DataCaptureItem GetNextItem();
        void StopDataCapture();
        void SetupDataCapture(DataCaptureFilter filter);
        DataCaptureItem FormatCaptureData(DataCaptureItem item);
    }
}
