using CalriZa;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;

namespace InterfaceAdapters.PumpControl
{
    /// <summary>
    /// Sends pump commands through the pump command processor, which writes them to the system
    /// command register of the active device.
    /// </summary>
    public class PumpCommandProcessorGateway : IPumpCommandProcessorGateway
    {
        private IPumpCommandProcessor _commandProcessor;
        private IDeviceConnectionBroker _connectionBroker;

        public PumpCommandProcessorGateway(IPumpCommandProcessor commandProcessor, IDeviceConnectionBroker connectionBroker)
        {
            _commandProcessor = commandProcessor;
            _connectionBroker = connectionBroker;
        }

        /// <summary>
        /// Points the processor at the broker's active device and starts its transaction. With no
        /// active device the processor drops every command until this is called again.
        /// </summary>
        public void InitialiseTransaction()
        {
            DeviceData device = _connectionBroker.ActiveDevice;
            _commandProcessor.ActiveDevice = device;
            if (device != null)
            {
                _commandProcessor.Start((byte)device.DeviceAddress);
            }
        }

        public void StartPump()
        {
            _commandProcessor.SystemCommand(START_PUMP_COMMAND);
        }

        public void StopPump()
        {
            _commandProcessor.SystemCommand(STOP_PUMP_COMMAND);
        }

        public void StandbyOn()
        {
            _commandProcessor.SystemCommand(STANDBY_ON_COMMAND);
        }

        public void StandbyOff()
        {
            _commandProcessor.SystemCommand(STANDBY_OFF_COMMAND);
        }

        public void CloseVent()
        {
            _commandProcessor.SystemCommand(CLOSE_VENT_COMMAND);
        }

        #region System Command Data Values
        private const ushort STOP_PUMP_COMMAND = 1;
        private const ushort START_PUMP_COMMAND = 2;
        // Neither the code nor the configuration data names these three; they follow on from stop
        // and start.
        private const ushort STANDBY_ON_COMMAND = 3;
        private const ushort STANDBY_OFF_COMMAND = 4;
        private const ushort CLOSE_VENT_COMMAND = 5;
        #endregion
    }
}
