using System;

namespace SerialDeviceInterfaces
{
    /// <summary>
    /// The channel a device is on and the settings of its serial link.
    /// </summary>
    public interface ISerialDeviceInfo
    {
        String Channel { get; }
        int BaudRate { get; }
        int DataBits { get; }
        LinkParity Parity { get; }
        LinkStopBits StopBits { get; }
    }
}
