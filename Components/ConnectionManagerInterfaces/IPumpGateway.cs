using System;
using DeviceDataModel;

namespace ConnectionManagerInterfaces
{
    /// <summary>
    /// Finds, connects and disconnects the pumps of one brand.
    /// </summary>
    public interface IPumpGateway
    {
        event Action<uint, uint> ExceededDeviceErrorCount;
        DeviceData CanConnect(DeviceData deviceData, ushort minAddress, ushort maxAddress, uint connectionSpeed);
        bool Connect(DeviceData deviceData);
        void Disconnect(DeviceData deviceData);
    }
}
