/*
 * Scans for devices asynchronously, stops scans, selects or disconnects the active device by uint
 * id, and registers or deregisters device list displays.
 */
namespace InterfaceAdapters.ShowDevices
{
    using InterfaceAdapters.Presenters;
    using System.Threading.Tasks;

    public interface IShowDevicesAdapterUI
    {
        Task StartDeviceScan();

        void StopDeviceScan();
      
        void SelectActiveDevice(uint deviceId);
        
        void RegisterDisplay(IShowDevicesPresenter display);

        void DeregisterDisplay(IShowDevicesPresenter display);

        void DisconnectActiveDevice();
    }
}
