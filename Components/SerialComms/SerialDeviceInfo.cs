/*
 * Holds the settings for one serial link (channel name, baud rate, data bits, parity and stop
 * bits) behind ISerialDeviceInfo. Its properties are set only by the full constructor or by
 * copying them from another ISerialDeviceInfo.
 */
using System;
using SerialDeviceInterfaces;

namespace SerialComms
{
    public class SerialDeviceInfo : ISerialDeviceInfo
    {
        public String Channel { get; private set; }
        public int BaudRate { get; private set; }
        public int DataBits { get; private set; }
        public LinkParity Parity { get; private set; }
        public LinkStopBits StopBits { get; private set; }

        public SerialDeviceInfo(String serialChannel, int baudRate, int dataBits, LinkParity parity, LinkStopBits stopBits)
        {
            Channel = serialChannel;
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
        }

        /// <summary>
        /// Leaves every property at its default value (a null channel and zeros) until
        /// UpdateSerialDeviceInfo fills them in.
        /// </summary>
        public SerialDeviceInfo() { }

        public void UpdateSerialDeviceInfo(ISerialDeviceInfo deviceInfo)
        {
            Channel = deviceInfo.Channel;
            BaudRate = deviceInfo.BaudRate;
            DataBits = deviceInfo.DataBits;
            Parity = deviceInfo.Parity;
            StopBits = deviceInfo.StopBits;
        }
    }
}
