/*
 * Interface for reading and setting the device address and baud rate for each comms channel, and
 * the shared minimum and maximum address bounds.
 */
using ConfigurationSettings;
using DeviceDataModel;

namespace InterfaceAdapters.CommsDeviceSettings
{
    public interface IModbusCommsSettingsAdapter
    {
        ushort GetDeviceAddress(string commsChannel);

        void SetDeviceAddress(string commsChannel, ushort address);

        uint GetBaudRate(string commsChannel);

        void SetBaudRate(string commsChannel, uint baudRate);

        ushort GetMinDeviceAddress();

        void SetMinDeviceAddress(ushort address);

        ushort GetMaxDeviceAddress();

        void SetMaxDeviceAddress(ushort address);

        /// <summary>
        /// Also exposes the comms settings configuration model and writes a CommsData value out
        /// through serialization.
        /// </summary>
        ICommsSettingsDataConfigModel GetCommsSettingsConfigModel();

        void SerializeCommsData(CommsData commsDataToWrite);
    }
}
