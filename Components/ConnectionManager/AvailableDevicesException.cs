/*
 * Exception raised by AvailableDevices when a device cannot be added; ErrorCode stays 0 unless one
 * of the code-taking constructors is used.
 */
using System;

namespace ConnectionManager
{
    public class AvailableDevicesException : Exception
    {
        public AvailableDevicesException(string message) : base(message)
        {
        }

        public AvailableDevicesException(string message, int errorCode) : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public AvailableDevicesException(string message, int errorCode, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
