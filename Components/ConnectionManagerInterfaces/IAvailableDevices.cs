using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceDataModel;

namespace ConnectionManagerInterfaces
{
    /// <summary>
    /// The devices found on the serial channels, shared by the detector and the connection broker.
    /// </summary>
    public interface IAvailableDevices
    {
        IEnumerable<DeviceData> Devices { get; }
        DeviceData FindAvailableDevice(uint deviceId);
        void AddDevice(DeviceData device);
        void RemoveAvailableDevices();
        void SubscribeForAvailableDevicesNotifications(Action<IEnumerable<DeviceData>> handler);
        Task NotifyAvailableDevicesHandlers(DeviceData deviceInfo);
    }
}
