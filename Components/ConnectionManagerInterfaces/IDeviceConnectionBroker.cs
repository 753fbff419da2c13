/*
 * Declares how a single active device connection is found and held: checking whether a device is
 * available, activating one by id, dropping it, and notifying registered handlers when the active
 * device changes.
 */
using System;
using System.Threading.Tasks;
using DeviceDataModel;

namespace ConnectionManagerInterfaces
{
    /// <summary>
    /// Probes channels for pumps, and connects and disconnects the one active device.
    /// </summary>
    public interface IDeviceConnectionBroker
    {
        Task<bool> IsDeviceAvailableForConnection(DeviceData deviceData);
        Task<DeviceData> ActivateDevice(uint deviceId);
        void DeactivateActiveDevice();
        void DropConnection();
        DeviceData ActiveDevice { get; }
        string ActiveDeviceChannel { get; }
        uint DefaultConnectionSpeed { get; set; }
        ushort DefaultDeviceAddress { get; set; }
        /// <summary>
        /// Min and max bound the address range searched, alongside the default address and speed.
        /// </summary>
        ushort MinSearchDeviceAddress { get; set; }
        ushort MaxSearchDeviceAddress { get; set; }
        void RegisterForActiveDeviceNotification(Action<DeviceData> handler);
        void DeregisterForActiveDeviceNotification(Action<DeviceData> handler);
    }
}
