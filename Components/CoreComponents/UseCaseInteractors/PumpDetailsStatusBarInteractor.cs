using CoreComponents.BoundaryInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Status bar interactor which will communicate with status bar gateway which will communicate with virtual pump to get latest properties 
    /// </summary>
    public class PumpDetailsStatusBarInteractor : IPumpDetailsStatusBarInteractor
    {
        /// <summary>
        /// Only one screen is held per handler; each new registration replaces the previous one.
        /// </summary>
        System.Action<string, string> _dataAvailableHandler;
        System.Action<uint> _commsStatusAvailableHandler;

        private IPumpDetailsStatusBarGateway _gateway;
        public PumpDetailsStatusBarInteractor(IPumpDetailsStatusBarGateway gateway)
        {
            _gateway = gateway;
        }


        public void UpdateStatusBarParameterValues(System.Action<string, string> dataAvailableHandler)
        {
            _dataAvailableHandler = dataAvailableHandler;
        }

        /// <summary>
        /// Method to send status bar parameters dtails to external interface
        /// </summary>
        /// <param name="paramTitle"></param>
        /// <param name="paramValue"></param>
        public void StatusBarValuesAvailable(string paramTitle, string paramValue)
        {
            // Readings that arrive before any screen has registered are dropped, not queued.
            _dataAvailableHandler?.Invoke(paramTitle, paramValue);
        }


        public void UpdateCommsErrorStatus(System.Action<uint> statusAvailableHandler)
        {
            _commsStatusAvailableHandler = statusAvailableHandler;
            // The handler is stored before registering with the gateway, so a count the gateway
            // reports straight away still reaches the screen.
            _gateway.UpdateCommsErrorStatus(CommErrorStatus);
        }

        /// <summary>
        /// This function will tell is there any error in communucation with virtual pump when update request sent for pump details
        /// </summary>
        /// <param name="errorCount"> Count of occurances when getting communucation errors </param>
        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount); 
        }
    }
}
