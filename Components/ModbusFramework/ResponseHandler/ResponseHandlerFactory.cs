using ModbusDeviceInterfaces.ResponseHandler;

namespace ModbusFramework.ResponseHandler
{
    /// <summary>
    /// Response Handler Factory is an abstract class which has a single method
    /// GetResponseHandler(), other classes using this framework
    /// can dervice from this class to provide a different responsehandler
    /// implementation
    /// </summary>
    public abstract class ResponseHandlerFactory : IResponseHandlerFactory
    {
        /// <summary>
        /// Override this to supply a different response handler type to users of this framework.
        /// </summary>
        public abstract IModbusResponseHandler GetResponseHandler(ulong transactionId = 0);
    }
}
