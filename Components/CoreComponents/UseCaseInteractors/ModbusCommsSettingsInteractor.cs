/*
 * Passes Modbus communication settings between the use-case layer and the gateway without checking
 * or changing any value.
 */
using CoreComponents.BoundaryInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Passes the comms settings through to the gateway.
    /// </summary>
    public class ModbusCommsSettingsInteractor : IModbusCommsSettingsInteractor
    {
        private IModbusCommsSettingsGateway _gateway;

        public ModbusCommsSettingsInteractor(IModbusCommsSettingsGateway gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Address and baud rate are kept per comms channel, so each get or set names the channel
        /// it applies to.
        /// </summary>
        public ushort GetDeviceAddress(string commsChannel)
        {
            return _gateway.GetDeviceAddress(commsChannel);
        }

        public void SetDeviceAddress(string commsChannel, ushort address)
        {
            _gateway.SetDeviceAddress(commsChannel, address);
        }

        public uint GetBaudRate(string commsChannel)
        {
            return _gateway.GetBaudRate(commsChannel);
        }

        public void SetBaudRate(string commsChannel, uint baudRate)
        {
            _gateway.SetBaudRate(commsChannel, baudRate);
        }

        /// <summary>
        /// Unlike the address and baud rate, the min and max device addresses take no channel
        /// argument.
        /// </summary>
        public ushort GetMinDeviceAddress()
        {
            return _gateway.GetMinDeviceAddress();
        }

        public void SetMinDeviceAddress(ushort address)
        {
            _gateway.SetMinDeviceAddress(address);
        }

        public ushort GetMaxDeviceAddress()
        {
            return _gateway.GetMaxDeviceAddress();
        }

        /// <summary>
        /// Min and max are set separately, so a caller that changes both makes two calls.
        /// </summary>
        public void SetMaxDeviceAddress(ushort address)
        {
            _gateway.SetMaxDeviceAddress(address);
        }
    }
}
