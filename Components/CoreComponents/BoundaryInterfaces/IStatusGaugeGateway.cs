using System;
using System.Collections.Generic;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.BoundaryInterfaces
{
    // This interface is used to get the values for each gauge
    public interface IStatusGaugeGateway
    {
        /// <summary>
        /// Reads the values named in each gauge's limit entries and reports every value to the
        /// handler.
        /// </summary>
        void ReadGaugeParamData(
            Action<IPumpDataParameter> dataAvailableHandler, uint deviceID, 
            ushort deviceAddress, string channel, 
            ICollection<StatusGaugeParamLimitValues> paramCollection);
    }
}
