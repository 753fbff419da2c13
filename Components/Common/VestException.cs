/*
 * Defines an exception that carries a VestErrorCode with its message, so a catcher can act on the
 * code; either constructor sets NotKnown when no code is given.
 */
using System;

namespace Common
{
    /// <summary>
    /// The program's own exception, carrying why it was thrown.
    /// </summary>
    public class VestException : Exception
    {
        public VestException(string message, VestErrorCode errorCode = VestErrorCode.NotKnown) : base(message)
        {
            ErrorCode = errorCode;
        }

        public VestException(string message, Exception innerException, VestErrorCode errorCode = VestErrorCode.NotKnown) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Set only by the constructors, so the code stays fixed once the exception exists.
        /// </summary>
        public VestErrorCode ErrorCode { get; private set; }
    }
}
