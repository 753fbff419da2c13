/*
 * Declares an exception type that passes a message, and optionally its cause, straight to
 * Exception.
 */
using System;

namespace ConfigurationSettings
{
    public class AppSettingsConfigException : Exception
    {
        public AppSettingsConfigException(string errorMessage) : base(errorMessage)
        {
        }

        /// <summary>
        /// Wraps a caught failure so it stays reachable through InnerException.
        /// </summary>
        public AppSettingsConfigException(string errorMessage, Exception innerException) : base(errorMessage, innerException)
        {
        }
    }
}
