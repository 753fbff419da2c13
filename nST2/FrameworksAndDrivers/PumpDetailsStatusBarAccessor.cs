/*
 * Relays the Modbus controller's communication error count to a caller. UpdateCommsErrorStatus
 * stores the caller's handler and registers CommErrorStatus with the controller, which then
 * forwards each count. A later call replaces the handler and registers again.
 */
using System;
using InterfaceAdapters.DeviceInterfaces;
using ModbusDeviceInterfaces;
using SystemLogger;

namespace nST2.FrameworksAndDrivers
{
    public class PumpDetailsStatusBarAccessor : IPumpDetailsStatusBarAccessor
    {
        private Action<uint> _commsStatusAvailableHandler;
        private IModbusFrameworkController _modbusController;
        private ISystemLogWrapper _logger;

        public PumpDetailsStatusBarAccessor(IModbusFrameworkController modbusController, ISystemLogWrapper logger)
        {
            _modbusController = modbusController;
            _logger = logger;
        }

        public void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler)
        {
            _commsStatusAvailableHandler = statusAvailableHandler;
            _modbusController.UpdateCommsErrorStatus(CommErrorStatus);
        }

        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount);
        }
    }
}
