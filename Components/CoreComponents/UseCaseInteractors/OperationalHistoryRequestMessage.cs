using System;
using System.Collections.Generic;
using CoreComponents.BoundaryInterfaces;
using PumpDataInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// The type is fixed at construction; the read handler or the write data is set afterwards.
    /// </summary>
    public class OperationalHistoryRequestMessage
    {
        public OperationalHistoryRequestType RequestType { get; private set; }

        public Action<IPumpDataParameter> DataAvailableHandler { get; set; }

        public IEnumerable<ParameterWriteData> ParamDataToWrite { get; set; }

        public OperationalHistoryRequestMessage(OperationalHistoryRequestType requestType)
        {
            RequestType = requestType;
        }
    }
}
