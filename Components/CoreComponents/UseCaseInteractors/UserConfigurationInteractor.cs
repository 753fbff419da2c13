/*
 * Routes user configuration requests to the configuration gateway and re-raises pump status data
 * from the pump monitor gateway through its own event.
 */
using System;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
    public class UserConfigurationInteractor : IUserConfigurationInteractor
    {

        IUserConfigurationGateway _userConfigGateway;

        IPumpMonitorGateway        _pumpMonitorGateway;

        public event Action<PumpStatusData> OnPumpStatusData;

        public void Handle(UserConfigurationRequestMessage request)
        {
            // Reads of current values and of defaults hand the request's data handler to the
            // gateway, while writes hand over ParamDataToWrite. Any other request type does
            // nothing.
            switch(request.RequestType)
            {
                case UserConfigRequestType.READ_CONFIG:
                _userConfigGateway.ReadUserConfigData(request.UserConfigDataAvailableHandler, request.Device);
                break;

                case UserConfigRequestType.WRITE_CONFIG:
                _userConfigGateway.WriteUserConfigData(request.ParamDataToWrite, request.Device);
                break;

                case UserConfigRequestType.READ_DEFAULTS:
                _userConfigGateway.ReadDefaults(request.UserConfigDataAvailableHandler, request.Device);
                break;
            }
        }

        private void HandlePumpStatusData(PumpStatusData statusData)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OnPumpStatusData != null)
            {
                OnPumpStatusData(statusData);
            }
        }

        public UserConfigurationInteractor(IUserConfigurationGateway gateway, IPumpMonitorGateway pumpMonitorGateway)
        {
            _userConfigGateway = gateway;
            _pumpMonitorGateway = pumpMonitorGateway;

            // Subscribing here means status data is forwarded from construction onward, for as
            // long as the gateway raises the event.
            _pumpMonitorGateway.OnPumpStatusData += new Action<DomainEntities.PumpStatusData>(HandlePumpStatusData);
        }
    }
}
