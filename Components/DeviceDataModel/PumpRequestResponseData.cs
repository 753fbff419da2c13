/*
 * Pairs a register read request (device id, description, address, length) with the object that
 * receives its answer. The response side holds the callback, the received parameter and an event
 * that a waiting thread can block on.
 */
using System;
using System.Threading;

using PumpDataInterfaces;

namespace DeviceDataModel
{
    public class PumpRequestResponseData
    {
        public uint DeviceId { get; private set; }
        public string RequestDescription { get; set; }
        public ushort RequestAddress { get; set; }
        public ushort RequestDataLength { get; set; }

        public PumpResponseData ResponseData { get; private set; }

        public PumpRequestResponseData(uint deviceId, string requestDescription, ushort requestAddress, ushort requestDataLength, Action<PumpResponseData> rxDataHandler)
        {
            DeviceId = deviceId;
            RequestDescription = requestDescription;
            RequestAddress = requestAddress;
            RequestDataLength = requestDataLength;
            // The response starts with no received parameter; it is set later through the
            // ReceivedDataParam setter.
            ResponseData = new PumpResponseData(rxDataHandler, null);
        }
    }

    public class PumpResponseData
    {
        public IPumpDataParameter ReceivedDataParam { get; set; }
        /// <summary>
        /// Created unsignalled. After Set, it releases one waiting thread and then resets on its
        /// own, so each further wait needs another Set.
        /// </summary>
        public AutoResetEvent ReceivedParamEvent { get; private set; }
        public Action<PumpResponseData> ReceivedDataHandler { get; set; }

        public PumpResponseData(Action<PumpResponseData>rxDataHandler = null, IPumpDataParameter rxDataParam = null)
        {
            ReceivedDataParam = rxDataParam;
            ReceivedDataHandler = rxDataHandler;
            ReceivedParamEvent = new AutoResetEvent(false);
        }
    }
}
