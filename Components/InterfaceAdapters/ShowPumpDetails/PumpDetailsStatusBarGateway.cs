/*
 * Sits between the status-bar interactor and the driver accessor for comms error counts. It stores
 * the caller's handler and then asks the accessor to report back through CommErrorStatus, which
 * passes the count on unchanged.
 */
using CoreComponents.BoundaryInterfaces;
using InterfaceAdapters.DeviceInterfaces;

namespace InterfaceAdapters.ShowPumpDetails
{
    public class PumpDetailsStatusBarGateway : IPumpDetailsStatusBarGateway
    {
        /// <summary>
        /// Each request replaces this handler, so only the most recent requester receives counts.
        /// </summary>
        private System.Action<uint> _commsStatusAvailableHandler;
        private IPumpDetailsStatusBarAccessor _driverAccessor { get; set; }

        public PumpDetailsStatusBarGateway(IPumpDetailsStatusBarAccessor driverAccessor)
        {
            _driverAccessor = driverAccessor;
        }

        public void UpdateCommsErrorStatus(System.Action<uint> statusAvailableHandler)
        {
            _commsStatusAvailableHandler = statusAvailableHandler;
            _driverAccessor.UpdateCommsErrorStatus(CommErrorStatus);
        }

        public void CommErrorStatus(uint errorCount)
        {
            _commsStatusAvailableHandler?.Invoke(errorCount);
        }
    }

}
