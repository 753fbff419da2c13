using System;
using System.Collections.Generic;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.BoundaryInterfaces
{
    // This interface is used to get the registers that needs to be read during 
    // status gauge or parameters views update
    public interface IParameterViewGateway
    {
        /// <summary>
        /// Reads the registers for each UserParameter in the collection and reports every value to
        /// the handler.
        /// </summary>
        void ReadParamData(
            Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice,
            ICollection<UserParameter> paramCollection);
    }
}
