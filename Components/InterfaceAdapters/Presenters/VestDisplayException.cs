#region Using

using System;

#endregion

namespace InterfaceAdapters.Presenters
{
	/// <summary>
	/// Thrown when the display fails; it can carry a numeric code for lookup.
	/// </summary>
	public class VestDisplayException : Exception
	{
        /// <summary>
        /// Generic wrapper Exception used when cps GUI fails to update.
        /// </summary>
        /// <param name="message">The explaination of the error.</param>
        public VestDisplayException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Generic wrapper Exception used when cps GUI fails to update with an error code.
        /// </summary>
        /// <param name="message">The explaination of the error.</param>
        /// <param name="errorCode">Error Code for lookup </param>
        public VestDisplayException(String message, Int32 errorCode)
            : this(message)
        {
            // When only a message is given, the code is left at 0.
            ErrorCode = errorCode;
        }

        /// <summary>
        /// The inner exception is kept; the error code defaults to 0 when it is not given.
        /// </summary>
        public VestDisplayException(String message, Exception inner, Int32 errorCode = 0)
            : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// The code is set only by the constructors, and 0 when none was supplied.
        /// </summary>
        public Int32 ErrorCode { get; private set; }
	}
}
