/*
 * Declares how a listener registers to be told which DeviceData became the active device;
 * registration reports success as a bool.
 */
namespace CoreComponents.BoundaryInterfaces
{
    public interface IActiveDeviceChangedNotifier
    {
        bool RegisterActiveDeviceChangedHandler(IActiveDeviceChangedHandler handler);
    }

    public interface IActiveDeviceChangedHandler
    {
        void HandleActiveDeviceChanged(DeviceDataModel.DeviceData deviceData);
    }
}
