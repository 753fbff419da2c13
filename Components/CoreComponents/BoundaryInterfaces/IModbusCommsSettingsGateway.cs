/*
 * Declares Modbus settings. Device address and baud rate are kept for each comms channel name, but
 * the minimum and maximum device address are single values shared by all channels.
 */
namespace CoreComponents.BoundaryInterfaces
{
    public interface IModbusCommsSettingsGateway
    {
        ushort GetDeviceAddress(string commsChannel);
        void SetDeviceAddress(string commsChannel, ushort address);

        uint GetBaudRate(string commsChannel);
        void SetBaudRate(string commsChannel, uint baudRate);

        ushort GetMinDeviceAddress();
        void SetMinDeviceAddress(ushort deviceAddress);

        ushort GetMaxDeviceAddress();
        void SetMaxDeviceAddress(ushort deviceAddress);
    }
}
