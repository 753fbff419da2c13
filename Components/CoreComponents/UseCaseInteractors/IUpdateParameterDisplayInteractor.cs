/*
 * Declares parameter display monitoring, which is started by a request and is told when the active
 * device changes.
 */
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    public interface IUpdateParameterDisplayInteractor
    {
        void StartParameterUpdateMonitoring(UpdateParamDisplayRequest request);

        void ActiveDeviceChanged(DeviceData deviceData);
    }
}
