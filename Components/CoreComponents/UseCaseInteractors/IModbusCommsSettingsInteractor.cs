/*
 * Declares getters and setters for the Modbus device address and baud rate of each named comms
 * channel, plus minimum and maximum device address bounds that take no channel.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface IModbusCommsSettingsInteractor
    {
        ushort GetDeviceAddress(string commsChannel);
        void SetDeviceAddress(string commsChannel, ushort address);

        uint GetBaudRate(string commsChannel);
        void SetBaudRate(string commsChannel, uint baudRate);

        ushort GetMinDeviceAddress();
        void SetMinDeviceAddress(ushort address);

        ushort GetMaxDeviceAddress();
        void SetMaxDeviceAddress(ushort address);
    }
}
