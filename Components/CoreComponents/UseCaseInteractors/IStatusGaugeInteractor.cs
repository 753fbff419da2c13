/*
 * Declares a gauge read that takes a device ID, address, channel and limit items, and passes one
 * parameter to the callback on each call.
 */
using CoreComponents.BoundaryInterfaces;
using PumpDataInterfaces;
using System;
using System.Collections.Generic;

namespace CoreComponents.UseCaseInteractors
{
    public interface IStatusGaugeInteractor
    {
        void ReadGaugeParamData(Action<IPumpDataParameter> DataAvailableHandler, uint deviceID, ushort deviceAddress,
            string channel, ICollection<StatusGaugeParamLimitValues> itemsToRead);
    }
}
