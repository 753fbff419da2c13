using System;

namespace SerialDeviceInterfaces
{
    /// <summary>
    /// One serial port with its link settings.
    /// </summary>
    public interface ISerialPortWrapper
    {
        String PortName { get; }
        int BaudRate { get; set; }
        int DataBits { get; }
        LinkParity Parity { get; }
        LinkStopBits StopBits { get; }
        bool Open();
        void Close();
    }
}
