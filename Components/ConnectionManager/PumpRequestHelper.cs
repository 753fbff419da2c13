/*
 * Keeps one request/response record per device id and lets a requesting thread wait for a reply
 * that another thread delivers. InitPumpRequestData stores a new PumpRequestResponseData,
 * replacing any earlier one for that id. WaitForPumpData then blocks on that record's
 * ReceivedParamEvent, ReceivedNewPumpData stores the incoming parameter and sets the event, and
 * GetReceivedPumpData reads the parameter back. Records live in a ConcurrentDictionary shared by
 * these callers and are only added or replaced here, never removed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ConnectionManager.Resources;
using Common;
using DeviceDataModel;
using PumpDataInterfaces;

namespace ConnectionManager
{
    public class PumpRequestHelper : IPumpRequestHelper
    {
        /// <summary>
        /// 45 s default used when the constructor gets no interval; WaitForPumpData blocks at most
        /// this long.
        /// </summary>
        private const int DEFAULT_RX_DATA_WAIT_INTERVAL_MS = 1000 * 45;
        private readonly int _dataWaitIntervalMs;

        private readonly IDictionary<uint, PumpRequestResponseData> _requestResponseDataDictionary = new ConcurrentDictionary<uint,PumpRequestResponseData>();

        public PumpRequestHelper(int dataWaitIntervalMs = DEFAULT_RX_DATA_WAIT_INTERVAL_MS)
        {
            _dataWaitIntervalMs = dataWaitIntervalMs;
        }

        public void InitPumpRequestData(uint deviceId, string requestDescription, ushort requestAddress, ushort requestDataLength, Action<PumpResponseData> rxDataHandler = null)
        {
            _requestResponseDataDictionary[deviceId] = new PumpRequestResponseData(deviceId, requestDescription, requestAddress, requestDataLength, rxDataHandler);
        }

        /// <summary>
        /// Returns true only if a record exists for the id and its event is signalled within
        /// _dataWaitIntervalMs. A missing record, a timeout or any exception gives false.
        /// </summary>
        public bool WaitForPumpData(uint deviceId)
        {
            bool result = false;

            try
            {
                if (_requestResponseDataDictionary.ContainsKey(deviceId))
                {
                    result = GetPumpResponseData(deviceId).ReceivedParamEvent.WaitOne(_dataWaitIntervalMs);
                }
            }
            catch
            {
                
            }

            return result;
        }

        /// <summary>
        /// Data for an id with no record is not stored, and the signal step is then a no-op for
        /// that id. Passing generateRxDataSignal false stores the data without waking a waiter. Any
        /// failure, such as a null pumpData, is rethrown as a VestException with InvalidData.
        /// </summary>
        public void ReceivedNewPumpData(IPumpDataParameter pumpData, bool generateRxDataSignal = true)
        {
            try
            {
                uint deviceId = pumpData.DeviceId;

                if (_requestResponseDataDictionary.ContainsKey(deviceId))
                {
                    _requestResponseDataDictionary[deviceId].ResponseData.ReceivedDataParam = pumpData;
                }

                if (generateRxDataSignal)
                {
                    SignalReceivedPumpData(deviceId);
                }
            }
            catch (Exception ex)
            {
                throw new VestException(ResourceStrings.ReceivedNewPumpDataException, ex, VestErrorCode.InvalidData);
            }
        }

        /// <summary>
        /// Returns null when no record exists for the id; failures are rethrown as a VestException
        /// with ProcessingError.
        /// </summary>
        public IPumpDataParameter GetReceivedPumpData(uint deviceId)
        {
            IPumpDataParameter receivedPumpData = null;

            try
            {
                if (_requestResponseDataDictionary.ContainsKey(deviceId))
                {
                    receivedPumpData = GetPumpResponseData(deviceId).ReceivedDataParam;
                }
            }
            catch (Exception ex)
            {
                throw new VestException(ResourceStrings.GetReceivedPumpDataException, ex, VestErrorCode.ProcessingError);
            }

            return receivedPumpData;
        }

        /// <summary>
        /// Unlike GetReceivedPumpData, this throws when the id has no record, using MissingSetup.
        /// </summary>
        public PumpRequestResponseData GetRequestResponseData(uint deviceId)
        {
            PumpRequestResponseData pumpRequestResponse = null;
            if (_requestResponseDataDictionary.ContainsKey(deviceId))
            {
                pumpRequestResponse = _requestResponseDataDictionary[deviceId];
            }
            else
            {
                throw new VestException(ResourceStrings.GetPumpRequestResponseDataException, VestErrorCode.MissingSetup);
            }
            return pumpRequestResponse;
        }

        /// <summary>
        /// Throws a NotFound VestException when the id has no record, so the callers here check
        /// ContainsKey first.
        /// </summary>
        public PumpResponseData GetPumpResponseData(uint deviceId)
        {
            PumpResponseData receivedPumpData = null;
            if (_requestResponseDataDictionary.ContainsKey(deviceId))
            {
                receivedPumpData = _requestResponseDataDictionary[deviceId].ResponseData;
            }
            else
            {
                throw new VestException(ResourceStrings.GetPumpResponseDataException, VestErrorCode.NotFound);
            }
            return receivedPumpData;
        }

        /// <summary>
        /// Setting the event makes a thread in WaitForPumpData for this id return true; an unknown
        /// id does nothing.
        /// </summary>
        public void SignalReceivedPumpData(uint deviceId)
        {
            if (_requestResponseDataDictionary.ContainsKey(deviceId))
            {
                GetPumpResponseData(deviceId).ReceivedParamEvent.Set();
            }
        }
    }
}
