/*
 * Keeps a running error count per device ID in a dictionary, where reset sets a device back to
 * zero and the limit check compares against a fixed threshold. A device ID never seen reads as
 * zero and is never at the limit.
 */
using System.Collections.Generic;
using ModbusDeviceInterfaces;

namespace ModbusFramework
{
    public class ErrorCountLookUpCollection : IErrorCountLookUpCollection
    {
        private readonly Dictionary<uint, uint> _errorCountLookupByDeviceID;
        private const uint NO_ERRORS = 0;
        /// <summary>
        /// The limit is inclusive. After three increments with no reset in between, the count is 3,
        /// and 3 &gt;= 3 makes IsAtErrorCountLimit true.
        /// </summary>
        private const uint ERROR_COUNT_LIMIT = 3;

        public ErrorCountLookUpCollection()
        {
            _errorCountLookupByDeviceID = new Dictionary<uint, uint>();
        }

        public void IncrementDeviceErrorCount(uint deviceID)
        {
            if (_errorCountLookupByDeviceID.ContainsKey(deviceID))
            {
                _errorCountLookupByDeviceID[deviceID]++;
            }
            else
            {
                _errorCountLookupByDeviceID.Add(deviceID, 1);
            }
        }

        public void ResetErrorCount(uint deviceID)
        {
            if (_errorCountLookupByDeviceID.ContainsKey(deviceID))
            {
                _errorCountLookupByDeviceID[deviceID] = NO_ERRORS;
            }
            else
            {
                // Resetting an unknown device adds an entry at zero, which reads the same as an
                // absent one.
                _errorCountLookupByDeviceID.Add(deviceID, NO_ERRORS);
            }
        }

        public bool IsAtErrorCountLimit(uint deviceID)
        {
            // Checking ContainsKey first avoids a KeyNotFoundException for a device that has no
            // entry yet.
            return _errorCountLookupByDeviceID.ContainsKey(deviceID) && _errorCountLookupByDeviceID[deviceID] >= ERROR_COUNT_LIMIT;
        }

        public uint GetErrorCount(uint deviceId)
        {
            var count = 0u;
            if (_errorCountLookupByDeviceID.ContainsKey(deviceId))
            {
                count = _errorCountLookupByDeviceID[deviceId];
            }

            return count;
        }
    }
}
