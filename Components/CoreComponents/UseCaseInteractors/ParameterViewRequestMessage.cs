using System;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// The type is fixed at construction; replies go to DataAvailableHandler one register block at
    /// a time.
    /// </summary>
    public class ParameterViewRequestMessage
    {
        public ParameterViewRequestRequestType RequestType { get; private set; }

        public Action<IPumpDataParameter> DataAvailableHandler { get; set; }

        public DeviceData Device { get; set; }

        public ParameterViewRequestMessage(ParameterViewRequestRequestType requestType)
        {
            RequestType = requestType;
        }
    }
}
