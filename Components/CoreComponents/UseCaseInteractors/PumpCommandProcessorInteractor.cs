/*
 * Maps pump command requests to gateway calls and keeps the gateway's command transaction matched
 * to the active device. The constructor registers with the connection broker, and every device
 * change sets up the transaction again before later commands.
 */
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Passes each pump command on to the gateway, whose command transaction is set up again
    /// whenever the active device changes.
    /// </summary>
    public class PumpCommandProcessorInteractor : IPumpCommandProcessorInteractor
    {
        private IPumpCommandProcessorGateway _gateway;
        private IDeviceConnectionBroker _connectionBroker;

        public PumpCommandProcessorInteractor(IPumpCommandProcessorGateway gateway, IDeviceConnectionBroker connectionBroker)
        {
            _gateway = gateway;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        /// <summary>
        /// The device argument is not read. Any notification, whichever device it names, just sets
        /// up the gateway's transaction again.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _gateway.InitialiseTransaction();
        }

        /// <summary>
        /// A request with no command set (NotSpecified) sends nothing.
        /// </summary>
        public void Handle(PumpCommandProcessorCommand request)
        {
            // Each request type maps to exactly one gateway call. Any other value, not only
            // NotSpecified, falls through the switch, so nothing is sent and no error is raised.
            switch (request.RequestType)
            {
                case PumpCommandProcessorRequestType.StartPump:
                    _gateway.StartPump();
                    break;
                case PumpCommandProcessorRequestType.StopPump:
                    _gateway.StopPump();
                    break;
                // Standby on and off are separate calls rather than one toggle, so each request
                // states which standby state it wants.
                case PumpCommandProcessorRequestType.StandbyOn:
                    _gateway.StandbyOn();
                    break;
                case PumpCommandProcessorRequestType.StandbyOff:
                    _gateway.StandbyOff();
                    break;
                case PumpCommandProcessorRequestType.CloseVent:
                    _gateway.CloseVent();
                    break;
            }
        }
    }
}
