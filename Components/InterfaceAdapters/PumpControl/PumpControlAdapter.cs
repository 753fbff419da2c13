/*
 * Gives the presentation side one method for each pump action. Each method wraps the matching
 * request type in a new PumpCommandProcessorCommand and passes it to the command interactor in the
 * same call.
 */
namespace InterfaceAdapters.PumpControl
{
    using CoreComponents.UseCaseInteractors;

    /// <summary>
    /// Turns each control request into a pump command for the interactor.
    /// </summary>
    public class PumpControlAdapter : IPumpControlAdapter
    {
        private IPumpCommandProcessorInteractor _interactor;

        public PumpControlAdapter(IPumpCommandProcessorInteractor interactor)
        {
            _interactor = interactor;
        }

        public void StartPump()
        {
            SendCommand(PumpCommandProcessorRequestType.StartPump);
        }

        public void StopPump()
        {
            SendCommand(PumpCommandProcessorRequestType.StopPump);
        }

        /// <summary>
        /// The standby methods are named Enable and Disable here but map to the StandbyOn and
        /// StandbyOff request types.
        /// </summary>
        public void EnableStandby()
        {
            SendCommand(PumpCommandProcessorRequestType.StandbyOn);
        }

        public void DisableStandby()
        {
            SendCommand(PumpCommandProcessorRequestType.StandbyOff);
        }

        public void CloseVent()
        {
            SendCommand(PumpCommandProcessorRequestType.CloseVent);
        }

        private void SendCommand(PumpCommandProcessorRequestType requestType)
        {
            // A new command is built on every call, so no request state carries over from one
            // action to the next.
            _interactor.Handle(new PumpCommandProcessorCommand { RequestType = requestType });
        }
    }
}
