using System.Collections.Generic;
using CoreComponents.BoundaryInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Hands parameter view read requests to the gateway; the values come back through the
    /// request's handler.
    /// </summary>
    public class ParameterViewInteractor : IParameterViewInteractor
    {
        private IParameterViewGateway _gateway;

        public ParameterViewInteractor(IParameterViewGateway gateway)
        {
            _gateway = gateway;
        }

        public void ReadParamData(ParameterViewRequestMessage request, ICollection<UserParameter> paramCollection)
        {
            if (request.RequestType == ParameterViewRequestRequestType.READ && request.Device != null)
            {
                _gateway.ReadParamData(request.DataAvailableHandler, request.Device, paramCollection);
            }
        }
    }
}
