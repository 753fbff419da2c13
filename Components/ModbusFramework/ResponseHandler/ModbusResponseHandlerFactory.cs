using ModbusDeviceInterfaces.ResponseHandler;

namespace ModbusFramework.ResponseHandler
{
    /// <summary>
    /// Default Response Handler Factory, its GetResponseHandler()
    /// returns a ModbusResponseHandler for the given transaction
    /// </summary>
    public class ModbusResponseHandlerFactory : ResponseHandlerFactory
    {
        /// <summary>
        /// A transaction ID of 0 means a handler not tied to any transaction, since real IDs start
        /// at 1.
        /// </summary>
        public override IModbusResponseHandler GetResponseHandler(ulong transactionId = 0)
        {
            return new ModbusResponseHandler(transactionId);
        }
    }
}
