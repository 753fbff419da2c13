/*
 * Exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace ConnectionManager
{
    public class SelronexPumpGatewayException : Exception
    {
        public SelronexPumpGatewayException(string message) : base(message)
        {
        }
        /// <summary>
        /// Keeps the causing exception as InnerException so its details and stack trace stay
        /// available.
        /// </summary>
        public SelronexPumpGatewayException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
