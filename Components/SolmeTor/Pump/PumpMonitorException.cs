/*
 * Exception raised by the pump monitor. It can carry an inner exception and an integer ErrorCode,
 * which stays 0 unless a constructor given an error code sets it.
 */
using System;

namespace SolmeTor.Pump
{
    public class PumpMonitorException : Exception
    {
        public PumpMonitorException(string message) : base(message)
        {
        }

        public PumpMonitorException(string message, int errorCode) : this(message)
        {
            ErrorCode = errorCode;
        }

        public PumpMonitorException(string message, Exception inner, int errorCode = 0) : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
