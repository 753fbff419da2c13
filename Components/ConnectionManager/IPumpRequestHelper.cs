/*
 * Contract for tracking one outstanding pump request per device id: a request is set up, a caller
 * blocks until the reply is stored and signalled, then reads that reply back.
 */
using System;
using DeviceDataModel;
using PumpDataInterfaces;

namespace ConnectionManager
{
    public interface IPumpRequestHelper
    {
        void InitPumpRequestData(uint deviceId, string requestDescription, ushort requestAddress,
            ushort requestDataLength, Action<PumpResponseData> rxDataHandler = null);

        bool WaitForPumpData(uint deviceId);
        void ReceivedNewPumpData(IPumpDataParameter pumpData, bool generateRxDataSignal = true);
        PumpRequestResponseData GetRequestResponseData(uint deviceId);
        IPumpDataParameter GetReceivedPumpData(uint deviceId);

        void SignalReceivedPumpData(uint deviceId);
    }
}
