using System;

namespace ModbusMaster
{
    /// <summary>
    /// Useful exception to use when working the the ModbusMasterWrapper class
    /// </summary>
    public class ModbusMasterException : Exception
    {
        /// <summary>
        /// Create an instance of a ModbusMasterException and also provide an Enum that
        /// will indicate the actual error reason. This is useful because the modbus protocol
        /// advices ALL exceptions that the slave device generates
        /// </summary>
        public ModbusMasterException(string message, ModbusErrorInfo modbusErrorInfo = ModbusErrorInfo.NOT_SPECIFIED) : base(message)
        {
            // Defaults to NOT_SPECIFIED when the caller has no slave error code to give.
            ErrorInfo = modbusErrorInfo;
        }

        /// <summary>
        /// Create an instance of a ModbusMasterException and also provide an Enum that
        /// will indicate the actual error reason. This is useful because the modbus protocol
        /// advices ALL exceptions that the slave device generates
        /// </summary>
        public ModbusMasterException(string message, Exception innerException, ModbusErrorInfo modbusErrorInfo = ModbusErrorInfo.NOT_SPECIFIED) : base (message, innerException)
        {
            // Keeps the underlying failure as InnerException while adding the decoded Modbus
            // reason.
            ErrorInfo = modbusErrorInfo;
        }

        #region public members
        /// <summary>
        /// Generally an exception will have a standard .Net Error Code, but for Modbus
        /// a further error code will be provided to indicate the actual cause of the problem
        /// </summary>
        public ModbusErrorInfo ErrorInfo { get; private set; }
         #endregion
    }
}
