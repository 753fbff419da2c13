using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceDataModel;

namespace ConnectionManagerInterfaces
{
    /// <summary>
    /// Scans the serial channels for pumps.
    /// </summary>
    public interface IDeviceDetector
    {
        Task<IEnumerable<DeviceData>> DetectAvailableDevices(Action<IEnumerable<DeviceData>> devicesAvailableHandler);
        void CancelDeviceDetection();
    }
}
